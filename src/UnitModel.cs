/*
 * UnitModel holds a unit's kind, base stats and creation time, and an optional UnitMeta holds its
 * level, exp and rebirth count. Both types are serializable and have an empty constructor for
 * deserializers. Clone returns a copy with its own UnitMeta, so changing the clone's level or exp
 * leaves the source unchanged.
 */
using System;

namespace EllaLor
{
    /// <summary>
    /// A unit: its kind and base stats (from the data or the server), and its progress (unitMeta).
    /// </summary>
    [Serializable]
    public class UnitModel : ICloneable
    {
        public string unitId;
        public UnitType unitType;
        public UnitGrade unitGrade;
        public string name;
        public int baseAttack;
        public int baseEfficiency;
        public int baseDefense;
        public int baseLife;
        public int baseMagicAttack;
        public int baseMagicResist;
        public string referenceId;
        public string portrait;
        public DateTime creationDateTime;
        public UnitMeta unitMeta;

        public UnitModel()
        {

        }

        public UnitModel(string unitId, UnitType unitType, UnitGrade unitGrade, string name, int baseAttack, int baseEfficiency, int baseDefense, int baseLife,
        int baseMagicAttack, int baseMagicResist, string referenceId, string portrait, DateTime creationDateTime)
        {
            this.unitId = unitId;
            this.unitType = unitType;
            this.unitGrade = unitGrade;
            this.name = name;
            this.baseAttack = baseAttack;
            this.baseEfficiency = baseEfficiency;
            this.baseDefense = baseDefense;
            this.baseLife = baseLife;
            this.baseMagicAttack = baseMagicAttack;
            this.baseMagicResist = baseMagicResist;
            this.referenceId = referenceId;
            this.portrait = portrait;
            this.creationDateTime = creationDateTime;
        }

        public object Clone()
        {
            // MemberwiseClone copies every field; strings are immutable and the other fields are
            // values, so only unitMeta would be shared and needs its own copy.
            UnitModel clone = (UnitModel)MemberwiseClone();
            // A null unitMeta stays null in the clone.
            if (unitMeta != null)
            {
                clone.unitMeta = (UnitMeta)unitMeta.Clone();
            }
            return clone;
        }
    }

    /// <summary>
    /// A unit's progress. exp -1 marks a stage unit.
    /// </summary>
    [Serializable]
    public class UnitMeta : ICloneable
    {
        public string unitId;
        public int level;
        public int exp;
        public int rebirth;

        public UnitMeta()
        {

        }

        public UnitMeta(string unitId, int level, int exp, int rebirth)
        {
            this.unitId = unitId;
            this.level = level;
            this.exp = exp;
            this.rebirth = rebirth;
        }

        public object Clone()
        {
            // All four fields are strings or ints, so a new object with the same values is a full
            // copy.
            return new UnitMeta(unitId, level, exp, rebirth);
        }
    }
}
