using System;

namespace EllaLor
{
    /// <summary>
    /// An item a unit wears, in its equipment slot (UnitEquipment.weaponSlotIndex, toolSlotIndex).
    /// </summary>
    [Serializable]
    public class UnitItem
    {
        public string itemId;
        public int level;

        public UnitItem(string itemId, int level)
        {
            this.itemId = itemId;
            this.level = level;
        }
    }
}
