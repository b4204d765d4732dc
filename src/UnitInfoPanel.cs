/*
 * Closes the unit info panel or its salvage result view, and sets the lobby state to the screen
 * that shows next: root after the panel, unitinfo after the salvage result.
 */
using UnityEngine;

namespace EllaLor
{
    public class UnitInfoPanel : LobbyPanel
    {
        [Header("Sub Panels")]
        public UpgradeItemPanel panel_upgradeitem;
        public UseItemResultPanel panel_useitemresult;
        public UpgradeUnitPanel panel_upgradeunit;

        [Header("Salvage Result")]
        public GameObject panel_salvageresult;

        public void CloseUnitInfoPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.root;
        }

        public void CloseSalvageResultPanel()
        {
            panel_salvageresult.SetActive(false);
            lm.lobbySceneState = LobbySceneState.unitinfo;
        }
    }
}
