/*
 * Tool equipment that adds tool type, efficiency and speed to EquipmentModel, always as
 * EquipmentType.tool, and clones through a copy constructor.
 */
using UnityEngine;
using System;

namespace EllaLor
{
    [Serializable]
    public class ToolModel : EquipmentModel, ICloneable
    {
        public ToolType toolType;
        public int efficiency;
        public float speed;
        public ToolModel()
        {

        }
        public ToolModel(string itemId, string name, string description, string icon, ItemQuality itemQuality, bool isStackable,
        bool isCraftable, int durability, int requireLevel, string requireCampaign, ToolType toolType, int efficiency, float speed, bool use)
        : base(itemId, name, description, icon, itemQuality, EquipmentType.tool, isStackable, isCraftable, durability, requireLevel, requireCampaign, use)
        {
            this.toolType = toolType;
            this.efficiency = efficiency;
            this.speed = speed;
        }

        /// <summary>
        /// Copy constructor used by Clone. The base copy handles the shared equipment fields, and
        /// the three tool fields are copied here.
        /// </summary>
        protected ToolModel(ToolModel that) : base(that)
        {
            this.toolType = that.toolType;
            this.efficiency = that.efficiency;
            this.speed = that.speed;
        }

        /// <summary>
        /// Overrides the base Clone and returns a new ToolModel typed as object, so callers cast it
        /// back.
        /// </summary>
        public override object Clone()
        {
            return new ToolModel(this);
        }
    }
}
