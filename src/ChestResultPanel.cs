using UnityEngine;

namespace EllaLor
{
    // Shows the rewards of a chest (panel_chest) and the gifts of the inbox (panel_inbox).
    public class ChestResultPanel : LobbyPanel
    {
        public void CloseChestResultPanel()
        {
            gameObject.SetActive(false);
            if (lm.lobbySceneState == LobbySceneState.inbox_giftresult)
            {
                lm.lobbySceneState = LobbySceneState.inbox;
            }
            else
            {
                lm.lobbySceneState = LobbySceneState.chest;
            }
        }
    }
}
