/*
 * Serializable slot records that carry a slot index, slot and item kinds, the item's data, a stack
 * quantity and a durability count. EquipmentSlot adds an equipment kind, and InventorySlot adds no
 * fields of its own. The parameterised constructors all forward to Slot, and none of them sets
 * itemData, so it stays null until a caller assigns it.
 */
using System;
using UnityEngine;

namespace EllaLor
{
    [Serializable]
    public class Slot
    {
        public int slotIndex;
        public ItemSlotType itemSlotType;
        public ItemType itemType;
        public ItemModel itemData;
        public int quantity;
        public int durability;

        public Slot() { }
        public Slot(int slotIndex, ItemSlotType itemSlotType, ItemType itemType, int quantity, int durability)
        {
            this.slotIndex = slotIndex;
            this.itemSlotType = itemSlotType;
            this.itemType = itemType;
            this.quantity = quantity;
            this.durability = durability;
        }

        /// <summary>
        /// Lowers durability by one in place and returns the new value; nothing stops it at zero,
        /// so a slot at 0 returns -1.
        /// </summary>
        public int ProcessDurability()
        {
            durability = durability - 1;
            return durability;
        }
    }

    [Serializable]
    public class EquipmentSlot : Slot
    {
        public EquipmentType equipmentType;

        public EquipmentSlot() { }
        public EquipmentSlot(int slotIndex, ItemSlotType itemSlotType, ItemType itemType, int quantity, int durability, EquipmentType equipmentType)
        : base(slotIndex, itemSlotType, itemType, quantity, durability)
        {
            this.equipmentType = equipmentType;
        }
    }

    [Serializable]
    public class InventorySlot : Slot
    {
        public InventorySlot() { }
        public InventorySlot(int slotIndex, ItemSlotType itemSlotType, ItemType itemType, int quantity, int durability)
        : base(slotIndex, itemSlotType, itemType, quantity, durability) { }
    }
}
