/*
 * Hides the item use result panel and sets the lobby state back to unitinfo.
 */
using UnityEngine;

namespace EllaLor
{
    public class UseItemResultPanel : LobbyPanel
    {
        public void CloseUseItemResultPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.unitinfo;
        }
    }
}
