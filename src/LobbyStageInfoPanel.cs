using UnityEngine;

namespace EllaLor
{
    // The lobby's stage info panel (lum.panel_stageinfo).
    public class LobbyStageInfoPanel : MonoBehaviour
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

        [Header("Stage")]
        public StageModel stageData;
        public RoomModel roomData;

        public void LoadStage(StageModel stageData, RoomModel roomData)
        {
            this.stageData = stageData;
            this.roomData = roomData;
        }

        public void CloseStageInfo()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.root;
        }
    }
}
