/*
 * Shop panel. Closing it sets the lobby state to root, and closing the buy result overlay returns
 * the state to shop.
 */
using UnityEngine;

namespace EllaLor
{
    public class ShopPanel : LobbyPanel
    {
        [Header("Sub Panels")]
        public PackageResultPanel panel_packageresult;

        [Header("Buy Result")]
        public GameObject panel_buyresult;

        public void CloseShopPanel()
        {
            gameObject.SetActive(false);
            lm.lobbySceneState = LobbySceneState.root;
        }

        public void CloseBuyResultPanel()
        {
            panel_buyresult.SetActive(false);
            lm.lobbySceneState = LobbySceneState.shop;
        }
    }
}
