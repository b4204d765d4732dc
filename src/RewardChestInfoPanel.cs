/*
 * Closing the reward chest info panel sets the lobby state back to chest.
 */
using UnityEngine;

namespace EllaLor
{
    public class RewardChestInfoPanel : LobbyPanel
    {
        public void CloseRewardChestInfoPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.chest;
        }
    }
}
