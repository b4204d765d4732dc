/*
 * Either closes the whole craft screen, which sets the state to root, or only its result view,
 * which keeps the craft panel open with the state back at craft.
 */
using UnityEngine;

namespace EllaLor
{
    public class CraftPanel : LobbyPanel
    {
        [Header("Result")]
        public GameObject panel_result;

        public void CloseCraftPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.root;
        }

        public void CloseResultPanel()
        {
            panel_result.SetActive(false);
            lm.lobbySceneState = LobbySceneState.craft;
        }
    }
}
