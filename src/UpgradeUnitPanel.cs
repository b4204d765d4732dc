/*
 * Hides the unit upgrade panel and sets the lobby state back to unitinfo.
 */
using UnityEngine;

namespace EllaLor
{
    public class UpgradeUnitPanel : LobbyPanel
    {
        public void CloseUpgradeUnitPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.unitinfo;
        }
    }
}
