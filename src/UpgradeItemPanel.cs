/*
 * Hides the item upgrade panel and sets the lobby state back to unitinfo.
 */
using UnityEngine;

namespace EllaLor
{
    public class UpgradeItemPanel : LobbyPanel
    {
        public void CloseUpgradeItemPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.unitinfo;
        }
    }
}
