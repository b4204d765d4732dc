using UnityEngine;

namespace EllaLor
{
    public class BuffPanel : MonoBehaviour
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

        public void CloseBuffPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.root;
        }
    }
}
