using UnityEngine;

namespace EllaLor
{
    public class ChestPanel : MonoBehaviour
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
        public RewardChestInfoPanel panel_rewardchestinfo;
        public ChestResultPanel panel_chestresult;
        public RestPanel panel_rest;

        public void CloseChestPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.root;
        }
    }
}
