/*
 * A scroll consumable that passes every shared item field through to ConsumableModel and stores
 * only its ScrollType and an integer value itself.
 */
using UnityEngine;
namespace EllaLor
{
    public class ScrollModel : ConsumableModel
    {
        public ScrollType scrollType;
        public int value;

        public ScrollModel(string itemId, string name, string description, string icon, ItemQuality itemQuality, ConsumableType consumableType, ScrollType scrollType, int value, bool isStackable,
        bool isCraftable, ShopItemCurrencyType currencyType, int currencyValue, bool use) :
            base(itemId, name, description, icon, itemQuality, consumableType, isStackable, isCraftable, currencyType, currencyValue, use)
        {

            this.scrollType = scrollType;
            this.value = value;
        }
    }

}
