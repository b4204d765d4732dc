using UnityEngine;

namespace EllaLor
{
    public class CampaignPanel : MonoBehaviour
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
        public CampaignResultPanel panel_campaignresult;

        public void OpenCampaignPanel()
        {
            gameObject.SetActive(true);
            lm.lobbySceneState = LobbySceneState.campaign;
        }

        public void CloseCampaignPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.root;
        }
    }
}
