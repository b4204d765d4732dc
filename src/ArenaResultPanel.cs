using UnityEngine;

namespace EllaLor
{
    public class ArenaResultPanel : MonoBehaviour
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
