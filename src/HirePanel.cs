/*
 * Hides the hire panel and sets the lobby's scene state back to root.
 */
using UnityEngine;

namespace EllaLor
{
    public class HirePanel : LobbyPanel
    {
        public void CloseHirePanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.root;
        }
    }
}
