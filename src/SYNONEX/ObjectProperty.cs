using System;
using EllaLor;

namespace SYNONEX
{
    /// <summary>
    /// The state of one object on the map (thing, item, tower, unit or marker): read from the room map's
    /// object properties or made by the game.
    /// </summary>
    [Serializable]
    public class ObjectProperty
    {
        public string objectId;
        public string objectType;   // a ThingType, TowerType, UnitType or ItemType name
        public Direction direction;
        public string camp;         // a Camp name
        public string contents;     // item dropped when destroyed or killed
        public int quantity;
        public int level;
        public int exp;
        public int life = -1;       // -1: full life
        public bool isObstacle;
        public bool isDestroyed;
        public bool isDead;
        public bool isRevived;
        public bool isBoss;
        public bool isOpponentUnit;
    }
}
