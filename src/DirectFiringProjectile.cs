/*
 * The shot is pooled. Init records its damage, its source (a unit, tower or trap) and the camps it
 * may hurt, then launches it at a constant speed. A trigger contact decides the outcome by the
 * other collider's layer: enemy units take split physical and magic damage, enemy towers take the
 * sum through their type's own damage method, and things, terrain and walls only stop it. Every
 * stop, and the timeout as well, hands the object back to ObjectPool.
 */
using UnityEngine;

namespace EllaLor
{
    /// <summary>
    /// The magic ball: flies straight along its forward and hits the first enemy unit or tower on its way.
    /// </summary>
    public class DirectFiringProjectile : MonoBehaviour
    {
        public float timeToAlive = 5f;
        public float speed = 8f;

        new Rigidbody rigidbody;

        public int physicalDamage;
        public int magicDamage;
        public UnitThinker fromUnitThinker;
        public TowerComponent fromTower;
        public TrapComponent fromTrap;
        public Camp enemyMask;
        public TrailRenderer trail;
        Camp fromCamp;

        void Awake()
        {
            rigidbody = gameObject.GetComponent<Rigidbody>();
        }

        void OnEnable()
        {
            // Scheduled each time the object is enabled, so a reused shot gets a fresh lifetime.
            Invoke("AutoDestroy", timeToAlive);
        }

        public void Init(int physicalDamage, int magicDamage, Camp enemyMask, UnitThinker fromUnitThinker, TowerComponent fromTower, TrapComponent fromTrap, Color trailColor)
        {
            this.physicalDamage = physicalDamage;
            this.magicDamage = magicDamage;
            this.enemyMask = enemyMask;
            this.fromUnitThinker = fromUnitThinker;
            this.fromTower = fromTower;
            this.fromTrap = fromTrap;

            trail.startColor = trail.endColor = trailColor;
            trail.material.color = trailColor;

            // The camp is taken from the first source that is set, checked in the order unit,
            // tower, trap.
            if (fromUnitThinker != null)
            {
                fromCamp = fromUnitThinker.myCamp;
            }
            else if (fromTower != null)
            {
                fromCamp = fromTower.camp;
            }
            else if (fromTrap != null)
            {
                fromCamp = fromTrap.myCamp;
            }

            // The velocity is fixed here from the current forward, so the caller has to aim the
            // transform before calling Init. Without gravity the shot flies in a straight line.
            rigidbody.useGravity = false;
            rigidbody.velocity = transform.forward * speed;
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer("Unit"))
            {
                UnitThinker unitThinker = other.GetComponent<UnitThinker>();

                // The shot passes through the unit that fired it. When both sides are null, for
                // example a tower's shot meeting a Unit-layer collider that has no UnitThinker,
                // the test is also true and the shot flies on.
                if (unitThinker == fromUnitThinker)
                {
                    return;
                }

                // A unit that is not in enemyMask takes no damage but still stops the shot below,
                // so allies block it.
                if (unitThinker != null && UnitThinker.GetCampMaskStatus(enemyMask, unitThinker.myCamp))
                {
                    unitThinker.unitHealth.TakeDamage(physicalDamage, magicDamage, Direction.none, false, fromUnitThinker);
                }

                // Cancelling the timer keeps it from firing later and recycling the object again,
                // possibly after it has been reused.
                CancelInvoke("AutoDestroy");
                ObjectPool.Recycle(gameObject);
            }
            else if (other.gameObject.layer == LayerMask.NameToLayer("Tower"))
            {
                TowerComponent towerComponent = other.GetComponent<TowerComponent>();

                if (towerComponent == fromTower)
                {
                    return;
                }

                if (towerComponent != null && UnitThinker.GetCampMaskStatus(enemyMask, towerComponent.camp))
                {
                    // Towers take a single damage value, physical plus magic, together with the
                    // attacker's camp. A tower type that is not listed here takes nothing, yet the
                    // shot is still recycled.
                    if (towerComponent.towerType == TowerType.domain)
                    {
                        towerComponent.GetComponent<DomainTower>().DomainTowerTakeDamage(physicalDamage + magicDamage, fromUnitThinker, fromCamp);
                    }
                    else if (towerComponent.towerType == TowerType.attack)
                    {
                        towerComponent.GetComponent<AttackTower>().AttackTowerTakeDamage(physicalDamage + magicDamage, fromUnitThinker, fromCamp);
                    }
                    else if (towerComponent.towerType == TowerType.spawn)
                    {
                        towerComponent.GetComponent<SpawnTower>().SpawnTowerTakeDamage(physicalDamage + magicDamage, fromUnitThinker, fromCamp);
                    }
                    else if (towerComponent.towerType == TowerType.nexus)
                    {
                        towerComponent.GetComponent<NexusTower>().NexusTowerTakeDamage(physicalDamage + magicDamage, fromUnitThinker, fromCamp);
                    }
                    else if (towerComponent.towerType == TowerType.wall)
                    {
                        towerComponent.GetComponent<WallTower>().WallTowerTakeDamage(physicalDamage + magicDamage, fromUnitThinker, fromCamp);
                    }
                }

                CancelInvoke("AutoDestroy");
                ObjectPool.Recycle(gameObject);
            }
            else if (other.gameObject.layer == LayerMask.NameToLayer("Thing")
                || other.gameObject.layer == LayerMask.NameToLayer("Terrain")
                || other.gameObject.layer == LayerMask.NameToLayer("Wall"))
            {
                // Solid scenery absorbs the shot. A collider on any other layer lets it pass
                // without effect.
                CancelInvoke("AutoDestroy");
                ObjectPool.Recycle(gameObject);
            }
        }

        void AutoDestroy()
        {
            ObjectPool.Recycle(gameObject);
        }
    }
}
