/*
 * Closing the player panel hides it and sets the lobby state to root.
 */
using UnityEngine;

namespace EllaLor
{
    public class PlayerPanel : LobbyPanel
    {
        public void ClosePlayerPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.root;
        }
    }
}
