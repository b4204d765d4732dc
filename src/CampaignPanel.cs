/*
 * Opens and closes the lobby's campaign panel and keeps the lobby state in step: campaign while
 * the panel is shown, root once it is hidden.
 */
using UnityEngine;

namespace EllaLor
{
    public class CampaignPanel : LobbyPanel
    {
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
