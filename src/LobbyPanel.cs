using UnityEngine;

namespace EllaLor
{
    // A lobby panel: it reaches the LobbyManager to set lobbySceneState as it opens and closes.
    public class LobbyPanel : MonoBehaviour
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
    }
}
