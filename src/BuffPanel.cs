/*
 * Closing hides the buff panel and resets the lobby scene state to root.
 */
using UnityEngine;

namespace EllaLor
{
    public class BuffPanel : LobbyPanel
    {
        public void CloseBuffPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.root;
        }
    }
}
