/*
 * A pooled projectile that points along its rigidbody's velocity and, on its first qualifying
 * trigger contact, deals damage and returns itself to the object pool. Init copies the damage
 * values, target camp mask and sources onto the instance, and caches level and camp from the first
 * non-null source: unit, then tower, then trap. OnTriggerEnter branches on triggerType. Entity
 * mode damages a single unit or tower, while terrain mode deals area damage around the block it
 * hits through the stage manager's grid helpers. A timer started in OnEnable recycles the
 * projectile after timeToAlive seconds unless a hit cancels it first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EllaLor
{
    public class HighAngleProjectile : MonoBehaviour
    {
        public float timeToAlive = 5f;

        private StageManager _sm;
        /// <summary>
        /// Looked up lazily by tag on first access and then cached, so the scene search runs once
        /// per instance; only the terrain branch reads it.
        /// </summary>
        public StageManager sm
        {
            get
            {
                if(_sm == null)
                {
                    _sm = GameObject.FindGameObjectWithTag("StageManager").GetComponent<StageManager>();
                }

                return _sm;
            }
        }

        /// <summary>
        /// The new modifier hides the inherited Component member of the same name; Awake fills it
        /// with this object's Rigidbody.
        /// </summary>
        new Rigidbody rigidbody;

        public Transform body;

        public int physicalDamage;
        public int magicDamage;
        public UnitThinker fromUnitThinker;
        public TowerComponent fromTower;
        public Camp enemyMask;
        public TrailRenderer trail;
        /// <summary>
        /// Colliders on these objects are ignored before any layer check, so the projectile passes
        /// through them without being recycled.
        /// </summary>
        public List<GameObject> skipTriggerObjects;

        #region 특수효과 화살
        public ParticleSystem flameEffect;
        public ParticleSystem lightningEffect;
        public GameObject normalArrowBody;
        public GameObject coldArrowBody;

        #endregion

        public ProjectileTriggerType triggerType;
        [Header("Sound Effect")]
        public string triggerSound = string.Empty;
        float fromRateAttack;
        float fromRateMagic;
        int fromLevel;
        /// <summary>
        /// Passed to the tower damage calls as the attacker's camp.
        /// </summary>
        Camp fromCamp;

        void Awake() 
        {
            rigidbody = gameObject.GetComponent<Rigidbody>();    
        }

        void OnEnable()
        {
            // OnEnable runs every time the pool reactivates the object, so each reuse gets a fresh
            // lifetime; hit paths call CancelInvoke so this pending timer cannot recycle an
            // instance that is already back in the pool.
            Invoke("AutoDestroy", timeToAlive);
        }

        /// <summary>
        /// fromTrap is not stored; it only supplies the cached rates, level and camp when neither a
        /// unit nor a tower source is given.
        /// </summary>
        public void Init(int physicalDamage, int magicDamage, Camp enemyMask, UnitThinker fromUnitThinker, TowerComponent fromTower, TrapComponent fromTrap, List<GameObject> skipTriggerObjects, Color trailColor)
        {
            this.physicalDamage = physicalDamage;
            this.magicDamage = magicDamage;
            this.enemyMask = enemyMask;
            this.fromUnitThinker = fromUnitThinker;
            this.fromTower = fromTower;
            this.skipTriggerObjects = skipTriggerObjects;

            trail.startColor = trail.endColor = trailColor;
            trail.material.color = trailColor;

            if(fromUnitThinker != null)
            {
                fromRateAttack = fromUnitThinker.unitHealth.rate_attack;
                fromRateMagic = fromUnitThinker.unitHealth.rate_magic;

                fromLevel = fromUnitThinker.unitData.unitMeta.level;
                fromCamp = fromUnitThinker.myCamp;
            }
            else if(fromTower != null)
            {
                // A tower source must be an AttackTower, otherwise this explicit cast throws
                // InvalidCastException.
                AttackTower tower = (AttackTower)fromTower;
                fromRateAttack = tower.rate_attack;
                fromRateMagic = tower.rate_magic;

                fromLevel = tower.towerData.towerMeta.level;
                fromCamp = tower.camp;
            }
            else if(fromTrap != null)
            {
                // A trap has no rate stats of its own, so its raw damage values are used as the
                // rates.
                fromRateAttack = physicalDamage;
                fromRateMagic = magicDamage;

                fromLevel = fromTrap.trapData.trapMeta.level;
                fromCamp = fromTrap.myCamp;
            }
        }

        void Update()
        {
            // Turns the visual body along the flight arc each frame, so a lobbed shot tilts
            // nose-down as it falls.
            body.forward = rigidbody.velocity;
        }

        void OnTriggerEnter(Collider other)
        {
            if(skipTriggerObjects != null)
            {
                foreach(GameObject go in skipTriggerObjects)
                {
                    if(other.gameObject == go)
                    {
                        return;
                    }
                }
            }

            // Entity mode hits single targets and also stops on Thing, Terrain and Wall layers;
            // other layers are ignored.
            if(triggerType == ProjectileTriggerType.entity)
            {
                if(other.gameObject.layer == LayerMask.NameToLayer("Unit"))
                {
                    UnitThinker unitThinker = other.GetComponent<UnitThinker>();

                    // Hitting its own shooter returns without recycling, so flight continues. When
                    // both sides are null, for example a Unit-layer collider with no UnitThinker
                    // struck by a tower shot, this also returns early.
                    if(unitThinker == fromUnitThinker)
                    {
                        return;
                    }

                    // Only units in the enemy mask take damage, but any Unit-layer hit that gets
                    // past the check above still recycles the projectile, so friendly units block
                    // it.
                    if(unitThinker != null && UnitThinker.GetCampMaskStatus(enemyMask, unitThinker.myCamp))
                    {
                        unitThinker.unitHealth.TakeDamage(physicalDamage, magicDamage, Direction.none, false, fromUnitThinker);
                    }

                    CancelInvoke("AutoDestroy");
                    ObjectPool.Recycle(gameObject);
                }
                else if(other.gameObject.layer == LayerMask.NameToLayer("Tower"))
                {
                    TowerComponent towerComponent = other.GetComponent<TowerComponent>();

                    // As with units, hitting its own tower returns without recycling.
                    if(towerComponent == fromTower)
                    {
                        return;
                    }

                    if(towerComponent != null && UnitThinker.GetCampMaskStatus(enemyMask, towerComponent.camp))
                    {
                        // Each tower type takes one combined amount, for example 10 physical plus
                        // 5 magic becomes 15, and only the matching subtype component is fetched;
                        // a type outside these five takes no damage but still recycles the
                        // projectile.
                        if(towerComponent.towerType == TowerType.domain)
                        {
                            DomainTower tower = towerComponent.GetComponent<DomainTower>();
                            tower.DomainTowerTakeDamage(physicalDamage + magicDamage, fromUnitThinker, fromCamp);
                        }
                        else if(towerComponent.towerType == TowerType.attack)
                        {
                            AttackTower tower = towerComponent.GetComponent<AttackTower>();
                            tower.AttackTowerTakeDamage(physicalDamage + magicDamage, fromUnitThinker, fromCamp);
                        }
                        else if(towerComponent.towerType == TowerType.spawn)
                        {
                            SpawnTower tower = towerComponent.GetComponent<SpawnTower>();
                            tower.SpawnTowerTakeDamage(physicalDamage + magicDamage, fromUnitThinker, fromCamp);
                        }
                        else if(towerComponent.towerType == TowerType.nexus)
                        {
                            NexusTower tower = towerComponent.GetComponent<NexusTower>();
                            tower.NexusTowerTakeDamage(physicalDamage + magicDamage, fromUnitThinker, fromCamp);
                        }
                        else if(towerComponent.towerType == TowerType.wall)
                        {
                            WallTower tower = towerComponent.GetComponent<WallTower>();
                            tower.WallTowerTakeDamage(physicalDamage + magicDamage, fromUnitThinker, fromCamp);
                        }
                    }

                    CancelInvoke("AutoDestroy");
                    ObjectPool.Recycle(gameObject);
                }
                else if(other.gameObject.layer == LayerMask.NameToLayer("Thing"))
                {
                    // Thing, Terrain and Wall colliders absorb the shot with no damage.
                    CancelInvoke("AutoDestroy");
                    ObjectPool.Recycle(gameObject);
                }
                else if(other.gameObject.layer == LayerMask.NameToLayer("Terrain"))
                {
                    CancelInvoke("AutoDestroy");
                    ObjectPool.Recycle(gameObject);
                }
                else if(other.gameObject.layer == LayerMask.NameToLayer("Wall"))
                {
                    CancelInvoke("AutoDestroy");
                    ObjectPool.Recycle(gameObject);
                }
            }
            else if(triggerType == ProjectileTriggerType.terrain)
            {
                // Terrain mode ignores units and towers on contact and reacts only to Terrain
                // colliders.
                if(other.gameObject.layer == LayerMask.NameToLayer("Terrain"))
                {
                    BlockComponent block = other.gameObject.GetComponent<BlockComponent>();

                    if(block != null)
                    {
                        RoomComponent roomComp = sm.currentRoomComponent;

                        // Radius in grid nodes around the struck block's map node that
                        // GetBombRange expands into attackGrids.
                        int bombRange = 1;

                        if(!triggerSound.Equals(string.Empty))
                        {
                            SoundManager.Instance.Play(triggerSound);
                        }

                        // The same grid list feeds each damage call and the effect below, so
                        // units, things and towers share one blast area.
                        List<MapNode> attackGrids = sm.um.GetBombRange(roomComp.roomData, block.mapNode, bombRange);

                        //폭발 1단위 안에 있는 적 유닛 검색 후 데미지 부여
                        sm.um.AttackUnitOnGrids(roomComp.roomData, attackGrids, enemyMask, physicalDamage, 0, block.mapNode, true, fromUnitThinker);

                        //폭발 1단위 안에 있는 지물 검색 후 데미지 부여
                        sm.um.AttackThingOnGrids(roomComp.roomData, AttackType.explosion, attackGrids, physicalDamage, false, false, fromUnitThinker);

                        //폭발 1단위 안에 있는 건물 검색 후 데미지 부여
                        if(fromUnitThinker != null)
                        {
                            // Tower damage in the blast needs a unit shooter; tower- or trap-fired
                            // shells skip this step.
                            sm.um.AttackTowerOnGrids(roomComp.roomData, AttackType.explosion, attackGrids, enemyMask, physicalDamage, fromUnitThinker);
                        }

                        //폭발 이펙트 소환
                        sm.um.MakeExplosionEffect(attackGrids);
                    }

                    // Recycled even when the Terrain collider has no BlockComponent, in which case
                    // no explosion happens.
                    CancelInvoke("AutoDestroy");
                    ObjectPool.Recycle(gameObject);
                }
            }
        }

        /// <summary>
        /// Runs only if no hit cancelled the timer within timeToAlive seconds.
        /// </summary>
        void AutoDestroy()
        {
            ObjectPool.Recycle(gameObject);
        }
    }
}
