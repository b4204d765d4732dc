using System;

namespace EllaLor
{
    /// <summary>
    /// A campaign: a row of stages played one after the other.
    /// </summary>
    [Serializable]
    public class CampaignModel
    {
        public string campaignId;
        public string icon;
        public int stageCount;
    }

    /// <summary>
    /// How far the player got in a campaign.
    /// </summary>
    [Serializable]
    public class CampaignProgress
    {
        public string campaignId;
        public int maxPlayStageId;
    }
}
