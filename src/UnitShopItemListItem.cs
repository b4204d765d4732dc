/*
 * One entry in the unit shop list. InitUnitShopItemListItem fills in the translated name, the
 * price with its currency icon and the portrait, and shows a buy counter only in dev mode. The
 * price turns red when the player's gems or coins fall short. A click passes the item to ShopPanel
 * with quantity 1, and SetActiveState toggles the highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using Doozy.Engine.UI;
using TMPro;
namespace EllaLor{
    public class UnitShopItemListItem : MonoBehaviour{
        //---------------------------
        private ShopPanel shopPanel;
        public ShopItemModel shopItemData;
        public TextMeshProUGUI text_name;
        public LanguageComponent lc_name;
        public TextMeshProUGUI text_currencyvalue;
        public Button button;
        public Image image_portrait;
        public Image image_currencytype;
        public Sprite sprite_coin;
        public Sprite sprite_gem;
        public Image image_active;
        public TextMeshProUGUI text_buycounter;
        
        //---------------------------
        public void InitUnitShopItemListItem(ShopPanel shopPanel, ShopItemModel shopItemData){
            this.shopPanel = shopPanel;
            this.shopItemData = shopItemData;

            text_buycounter.gameObject.SetActive(SyncManager.Instance.isDevMode && !SyncManager.Instance.isHideDevLabel);
            text_buycounter.text = "buy counter : " + PlayerManager.Instance.GetBuyCount(shopItemData.shopItemId);
            text_name.text = LanguageManager.Instance.GetTranslate("shopitem_" + shopItemData.shopItemId);
            lc_name.UpdateFontSize();
            lc_name.UpdateFontType();
            // This plain text stays only for currency types other than gem and coin; those two
            // overwrite it below.
            text_currencyvalue.text = shopItemData.currencyValue.ToString();

            if(shopItemData.currencyType == ShopItemCurrencyType.gem){
                image_currencytype.sprite = sprite_gem;
                // "{0:n0}" adds digit grouping and no decimals, so 12500 shows as 12,500 under a
                // culture that groups with commas.
                text_currencyvalue.text = string.Format("{0:n0}", shopItemData.currencyValue);
                // Having exactly the price counts as affordable, so the text stays white.
                text_currencyvalue.color = PlayerManager.Instance.totalGemValue >= shopItemData.currencyValue? Color.white : Color.red;
            }else if(shopItemData.currencyType == ShopItemCurrencyType.coin){
                image_currencytype.sprite = sprite_coin;
                text_currencyvalue.text = string.Format("{0:n0}", shopItemData.currencyValue);
                text_currencyvalue.color = PlayerManager.Instance.coin >= shopItemData.currencyValue? Color.white : Color.red;
            }
            image_portrait.sprite = SpriteManager.Instance.GetSprite(shopItemData.icon);
            //- Callback functions.
            button.onClick.AddListener(() => {
                // The quantity is fixed at 1 for unit shop entries.
                this.shopPanel.SelectShopItemListItem(shopItemData, 1);
            });   
        }
        public void SetActiveState(bool value){
            //--------------------------
            image_active.enabled = value;
        }
    }
}
