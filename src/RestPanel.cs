/*
 * Closing the rest panel sets the lobby state to chest, not root.
 */
using UnityEngine;

namespace EllaLor
{
    public class RestPanel : LobbyPanel
    {
        public void CloseRestPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.chest;
        }
    }
}
