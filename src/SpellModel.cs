/*
 * Plain serializable spell records. SpellModel holds a spell's definition, and PlayerSpell holds
 * the player's entry for a spell by id, with its slot and quantity.
 */
using UnityEngine;
using System;

namespace EllaLor
{
    [Serializable]
    public class SpellModel
    {
        // unique value
        public string spellId;
        public string name;
        public string icon;
        public string description;
        public float sp;
        public int slotIndex;
        public int coolTime;
        public SpellModel(string spellId, string name, string icon, string description, float sp, int slotIndex, int coolTime)
        {
            this.spellId = spellId;
            this.name = name;
            this.icon = icon;
            this.description = description;
            this.sp = sp;
            this.slotIndex = slotIndex;
            this.coolTime = coolTime;
        }
    }
    /// <summary>
    /// PlayerSpell refers to SpellModel only through spellId. Nothing here checks that the id
    /// exists or that slotIndex stays in range.
    /// </summary>
    [Serializable]
    public class PlayerSpell
    {
        public string spellId;
        // 1~3
        public int slotIndex;
        public int quantity;

        public PlayerSpell(string spellId, int slotIndex, int quantity)
        {
            this.spellId = spellId;
            this.slotIndex = slotIndex;
            this.quantity = quantity;
        }
    }
}
