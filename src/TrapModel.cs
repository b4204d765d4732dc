/*
 * Trap records. TrapModel holds a trap's type and attack, TrapUpgrade holds the attack for a type
 * at a level, and TrapMeta holds a trap id with its level. Unlike the tower records, none of these
 * can be cloned.
 */
using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    [System.Serializable]
    public class TrapModel
    {
        public string trapId;
        public TrapType trapType;
        public int attack;
        /// <summary>
        /// Set by neither constructor, so it stays null until assigned.
        /// </summary>
        public TrapMeta trapMeta;

        public TrapModel()
        {

        }

        public TrapModel(string trapId, TrapType trapType, int attack)
        {
            this.trapId = trapId;
            this.trapType = trapType;
            this.attack = attack;
        }
    }

    [System.Serializable]
    public class TrapUpgrade
    {
        public TrapType trapType;
        public int level;
        public int attack;


        public TrapUpgrade(TrapType trapType, int level, int attack)
        {
            this.trapType = trapType;
            this.level = level;
            this.attack = attack;
        }
    }


    [System.Serializable]
    public class TrapMeta
    {
        public string trapId;
        public int level;

        public TrapMeta()
        {

        }
        public TrapMeta(string trapId, int level)
        {
            this.trapId = trapId;
            this.level = level;
        }
    }

}
