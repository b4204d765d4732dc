/*
 * Hides the package result popup and puts the lobby back in the shop state.
 */
using UnityEngine;

namespace EllaLor
{
    public class PackageResultPanel : LobbyPanel
    {
        public void ClosePackageResultPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.shop;
        }
    }
}
