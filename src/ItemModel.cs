/*
 * Defines an item's data along with a copy path that subclasses can extend. The full constructor
 * sets all nine fields, and the protected copy constructor feeds another model's fields into it.
 * The virtual Clone returns a new model built by that copy constructor. Every field is a string,
 * an enum or a bool, so a clone shares no mutable data with its source.
 */
using System;

namespace EllaLor
{
    /// <summary>
    /// An item definition (coin, gem, material; base of the equipment).
    /// </summary>
    [Serializable]
    public class ItemModel : ICloneable
    {
        public string itemId;
        public string name;
        public string description;
        public string icon;
        public ItemQuality itemQuality;
        public ItemType itemType;
        public bool isStackable;
        public bool isCraftable;
        public bool use;

        public ItemModel()
        {

        }

        public ItemModel(string itemId, string name, string description, string icon, ItemQuality itemQuality, ItemType itemType, bool isStackable, bool isCraftable, bool use)
        {
            this.itemId = itemId;
            this.name = name;
            this.description = description;
            this.icon = icon;
            this.itemQuality = itemQuality;
            this.itemType = itemType;
            this.isStackable = isStackable;
            this.isCraftable = isCraftable;
            this.use = use;
        }

        protected ItemModel(ItemModel that)
            : this(that.itemId, that.name, that.description, that.icon, that.itemQuality, that.itemType, that.isStackable, that.isCraftable, that.use)
        {
        }

        public virtual object Clone()
        {
            return new ItemModel(this);
        }
    }
}
