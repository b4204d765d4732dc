/*
 * Holds a unit's equipment slot list, addressed by fixed static indices from weapon at 0 to ring
 * at 6, and exposes the weapon and tool items as typed properties. Setup keeps the caller's list
 * object itself. Both getters return null for an empty slot, throw if the item has another type,
 * and throw if the list is too short for the index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EllaLor
{
    public class UnitEquipment : MonoBehaviour
    {
        private UnitThinker unitThinker;
        public static int weaponSlotIndex = 0;
        public static int toolSlotIndex = 1;
        public static int bodyarmorSlotIndex = 2;
        public static int shieldSlotIndex = 3;
        public static int helmSlotIndex = 4;
        public static int amuletSlotIndex = 5;
        public static int ringSlotIndex = 6;
        public static int numberOfEquipmentSlot = 7;
        public List<EquipmentSlot> equipmentSlots = new List<EquipmentSlot>();

        private void Awake()
        {
            unitThinker = GetComponent<UnitThinker>();
        }
        public void Setup(UnitModel unitData, List<EquipmentSlot> equipmentSlots)
        {
            this.equipmentSlots = equipmentSlots;
        }

        public WeaponModel weapon
        {
            get { 
                if (equipmentSlots[weaponSlotIndex].itemData != null)
                {
                    return (WeaponModel)equipmentSlots[weaponSlotIndex].itemData;
                }
                else
                {
                    return null;
                }
            }
        }
        public ToolModel tool
        {
            get { return (ToolModel)equipmentSlots[toolSlotIndex].itemData; }
        }
    }
}
