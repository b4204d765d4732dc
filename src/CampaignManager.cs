using UnityEngine;

namespace EllaLor
{
    public class CampaignManager : MonoBehaviour
    {
        public static CampaignManager Instance;

        // The lobby opens the campaign result once after a campaign play.
        public bool showCampaignResult;

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
