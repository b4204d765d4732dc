/*
 * Hides the message panel and returns the lobby to its root state.
 */
using UnityEngine;

namespace EllaLor
{
    public class MessagePanel : LobbyPanel
    {
        public void CloseMessagePanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.root;
        }
    }
}
