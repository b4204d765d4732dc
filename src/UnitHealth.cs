/*
 * Holds a grid unit's combat stats, life, shield and health bar, and drives its action animations.
 * Setup resets a unit that may have been used before: it clears flags, routes damage and death
 * events to the room, computes stats through UpdateProp and prepares the health bar. Most actions
 * run in two steps. A start method sets a busy flag and fires a trigger through
 * SetAnimationTrigger, which also sets animator speed and duration. The matching Action method
 * applies the effect, then a helper coroutine restores speed and clears the flag after half the
 * duration. TakeDamage spends shield first, then life, updates the UI, raises OnTakeDamage and
 * calls Die when life reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EllaLor
{
    /// <summary>
    /// Implements IDamageable. Most members reach the room, movement, equipment and UI through the
    /// UnitThinker on the same GameObject.
    /// </summary>
    public class UnitHealth : MonoBehaviour, IDamageable
    {
        /// <summary>
        /// Raised from Die with the dying unit and the killer. The killer may be null, as Die's own
        /// null check allows.
        /// </summary>
        public delegate void OnDeadHandler(UnitThinker myUnitThinker, UnitThinker fromUnitThinker);

        /// <summary>
        /// Raised from TakeDamage after life and the health bar are updated, with the hit unit and
        /// the source unit.
        /// </summary>
        public delegate void TakeDamageHandler(UnitThinker myUnitThinker, UnitThinker fromUnitThinker);


        /// <summary>
        /// Cached in Awake. Nearly every method dereferences it, so the GameObject must carry a
        /// UnitThinker before any of them runs.
        /// </summary>
        private UnitThinker unitThinker;
        /// <summary>
        /// Half of this is the lock time in AttackHelper. SetAnimationTrigger overwrites it for
        /// attack and kick triggers, for example 1/attackSpeed for humanoid attacks.
        /// </summary>
        public float attackDuration = 0.4f;
        /// <summary>
        /// Overwritten with 1/workSpeed each time the "mining" trigger is fired. MiningHelper waits
        /// half of it.
        /// </summary>
        public float miningDuration = 0.4f;
        /// <summary>
        /// Never changed here. Both GatheringHelper and InteractHelper wait half of it, 0.2 s by
        /// default.
        /// </summary>
        public float interactDuration = 0.4f;

        /// <summary>
        /// These three flags act as one action lock. Mining, Gathering, Interact, MagicAttack and
        /// BowAttack start only when all three are false. KickAttack and MeleeAttack set
        /// isUnitAttacking without checking them.
        /// </summary>
        public bool isUnitAttacking = false;
        public bool isUnitMining = false;
        public bool isUnitInteracting = false;
        [Header("Spell")]
        public bool isFrenzy = false;
        /// <summary>
        /// Setup stops this if it is set, so a frenzy started before a re-setup does not keep
        /// running.
        /// </summary>
        public Coroutine frenzyCoroutine;
        /// <summary>
        /// Setup destroys this effect. Unity's overloaded == makes a destroyed object compare equal
        /// to null on later checks.
        /// </summary>
        public GameObject frenzyEffect;
        /// <summary>
        /// Setup clears this and stops potionCoroutine together with the shield reset.
        /// </summary>
        public bool isPotioning = false;
        public Coroutine potionCoroutine;

        [Header("Health UI")]
        public HealthUI healthUI;
        public Transform container_healthui;

        [Header("Props")]
        public int startingLife;
        public int startingMana;
        /// <summary>
        /// Current life. TakeDamage clamps it at 0 and copies it to unitOp.life, and Setup restores
        /// it from there unless that value is -1.
        /// </summary>
        public int life;
        /// <summary>
        /// Counts hits, not damage points. Each hit while shield &gt; 0 is fully absorbed and costs
        /// one point, whatever the physical or magic amount.
        /// </summary>
        public int shield;
        public int damage_physical;
        public int defense;
        public int damage_magic;
        public int resist_magic;

        /// <summary>
        /// The damage dealt to trees and rocks in MiningAction, computed in UpdateProp.
        /// </summary>
        public int efficiency;

        /// <summary>
        /// The four ratings are derived in UpdateProp from the damage, defense and resist values
        /// before any boss scaling is added.
        /// </summary>
        public float rate_attack;
        public float rate_defense;
        public float rate_magic;
        public float rate_resist;
        /// <summary>
        /// Stored as a float but set from an int cast, so any fractional block rate is truncated.
        /// </summary>
        public float rate_block;

        /// <summary>
        /// For human, skeleton and goblin attacks it becomes both the animator speed and the
        /// divisor of attackDuration. For example, 2.0 gives a 0.5 s duration and a 0.25 s lock in
        /// AttackHelper.
        /// </summary>
        public float attackSpeed;
        /// <summary>
        /// Used the same way for mining: a value of 2.0 gives miningDuration 0.5 and a 0.25 s wait
        /// in MiningHelper.
        /// </summary>
        public float workSpeed;

        [Header("SFX")]
        public string sfx_attack_bow = "bow_release";
        public string sfx_attack_magic = "magic";
        public string sfx_attack_melee = "dagger";

        [Header("Arrow, Magic Ball")]
        public Rigidbody magicBallPrefab;
        public Rigidbody bowArrowPrefab;
        public Rigidbody crossbowArrowPrefab;


        /// <summary>
        /// Chosen in MagicAttack or BowAttack and read later by the matching Action method. The
        /// shot aims at whatever was picked when the attack started.
        /// </summary>
        private UnitThinker targetUnitThinker;
        private TowerComponent targetTower;

        [Header("Death Effect")]
        public bool useDeathEffect;
        public string deathSound;

        [Header("Etc")]
        public bool dead = false;

        /// <summary>
        /// Flipped on every "move" trigger, so consecutive steps alternate legs.
        /// </summary>
        private bool isRightLeg;

        /// <summary>
        /// Driven only through SetAnimationTrigger, except for the speed resets in the helper
        /// coroutines and the Rebind in Setup.
        /// </summary>
        public Animator animator;

        /// <summary>
        /// Setup sets both events to null and then subscribes the room's handlers. Repeated setups
        /// therefore do not stack handlers from earlier rooms.
        /// </summary>
        public event TakeDamageHandler OnTakeDamage;
        public event OnDeadHandler OnDead;

        /// <summary>
        /// Runs before Setup, which relies on unitThinker being cached for the health bar color and
        /// stat lookups.
        /// </summary>
        private void Awake()
        {
            unitThinker = GetComponent<UnitThinker>();
        }

        /// <summary>
        /// Fires "reset" only when the controller declares a parameter of that name. Unity logs a
        /// warning when a missing trigger is set. The name falls through every branch of
        /// SetAnimationTrigger and is set as is.
        /// </summary>
        private void OnDisable()
        {
            bool hasParam = false;
            foreach (AnimatorControllerParameter param in animator.parameters)
            {
                if (param.name.Equals("reset"))
                {
                    hasParam = true;
                    break;
                }
            }

            if (hasParam)
            {
                SetAnimationTrigger("reset");
            }
        }

        /// <summary>
        /// Prepares the unit for a room. Every flag, event subscriber, timed effect and UI element
        /// left from an earlier use is reset before the unit acts again.
        /// </summary>
        public void Setup(UnitModel unitData, List<EquipmentSlot> equipmentSlots, SYNONEX.ObjectProperty unitOp, Camp myCamp, RoomComponent roomComponent)
        {
            bool hasParam = false;
            foreach (AnimatorControllerParameter param in animator.parameters)
            {
                if (param.name.Equals("reset"))
                {
                    hasParam = true;
                    break;
                }
            }

            if (hasParam)
            {
                SetAnimationTrigger("reset");
            }

            // Returns the animator to its default state after the reset trigger, so a unit reused
            // mid-animation starts clean.
            animator.Rebind();

            // 초기화
            targetUnitThinker = null;
            targetTower = null;
            dead = false;
            isUnitAttacking = false;
            isUnitMining = false;
            isUnitInteracting = false;

            // Clearing before adding leaves exactly the room's handler on each event after Setup.
            OnTakeDamage = null;
            OnTakeDamage += roomComponent.OnUnitTakeDamage;
            OnDead = null;
            OnDead += roomComponent.OnUnitDead;

            // Must come before the life assignment below, because UpdateProp recomputes
            // startingLife, including the boss bonus.
            UpdateStat(unitData, unitOp);
            UpdateProp(unitData, unitOp);

            // -1 means no saved life, so the unit starts full. Any other value is the life
            // TakeDamage last wrote back, so a wounded unit keeps its damage.
            if (unitOp.life != -1)
                life = unitOp.life;
            else
                life = startingLife;

            // A bar kept from an earlier setup is reused and only its rotation is re-applied. A
            // new one gets parent, scale and rotation from MakeHealthUI.
            if (healthUI == null)
            {
                // Create health bar
                healthUI = MakeHealthUI();
            }
            else
            {
                healthUI.transform.localRotation = Quaternion.Euler(new Vector3(40.0f, -45.0f, 0.0f));
            }

            // Runs for both new and reused bars, so the maximum and color always follow the
            // freshly computed startingLife and the unit's camp.
            healthUI.Init(startingLife, RepositoryManager.Instance.GetColor(unitThinker.myCamp.ToString() + "_darken"));
            healthUI.UpdateHpSlider(life);
            healthUI.SetLifeSliderActive(true);
            healthUI.SetShieldActive(false);
            healthUI.SetMessageCloudActive(false, string.Empty, 5);
            healthUI.SetFingerActive(false);

            // The heart color follows the myCamp argument: camp_a is red, every other camp blue.
            // The bar color above comes from unitThinker.myCamp instead.
            if (myCamp == Camp.camp_a)
            {
                healthUI.SetHeartColor(RepositoryManager.Instance.GetColor("heart_red"));
            }
            else
            {
                healthUI.SetHeartColor(RepositoryManager.Instance.GetColor("heart_blue"));
            }

            // Only ever switched on here. A non-boss unit keeps whatever crown state its bar
            // already had.
            if (unitOp.isBoss)
            {
                healthUI.SetCrownActive(true);
            }

            // The capacity indicator is shown only for a staff, bow or crossbow. An empty weapon
            // slot hides it, as does any other weapon type.
            EquipmentSlot equipmentSlot_weapon = equipmentSlots[UnitEquipment.weaponSlotIndex];
            if (equipmentSlot_weapon.itemData == null)
            {
                healthUI.SetCapacityActive(false);
            }
            else
            {
                WeaponModel weaponData = (WeaponModel)equipmentSlot_weapon.itemData;
                if (weaponData.weaponType == WeaponType.staff ||
                    weaponData.weaponType == WeaponType.bow ||
                    weaponData.weaponType == WeaponType.crossbow)
                {
                    healthUI.SetCapacityActive(true);
                }
                else
                {
                    healthUI.SetCapacityActive(false);
                }
            }

            // 프렌지
            isFrenzy = false;
            if (frenzyCoroutine != null)
            {
                StopCoroutine(frenzyCoroutine);
            }
            if (frenzyEffect != null)
            {
                Destroy(frenzyEffect);
            }

            // 포션
            shield = 0;
            isPotioning = false;
            if (potionCoroutine != null)
            {
                StopCoroutine(potionCoroutine);
            }
        }

        public void UpdateStat(UnitModel unitData, SYNONEX.ObjectProperty unitOp)
        {
            // unit item
            List<UnitItem> unitItems;
            if (unitThinker.myCamp == Camp.camp_a)
            {
                unitItems = PlayerManager.Instance.GetUnitItems(unitThinker.myCamp == Camp.camp_a, unitData.unitId);
            }
            else
            {
                unitItems = PlayerManager.Instance.GetUnitItems(unitThinker.myCamp == Camp.camp_a, unitData.unitId);
            }

            int level = -1;
            if (unitThinker.myCamp == Camp.camp_a)
            {
                var meta = RepositoryManager.Instance.GetPlayerUnitMeta(unitData.unitId);
                level = meta.level;
            }
            else
            {
                int currentStageId = GameManager.Instance.currentStageId;
                level = unitOp.level;
            }

            UnitUpgrade unitUpgrade = RepositoryManager.Instance.GetUnitUpgrade(unitData.unitType, level);
        }

        /// <summary>
        /// Recomputes every combat stat. Items come from the player for camp_a, from ArenaManager
        /// for opponent units, and from PlayerManager with false for other units. Level comes from
        /// the player's unit meta for camp_a and from unitOp.level otherwise.
        /// </summary>
        public void UpdateProp(UnitModel unitData, SYNONEX.ObjectProperty unitOp)
        {
            List<UnitItem> unitItems;
            if (unitThinker.myCamp == Camp.camp_a)
            {
                unitItems = PlayerManager.Instance.GetUnitItems(true, unitData.unitId);
            }
            else
            {
                if (unitOp.isOpponentUnit)
                {
                    unitItems = ArenaManager.Instance.GetUnitItems(unitData.unitId);
                }
                else
                {
                    unitItems = PlayerManager.Instance.GetUnitItems(false, unitData.unitId);
                }
            }

            int level = -1;
            if (unitThinker.myCamp == Camp.camp_a)
            {
                var meta = RepositoryManager.Instance.GetPlayerUnitMeta(unitData.unitId);
                level = meta.level;
            }
            else
            {
                int currentStageId = GameManager.Instance.currentStageId;
                level = unitOp.level;
            }

            // The upgrade row is looked up by unit type and level and then fed, with the items,
            // into each Stats call below.
            UnitUpgrade unitUpgrade = RepositoryManager.Instance.GetUnitUpgrade(unitData.unitType, level);

            // Each Stats result is truncated to an int by the cast. The boss block at the end adds
            // to these truncated values.
            startingLife = (int)Stats.GetStartingLife(unitData, unitUpgrade, unitItems, unitOp.isOpponentUnit);
            defense = (int)Stats.GetDefense(unitData, unitUpgrade, unitItems, unitOp.isOpponentUnit);
            resist_magic = (int)Stats.GetMagicResist(unitData, unitUpgrade, unitItems, unitOp.isOpponentUnit);


            // unitItems is indexed by slot position, so it must reach the weapon and tool indices.
            // An empty slot holds null.
            UnitItem unitItem_weapon = unitItems[UnitEquipment.weaponSlotIndex];
            WeaponModel weaponData = null;
            if (unitItem_weapon != null)
            {
                weaponData = (WeaponModel)RepositoryManager.Instance.GetItemData(unitItem_weapon.itemId);
            }

            UnitItem unitItem_tool = unitItems[UnitEquipment.toolSlotIndex];
            ToolModel toolData = null;
            if (unitItem_tool != null)
            {
                toolData = (ToolModel)RepositoryManager.Instance.GetItemData(unitItem_tool.itemId);
            }

            // The 0 passed to GetDamage and GetEfficiency is the same for all three calls.
            damage_physical = (int)Stats.GetDamage(unitData, unitUpgrade, unitItems, 0, DamageType.physical, unitOp.isOpponentUnit);
            damage_magic = (int)Stats.GetDamage(unitData, unitUpgrade, unitItems, 0, DamageType.magic, unitOp.isOpponentUnit);
            efficiency = (int)Stats.GetEfficiency(unitData, unitUpgrade, unitItems, 0, unitOp.isOpponentUnit);

            // Ratings take the pre-boss values, so a boss's rating matches a normal unit of the
            // same gear even though its actual damage and defense are higher.
            rate_attack = Stats.GetAttackRating(damage_physical, unitData.unitType);
            rate_defense = Stats.GetDefenseRating(defense);
            rate_magic = Stats.GetMagicRating(damage_magic, unitData.unitType);
            rate_resist = Stats.GetResistRating(resist_magic);
            rate_block = (int)Stats.GetBlockRate(unitItems, unitOp.isOpponentUnit);

            attackSpeed = Stats.GetAttackSpeed(unitData, unitUpgrade, unitItems);
            workSpeed = Stats.GetWorkSpeed(unitData, unitUpgrade, unitItems);

            // Boss scaling grows with level. At level 15 a boss gains 1500 life, and damage 60
            // becomes 60 + (int)(60*15/30) = 90. At level 30 each of the four stats doubles.
            if (unitOp.isBoss)
            {
                startingLife += level * 100;
                damage_physical += (int)(damage_physical * (float)level / 30);
                damage_magic += (int)(damage_magic * (float)level / 30);
                defense += (int)(defense * (float)level / 30);
                resist_magic += (int)(resist_magic * (float)level / 30);
            }
        }

        /// <summary>
        /// Starts mining only when no other action holds the lock. The hit itself is applied later
        /// by MiningAction.
        /// </summary>
        public void Mining()
        {
            if (!isUnitAttacking && !isUnitMining && !isUnitInteracting)
            {
                isUnitMining = true;
                SetAnimationTrigger("mining");
            }
        }

        /// <summary>
        /// Hits each tree or rock on the node in front. Trees also receive the facing direction,
        /// rocks do not. Enum.Parse throws an ArgumentException when objectType is not a ThingType
        /// name.
        /// </summary>
        public void MiningAction()
        {
            RoomModel roomData = unitThinker.sm.currentRoomData;
            RoomComponent roomComponent = unitThinker.sm.currentRoomComponent;
            MapNode frontMapNode = unitThinker.unitMovement.GetFrontMapNode();
            var thingList = roomComponent.GetThingGameObjectListFromMapNode(frontMapNode);
            if (thingList != null)
            {
                foreach (ThingComponent thing in thingList)
                {
                    ThingType tt = (ThingType)System.Enum.Parse(typeof(ThingType), thing.thingOp.objectType);
                    if (tt == ThingType.tree)
                    {
                        TreeComponent treeComponent = (TreeComponent)thing;
                        treeComponent.TakeDamage(efficiency, unitThinker.unitMovement.direction, unitThinker);
                        SoundManager.Instance.Play("axe_chop");
                    }
                    else if (tt == ThingType.rock)
                    {
                        RockComponent rockComponent = (RockComponent)thing;
                        rockComponent.TakeDamage(efficiency, unitThinker);
                        SoundManager.Instance.Play("pickaxe_chop");
                    }
                }
            }

            // Keeps the lock until half of miningDuration has passed. SetAnimationTrigger set that
            // duration to 1/workSpeed when mining began.
            StartCoroutine(MiningHelper());
        }

        /// <summary>
        /// Resets the speed that the "mining" trigger raised to workSpeed, then releases the lock.
        /// </summary>
        private IEnumerator MiningHelper()
        {
            yield return new WaitForSeconds(miningDuration / 2);
            animator.speed = 1f;
            isUnitMining = false;
        }

        /// <summary>
        /// Shares isUnitInteracting with Interact, so gathering and interacting block each other as
        /// well as mining and attacking.
        /// </summary>
        public void Gathering()
        {
            if (!isUnitAttacking && !isUnitMining && !isUnitInteracting)
            {
                isUnitInteracting = true;
                SetAnimationTrigger("gathering");
            }
        }

        /// <summary>
        /// Item pickup on the front node is left to UnitThinker.CheckItemGet. The lock is released
        /// by GatheringHelper.
        /// </summary>
        public void GatheringAction()
        {
            RoomModel roomData = unitThinker.sm.currentRoomData;
            RoomComponent roomComponent = unitThinker.sm.currentRoomComponent;
            MapNode frontMapNode = unitThinker.unitMovement.GetFrontMapNode();
            unitThinker.CheckItemGet(frontMapNode);

            StartCoroutine(GatheringHelper());
        }

        /// <summary>
        /// Undoes the 2.5 animator speed set by the "gathering" trigger, then releases the lock.
        /// </summary>
        private IEnumerator GatheringHelper()
        {
            yield return new WaitForSeconds(interactDuration / 2);
            animator.speed = 1f;
            isUnitInteracting = false;
        }

        public void Interact()
        {
            if (!isUnitAttacking && !isUnitMining && !isUnitInteracting)
            {
                isUnitInteracting = true;
                SetAnimationTrigger("interact");
            }
        }

        /// <summary>
        /// Triggers each chest, shrine or switcher on the node in front. Other thing types there
        /// are ignored.
        /// </summary>
        public void InteractAction()
        {
            RoomModel roomData = unitThinker.sm.currentRoomData;
            RoomComponent roomComponent = unitThinker.sm.currentRoomComponent;
            MapNode frontMapNode = unitThinker.unitMovement.GetFrontMapNode();
            var thingList = roomComponent.GetThingGameObjectListFromMapNode(frontMapNode);

            foreach (ThingComponent thing in thingList)
            {
                ThingType tt = (ThingType)System.Enum.Parse(typeof(ThingType), thing.thingOp.objectType);
                if (tt == ThingType.chest)
                {
                    ChestComponent chestComponent = (ChestComponent)thing;
                    chestComponent.InteractChest();
                }
                else if (tt == ThingType.shrine)
                {
                    ShrineComponent shrineComponent = (ShrineComponent)thing;
                    shrineComponent.InteractShrine();
                }
                else if (tt == ThingType.switcher)
                {
                    SwitcherComponent switcherComponent = (SwitcherComponent)thing;
                    switcherComponent.InteractSwitcher();
                }
            }

            StartCoroutine(InteractHelper());
        }

        /// <summary>
        /// Undoes the 2.5 animator speed set by the "interact" trigger, then releases the lock.
        /// </summary>
        private IEnumerator InteractHelper()
        {
            yield return new WaitForSeconds(interactDuration / 2);
            animator.speed = 1f;
            isUnitInteracting = false;
        }

        /// <summary>
        /// Targets are refreshed on every call, even when the action lock stops a new attack from
        /// starting.
        /// </summary>
        public void MagicAttack()
        {
            unitThinker.combatTarget = targetUnitThinker = GetClosestEnemyInMissileRange();
            targetTower = GetClosestTowerInMissileRange();
            if ((!isUnitAttacking && !isUnitMining && !isUnitInteracting))
            {
                isUnitAttacking = true;
                SetAnimationTrigger("attack");
            }
            else
            {

            }
        }

        /// <summary>
        /// Fires a magic ball that carries only magic damage, since 0 is passed as the physical
        /// amount. The ball aims at the chosen unit first, then the tower, and otherwise at the
        /// farthest straight-line node in range.
        /// </summary>
        public void MagicAttackAction()
        {
            SoundManager.Instance.Play(sfx_attack_magic);

            // The same 0.5 lift is added to both the source and the target, so a target at equal
            // height gives a level shot.
            Vector3 offset = new Vector3(0, 0.5f, 0);
            if (magicBallPrefab == null)
            {
                Debug.Log("magicBallPrefab is not assigned");
                Debug.Log("gameObject : " + gameObject.name);
                Debug.Log("unitId : " + unitThinker.unitData.unitId);
            }
            Rigidbody clone = Instantiate(magicBallPrefab, unitThinker.transform.position + offset, Quaternion.identity);

            Vector3 source = transform.position + offset;
            Vector3 target = GetFarmostPositionInMissileRange();
            if (targetUnitThinker != null)
            {
                BoxCollider nextBoxCollider = targetUnitThinker.GetComponent<BoxCollider>();
                target = targetUnitThinker.transform.position;
            }
            else if (targetTower != null)
            {
                target = targetTower.transform.position;
            }
            // When no target is found and the farthest-node search returns Vector3.zero, the shot
            // points toward the world origin.
            Vector3 direction = Vector3.Normalize(target + offset - source);
            clone.transform.forward = direction;

            var casterProjectile = clone.GetComponent<DirectFiringProjectile>();
            casterProjectile.Init(0, damage_magic, unitThinker.enemyMask, unitThinker, null, null, RepositoryManager.Instance.GetColor(unitThinker.myCamp.ToString()));

            StartCoroutine(AttackHelper());
        }

        public void BowAttack()
        {
            unitThinker.combatTarget = targetUnitThinker = GetClosestEnemyInMissileRange();
            targetTower = GetClosestTowerInMissileRange();
            if ((!isUnitAttacking && !isUnitMining && !isUnitInteracting))
            {
                isUnitAttacking = true;
                SetAnimationTrigger("attack");
            }
            else
            {

            }
        }

        /// <summary>
        /// Launches one arrow on a ballistic arc when a bow or crossbow is equipped. Any other
        /// weapon type spawns nothing, but the attack lock is still released through AttackHelper.
        /// </summary>
        public void BowAttackAction()
        {
            SoundManager.Instance.Play(sfx_attack_bow);

            WeaponModel weaponData = unitThinker.unitEquipment.equipmentSlots[UnitEquipment.weaponSlotIndex].itemData as WeaponModel;
            Vector3 offset = new Vector3(0, 0.5f, 0);

            Vector3 target = GetFarmostPositionInMissileRange();
            if (targetUnitThinker != null)
            {
                BoxCollider nextBoxCollider = targetUnitThinker.GetComponent<BoxCollider>();
                // Aims at the height of the target's BoxCollider center, so the arc ends at the
                // body rather than the feet.
                target = targetUnitThinker.transform.position + new Vector3(0, nextBoxCollider.center.y, 0);
            }
            else if (targetTower != null)
            {
                target = targetTower.transform.position;
            }

            // Only the shooter's own GameObject is put in this list before it is passed to the
            // projectile's Init.
            List<GameObject> disturbList = new List<GameObject>();
            disturbList.Add(this.gameObject);
            if (weaponData.weaponType == WeaponType.bow)
            {
                Rigidbody clone = Instantiate(bowArrowPrefab, unitThinker.transform.position + offset, Quaternion.identity);
                clone.useGravity = true;
                // The bow's arc height grows with range: at distance 4 it is 0.5 + 1.0 = 1.5. The
                // crossbow's flatter arc at the same distance is 4 * 0.125 = 0.5.
                float highArc = 0.5f + Vector3.Distance(transform.position, target) * 0.25f;
                clone.velocity = CalculateLaunchData(target, highArc).initialVelocity;
                var casterProjectile = clone.GetComponent<HighAngleProjectile>();
                casterProjectile.Init(damage_physical, damage_magic, unitThinker.enemyMask, unitThinker, null, null, disturbList, RepositoryManager.Instance.GetColor(unitThinker.myCamp.ToString()));
            }
            else if (weaponData.weaponType == WeaponType.crossbow)
            {
                Rigidbody clone = Instantiate(crossbowArrowPrefab, unitThinker.transform.position + offset, Quaternion.identity);
                clone.useGravity = true;
                float highArc = Vector3.Distance(transform.position, target) * 0.125f;
                clone.velocity = CalculateLaunchData(target, highArc).initialVelocity;
                var casterProjectile = clone.GetComponent<HighAngleProjectile>();
                casterProjectile.Init(damage_physical, damage_magic, unitThinker.enemyMask, unitThinker, null, null, disturbList, RepositoryManager.Instance.GetColor(unitThinker.myCamp.ToString()));
            }

            StartCoroutine(AttackHelper());
        }

        /// <summary>
        /// Only in-range nodes that share a row or column with the unit are considered. The one
        /// with the greatest world distance wins, and Vector3.zero is returned when none qualifies.
        /// </summary>
        private Vector3 GetFarmostPositionInMissileRange()
        {
            Vector3 result = Vector3.zero;
            RoomModel roomData = unitThinker.sm.currentRoomData;
            RoomComponent roomComponent = unitThinker.sm.currentRoomComponent;

            WeaponModel weaponData = unitThinker.unitEquipment.equipmentSlots[UnitEquipment.weaponSlotIndex].itemData as WeaponModel;

            List<MapNode> mapNodeList = GetAvalableMissileRange(weaponData, roomData, unitThinker.unitMovement.direction);

            float maxDistance = 0;
            foreach (MapNode mapNode in mapNodeList)
            {
                if (mapNode.x != unitThinker.unitMovement.mapNode.x && mapNode.y != unitThinker.unitMovement.mapNode.y)
                    continue;

                Vector3 position = unitThinker.sm.GetPositionFromMapNode(roomData, mapNode, "b");
                float distance = Vector3.Distance(unitThinker.transform.position, position);

                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    result = position;
                }
            }

            return result;
        }

        /// <summary>
        /// Solves a ballistic launch under a downward acceleration of 18 units/s². The arrow rises
        /// to arrowAltitude plus the absolute height difference above the start, then falls to the
        /// target.
        /// </summary>
        private LaunchData CalculateLaunchData(Vector3 targetPosition, float arrowAltitude)
        {
            float deltaGravity = -18;

            // radian
            Transform startPosition = unitThinker.transform;

            float delatyPosition_y = targetPosition.y - startPosition.position.y;

            // Adding the absolute height difference keeps the peak at or above the target, so the
            // fall-time square root below stays non-negative.
            arrowAltitude = arrowAltitude + Mathf.Abs(delatyPosition_y);

            Vector3 deltapositionXZ_prev = new Vector3(targetPosition.x - startPosition.position.x, 0, targetPosition.z - startPosition.position.z);

            // Time up plus time down. For a level target with an altitude of 1.5 each part is
            // sqrt(3/18) ≈ 0.408 s, for a total of about 0.816 s.
            float timeToTarget = Mathf.Sqrt(-2 * arrowAltitude / deltaGravity) + Mathf.Sqrt(2 * (delatyPosition_y - arrowAltitude) / deltaGravity);

            // The vertical speed that reaches the peak: sqrt(2*18*1.5) ≈ 7.35 in that example. A
            // horizontal distance of 4 gives 4 / 0.816 ≈ 4.9 of horizontal speed.
            Vector3 tempVelocityY = Vector3.up * Mathf.Sqrt(-2 * deltaGravity * arrowAltitude);
            Vector3 tempVelocityXZ = deltapositionXZ_prev / timeToTarget;

            // -Mathf.Sign(-18) is +1, so the vertical part always points up.
            Vector3 v0 = tempVelocityXZ + tempVelocityY * -Mathf.Sign(deltaGravity);

            return new LaunchData(v0, timeToTarget);
        }

        /// <summary>
        /// For each node in missile range, scans every unit in the room. It keeps the nearest one
        /// that matches the enemy mask, stands on that node and is not dead. Units farther than
        /// 9999 world units are never chosen.
        /// </summary>
        private UnitThinker GetClosestEnemyInMissileRange()
        {
            UnitThinker result = null;
            RoomModel roomData = unitThinker.sm.currentRoomData;
            RoomComponent roomComponent = unitThinker.sm.currentRoomComponent;

            WeaponModel weaponData = unitThinker.unitEquipment.equipmentSlots[UnitEquipment.weaponSlotIndex].itemData as WeaponModel;

            List<MapNode> mapNodeList = GetAvalableMissileRange(weaponData, roomData, unitThinker.unitMovement.direction);

            float closestDistance = 9999f;
            foreach (MapNode mapNode in mapNodeList)
            {
                foreach (GameObject ta in roomComponent.unitGameObjectList)
                {
                    UnitThinker ut = ta.GetComponent<UnitThinker>();
                    if (UnitThinker.GetCampMaskStatus(unitThinker.enemyMask, ut.myCamp) && mapNode == ut.unitMovement.mapNode)
                    {
                        float distance = Vector3.Distance(unitThinker.transform.position, ut.transform.position);
                        if (distance < closestDistance)
                        {
                            if (!ut.unitHealth.dead)
                            {
                                result = ut;
                                closestDistance = distance;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The same search as for units, run over the room's towers, using each tower's camp, node
        /// and dead flag.
        /// </summary>
        private TowerComponent GetClosestTowerInMissileRange()
        {
            TowerComponent result = null;
            RoomModel roomData = unitThinker.sm.currentRoomData;
            RoomComponent roomComponent = unitThinker.sm.currentRoomComponent;

            WeaponModel weaponData = unitThinker.unitEquipment.equipmentSlots[UnitEquipment.weaponSlotIndex].itemData as WeaponModel;

            List<MapNode> mapNodeList = GetAvalableMissileRange(weaponData, roomData, unitThinker.unitMovement.direction);

            float closestDistance = 9999f;
            foreach (MapNode mapNode in mapNodeList)
            {
                foreach (GameObject to in roomComponent.towerGameObjectList)
                {
                    TowerComponent tc = to.GetComponent<TowerComponent>();
                    if (UnitThinker.GetCampMaskStatus(unitThinker.enemyMask, tc.camp) && mapNode == tc.mapNode)
                    {
                        float distance = Vector3.Distance(unitThinker.transform.position, tc.transform.position);
                        if (distance < closestDistance)
                        {
                            if(!tc.dead)
                            {
                                result = tc;
                                closestDistance = distance;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Weapon range offsets are written for a unit facing up and rotated to the facing. Offset
        /// (0,1) becomes (x,y+1) up, (x-1,y) right, (x,y-1) down and (x+1,y) left. Units without a
        /// weapon use the "dagger" range.
        /// </summary>
        public List<MapNode> GetAvalableMeleeRange(
            WeaponModel weaponData,
            RoomModel roomData,
            Direction direction)
        {
            List<MapNode> result = new List<MapNode>();
            // predefined
            List<MapNode> weaponRange = (weaponData != null) ? weaponData.range : RepositoryManager.Instance.GetWeaponRange("dagger");

            // Bows, crossbows and staffs skip the height filter. Every other weapon, or no weapon,
            // keeps only nodes whose walk height differs by less than 2.
            bool isPass = false;
            if (weaponData != null)
            {
                if (weaponData.weaponType == WeaponType.bow ||
                    weaponData.weaponType == WeaponType.crossbow ||
                    weaponData.weaponType == WeaponType.staff)
                {
                    isPass = true;
                }
            }

            foreach (MapNode wr in weaponRange)
            {
                // Any Direction other than the four handled leaves af at (0,0), which then passes
                // the bounds check.
                MapNode af = new MapNode(0, 0);
                if (direction == Direction.up)
                {
                    af = new MapNode(unitThinker.unitMovement.mapNode.x + wr.x, unitThinker.unitMovement.mapNode.y + wr.y);
                }
                else if (direction == Direction.right)
                {
                    af = new MapNode(unitThinker.unitMovement.mapNode.x - wr.y, unitThinker.unitMovement.mapNode.y + wr.x);
                }
                else if (direction == Direction.down)
                {
                    af = new MapNode(unitThinker.unitMovement.mapNode.x - wr.x, unitThinker.unitMovement.mapNode.y - wr.y);
                }
                else if (direction == Direction.left)
                {
                    af = new MapNode(unitThinker.unitMovement.mapNode.x + wr.y, unitThinker.unitMovement.mapNode.y - wr.x);
                }

                // Nodes outside the room's w by h grid are dropped before metaNode is indexed, so
                // the height lookups below stay in bounds.
                if (af.x < 0 || af.x >= roomData.w ||
                    af.y < 0 || af.y >= roomData.h)
                    continue;

                if (!isPass)
                {
                    int myWalkHeight = roomData.metaNode[unitThinker.unitMovement.mapNode.x, unitThinker.unitMovement.mapNode.y].walkHeight;
                    int nextWalkHeight = roomData.metaNode[af.x, af.y].walkHeight;
                    if (Mathf.Abs(myWalkHeight - nextWalkHeight) < 2)
                    {
                        result.Add(af);
                    }
                }
                else
                {
                    result.Add(af);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null when the weapon or its range list is null. Otherwise it gives the rotated,
        /// in-bounds nodes with no height filter, so missiles reach across height differences.
        /// </summary>
        public List<MapNode> GetAvalableMissileRange(
            WeaponModel weaponData,
            RoomModel roomData,
            Direction direction)
        {
            List<MapNode> result = new List<MapNode>();
            // predefined

            if (weaponData == null)
                return null;

            List<MapNode> weaponRange = weaponData.range;

            if (weaponRange == null)
                return null;

            foreach (MapNode wr in weaponRange)
            {
                MapNode af = new MapNode(0, 0);
                if (direction == Direction.up)
                {
                    af = new MapNode(unitThinker.unitMovement.mapNode.x + wr.x, unitThinker.unitMovement.mapNode.y + wr.y);
                }
                else if (direction == Direction.right)
                {
                    af = new MapNode(unitThinker.unitMovement.mapNode.x - wr.y, unitThinker.unitMovement.mapNode.y + wr.x);
                }
                else if (direction == Direction.down)
                {
                    af = new MapNode(unitThinker.unitMovement.mapNode.x - wr.x, unitThinker.unitMovement.mapNode.y - wr.y);
                }
                else if (direction == Direction.left)
                {
                    af = new MapNode(unitThinker.unitMovement.mapNode.x + wr.y, unitThinker.unitMovement.mapNode.y - wr.x);
                }

                if (af.x < 0 || af.x >= roomData.w ||
                    af.y < 0 || af.y >= roomData.h)
                    continue;

                result.Add(af);
            }

            return result;
        }

        /// <summary>
        /// Takes the attack lock without checking it. The "attack_kick" trigger sets speed 2.5 and
        /// a 0.4 s attackDuration.
        /// </summary>
        public void KickAttack()
        {
            isUnitAttacking = true;
            SetAnimationTrigger("attack_kick", false, 1f);
        }

        /// <summary>
        /// On the node in front, each pot takes 1 damage and each moob is knocked back along the
        /// unit's facing.
        /// </summary>
        public void KickAttackAction()
        {
            RoomModel roomData = unitThinker.sm.currentRoomData;
            RoomComponent roomComponent = unitThinker.sm.currentRoomComponent;
            MapNode frontMapNode = unitThinker.unitMovement.GetFrontMapNode();

            var thingList = roomComponent.GetThingGameObjectListFromMapNode(frontMapNode);

            List<ThingComponent> tempList = new List<ThingComponent>(); 
            foreach (ThingComponent thing in thingList)
            {
                ThingType tt = (ThingType)System.Enum.Parse(typeof(ThingType), thing.thingOp.objectType);
                if (tt == ThingType.pot)
                {
                    PotComponent potComponent = (PotComponent)thing;
                    potComponent.TakeDamage(1);
                }
                else if(tt == ThingType.moob)
                {
                    MoobComponent mc = (MoobComponent)thing;
                    tempList.Add(mc);
                }
            }

            // KnockBack runs only after the loop over thingList has finished, so any change it
            // makes to the room's thing lists cannot affect that iteration.
            foreach(ThingComponent thing in tempList)
            {
                MoobComponent mc = (MoobComponent)thing;
                mc.KnockBack(unitThinker.unitMovement.direction);
            }

            StartCoroutine(AttackHelper());
        }

        /// <summary>
        /// force is passed on so SetAnimationTrigger uses the sword animation regardless of the
        /// equipped weapon.
        /// </summary>
        public void MeleeAttack(bool force = false)
        {
            isUnitAttacking = true;
            SetAnimationTrigger("attack", force, 1f);
        }

        /// <summary>
        /// Hits every unit, thing and tower on the attack grid. isForceKnockBack equal to 1 forces
        /// knock-back. Otherwise knock-back depends on the weapon's knockback stat being above
        /// zero.
        /// </summary>
        public void MeleeAttackAction(int isForceKnockBack)
        {
            List<MapNode> mapNodeList = GetAttackGrid(unitThinker.unitMovement.direction, unitThinker.roomData);
            int dp = damage_physical;
            int dm = damage_magic;

            bool isKnockBack = false;
            WeaponModel weaponData = unitThinker.unitEquipment.equipmentSlots[UnitEquipment.weaponSlotIndex].itemData as WeaponModel;
            // Stays 1 unless the unit is in camp_a and has a weapon. In that case it takes the
            // equipped item's level, which scales the frenzy bonus below.
            int level = 1;
            if (weaponData != null)
            {
                SoundManager.Instance.Play(sfx_attack_melee);

                // The weapon record is read from the player's items for camp_a and from stage
                // items for every other camp.
                UnitItem myEquipmentData;
                if (unitThinker.myCamp == Camp.camp_a)
                {
                    myEquipmentData = RepositoryManager.Instance.GetPlayerItem(unitThinker.unitData.unitId, UnitEquipment.weaponSlotIndex);
                }
                else
                {
                    myEquipmentData = RepositoryManager.Instance.GetStageUnitItem(unitThinker.unitData.unitId, UnitEquipment.weaponSlotIndex);
                }

                float knockback = Stats.GetOptionalStatFromSpecificEquipment(UnitProp.knockback, myEquipmentData, false);
                if (knockback > 0)
                {
                    isKnockBack = true;
                }

                if (unitThinker.myCamp == Camp.camp_a)
                {
                    level = myEquipmentData.level;
                }
            }
            else
            {
                SoundManager.Instance.Play("punch2");
            }

            if (isForceKnockBack == 1)
                isKnockBack = true;

            // Frenzy multiplier factor. Level 1 gives 0.5, so 40 damage becomes (int)(40 * 1.5) =
            // 60. Level 10 gives 0.5 + 9*0.056 = 1.004, so 40 becomes 80.
            float strengthRatio = 0.5f + (level - 1) * 0.056F;
            unitThinker.um.AttackUnitOnGrids(unitThinker.roomData, this, mapNodeList, unitThinker.enemyMask, isFrenzy ? (int)(dp * (1 + strengthRatio)) : dp, isFrenzy ? (int)(dm * (1 + strengthRatio)) : dm, unitThinker.unitMovement.mapNode, isKnockBack, unitThinker);
            // Things and towers receive only the physical damage. Magic damage is passed to units
            // alone.
            unitThinker.um.AttackThingOnGrids(unitThinker.roomData, AttackType.melee, mapNodeList, isFrenzy ? (int)(dp * (1 + strengthRatio)) : dp, false, false, unitThinker);
            unitThinker.um.AttackTowerOnGrids(unitThinker.roomData, AttackType.melee, mapNodeList, unitThinker.enemyMask, isFrenzy ? (int)(dp * (1 + strengthRatio)) : dp, unitThinker);

            StartCoroutine(AttackHelper());
        }

        /// <summary>
        /// Releases the attack lock after half of attackDuration and undoes any speed change made
        /// by the attack trigger.
        /// </summary>
        private IEnumerator AttackHelper()
        {
            yield return new WaitForSeconds(attackDuration / 2);
            animator.speed = 1f;
            isUnitAttacking = false;
        }

        /// <summary>
        /// Builds the melee hit grid with the same rotation as GetAvalableMeleeRange. Here every
        /// weapon type gets the height filter, and it allows differences up to 3. Heights come from
        /// unitThinker.roomData, while bounds come from the roomData argument.
        /// </summary>
        private List<MapNode> GetAttackGrid(Direction _direction, RoomModel roomData)
        {
            List<MapNode> result = new List<MapNode>();
            // predefined
            WeaponModel weaponData = unitThinker.unitEquipment.equipmentSlots[UnitEquipment.weaponSlotIndex].itemData as WeaponModel;

            List<MapNode> weaponRange = (weaponData != null) ? weaponData.range : RepositoryManager.Instance.GetWeaponRange("dagger");

            foreach (MapNode wr in weaponRange)
            {
                MapNode af = new MapNode(0, 0);
                if (_direction == Direction.up)
                {
                    af = new MapNode(unitThinker.unitMovement.mapNode.x + wr.x, unitThinker.unitMovement.mapNode.y + wr.y);
                }
                else if (_direction == Direction.right)
                {
                    af = new MapNode(unitThinker.unitMovement.mapNode.x - wr.y, unitThinker.unitMovement.mapNode.y + wr.x);
                }
                else if (_direction == Direction.down)
                {
                    af = new MapNode(unitThinker.unitMovement.mapNode.x - wr.x, unitThinker.unitMovement.mapNode.y - wr.y);
                }
                else if (_direction == Direction.left)
                {
                    af = new MapNode(unitThinker.unitMovement.mapNode.x + wr.y, unitThinker.unitMovement.mapNode.y - wr.x);
                }

                if (af.x < 0 || af.x >= roomData.w ||
                    af.y < 0 || af.y >= roomData.h)
                    continue;

                int myWalkHeight = unitThinker.roomData.metaNode[unitThinker.unitMovement.mapNode.x, unitThinker.unitMovement.mapNode.y].walkHeight;
                int nextWalkHeight = unitThinker.roomData.metaNode[af.x, af.y].walkHeight;
                if (Mathf.Abs(myWalkHeight - nextWalkHeight) <= 3)
                {
                    result.Add(af);
                }
            }

            return result;
        }

        /// <summary>
        /// Picks the final trigger name and sets animator speed and action duration before firing
        /// the trigger. Only move_dash reads animationSpeed.
        /// </summary>
        public void SetAnimationTrigger(string name, bool force = false, float animationSpeed = 1.0f)
        {
            // attack duration
            if (name.Equals("attack"))
            {
                // Humanoids map a generic "attack" to a trigger for their weapon type. A human
                // with a spear fires attack_spear at attackSpeed. Forcing, no weapon or an
                // unlisted type falls back to attack_sword.
                if (unitThinker.unitData.unitType == UnitType.human ||
                    unitThinker.unitData.unitType == UnitType.skeleton ||
                    unitThinker.unitData.unitType == UnitType.goblin)
                {
                    if (!force)
                    {
                        WeaponModel weaponData = unitThinker.unitEquipment.equipmentSlots[UnitEquipment.weaponSlotIndex].itemData as WeaponModel;
                        if (weaponData != null)
                        {
                            if (weaponData.weaponType == WeaponType.sword)
                            {
                                name = "attack_sword";
                            }
                            else if (weaponData.weaponType == WeaponType.mace ||
                                     weaponData.weaponType == WeaponType.battleaxe)
                            {
                                name = "attack_mace";
                            }
                            else if (weaponData.weaponType == WeaponType.spear ||
                                     weaponData.weaponType == WeaponType.polearm)
                            {
                                name = "attack_spear";
                            }
                            else if (weaponData.weaponType == WeaponType.bow ||
                                     weaponData.weaponType == WeaponType.crossbow)
                            {
                                name = "attack_bow";
                            }
                            else if (weaponData.weaponType == WeaponType.staff)
                            {
                                name = "attack_staff";
                            }
                            else
                            {
                                name = "attack_sword";
                            }
                        }
                        else
                        {
                            name = "attack_sword";
                        }
                    }
                    else
                    {
                        name = "attack_sword";
                    }
                    // This branch also covers the renamed attack_bow and attack_staff. Humanoid
                    // ranged attacks therefore use attackSpeed, and the fixed-speed branch for
                    // those names below applies only when a caller passes them directly.
                    animator.speed = attackSpeed;
                    attackDuration = 1f / attackSpeed;
                }
                else if (unitThinker.unitData.unitType == UnitType.giant)
                {
                    // Giants pick attack_a or attack_b at random, each with a one in two chance,
                    // at a fixed speed of 2 and a 0.5 s duration.
                    bool random = Random.Range(0, 2) == 0;
                    name = "attack_" + (random ? "a" : "b");
                    animator.speed = 2f;
                    attackDuration = 0.5f;
                }
                else if (unitThinker.unitData.unitType == UnitType.beast)
                {
                    // Beasts keep the plain trigger. Any unit type not listed here also fires
                    // "attack" with speed and duration unchanged.
                    name = "attack";
                    animator.speed = 2.5f;
                    attackDuration = 0.4f;
                }
            }
            else if (name.Equals("mining"))
            {
                animator.speed = workSpeed;
                miningDuration = 1f / workSpeed;
            }
            else if (name.Equals("attack_bow") || name.Equals("attack_staff"))
            {
                animator.speed = 2.5f;
                attackDuration = 0.4f;
            }
            else if (name.Equals("attack_kick"))
            {
                animator.speed = 2.5f;
                attackDuration = 0.4f;
            }
            else if (name.Equals("interact"))
            {
                animator.speed = 2.5f;
            }
            else if (name.Equals("gathering"))
            {
                animator.speed = 2.5f;
            }

            // A separate chain from the one above, so movement names are matched after the action
            // names are handled.
            if (name.Equals("move"))
            {
                isRightLeg = !isRightLeg;
                if (unitThinker.unitData.unitType == UnitType.human ||
                    unitThinker.unitData.unitType == UnitType.skeleton ||
                    unitThinker.unitData.unitType == UnitType.goblin ||
                    unitThinker.unitData.unitType == UnitType.giant)
                {
                    // The leg bool is written only for these four unit types, though isRightLeg is
                    // flipped for every type.
                    animator.SetBool("isRightLeg", isRightLeg);
                }
            }
            else if (name.Equals("move_dash"))
            {
                animator.speed = animationSpeed;
            }
            else if (name.Equals("move_jump"))
            {
                animator.speed = 0.66666f;
            }
            else if (name.Equals("move_backdash"))
            {
                animator.speed = 1f;
            }
            else if (name.Equals("move_push"))
            {
                animator.speed = 1.5f;
            }
            else if (name.Equals("move_teleport"))
            {
                animator.speed = 1f;
            }
            else if (name.Equals("victory"))
            {
                animator.speed = 1f;
            }
            else if (name.Equals("dead"))
            {
                animator.speed = 1f;
            }

            // Fires the name as resolved above. The animator must define it as a trigger.
            animator.SetTrigger(name); //any state의 to-be triggerd stat
        }

        /// <summary>
        /// With shield up, the hit costs one shield point and nothing else: no life loss,
        /// knock-back or event. Otherwise the full amount is subtracted, and the floating text
        /// shows it even when life goes below zero.
        /// </summary>
        public void TakeDamage(int damage_physical, int damage_magic, Direction _direction, bool isKnockBack, UnitThinker from)
        {
            if (shield > 0)
            {
                // dont cares physical or magic
                shield--;
                unitThinker.uim.MakeCanvasMessageHud(transform, "Shield", new Vector3(0, 1.5f, 0), Color.green, Color.black);
                healthUI.UpdateShieldValue(shield);
                healthUI.SetShieldActive(shield > 0);
                unitThinker.SetShieldActive(shield > 0);
                return;
            }

            int previousLife = life;

            life -= (damage_physical + damage_magic);

            int currentLife = life;

            if (unitThinker.myCamp == Camp.camp_a)
            {
                // The floating damage number is blue for camp_a units and red for every other
                // camp, both with white outline color.
                unitThinker.uim.MakeCanvasMessageHud(transform, "-" + (damage_physical + damage_magic).ToString(), new Vector3(0, 1.5f, 0), Color.blue, Color.white);
            }
            else
            {
                unitThinker.uim.MakeCanvasMessageHud(transform, "-" + (damage_physical + damage_magic).ToString(), new Vector3(0, 1.5f, 0), Color.red, Color.white);
            }

            unitThinker.unitFace.DamageEffect();

            // Life is clamped before it is written back, so unitOp.life never goes negative.
            if (life < 0)
                life = 0;

            // Written back so a later Setup with this unitOp restores the damaged life instead of
            // starting full.
            unitThinker.unitOp.life = life;

            if (healthUI == null)
            {
                // Create health bar
                healthUI = MakeHealthUI();
            }

            healthUI.SetLifeSliderActive(true);
            healthUI.UpdateHpSlider(life);

            // The slash effect appears only for a positive total, so a 0-damage hit shows the
            // number but no slash.
            if (unitThinker.um.slashEffect != null && (damage_physical + damage_magic) > 0)
            {
                Instantiate(unitThinker.um.slashEffect, transform.position + new Vector3(0, 0.5f, 0), Quaternion.Euler(0, 0, 0));
            }

            if (isKnockBack)
            {
                unitThinker.unitMovement.KnockBack(_direction);
            }

            // Raised before any death handling, so the room sees the damage even on a killing hit.
            if (OnTakeDamage != null)
            {
                OnTakeDamage(unitThinker, from);
            }

            // The dead flag keeps Die from running again when an already dead unit is hit.
            if (life <= 0 && !dead)
            {
                Die(from, _direction);
            }
            else
            {
                // Low-life warning threshold: 20% of startingLife, truncated. With 250 it is 50,
                // so a drop from 60 to 45 shows the message, while a later drop from 45 to 30 does
                // not.
                int lowLife = (int)(startingLife * 0.2f);

                if (previousLife > lowLife &&
                    currentLife <= lowLife)
                {
                    if (unitThinker.myCamp == Camp.camp_a)
                    {
                        unitThinker.unitHealth.healthUI.SetMessageCloudActive(true, LanguageManager.Instance.GetTranslate("msg_lowlife"), 3);
                    }
                    else
                    {
                        // Other camps use a unit-specific key. The cloud is shown only when the
                        // lookup returns something other than the key itself.
                        string msg_lowlife = "msg_lowlife_" + unitThinker.unitData.unitId;
                        string translate = LanguageManager.Instance.GetTranslate(msg_lowlife);
                        if (!msg_lowlife.Equals(translate))
                        {
                            unitThinker.unitHealth.healthUI.SetMessageCloudActive(true, translate, 3);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a health bar under container_healthui at 1/64 scale. The slider starts hidden
        /// when life differs from startingLife; both callers here switch it back on right after.
        /// </summary>
        public HealthUI MakeHealthUI()
        {
            HealthUI result = Instantiate(PrefabManager.Instance.healthUIPrefab);
            result.transform.SetParent(container_healthui);
            result.transform.localScale = new Vector3(0.015625f, 0.015625f, 0.015625f);
            result.transform.localRotation = Quaternion.Euler(new Vector3(40.0f, -45.0f, 0.0f));
            result.transform.localPosition = Vector3.zero;

            result.Init(startingLife, RepositoryManager.Instance.GetColor(unitThinker.myCamp.ToString() + "_darken"));
            result.UpdateHpSlider(life);
            if (startingLife != life)
            {
                result.SetLifeSliderActive(false);
            }

            return result;
        }
            
        /// <summary>
        /// Sets dead before raising OnDead, so handlers already see the unit as dead. This method
        /// does not check dead itself, so callers must avoid calling it twice.
        /// </summary>
        public void Die(UnitThinker fromUnitThinker, Direction direction)
        {
            unitThinker.DeadUnit();

            SetAnimationTrigger("dead");
            dead = true;

            if (OnDead != null)
            {
                OnDead(unitThinker, fromUnitThinker);
            }

            if (unitThinker.myCamp == Camp.camp_a)
            {
                // When the dying camp_a unit is the one selected in the dock, its spell dock is
                // rebuilt and its attack range overlay is hidden.
                if (unitThinker.unitData.unitId.Equals(unitThinker.uim.dockPanel.unitId))
                {
                    unitThinker.uim.playSpellDock.MakePlaySpellDock(unitThinker.unitData.unitId);
                    unitThinker.uim.attackRange.SetAttackRangeActive(false);
                }

                // A unit that was already revived gets no revive button and shows its label
                // instead. Only a unit not yet revived is offered the revive button.
                if (unitThinker.unitOp.isRevived)
                {
                    unitThinker.uim.dockPanel.dockUnitWrapperDictionary[unitThinker.unitData.unitId].SetSpellActive(false);
                    unitThinker.uim.dockPanel.dockUnitWrapperDictionary[unitThinker.unitData.unitId].SetReviveButtonActive(false);
                    unitThinker.uim.dockPanel.dockUnitWrapperDictionary[unitThinker.unitData.unitId].SetLabelActive(true);
                }
                else
                {
                    unitThinker.uim.dockPanel.dockUnitWrapperDictionary[unitThinker.unitData.unitId].SetSpellActive(false);
                    unitThinker.uim.dockPanel.dockUnitWrapperDictionary[unitThinker.unitData.unitId].SetReviveButtonActive(true);
                }

                // Puts the dock entry's cooldown back to its maximum on death.
                unitThinker.uim.dockPanel.dockUnitWrapperDictionary[unitThinker.unitData.unitId].coolTimeCurrent = unitThinker.uim.dockPanel.dockUnitWrapperDictionary[unitThinker.unitData.unitId].coolTimeMax;
            }

            if (fromUnitThinker != null && fromUnitThinker.myCamp == Camp.camp_a)
            {
                int exp = unitThinker.unitOp.exp;
                if (exp > 0)
                {

                }
            }

            // Both the death effect and the death sound are optional. An empty deathSound skips
            // the sound.
            if (useDeathEffect)
            {
                unitThinker.unitFace.DeathEffect(direction);
            }

            if (!string.IsNullOrEmpty(deathSound))
            {
                SoundManager.Instance.Play(deathSound);
            }

        }
    }
}
