using UnityEngine;

namespace EllaLor
{
    public class CraftPanel : MonoBehaviour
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

        [Header("Result")]
        public GameObject panel_result;

        public void CloseCraftPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.root;
        }

        public void CloseResultPanel()
        {
            panel_result.SetActive(false);
            lm.lobbySceneState = LobbySceneState.craft;
        }
    }
}
