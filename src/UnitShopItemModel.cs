/*
 * A serializable record for a unit offered in the shop: its id, type, grade, six base stats, a
 * reference id, colours kept as strings and style numbers kept as ints. The constructor copies
 * every argument into the field of the same name without any checks.
 */
using UnityEngine;
using UnityEngine.UI;
namespace EllaLor{
    [System.Serializable]
    public class UnitShopItemModel{
        public string shopItemId;

        public UnitType unitType;
        public UnitGrade unitGrade;
        public int baseAttack;
        public int baseEfficiency;
        public int baseDefense;
        public int baseLife;
        public int baseMagicAttack;
        public int baseMagicResist;
        public string referenceId;
        public string hairColor;
        public string skinColor;
        public string clothColor;
        public int hairStyle;
        public int mustacheStyle;
        public int clothStyle;

        /// <summary>
        /// All parameters are positional and many are int or string, so swapping two of them still
        /// compiles and silently stores the values in the wrong fields.
        /// </summary>
        public UnitShopItemModel(string shopItemId, UnitType unitType, UnitGrade unitGrade , int baseAttack, int baseEfficiency, int baseDefense, int baseLife, int baseMagicAttack, int baseMagicResist, string referenceId, string hairColor, string skinColor, string clothColor, int hairStyle, int mustacheStyle, int clothStyle){
            this.shopItemId = shopItemId;
            this.unitType = unitType;
            this.unitGrade = unitGrade;

            this.baseAttack = baseAttack;
            this.baseEfficiency = baseEfficiency;
            this.baseDefense = baseDefense;
            this.baseLife = baseLife;
            this.baseMagicAttack = baseMagicAttack;
            this.baseMagicResist = baseMagicResist;
            this.referenceId = referenceId;
            this.hairColor = hairColor;
            this.skinColor = skinColor;
            this.clothColor = clothColor;
            this.hairStyle = hairStyle;
            this.mustacheStyle = mustacheStyle;
            this.clothStyle = clothStyle;
        }
    }
}
