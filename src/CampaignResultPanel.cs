/*
 * Shows the campaign result on top of the campaign panel. Closing it hides only this panel, so the
 * state goes back to campaign rather than root.
 */
using UnityEngine;

namespace EllaLor
{
    public class CampaignResultPanel : LobbyPanel
    {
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
