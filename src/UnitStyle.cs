using System;

namespace EllaLor
{
    /// <summary>
    /// How a unit looks (skeletons, goblins). Colours are keys of RepositoryManager.GetColor.
    /// </summary>
    [Serializable]
    public class UnitStyle
    {
        public string unitId;
        public string hairColor;
        public string skinColor;

        public UnitStyle(string unitId, string hairColor, string skinColor)
        {
            this.unitId = unitId;
            this.hairColor = hairColor;
            this.skinColor = skinColor;
        }
    }

    /// <summary>
    /// How a human or giant looks: colours and the numbers of its hair, mustache and cloth models.
    /// </summary>
    [Serializable]
    public class HumanUnitStyle : UnitStyle
    {
        public string clothColor;
        public int hairStyle;
        public int mustacheStyle;
        public int clothStyle;

        public HumanUnitStyle(string unitId, string hairColor, string skinColor, string clothColor, int hairStyle, int mustacheStyle, int clothStyle)
            : base(unitId, hairColor, skinColor)
        {
            this.clothColor = clothColor;
            this.hairStyle = hairStyle;
            this.mustacheStyle = mustacheStyle;
            this.clothStyle = clothStyle;
        }
    }
}
