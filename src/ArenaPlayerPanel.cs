/*
 * Closing hides this panel and sets the lobby state back to arena rather than root.
 */
using UnityEngine;

namespace EllaLor
{
    public class ArenaPlayerPanel : LobbyPanel
    {
        public void CloseArenaPlayerPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.arena;
        }
    }
}
