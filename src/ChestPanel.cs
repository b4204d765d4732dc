/*
 * Holds the chest screen's sub panels. Closing the panel only hides this object and sets the lobby
 * state back to root.
 */
using UnityEngine;

namespace EllaLor
{
    public class ChestPanel : LobbyPanel
    {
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
