/*
 * Opening and closing toggle this panel's object and set the lobby scene state to arena or back to
 * root.
 */
using UnityEngine;

namespace EllaLor
{
    public class ArenaPanel : LobbyPanel
    {
        [Header("Sub Panels")]
        public ArenaResultPanel panel_arenaresult;
        public ArenaPlayerPanel panel_arenaplayer;

        public void OpenArenaPanel()
        {
            gameObject.SetActive(true);
            lm.lobbySceneState = LobbySceneState.arena;
        }

        public void CloseArenaPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.root;
        }
    }
}
