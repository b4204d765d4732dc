/*
 * Keeps the player's data across scenes: currency, unit data, each unit's play state and items,
 * and buff expiry times. Other code reaches it through the static Instance. ResetPlayerUnitOp
 * builds a full-life play state for each unit with data at stage load. GetUnitItems returns a
 * unit's items padded with nulls to the slot count. MakeEquipmentSlots turns such a list into one
 * EquipmentSlot per slot index, with the slot type chosen by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    public class PlayerManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; if a second PlayerManager wakes, Instance points to the later one.
        /// </summary>
        public static PlayerManager Instance;

        [Header("Player")]
        public DDBPlayer playerData;
        public int stageId = 1;

        [Header("Currency")]
        public int coin;
        public int purpleGem;
        public int orangeGem;

        [Header("Units")]
        public Dictionary<string, UnitModel> playerUnitDatasDictionary = new Dictionary<string, UnitModel>();
        // play state of each player unit, kept across spawns within a stage
        public Dictionary<string, ObjectProperty> playerUnitOpDictionary = new Dictionary<string, ObjectProperty>();
        // items of each player unit, indexed by equipment slot, null for an empty slot
        public Dictionary<string, List<UnitItem>> playerUnitItemsDictionary = new Dictionary<string, List<UnitItem>>();

        [Header("Buff")]
        // buff id (DDBObjectType name) -> expiry time
        public Dictionary<string, DateTime> buffExpireTimeDictionary = new Dictionary<string, DateTime>();

        private void Awake()
        {
            Instance = this;
            // DontDestroyOnLoad keeps this object alive across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        public DateTime GetBuffExpireTime(string buffId)
        {
            DateTime expireTime;
            if (buffExpireTimeDictionary.TryGetValue(buffId, out expireTime))
            {
                return expireTime;
            }
            // An unknown buff id gets DateTime.MinValue, which lies in the past.
            return DateTime.MinValue;
        }

        #region UNIT

        // A fresh play state with full life for every player unit, at each stage load.
        public void ResetPlayerUnitOp()
        {
            // Only units with data get a fresh state. Entries for other ids stay in
            // playerUnitOpDictionary.
            foreach (KeyValuePair<string, UnitModel> pair in playerUnitDatasDictionary)
            {
                string unitId = pair.Key;
                UnitModel unitData = pair.Value;
                UnitMeta unitMeta = RepositoryManager.Instance.GetPlayerUnitMeta(unitId);
                UnitUpgrade unitUpgrade = RepositoryManager.Instance.GetUnitUpgrade(unitData.unitType, unitMeta.level);

                ObjectProperty unitOp = new ObjectProperty();
                unitOp.objectId = unitId;
                unitOp.objectType = unitData.unitType.ToString();
                unitOp.camp = Camp.camp_a.ToString();
                unitOp.level = unitMeta.level;
                unitOp.exp = unitMeta.exp;
                // Life is computed from the unit's data, upgrade and current items, and the cast
                // drops any fraction.
                unitOp.life = (int)Stats.GetStartingLife(unitData, unitUpgrade, GetUnitItems(true, unitId), false);
                unitOp.isDead = false;
                unitOp.isRevived = false;

                // Assigning through the indexer replaces the old state, which clears isDead and
                // isRevived each stage.
                playerUnitOpDictionary[unitId] = unitOp;
            }
        }

        public ObjectProperty GetPlayerUnitOp(string unitId)
        {
            // Throws for a unit with no state.
            return playerUnitOpDictionary[unitId];
        }

        #endregion

        #region EQUIPMENT

        // isPlayer: the player's own unit; otherwise a stage unit, whose items come with the stage data.
        public List<UnitItem> GetUnitItems(bool isPlayer, string unitId)
        {
            // A new list, so callers can change it without touching the list held in the
            // dictionary.
            List<UnitItem> unitItems = new List<UnitItem>();
            if (isPlayer)
            {
                List<UnitItem> playerUnitItems;
                if (playerUnitItemsDictionary.TryGetValue(unitId, out playerUnitItems))
                {
                    // A player unit with no stored items gets only nulls.
                    unitItems.AddRange(playerUnitItems);
                }
            }
            else
            {
                for (int i = 0; i < UnitEquipment.numberOfEquipmentSlot; i++)
                {
                    // Each slot of a stage unit is filled from the repository by index.
                    unitItems.Add(RepositoryManager.Instance.GetStageUnitItem(unitId, i));
                }
            }

            // A unit with two stored items gets nulls added until the count reaches
            // numberOfEquipmentSlot. A longer list is not cut.
            while (unitItems.Count < UnitEquipment.numberOfEquipmentSlot)
            {
                unitItems.Add(null);
            }
            return unitItems;
        }

        public List<EquipmentSlot> GetEquipmentSlotsData(bool isPlayer, string unitId)
        {
            return MakeEquipmentSlots(GetUnitItems(isPlayer, unitId));
        }

        public List<EquipmentSlot> GetEmptyEquipmentSlotsData()
        {
            // An empty list gives every slot empty.
            return MakeEquipmentSlots(new List<UnitItem>());
        }

        // One slot for each equipment slot index, holding the item's data or nothing.
        public static List<EquipmentSlot> MakeEquipmentSlots(List<UnitItem> unitItems)
        {
            List<EquipmentSlot> equipmentSlots = new List<EquipmentSlot>();
            for (int i = 0; i < UnitEquipment.numberOfEquipmentSlot; i++)
            {
                // Each slot starts with quantity 0 and durability 0 and is filled only when an
                // item is present.
                EquipmentSlot equipmentSlot = new EquipmentSlot(i, ItemSlotType.equipment, ItemType.equipment, 0, 0, GetSlotEquipmentType(i));
                // Indices past the end of a short list count as empty slots.
                UnitItem unitItem = i < unitItems.Count ? unitItems[i] : null;
                if (unitItem != null)
                {
                    // The cast throws if the item's data is not an EquipmentModel.
                    EquipmentModel equipmentData = (EquipmentModel)RepositoryManager.Instance.GetItemData(unitItem.itemId);
                    equipmentSlot.itemData = equipmentData;
                    equipmentSlot.quantity = 1;
                    // The slot takes the item's full durability from its data.
                    equipmentSlot.durability = equipmentData.durability;
                }
                equipmentSlots.Add(equipmentSlot);
            }
            return equipmentSlots;
        }

        /// <summary>
        /// Slot index to equipment type: the weapon and tool slots map to their types, the amulet
        /// and ring slots to accessory, and any other index to armor.
        /// </summary>
        private static EquipmentType GetSlotEquipmentType(int slotIndex)
        {
            if (slotIndex == UnitEquipment.weaponSlotIndex)
            {
                return EquipmentType.weapon;
            }
            if (slotIndex == UnitEquipment.toolSlotIndex)
            {
                return EquipmentType.tool;
            }
            if (slotIndex == UnitEquipment.amuletSlotIndex || slotIndex == UnitEquipment.ringSlotIndex)
            {
                return EquipmentType.accessory;
            }
            return EquipmentType.armor;
        }

        #endregion
    }
}
