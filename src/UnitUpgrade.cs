using System;

namespace EllaLor
{
    /// <summary>
    /// One row of the upgrade table of a unit type: what a unit of that level needs and gains.
    /// </summary>
    [Serializable]
    public class UnitUpgrade
    {
        public UnitType unitType;
        public int level;
        public int exp;         // exp needed to reach the level
        public int sp;          // SP to spawn the unit
        public int capacity;    // projectiles beyond the base 8
        public int life;        // stat bonuses of the level
        public int attack;
        public int defense;
        public int efficiency;
        public int magicAttack;
        public int magicResist;
    }
}
