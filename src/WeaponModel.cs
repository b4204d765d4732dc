/*
 * Weapon equipment that adds type, damage, speed and a list of range cells to EquipmentModel,
 * always as EquipmentType.weapon. Neither public constructor fills range, so it starts empty.
 * Clone goes through a copy constructor.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using SYNONEX;

namespace EllaLor
{
    [Serializable]
    public class WeaponModel : EquipmentModel, ICloneable
    {
        public WeaponType weaponType;
        public int damage;
        public float speed;
        public List<MapNode> range = new List<MapNode>();

        public WeaponModel()
        {

        }
        public WeaponModel(string itemId, string name, string description, string icon, ItemQuality itemQuality, bool isStackable,
        bool isCraftable, int durability, int requireLevel, string requireCampaign, WeaponType weaponType, int damage, float speed, bool use)
        : base(itemId, name, description, icon, itemQuality, EquipmentType.weapon, isStackable, isCraftable, durability, requireLevel, requireCampaign, use)
        {
            this.weaponType = weaponType;
            this.damage = damage;
            this.speed = speed;
        }

        /// <summary>
        /// Gives the copy its own range list, so adding or removing cells on the clone leaves the
        /// original's list unchanged. The base copy handles the shared equipment fields.
        /// </summary>
        protected WeaponModel(WeaponModel that) : base(that)
        {
            this.weaponType = that.weaponType;
            this.damage = that.damage;
            this.speed = that.speed;
            this.range = new List<MapNode>(that.range);
        }

        private void InitRange()
        {

        }

        public override object Clone()
        {
            return new WeaponModel(this);
        }
    }
}
