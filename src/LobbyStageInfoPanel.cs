/*
 * Stores the stage and room passed in through LobbyUIManager.LoadStage; closing the panel hides it
 * and returns the lobby's scene state to root.
 */
using UnityEngine;

namespace EllaLor
{
    // The lobby's stage info panel (lum.panel_stageinfo).
    public class LobbyStageInfoPanel : LobbyPanel
    {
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
