/*
 * Shows one equipment item in an arena player list: its icon, an upgrade badge, one stat value
 * and, in dev mode only, its creation date. Clicking it hands the item back to the owning panel.
 * InitArenaPlayerItem binds the data and wires the click, so it must run before the item is used.
 */
using UnityEngine;
using UnityEngine.UI;
using EllaLor;

namespace EllaLor
{
    public class ArenaPlayerItem : MonoBehaviour
    {
        private ArenaPlayerPanel arenaPlayerPanel;
        private ItemModel itemData;
        public UnitItem unitItem;
        public Button button;
        public Image image_icon;
        public GameObject wrapper_itemlevel;
        public TMPro.TextMeshProUGUI text_itemlevel;
        public TMPro.TextMeshProUGUI text_itemvalue;
        public TMPro.TextMeshProUGUI text_creationtime;

        /// <summary>
        /// itemData is cast to EquipmentModel and then to the subtype named by equipmentType, so a
        /// non-equipment item or a mismatched type throws InvalidCastException. Each call adds
        /// another click listener.
        /// </summary>
        public void InitArenaPlayerItem(ArenaPlayerPanel arenaPlayerPanel, UnitItem unitItem, ItemModel itemData)
        {
            this.arenaPlayerPanel = arenaPlayerPanel;
            this.itemData = itemData;
            this.unitItem = unitItem;

            // The badge starts hidden and is shown only when level exceeds 1.
            wrapper_itemlevel.SetActive(false);

            image_icon.sprite = SpriteManager.Instance.GetSprite(itemData.icon);
            text_creationtime.text = unitItem.creationDateTime.ToString("MM/dd");
            text_creationtime.gameObject.SetActive(SyncManager.Instance.isDevMode && !SyncManager.Instance.isHideDevLabel);

            EquipmentModel equipmentModel = (EquipmentModel)itemData;
            if (unitItem.level > 1)
            {
                wrapper_itemlevel.SetActive(true);
                // The level is shown offset by one: level 3 displays "+2" and level 1 shows no
                // badge.
                text_itemlevel.text = "+" + (unitItem.level - 1).ToString();
            }
            if (equipmentModel.equipmentType == EquipmentType.weapon)
            {
                WeaponModel weaponModel = (WeaponModel)equipmentModel;
                // Staffs are rated as magical damage; every other weapon type is rated as
                // physical.
                float damage = Stats.GetWeaponDamage(weaponModel, unitItem, weaponModel.weaponType == WeaponType.staff ? DamageType.magical : DamageType.physic, false);
                // The cast truncates toward zero, so 12.9 shows as "12". The other branches do the
                // same.
                int damageInt = (int)damage;
                text_itemvalue.text = damageInt.ToString();
            }
            else if (equipmentModel.equipmentType == EquipmentType.tool)
            {
                ToolModel toolModel = (ToolModel)equipmentModel;
                float skill = Stats.GetToolEfficiency(toolModel, unitItem, false);
                int skillInt = (int)skill;
                text_itemvalue.text = skillInt.ToString();
            }
            else if (equipmentModel.equipmentType == EquipmentType.armor)
            {
                ArmorModel armorModel = (ArmorModel)equipmentModel;
                float defense = Stats.GetArmorDefense(armorModel, unitItem, false);
                int defenseInt = (int)defense;
                text_itemvalue.text = defenseInt.ToString();
            }
            else if (equipmentModel.equipmentType == EquipmentType.accessory)
            {
                AccessoryModel accessoryModel = (AccessoryModel)equipmentModel;
                float damage = Stats.GetAccessoryDamage(accessoryModel, unitItem, false);
                int damageInt = (int)damage;
                text_itemvalue.text = damageInt.ToString();
            }
            button.onClick.AddListener(() =>
            {
                // The panel receives this component and can read unitItem from it.
                arenaPlayerPanel.SelectArenaPlayerItem(this);
            });
        }
    }
}
