/*
 * Tower data records, plus TowerSetModel, which picks a tower id of each kind from weighted
 * ranges. Each pick draws a roll from GameManager's shared System.Random. It returns the id of the
 * first record whose half-open [startValue, endValue) holds the roll. It falls back to a fixed
 * default id when the list is null or empty or no range matches. TowerModel and TowerMeta provide
 * Clone for copies, while TowerUpgrade and TowerSetRecord only hold values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SYNONEX;
namespace EllaLor
{
    [System.Serializable]
    public class TowerModel : ICloneable
    {
        public string towerId;
        public TowerType towerType;
        public int life;
        public int attack;
        /// <summary>
        /// Set by neither constructor and not copied by Clone.
        /// </summary>
        public TowerMeta towerMeta;

        public TowerModel()
        {

        }

        public TowerModel(string towerId, TowerType towerType, int life, int attack)
        {
            this.towerId = towerId;
            this.towerType = towerType;
            this.life = life;
            this.attack = attack;
        }

        /// <summary>
        /// Copies the four scalar fields into a new instance. towerMeta is not copied, so the
        /// clone's towerMeta is null.
        /// </summary>
        public object Clone()
        {
            return new TowerModel()
            {
                towerId = this.towerId,
                towerType = this.towerType,
                life = this.life,
                attack = this.attack
            };
        }
    }

    /// <summary>
    /// A tower id with its level and exp. Clone copies all three fields.
    /// </summary>
    [System.Serializable]
    public class TowerMeta : ICloneable
    {
        public string towerId;
        public int level;
        public int exp;

        public TowerMeta()
        {

        }
        public TowerMeta(string towerId, int level)
        {
            this.towerId = towerId;
            this.level = level;
        }
        public TowerMeta(string towerId, int level, int exp)
        {
            this.towerId = towerId;
            this.level = level;
            this.exp = exp;
        }
        public object Clone()
        {
            return new TowerMeta()
            {
                towerId = this.towerId,
                level = this.level,
                exp = this.exp
            };
        }
    }


    /// <summary>
    /// Stat values for one tower type at one level, with no logic of their own.
    /// </summary>
    [System.Serializable]
    public class TowerUpgrade
    {
        public TowerType towerType;
        public int level;
        public int exp;
        public int life;
        public int attack;
        public int capacity;

        public TowerUpgrade(TowerType towerType, int level, int exp, int life, int attack, int capacity)
        {
            this.towerType = towerType;
            this.level = level;
            this.exp = exp;
            this.life = life;
            this.attack = attack;
            this.capacity = capacity;
        }
    }

    /// <summary>
    /// Holds one record list and one roll bound per tower kind. The constructor takes no wall
    /// records or wall bound, so wallTowerSetRecords stays empty and maxWallTowerRange stays 0
    /// unless assigned later.
    /// </summary>
    [System.Serializable]
    public class TowerSetModel
    {
        public int towerSetId;
        public List<TowerSetRecord> nexusTowerSetRecords = new List<TowerSetRecord>();
        public List<TowerSetRecord> attackTowerSetRecords = new List<TowerSetRecord>();
        public List<TowerSetRecord> spawnTowerSetRecords = new List<TowerSetRecord>();
        public List<TowerSetRecord> domainTowerSetRecords = new List<TowerSetRecord>();
        public List<TowerSetRecord> wallTowerSetRecords = new List<TowerSetRecord>();
        /// <summary>
        /// Each max is the exclusive upper bound of the roll for that kind. A roll outside every
        /// record's range is logged and gets the default id.
        /// </summary>
        public int maxNexusTowerRange;
        public int maxAttackTowerRange;
        public int maxSpawnTowerRange;
        public int maxDomainTowerRange;
        public int maxWallTowerRange;

        public TowerSetModel(int towerSetId, List<TowerSetRecord> nexusTowerSetRecords,
        List<TowerSetRecord> attackTowerSetRecords, List<TowerSetRecord> spawnTowerSetRecords,
        List<TowerSetRecord> domainTowerSetRecords, int maxNexusTowerRange, int maxAttackTowerRange,
        int maxSpawnTowerRange, int maxDomainTowerRange)
        {
            this.towerSetId = towerSetId;
            this.nexusTowerSetRecords = nexusTowerSetRecords;
            this.attackTowerSetRecords = attackTowerSetRecords;
            this.spawnTowerSetRecords = spawnTowerSetRecords;
            this.domainTowerSetRecords = domainTowerSetRecords;
            this.maxNexusTowerRange = maxNexusTowerRange;
            this.maxAttackTowerRange = maxAttackTowerRange;
            this.maxSpawnTowerRange = maxSpawnTowerRange;
            this.maxDomainTowerRange = maxDomainTowerRange;
        }

        /// <summary>
        /// Shared with every other user of GameManager.Instance.prng, so each pick advances the
        /// same sequence.
        /// </summary>
        System.Random prng
        {
            get
            {
                return GameManager.Instance.prng;
            }
        }

        /// <summary>
        /// Draws first, then checks the list, so even the empty-list default consumes one roll.
        /// System.Random.Next(0, max) returns 0 to max - 1; a max of 0 yields 0 and a negative max
        /// throws. With records [0,30) and [30,100) and max 100, a roll of 45 returns the second
        /// record's id.
        /// </summary>
        public string GetNexusTowerId()
        {
            int maxNexusTowerRandomValue = prng.Next(0, maxNexusTowerRange);


            if (nexusTowerSetRecords == null || nexusTowerSetRecords.Count == 0)
            {
                return "tower_nexus";
            }


            for (int i = 0; i < nexusTowerSetRecords.Count; i++)
            {
                if (nexusTowerSetRecords[i].startValue <= maxNexusTowerRandomValue && maxNexusTowerRandomValue < nexusTowerSetRecords[i].endValue)
                {

                    return nexusTowerSetRecords[i].towerId;

                }
            }

            Debug.Log("random number(" + maxNexusTowerRandomValue + ") is out of maxNexusTowerRange(" + maxNexusTowerRange + ")");
            return "tower_nexus";
        }

        /// <summary>
        /// The same roll-then-match steps as GetNexusTowerId, over the attack records and bound,
        /// defaulting to "tower_magictower".
        /// </summary>
        public string GetAttackTowerId()
        {
            int maxAttackTowerRandomValue = prng.Next(0, maxAttackTowerRange);


            if (attackTowerSetRecords == null || attackTowerSetRecords.Count == 0)
            {
                return "tower_magictower";
            }




            for (int i = 0; i < attackTowerSetRecords.Count; i++)
            {
                if (attackTowerSetRecords[i].startValue <= maxAttackTowerRandomValue && maxAttackTowerRandomValue < attackTowerSetRecords[i].endValue)
                {

                    return attackTowerSetRecords[i].towerId;

                }
            }

            Debug.Log("random number(" + maxAttackTowerRandomValue + ") is out of maxAttackTowerRange(" + maxAttackTowerRange + ")");
            return "tower_magictower";

        }

        /// <summary>
        /// The same roll-then-match steps over the spawn records and bound, defaulting to
        /// "tower_coffin".
        /// </summary>
        public string GetSpawnTowerId()
        {
            int maxSpawnTowerRandomValue = prng.Next(0, maxSpawnTowerRange);


            if (spawnTowerSetRecords == null || spawnTowerSetRecords.Count == 0)
            {
                return "tower_coffin";
            }




            for (int i = 0; i < spawnTowerSetRecords.Count; i++)
            {
                if (spawnTowerSetRecords[i].startValue <= maxSpawnTowerRandomValue && maxSpawnTowerRandomValue < spawnTowerSetRecords[i].endValue)
                {

                    return spawnTowerSetRecords[i].towerId;

                }
            }

            Debug.Log("random number(" + maxSpawnTowerRandomValue + ") is out of maxSpawnTowerRange(" + maxSpawnTowerRange + ")");
            return "tower_coffin";
        }

        /// <summary>
        /// The same roll-then-match steps over the domain records and bound, defaulting to
        /// "tower_pylon".
        /// </summary>
        public string GetDomainTowerId()
        {
            int maxDomainTowerRandomValue = prng.Next(0, maxDomainTowerRange);


            if (domainTowerSetRecords == null || domainTowerSetRecords.Count == 0)
            {
                return "tower_pylon";
            }




            for (int i = 0; i < domainTowerSetRecords.Count; i++)
            {
                if (domainTowerSetRecords[i].startValue <= maxDomainTowerRandomValue && maxDomainTowerRandomValue < domainTowerSetRecords[i].endValue)
                {

                    return domainTowerSetRecords[i].towerId;

                }
            }

            Debug.Log("random number(" + maxDomainTowerRandomValue + ") is out of maxDomainTowerRange(" + maxDomainTowerRange + ")");
            return "tower_pylon";
        }


        /// <summary>
        /// The same steps over the wall records. With the constructor's defaults (empty list, bound
        /// 0) it rolls 0 and returns "tower_wall_test".
        /// </summary>
        public string GetWallTowerId()
        {
            int maxWallTowerRandomValue = prng.Next(0, maxWallTowerRange);


            if (wallTowerSetRecords == null || wallTowerSetRecords.Count == 0)
            {
                return "tower_wall_test";
            }




            for (int i = 0; i < wallTowerSetRecords.Count; i++)
            {
                if (wallTowerSetRecords[i].startValue <= maxWallTowerRandomValue && maxWallTowerRandomValue < wallTowerSetRecords[i].endValue)
                {

                    return wallTowerSetRecords[i].towerId;

                }
            }

            Debug.Log("random number(" + maxWallTowerRandomValue + ") is out of maxWallTowerRange(" + maxWallTowerRange + ")");
            return "tower_wall_test";
        }
    }

    /// <summary>
    /// The Get methods test startValue as inclusive and endValue as exclusive. They do not read
    /// frequency.
    /// </summary>
    [System.Serializable]
    public class TowerSetRecord
    {
        public string towerId;
        public int frequency;
        public int startValue;
        public int endValue;
        public TowerSetRecord(string towerId, int frequency, int startValue, int endValue)
        {
            this.towerId = towerId;
            this.frequency = frequency;
            this.startValue = startValue;
            this.endValue = endValue;
        }
    }
}
