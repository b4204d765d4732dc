using System;
using System.Collections.Generic;

namespace EllaLor
{
    /// <summary>
    /// Base of weapons and tools: an item worn in an equipment slot.
    /// </summary>
    [Serializable]
    public class EquipmentModel : ItemModel
    {
        public EquipmentType equipmentType;
        public int durability;
        public int requireLevel;
        public string requireCampaign;
        public ItemOption spellOption;                              // the spell the item gives, e.g. spell_heal
        public List<ItemOption> options = new List<ItemOption>();   // UnitProp bonuses, e.g. knockback

        public EquipmentModel()
        {

        }

        public EquipmentModel(string itemId, string name, string description, string icon, ItemQuality itemQuality, EquipmentType equipmentType,
        bool isStackable, bool isCraftable, int durability, int requireLevel, string requireCampaign, bool use)
        : base(itemId, name, description, icon, itemQuality, ItemType.equipment, isStackable, isCraftable, use)
        {
            this.equipmentType = equipmentType;
            this.durability = durability;
            this.requireLevel = requireLevel;
            this.requireCampaign = requireCampaign;
        }

        protected EquipmentModel(EquipmentModel that) : base(that)
        {
            this.equipmentType = that.equipmentType;
            this.durability = that.durability;
            this.requireLevel = that.requireLevel;
            this.requireCampaign = that.requireCampaign;
            this.spellOption = that.spellOption;
            this.options = that.options;
        }
    }

    /// <summary>
    /// An option of an equipment: optionId is a SpellType or UnitProp name.
    /// </summary>
    [Serializable]
    public class ItemOption
    {
        public string optionId;
        public float value;

        public ItemOption(string optionId, float value)
        {
            this.optionId = optionId;
            this.value = value;
        }
    }
}
