using UnityEngine;

namespace EllaLor
{
    public class ArenaPanel : MonoBehaviour
    {
        private LobbyManager _lm;
        public LobbyManager lm
        {
            get
            {
                if (_lm == null)
                {
                    _lm = GameObject.FindGameObjectWithTag("LobbyManager").GetComponent<LobbyManager>();
                }
                return _lm;
            }
        }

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
