/*
 * Opening sets the lobby state to arena_result, and closing steps back to arena rather than root.
 */
using UnityEngine;

namespace EllaLor
{
    public class ArenaResultPanel : LobbyPanel
    {
        public void OpenArenaResultPanel()
        {
            gameObject.SetActive(true);
            lm.lobbySceneState = LobbySceneState.arena_result;
        }

        public void CloseArenaResultPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.arena;
        }
    }
}
