using UnityEngine;

namespace EllaLor
{
    public class CampaignResultPanel : MonoBehaviour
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

        public void OpenCampaignResultPanel()
        {
            gameObject.SetActive(true);
            lm.lobbySceneState = LobbySceneState.campaign_result;
        }

        public void CloseCampaignResultPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.campaign;
        }
    }
}
