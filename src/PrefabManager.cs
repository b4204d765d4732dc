/*
 * Builds every kind of prefab the play scene instantiates by adding components, colliders and
 * layers to empty GameObjects, and caches each one in a single dictionary under a string key per
 * kind, so later requests return the same object. Every public getter goes through GetPrefab,
 * which calls Engine.BuildPrefab with a builder lambda only when the key is missing or its cached
 * object has been destroyed. The unit, thing and tower builders call GetProjectilePrefab and
 * GetUnitAnimatorController from inside their own builders, so projectiles get built and cached
 * along the way. Awake must run first: it publishes Instance and builds the HUD pieces.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EllaLor
{
    /// <summary>
    /// Gives the prefabs of units, things, towers, blocks, field items, projectiles and the HUD pieces,
    /// composed from the game's components the first time each is asked for.
    /// </summary>
    public class PrefabManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the last PrefabManager to wake replaces it; the object survives scene
        /// loads, so the cache lasts for the whole session.
        /// </summary>
        public static PrefabManager Instance;

        [Header("Prefab")]
        public HealthUI healthUIPrefab;
        public Transform unitFocus;
        public Transform shieldSpell;

        /// <summary>
        /// One cache for every kind. Keys are prefixed per getter (unit_, block_, item_),
        /// projectile keys already begin with projectile_, and things and towers use their ids as
        /// given.
        /// </summary>
        private Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        /// <summary>
        /// Loaded on first use by GetUnitAnimatorController and then shared by every unit prefab.
        /// </summary>
        private RuntimeAnimatorController unitAnimatorController;

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            // the project's physics setting: the arrows' arcs are computed for it (UnitHealth.CalculateLaunchData)
            Physics.gravity = new Vector3(0f, -18f, 0f);

            // These three builds overwrite whatever the inspector assigned to the fields. The
            // HealthUI object is created with a RectTransform in place of a plain Transform.
            healthUIPrefab = Engine.BuildPrefab(() =>
            {
                GameObject go = new GameObject("healthui", typeof(RectTransform));
                go.AddComponent<HealthUI>();
                return go;
            }).GetComponent<HealthUI>();
            unitFocus = Engine.BuildPrefab(() =>
            {
                GameObject go = new GameObject("unitfocus");
                go.AddComponent<UnitFocus>();
                return go;
            }).transform;
            // The shield spell prefab is an empty named object with no components.
            shieldSpell = Engine.BuildPrefab(() => new GameObject("shieldspell")).transform;
        }

        public GameObject GetUnitPrefab(UnitModel unitData, bool isPlayer)
        {
            // a player's unit is dressed by its style, a stage unit has a prefab of its own
            string key = "unit_" + (isPlayer ? unitData.unitType.ToString() : unitData.unitId);
            // Player units share one prefab per unitType, so every player human uses key
            // unit_human. Stage units get one prefab per unitId, so two stage units of the same
            // type still build separate prefabs.
            return GetPrefab(key, () =>
            {
                GameObject go = NewObject(key, "Unit");
                // The box centre is half its height up, so the collider's bottom sits at the
                // object's pivot.
                AddBoxCollider(go, new Vector3(0f, 0.5f, 0f), new Vector3(0.6f, 1f, 0.6f));
                // An empty child that UnitMovement receives as its body.
                GameObject body = new GameObject("body");
                body.transform.SetParent(go.transform, false);

                UnitMovement unitMovement = go.AddComponent<UnitMovement>();
                unitMovement.body = body.transform;
                go.AddComponent<UnitThinker>();
                UnitHealth unitHealth = go.AddComponent<UnitHealth>();
                go.AddComponent<UnitEquipment>();
                go.AddComponent<UnitFace>();

                Animator animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = GetUnitAnimatorController();
                unitHealth.animator = animator;
                // Asking for the projectile prefabs inside this builder also caches them under
                // their own keys, so later units reuse them.
                unitHealth.bowArrowPrefab = GetProjectilePrefab("projectile_bowarrow");
                unitHealth.crossbowArrowPrefab = GetProjectilePrefab("projectile_crossbowarrow");
                unitHealth.magicBallPrefab = GetProjectilePrefab("projectile_magicball");
                return go;
            });
        }

        public GameObject GetThingPrefab(string thingId)
        {
            // Keyed by the full thing id, so two ids of the same kind (say two different tree ids)
            // build separate prefabs with the same components.
            return GetPrefab(thingId, () =>
            {
                string kind = GetKind(thingId);
                GameObject go = NewObject(thingId, "Thing");
                // A kind not named in GetThingComponentType's switch falls back to a plain
                // ThingComponent.
                Type type = GetThingComponentType(kind);
                Component component = go.AddComponent(type);
                // Only a TrapComponent receives a trapType, parsed from the kind. Enum.Parse
                // throws if the kind is not a TrapType name.
                if (component is TrapComponent)
                {
                    ((TrapComponent)component).trapType = (TrapType)Enum.Parse(typeof(TrapType), kind);
                }
                if (component is ArrowLauncherComponent)
                {
                    ((ArrowLauncherComponent)component).arrowPrefab = GetProjectilePrefab("projectile_bowarrow");
                }
                // flat things (grass, water, zones, floor traps, spell marks) let projectiles pass
                if (Array.IndexOf(new string[] { "grass", "flower", "water", "greenzone", "thornfloor", "bomb", "tornado", "marker" }, kind) < 0)
                {
                    // Reached only when IndexOf returned -1, meaning the kind is not in the list
                    // above. For example, thing_tree_field (kind tree) gets this 0.8-wide box,
                    // while trap_bomb (kind bomb) gets none.
                    AddBoxCollider(go, new Vector3(0f, 0.5f, 0f), new Vector3(0.8f, 1f, 0.8f));
                }
                return go;
            });
        }

        /// <summary>
        /// null when there is no tower of that id.
        /// </summary>
        public GameObject GetTowerPrefab(string towerId)
        {
            TowerType towerType;
            // Enum.TryParse is case-sensitive here and also accepts numeric strings. An id whose
            // second part fails to parse, or parses to none, returns null and leaves nothing in
            // the cache.
            if (!Enum.TryParse(GetKind(towerId), out towerType) || towerType == TowerType.none)
            {
                return null;
            }
            return GetPrefab(towerId, () =>
            {
                GameObject go = NewObject(towerId, "Tower");
                AddBoxCollider(go, new Vector3(0f, 0.75f, 0f), new Vector3(0.9f, 1.5f, 0.9f));
                TowerComponent towerComponent;
                if (towerType == TowerType.attack)
                {
                    AttackTower attackTower = go.AddComponent<AttackTower>();
                    attackTower.arrowPrefab = GetProjectilePrefab("projectile_bowarrow");
                    towerComponent = attackTower;
                }
                else if (towerType == TowerType.spawn)
                {
                    towerComponent = go.AddComponent<SpawnTower>();
                }
                else if (towerType == TowerType.domain)
                {
                    towerComponent = go.AddComponent<DomainTower>();
                }
                else if (towerType == TowerType.wall)
                {
                    towerComponent = go.AddComponent<WallTower>();
                }
                else
                {
                    // Every parsed type that is not attack, spawn, domain or wall gets a
                    // NexusTower.
                    towerComponent = go.AddComponent<NexusTower>();
                }
                // The lambda captures towerType from the TryParse above, so the cached prefab
                // keeps the type it had when first built.
                towerComponent.towerType = towerType;
                return go;
            });
        }

        public GameObject GetBlockPrefab(StageTheme theme, int terrainType)
        {
            // An int with no MapTerrainType name appears as its number in the key. There is one
            // prefab per theme and terrain pair.
            string key = "block_" + theme + "_" + (MapTerrainType)terrainType;
            return GetPrefab(key, () =>
            {
                // the block's top is the cell's walk height, where Init puts it
                GameObject go = NewObject(key, terrainType == (int)MapTerrainType.wall ? "Wall" : "Terrain");
                // A unit cube centred half a unit below the pivot spans y -1 to 0, so its top lies
                // at the object's origin.
                AddBoxCollider(go, new Vector3(0f, -0.5f, 0f), Vector3.one);
                go.AddComponent<BlockComponent>();
                return go;
            });
        }

        public GameObject GetFieldItemPrefab(string itemId)
        {
            string key = "item_" + itemId;
            return GetPrefab(key, () =>
            {
                GameObject go = NewObject(key, "Item");
                go.AddComponent<FieldItem>();
                return go;
            });
        }

        /// <summary>
        /// The arrows of bows and crossbows fall in an arc (HighAngleProjectile); the magic ball flies straight (DirectFiringProjectile).
        /// </summary>
        private Rigidbody GetProjectilePrefab(string key)
        {
            return GetPrefab(key, () =>
            {
                GameObject go = NewObject(key, "Projectile");
                Rigidbody rb = go.AddComponent<Rigidbody>();
                // A Rigidbody uses gravity by default, so only the magic ball switches it off; the
                // arrows keep it and fall.
                if (key == "projectile_magicball")
                {
                    rb.useGravity = false;
                    SphereCollider sphereCollider = go.AddComponent<SphereCollider>();
                    sphereCollider.radius = 0.15f;
                    // Both branches make trigger colliders, so projectiles report overlaps instead
                    // of bouncing off what they hit.
                    sphereCollider.isTrigger = true;
                    go.AddComponent<DirectFiringProjectile>();
                }
                else
                {
                    AddBoxCollider(go, Vector3.zero, new Vector3(0.2f, 0.2f, 0.2f)).isTrigger = true;
                    GameObject body = new GameObject("body");
                    body.transform.SetParent(go.transform, false);
                    HighAngleProjectile projectile = go.AddComponent<HighAngleProjectile>();
                    projectile.body = body.transform;
                    projectile.triggerType = ProjectileTriggerType.entity;
                }
                return go;
            }).GetComponent<Rigidbody>();
        }

        private GameObject GetPrefab(string key, Func<GameObject> build)
        {
            GameObject prefab;
            // Under Unity's overloaded ==, a destroyed cached object compares equal to null, so it
            // is rebuilt and its entry replaced. A live entry is never built twice.
            if (!prefabs.TryGetValue(key, out prefab) || prefab == null)
            {
                prefab = Engine.BuildPrefab(build);
                prefabs[key] = prefab;
            }
            return prefab;
        }

        private RuntimeAnimatorController GetUnitAnimatorController()
        {
            // Resources.Load returns null when the asset is missing. The field then stays null,
            // and the next call tries the load again.
            if (unitAnimatorController == null)
            {
                unitAnimatorController = Resources.Load<RuntimeAnimatorController>("animators/unit");
            }
            return unitAnimatorController;
        }

        private static GameObject NewObject(string name, string layer)
        {
            GameObject go = new GameObject(name);
            // The layer is looked up by its name in the project's layer settings.
            go.layer = LayerMask.NameToLayer(layer);
            return go;
        }

        private static BoxCollider AddBoxCollider(GameObject go, Vector3 center, Vector3 size)
        {
            BoxCollider boxCollider = go.AddComponent<BoxCollider>();
            boxCollider.center = center;
            boxCollider.size = size;
            return boxCollider;
        }

        // "thing_tree_field" -> "tree", "trap_thornfloor" -> "thornfloor", "tower_nexus" -> "nexus"
        private static string GetKind(string id)
        {
            // Only the second part counts. An id with no underscore is its own kind, so water
            // gives water.
            string[] parts = id.Split('_');
            return parts.Length > 1 ? parts[1] : id;
        }

        private static Type GetThingComponentType(string kind)
        {
            switch (kind)
            {
                case "tree": return typeof(TreeComponent);
                case "rock": return typeof(RockComponent);
                case "grass": return typeof(GrassComponent);
                case "flower":
                case "deco": return typeof(DecorationComponent);
                case "water": return typeof(WaterComponent);
                case "pot": return typeof(PotComponent);
                case "chest": return typeof(ChestComponent);
                case "shrine": return typeof(ShrineComponent);
                case "switcher": return typeof(SwitcherComponent);
                case "moob": return typeof(MoobComponent);
                case "blocker": return typeof(BlockerComponent);
                case "greenzone": return typeof(GreenZoneComponent);
                case "tombstone": return typeof(TombstoneComponent);
                case "bomb": return typeof(BombComponent);
                case "tornado": return typeof(TornadoComponent);
                case "thornfloor": return typeof(ThornFloorComponent);
                case "arrowlauncher": return typeof(ArrowLauncherComponent);
                default: return typeof(ThingComponent);
            }
        }
    }
}
