using UnityEngine;

namespace EllaLor
{
    public class ArenaPlayerPanel : MonoBehaviour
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

        public void CloseArenaPlayerPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.arena;
        }
    }
}
