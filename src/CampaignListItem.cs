/*
 * Shows one campaign row: its translated title, icon, lock state and how many stages have been
 * played, both as text and on a slider. Clicking the row passes this item to
 * CampaignPanel.SelectCampaignListItem, and SetActiveState toggles the highlight image.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace EllaLor
{
    public class CampaignListItem : MonoBehaviour
    {
        [SerializeField]
        private CampaignPanel campaignPanel;
        public CampaignModel campaignData;
        public TextMeshProUGUI text_title;
        public LanguageComponent lc_title;
        public Button button;
        public Image image_campaignicon;
        public Image image_active;
        public Slider slider_progress;
        public TextMeshProUGUI text_progress;
        public Image image_lock;
        public Sprite sprite_lock;
        public Sprite sprite_unlock;

        public void InitCampaignListItem(CampaignPanel campaignPanel, CampaignModel campaignData)
        {
            this.campaignPanel = campaignPanel;
            this.campaignData = campaignData;
            text_title.text = LanguageManager.Instance.GetTranslate("campaign_" + campaignData.campaignId + "_title");
            lc_title.UpdateFontSize();
            lc_title.UpdateFontType();
            image_campaignicon.sprite = SpriteManager.Instance.GetSprite(campaignData.icon);
            // The lambda passes the item itself so the panel knows which row was chosen. Listeners
            // accumulate if Init runs twice.
            button.onClick.AddListener(() =>
            {
                campaignPanel.SelectCampaignListItem(this);
            });
            CampaignProgress campaignProgress = RepositoryManager.Instance.GetCampaignProgress(campaignData.campaignId);
            int maxPlayStageId = 0;
            // A saved progress record marks the campaign as unlocked; no record means locked, with
            // zero stages played.
            if (campaignProgress != null)
            {
                // Progress is capped at stageCount, so maxPlayStageId 12 with 10 stages shows
                // 10/10 (100.0%).
                maxPlayStageId = campaignProgress.maxPlayStageId > campaignData.stageCount ? campaignData.stageCount : campaignProgress.maxPlayStageId;
                image_lock.sprite = sprite_unlock;
            }
            else
            {
                image_lock.sprite = sprite_lock;
            }
            // The percentage is shown to one decimal place, so 3 of 8 stages gives 37.5%.
            float per = (float)maxPlayStageId / (float)campaignData.stageCount * 100f;
            text_progress.text = maxPlayStageId.ToString() + "/" + campaignData.stageCount.ToString() + " (" + per.ToString("0.0") + "%)";
            slider_progress.maxValue = campaignData.stageCount;
            slider_progress.value = maxPlayStageId;
        }

        public void SetActiveState(bool value)
        {
            this.image_active.enabled = value;
        }
    }
}
