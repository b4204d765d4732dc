/*
 * Drives a computer-controlled unit through entry points that share per-unit dictionaries keyed by
 * UnitThinker. Initialize clears the unit's targets and starts its reload clock and
 * unreachable-cell set. Think drops a dead target and returns one projectile per reload interval,
 * and PeriodicalThink starts a coroutine loop. Each pass of that loop waits while the unit acts,
 * moves or turns, then calls Decide, which strikes, works or uses something beside it, or else
 * picks a destination through ChooseDestination. Decide replays the cached path or requests a new
 * one; OnPathFound notes failures as unreachable and hands usable paths to
 * UnitThinker.OnPathFound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

namespace EllaLor
{
    // The brain of a unit that decides on its own: its tendency decides its camp (offensive: against the player,
    // defensive: neutral); an offensive dynamic tendency makes it fight back whoever hits it.
    // Each think it strikes an enemy unit or tower in reach of its weapon (turning to it first), works a rock or tree
    // beside it with its tool, and for the player picks up items and opens chests, shrines and switches beside it;
    // otherwise it walks, a step a path, toward its work, an enemy in sight, an item or, for the player and an arena
    // opponent, along the path markers to the enemy's nexus. A stage unit keeps to its post.
    public class NonControlBrain : UnitBrain
    {
        public UnitTendency initialUnitTendency = UnitTendency.offensive;
        public UnitTendency dynamicUnitTendency = UnitTendency.offensive;

        [Header("Think")]
        public float thinkInterval = 0.1f;
        public int sightRange = 6;              // steps within which it goes for an enemy, an item or a chest
        public float reloadInterval = 2f;       // seconds for a spent arrow or magic ball to come back
        public float actionTimeout = 3f;        // an action cut off before its animation event frees the unit after this
        public float pathTimeout = 1f;          // seconds it waits for the answer to a path request
        public float unreachableTime = 5f;      // seconds it leaves alone a cell it found no way to

        /// <summary>
        /// Per unit, the Time.time at which the next projectile comes back; keyed by unit because
        /// one brain keeps this state for every unit it drives.
        /// </summary>
        [NonSerialized] private Dictionary<UnitThinker, float> reloadTimes = new Dictionary<UnitThinker, float>();
        /// <summary>
        /// The last destination each unit asked a path to, so that a failed answer knows which cell
        /// to mark unreachable.
        /// </summary>
        [NonSerialized] private Dictionary<UnitThinker, MapNode> askedDestinations = new Dictionary<UnitThinker, MapNode>();
        /// <summary>
        /// Per unit, cell → Time.time until which that cell is skipped as a target; entries expire
        /// rather than being removed, and Initialize gives a unit an empty set.
        /// </summary>
        [NonSerialized] private Dictionary<UnitThinker, Dictionary<MapNode, float>> unreachables = new Dictionary<UnitThinker, Dictionary<MapNode, float>>();

        /// <summary>
        /// Clockwise order, used by Facings for the directions after the current facing.
        /// </summary>
        private static readonly Direction[] directions = { Direction.up, Direction.right, Direction.down, Direction.left };

        /// <summary>
        /// Outcome of one Decide pass: none and acted let the loop think again after thinkInterval,
        /// stepped ends the coroutine, and asked first waits pathTimeout.
        /// </summary>
        private enum Decision { none, acted, stepped, asked }

        public override void Initialize(UnitThinker unitThinker)
        {
            // Targets and paths left from any earlier run are cleared so the first decision starts
            // fresh.
            unitThinker.combatTarget = null;
            unitThinker.workTarget = null;
            unitThinker.fieldItem = null;
            unitThinker.path = null;
            unitThinker.cachedPath = null;
            // The first reload comes a full reloadInterval after initialization, not at once.
            reloadTimes[unitThinker] = Time.time + reloadInterval;
            // OnPathFound records failures only for units that have an entry here, so Initialize
            // must run first.
            unreachables[unitThinker] = new Dictionary<MapNode, float>();
        }

        public override void Think(UnitThinker unitThinker)
        {
            if (unitThinker.unitHealth.dead)
            {
                return;
            }

            if (unitThinker.combatTarget != null && unitThinker.combatTarget.unitHealth.dead)
            {
                unitThinker.combatTarget = null;
            }

            // spent projectiles come back one at a time
            float reloadTime;
            // A reload happens only for a bow, crossbow or staff user below capacity, and at once
            // if the unit has no entry yet. Example: count 1, capacity 3, interval 2, reload time
            // passed at t=10 → count 2, and the next one no earlier than t=12.
            if (GetMissileWeapon(unitThinker) != null && unitThinker.GetProjectileCount() < unitThinker.projectileCapacity
                && (!reloadTimes.TryGetValue(unitThinker, out reloadTime) || Time.time >= reloadTime))
            {
                unitThinker.SetProjectileCount(unitThinker.GetProjectileCount() + 1);
                reloadTimes[unitThinker] = Time.time + reloadInterval;
            }
        }

        public override Coroutine PeriodicalThink(UnitThinker unitThinker)
        {
            return unitThinker.StartCoroutine(PeriodicalThinkHelper(unitThinker));
        }

        private IEnumerator PeriodicalThinkHelper(UnitThinker unitThinker)
        {
            UnitHealth unitHealth = unitThinker.unitHealth;
            UnitMovement unitMovement = unitThinker.unitMovement;

            // no way found last time: a while before asking again
            if (!unitThinker.lastPathSuccess)
            {
                // The flag is reset at once so the pause below is taken only once per failure.
                unitThinker.lastPathSuccess = true;
                // A random pause spreads out the retries of units that failed at the same time.
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1f));
            }

            // Seconds the unit has spent in its current action; this goes back to zero on the
            // first pass it is free.
            float busyTime = 0f;
            while (!unitHealth.dead)
            {
                yield return new WaitForSeconds(thinkInterval);
                if (unitHealth.dead)
                {
                    yield break;
                }

                if (unitHealth.isUnitAttacking || unitHealth.isUnitMining || unitHealth.isUnitInteracting)
                {
                    busyTime += thinkInterval;
                    // Example: thinkInterval 0.1 and actionTimeout 3 → busyTime first exceeds 3 on
                    // about the 31st busy pass. The three action flags are then forced off and
                    // animator speed is set back to 1, so the next pass can decide.
                    if (busyTime > actionTimeout)
                    {
                        unitHealth.isUnitAttacking = unitHealth.isUnitMining = unitHealth.isUnitInteracting = false;
                        unitHealth.animator.speed = 1f;
                    }
                    continue;
                }
                busyTime = 0f;

                // A step or turn is allowed to finish; no decision is made partway through.
                if (unitMovement.isUnitMoving || unitMovement.isUnitTurning)
                {
                    continue;
                }

                Decision decision = Decide(unitThinker);
                if (decision == Decision.stepped)
                {
                    // UnitThinker.OnPathFound has started the next think
                    yield break;
                }
                // After the wait the loop goes round again, so an answer that never comes only
                // delays the unit by about pathTimeout plus one think interval.
                if (decision == Decision.asked)
                {
                    // the answer starts the next think
                    yield return new WaitForSeconds(pathTimeout);
                }
            }
        }

        /// <summary>
        /// One pass in fixed priority: pick up what is underfoot, strike in any direction, then
        /// work or use something beside it, then head for a destination; at most one action or path
        /// step is started per pass.
        /// </summary>
        private Decision Decide(UnitThinker ut)
        {
            RoomComponent rc = ut.sm.currentRoomComponent;
            RoomModel roomData = ut.roomData;
            UnitHealth unitHealth = ut.unitHealth;
            UnitMovement unitMovement = ut.unitMovement;
            MapNode me = unitMovement.mapNode;
            WeaponModel missileWeapon = GetMissileWeapon(ut);
            ThingType work;
            // work defaults to rock even without a tool; isWorker decides whether it is used at
            // all.
            bool isWorker = TryGetWork(ut, out work);
            // camp_a is treated as the player's camp throughout this brain.
            bool isPlayer = ut.myCamp == Camp.camp_a;

            // what lies under its feet it takes on its way
            if (isPlayer && HasItem(rc, me))
            {
                ut.CheckItemGet(me);
            }

            // an enemy in reach of its weapon, then its work, then (for the player) an item or a thing to use beside it
            foreach (Direction direction in Facings(unitMovement.direction))
            {
                bool isFacing = direction == unitMovement.direction;
                if (HasEnemyInReach(ut, rc, direction, missileWeapon))
                {
                    // Turning uses up this pass; the strike happens on a later pass, once it faces
                    // the enemy and the turn has finished.
                    if (!isFacing)
                    {
                        unitMovement.RotateBody(direction, unitMovement.rotationDuration);
                    }
                    else if (missileWeapon == null)
                    {
                        unitHealth.MeleeAttack();
                    }
                    else if (ut.GetProjectileCount() > 0)
                    {
                        if (missileWeapon.weaponType == WeaponType.staff)
                        {
                            unitHealth.MagicAttack();
                        }
                        else
                        {
                            unitHealth.BowAttack();
                        }
                        ut.SetProjectileCount(ut.GetProjectileCount() - 1);
                        reloadTimes[ut] = Time.time + reloadInterval;
                    }
                    // with no projectile left it holds until one comes back
                    return Decision.acted;
                }
            }

            // Enemies in any direction are handled before work, so a worker beside a rock still
            // turns to fight first.
            foreach (Direction direction in Facings(unitMovement.direction))
            {
                bool isFacing = direction == unitMovement.direction;
                MapNode side = Front(me, direction);

                // a rock for its pickaxe, a tree for its axe
                if (isWorker && FindThing(rc, side, t => t.thingType == work) != null)
                {
                    if (!isFacing)
                    {
                        unitMovement.RotateBody(direction, unitMovement.rotationDuration);
                    }
                    else
                    {
                        unitHealth.Mining();
                    }
                    return Decision.acted;
                }

                if (isPlayer)
                {
                    // The thing is looked up once for both branches; when an item also lies in
                    // that cell, gathering wins over using the thing.
                    ThingComponent thing = FindThing(rc, side, IsInteractable);
                    if (HasItem(rc, side) || thing != null)
                    {
                        if (!isFacing)
                        {
                            unitMovement.RotateBody(direction, unitMovement.rotationDuration);
                        }
                        else if (HasItem(rc, side))
                        {
                            unitHealth.Gathering();
                        }
                        else if (thing.thingType == ThingType.pot)
                        {
                            unitHealth.KickAttack();
                        }
                        else
                        {
                            unitHealth.Interact();
                        }
                        return Decision.acted;
                    }
                }
            }

            MapNode destination;
            PathRequestType pathRequestType;
            // No destination, or it already stands on it (for example, its post is its own cell):
            // nothing to do this pass.
            if (!ChooseDestination(ut, rc, isWorker, work, out destination, out pathRequestType) || destination == me)
            {
                return Decision.none;
            }

            // beside it and still out of reach (a height between): nothing to walk
            if (Distance(me, destination) == 1 && !roomData.GetStandStatus(destination))
            {
                return Decision.none;
            }

            // the rest of the last path, while it still leads there
            MapNode[] cachedPath = ut.cachedPath;
            // The cached path is reused only if it still ends at this destination and its first
            // cell is a standable neighbour. Example: at (2,3) with cache [(2,4),(2,5)] and
            // destination (2,5) → it steps to (2,4) without a new request.
            if (cachedPath != null && cachedPath.Length > 0 && cachedPath[cachedPath.Length - 1] == destination
                && Distance(me, cachedPath[0]) == 1 && roomData.GetStandStatus(cachedPath[0]))
            {
                ut.OnPathFound(ut, cachedPath, true, pathRequestType);
                return Decision.stepped;
            }

            // Cleared so the old path cannot be replayed while this request is pending.
            ut.cachedPath = null;
            // Remembered so a failed answer can mark this cell unreachable.
            askedDestinations[ut] = destination;
            PathRequestManager.RequestPath(ut, me, destination, pathRequestType, OnPathFound);
            return Decision.asked;
        }

        /// <summary>
        /// Priority: rally flag; closest reachable work anywhere; enemy unit, then enemy tower,
        /// within sightRange; for the player, an item or a usable thing; then path markers or the
        /// enemy nexus for the player and arena opponents; otherwise its post. It returns false
        /// only when such a unit has left the markers and no living enemy nexus remains.
        /// </summary>
        private bool ChooseDestination(UnitThinker ut, RoomComponent rc, bool isWorker, ThingType work, out MapNode destination, out PathRequestType pathRequestType)
        {
            MapNode me = ut.unitMovement.mapNode;
            // Defaults ensure the out values are set on the false path as well.
            destination = me;
            pathRequestType = PathRequestType.none;

            // sent to the rally flag
            if (ut.isForceMove)
            {
                PlayFlag flag = ut.um.pum.flag;
                // (-1,-1) is MapNode's "none", so a flag that is shown but not placed on a cell is
                // ignored.
                if (flag.gameObject.activeSelf && flag.mapNode != new MapNode(-1, -1))
                {
                    destination = flag.mapNode;
                    pathRequestType = PathRequestType.forcemove;
                    return true;
                }
            }

            // An int.MaxValue range means a worker goes for a rock or tree anywhere in the room,
            // ahead of any enemy.
            ut.workTarget = isWorker ? ClosestThing(rc, me, int.MaxValue, t => t.thingType == work && IsReachable(ut, t.mapNode)) : null;
            if (ut.workTarget != null)
            {
                destination = ut.workTarget.mapNode;
                pathRequestType = PathRequestType.tracething;
                return true;
            }

            // combatTarget is chosen anew on every pass, so it follows whichever enemy is closest
            // now.
            ut.combatTarget = ClosestEnemy(ut, rc);
            if (ut.combatTarget != null)
            {
                destination = ut.combatTarget.unitMovement.mapNode;
                pathRequestType = PathRequestType.traceunit;
                return true;
            }

            TowerComponent tower = ClosestEnemyTower(ut, rc, sightRange);
            if (tower != null)
            {
                destination = tower.mapNode;
                pathRequestType = PathRequestType.tracetower;
                return true;
            }

            if (ut.myCamp == Camp.camp_a)
            {
                // An item is chosen over a thing even when the thing is nearer.
                ut.fieldItem = ClosestItem(ut, rc);
                ThingComponent thing = ClosestThing(rc, me, sightRange, t => IsInteractable(t) && IsReachable(ut, t.mapNode));
                if (ut.fieldItem != null || thing != null)
                {
                    destination = ut.fieldItem != null ? ut.fieldItem.mapNode : thing.mapNode;
                    pathRequestType = ut.fieldItem != null ? PathRequestType.traceitem : PathRequestType.tracething;
                    return true;
                }
            }

            if (ut.myCamp == Camp.camp_a || ut.unitOp.isOpponentUnit)
            {
                // along the path markers (UnitMovement moves the target from one to the next), then to the enemy's nexus
                List<MapNode> markers = ut.sm.currentRoomData.pfMarkerMapNodeList;
                // Example: 4 markers, index 3 (the last), 2 steps from the current target →
                // markers are abandoned and the unit heads for the enemy nexus.
                if (ut.usePfMapNode && ut.pfMapNodeIndex >= markers.Count - 1 && Distance(me, ut.unitMovement.targetMapNode) < 3)
                {
                    ut.usePfMapNode = false;
                }
                if (ut.usePfMapNode)
                {
                    destination = ut.unitMovement.targetMapNode;
                    pathRequestType = PathRequestType.targetmove;
                    return true;
                }

                // The player's camp attacks the bravo nexus; an arena opponent attacks the alpha
                // nexus.
                NexusTower nexus = ut.myCamp == Camp.camp_a ? rc.bravoNexusTower : rc.alphaNexusTower;
                if (nexus != null && !nexus.dead)
                {
                    destination = nexus.mapNode;
                    pathRequestType = PathRequestType.tracetower;
                    return true;
                }
                return false;
            }

            // back to its post
            destination = ut.unitMovement.targetMapNode;
            pathRequestType = PathRequestType.targetmove;
            return true;
        }

        // Answers the path request: a unit that died, stopped thinking or moved meanwhile thinks again instead
        private void OnPathFound(UnitThinker unitThinker, MapNode[] newPath, bool pathSuccessful, PathRequestType pathRequestType)
        {
            if (unitThinker == null || !unitThinker.gameObject.activeInHierarchy || unitThinker.unitHealth.dead || !unitThinker.isPeriodicalThinkActive)
            {
                return;
            }

            MapNode destination;
            // A failed answer marks the asked cell for unreachableTime seconds; enemy, tower,
            // item, work and thing searches skip it until then, while the flag, markers, nexus and
            // post are not filtered.
            if (!pathSuccessful && askedDestinations.TryGetValue(unitThinker, out destination) && unreachables.ContainsKey(unitThinker))
            {
                unreachables[unitThinker][destination] = Time.time + unreachableTime;
            }

            UnitHealth unitHealth = unitThinker.unitHealth;
            // If the unit is busy again, or has moved so that the path no longer starts beside it,
            // the answer is dropped and periodical thinking is restarted for a fresh decision.
            if (unitHealth.isUnitAttacking || unitHealth.isUnitMining || unitHealth.isUnitInteracting || unitThinker.unitMovement.isUnitMoving
                || (pathSuccessful && newPath.Length > 0 && Distance(unitThinker.unitMovement.mapNode, newPath[0]) != 1))
            {
                unitThinker.SetPeriodicalThinkActive(true);
                return;
            }

            unitThinker.OnPathFound(unitThinker, newPath, pathSuccessful, pathRequestType);
        }

        /// <summary>
        /// Bow, crossbow and staff count as missile weapons; any other weapon, or none, means melee
        /// reach.
        /// </summary>
        private static WeaponModel GetMissileWeapon(UnitThinker ut)
        {
            WeaponModel weapon = ut.unitEquipment.weapon;
            if (weapon != null && (weapon.weaponType == WeaponType.bow || weapon.weaponType == WeaponType.crossbow || weapon.weaponType == WeaponType.staff))
            {
                return weapon;
            }
            return null;
        }

        // A pickaxe works rocks, an axe trees
        private static bool TryGetWork(UnitThinker ut, out ThingType work)
        {
            ToolModel tool = ut.unitEquipment.equipmentSlots[UnitEquipment.toolSlotIndex].itemData as ToolModel;
            // An axe maps to trees and every other case to rocks; the return value says whether
            // the tool is a pickaxe or an axe at all.
            work = tool != null && tool.toolType == ToolType.axe ? ThingType.tree : ThingType.rock;
            return tool != null && (tool.toolType == ToolType.pickaxe || tool.toolType == ToolType.axe);
        }

        // Not a cell it lately found no way to
        private bool IsReachable(UnitThinker ut, MapNode mapNode)
        {
            Dictionary<MapNode, float> cells;
            float until;
            // A unit with no set, or a cell whose mark has expired, counts as reachable.
            return !(unreachables.TryGetValue(ut, out cells) && cells.TryGetValue(mapNode, out until) && Time.time < until);
        }

        private static bool IsEnemyCamp(UnitThinker ut, Camp camp)
        {
            // Camp.none is never an enemy, whatever the mask says.
            return camp != Camp.none && UnitThinker.GetCampMaskStatus(ut.enemyMask, camp);
        }

        private static bool IsEnemy(UnitThinker ut, UnitThinker other)
        {
            // Excludes the unit itself and any inactive or dead unit.
            return other != ut && other.gameObject.activeInHierarchy && !other.unitHealth.dead && IsEnemyCamp(ut, other.myCamp);
        }

        private static bool HasEnemyInReach(UnitThinker ut, RoomComponent rc, Direction direction, WeaponModel missileWeapon)
        {
            // Reach cells come from UnitHealth for the weapon kind and facing; units in them are
            // checked before towers.
            List<MapNode> reach = missileWeapon != null
                ? ut.unitHealth.GetAvalableMissileRange(missileWeapon, ut.roomData, direction)
                : ut.unitHealth.GetAvalableMeleeRange(ut.unitEquipment.weapon, ut.roomData, direction);

            foreach (GameObject go in rc.unitGameObjectList)
            {
                UnitThinker other = go.GetComponent<UnitThinker>();
                if (IsEnemy(ut, other) && reach.Contains(other.unitMovement.mapNode))
                {
                    return true;
                }
            }

            foreach (MapNode mapNode in reach)
            {
                TowerComponent tower = rc.GetTowerGameObjectFromMapNode(mapNode);
                if (tower != null && !tower.dead && IsEnemyCamp(ut, tower.camp))
                {
                    return true;
                }
            }
            return false;
        }

        // A chest or shrine that still holds something, a switch still off, a pot to kick
        private static bool IsInteractable(ThingComponent thing)
        {
            if (thing.thingType == ThingType.chest || thing.thingType == ThingType.shrine)
            {
                return !string.IsNullOrEmpty(thing.thingOp.contents);
            }
            if (thing.thingType == ThingType.switcher)
            {
                return !((SwitcherComponent)thing).isOn;
            }
            return thing.thingType == ThingType.pot;
        }

        private static bool IsLive(ThingComponent thing)
        {
            // Inactive or destroyed things are ignored by every thing search here.
            return thing != null && thing.gameObject.activeInHierarchy && thing.thingOp != null && !thing.thingOp.isDestroyed;
        }

        private static ThingComponent FindThing(RoomComponent rc, MapNode mapNode, Predicate<ThingComponent> match)
        {
            List<ThingComponent> things = rc.GetThingGameObjectListFromMapNode(mapNode);
            // Returns the first live match in the cell, or null when the cell has no list.
            return things == null ? null : things.Find(t => IsLive(t) && match(t));
        }

        private static bool HasItem(RoomComponent rc, MapNode mapNode)
        {
            List<FieldItem> items = rc.GetItemGameObjectFromDictionary(mapNode);
            // Only items whose own mapNode equals the queried cell and that are not destroyed
            // count.
            return items != null && items.Exists(i => i != null && i.mapNode == mapNode && !i.itemOp.isDestroyed);
        }

        private UnitThinker ClosestEnemy(UnitThinker ut, RoomComponent rc)
        {
            UnitThinker result = null;
            // Starting at sightRange + 1 with a strict < keeps only units within sightRange, and
            // the first unit wins a tie. Example: sightRange 6 → distances 0 to 6 qualify, 7 does
            // not.
            int closest = sightRange + 1;
            foreach (GameObject go in rc.unitGameObjectList)
            {
                UnitThinker other = go.GetComponent<UnitThinker>();
                int distance = Distance(ut.unitMovement.mapNode, other.unitMovement.mapNode);
                if (distance < closest && IsEnemy(ut, other) && IsReachable(ut, other.unitMovement.mapNode))
                {
                    result = other;
                    closest = distance;
                }
            }
            return result;
        }

        private TowerComponent ClosestEnemyTower(UnitThinker ut, RoomComponent rc, int range)
        {
            TowerComponent result = null;
            // Same rule as ClosestEnemy, with the given range in place of sightRange.
            int closest = range + 1;
            foreach (GameObject go in rc.towerGameObjectList)
            {
                TowerComponent tower = go.GetComponent<TowerComponent>();
                int distance = Distance(ut.unitMovement.mapNode, tower.mapNode);
                if (distance < closest && !tower.dead && IsEnemyCamp(ut, tower.camp) && IsReachable(ut, tower.mapNode))
                {
                    result = tower;
                    closest = distance;
                }
            }
            return result;
        }

        private FieldItem ClosestItem(UnitThinker ut, RoomComponent rc)
        {
            MapNode from = ut.unitMovement.mapNode;
            FieldItem result = null;
            int closest = sightRange + 1;
            foreach (FieldItem item in rc.itemGameObjectList)
            {
                int distance = Distance(from, item.mapNode);
                if (distance < closest && item.gameObject.activeInHierarchy && !item.itemOp.isDestroyed && IsReachable(ut, item.mapNode))
                {
                    result = item;
                    closest = distance;
                }
            }
            return result;
        }

        private static ThingComponent ClosestThing(RoomComponent rc, MapNode from, int range, Predicate<ThingComponent> match)
        {
            ThingComponent result = null;
            // Here the search starts at range with <=, and after each hit closest becomes distance
            // - 1, so later things must be strictly nearer and the first wins a tie. Example:
            // range 6, things at 4, 4, 3 → the first is kept, then the one at 3 replaces it.
            int closest = range;
            foreach (GameObject go in rc.thingGameObjectList)
            {
                ThingComponent thing = go.GetComponent<ThingComponent>();
                int distance = Distance(from, thing.mapNode);
                if (distance <= closest && IsLive(thing) && match(thing))
                {
                    result = thing;
                    closest = distance - 1;
                }
            }
            return result;
        }

        // The way it faces, then the others
        private static IEnumerable<Direction> Facings(Direction facing)
        {
            // Example: facing left → left, then up, right, down.
            yield return facing;
            foreach (Direction direction in directions)
            {
                if (direction != facing)
                {
                    yield return direction;
                }
            }
        }

        /// <summary>
        /// Up lowers y because rows count from the top; any direction other than up, right or down
        /// is treated as left.
        /// </summary>
        private static MapNode Front(MapNode mapNode, Direction direction)
        {
            if (direction == Direction.up)
            {
                return new MapNode(mapNode.x, mapNode.y - 1);
            }
            if (direction == Direction.right)
            {
                return new MapNode(mapNode.x + 1, mapNode.y);
            }
            if (direction == Direction.down)
            {
                return new MapNode(mapNode.x, mapNode.y + 1);
            }
            return new MapNode(mapNode.x - 1, mapNode.y);
        }

        private static int Distance(MapNode a, MapNode b)
        {
            // Grid (Manhattan) distance in cells: (1,1) to (4,3) is 3 + 2 = 5.
            return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y);
        }
    }
}
