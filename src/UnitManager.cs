/*
 * Spawns player and enemy units through the object pool, keeps registries from unit ids to live
 * components, and carries out the item spells player units cast. Most spell methods follow one
 * pattern: compute an SP cost from item or unit level, show a toast and stop when the
 * PlayManager's current SP is short, confirm the caster is alive and spawned, apply the effect,
 * then subtract SP and refresh the SP display. Area spells build lists of map nodes and hand them
 * to coroutines that strike each batch through the grid attack helpers. Init must run before
 * spawning so brain lookups by name succeed.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// Holds the unit registries and spell logic for the current room; methods look up the
    /// PlayManager by tag on each call, while the StageManager, UIManager and PlayUIManager are
    /// cached by the properties below.
    /// </summary>
    public class UnitManager : MonoBehaviour
    {
        private StageManager _sm;
        /// <summary>
        /// Finds the StageManager by tag on first use and caches it; Unity's equality treats a
        /// destroyed object as null, so a destroyed manager triggers a fresh lookup.
        /// FindGameObjectWithTag returns null when no object carries the tag, so reading this
        /// before such an object exists throws.
        /// </summary>
        public StageManager sm
        {
            get
            {
                if (_sm == null)
                {
                    _sm = GameObject.FindGameObjectWithTag("StageManager").GetComponent<StageManager>();
                }
                return _sm;
            }
        }

        private UIManager _uim;
        /// <summary>
        /// Same lazy tag lookup and caching as sm, for the UIManager that shows toasts and floating
        /// messages.
        /// </summary>
        public UIManager uim
        {
            get
            {
                if (_uim == null)
                {
                    _uim = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
                }
                return _uim;
            }
        }

        private PlayUIManager _pum;
        /// <summary>
        /// Same lazy tag lookup and caching, for the PlayUIManager.
        /// </summary>
        public PlayUIManager pum
        {
            get
            {
                if (_pum == null)
                {
                    _pum = GameObject.FindGameObjectWithTag("PlayUIManager").GetComponent<PlayUIManager>();
                }
                return _pum;
            }
        }

        /// <summary>
        /// Forwards to the random generator held by GameManager; the arrow rain range, hit rolls
        /// and reward rolls below draw from UnityEngine.Random instead.
        /// </summary>
        private System.Random prng
        {
            get
            {
                return GameManager.Instance.prng;
            }
        }
        #region effect
        /// <summary>
        /// Effect prefabs instantiated at map positions; the spawn, heal and frenzy prefabs are
        /// checked for null before each use.
        /// </summary>
        [Header("Effect")]
        public GameObject playerUnitSpawnEffect;
        public GameObject playerUnitHealEffect;
        public GameObject explosionEffect;
        public GameObject explosionEffectWithBurnt;
        public GameObject hitEffect;
        public GameObject slashEffect;
        public GameObject frenzySpellEffect;
        public GameObject thornFloorEffect;
        public GameObject arrowRainEffect;
        #endregion

        /// <summary>
        /// Written only through WaitUnitSpawnState in this class.
        /// </summary>
        public bool isWaitUnitSpawn = false;

        [Header("Player Unit")]
        public List<UnitThinker> playerUnitComponents = new List<UnitThinker>();
        /// <summary>
        /// Keyed by unit id; Dictionary.Add throws on a repeated key, which TrySpawnPlayerUnit
        /// avoids by refusing ids already in spawnedPlayerUnitIdList.
        /// </summary>
        public Dictionary<string, UnitThinker> playerUnitComponentDictionary = new Dictionary<string, UnitThinker>();

        [Header("Opponent Unit")]
        public List<UnitThinker> opponentUnitComponents = new List<UnitThinker>();

        [Header("Brain")]
        public List<UnitBrain> brainList = new List<UnitBrain>();
        public Dictionary<string, UnitBrain> brainDictionary = new Dictionary<string, UnitBrain>();

        [Header("Spawn Related")]
        public string isWaitUnitId = string.Empty;
        /// <summary>
        /// Ids of player units currently spawned; spells test membership here before fetching the
        /// component, and TrySpawnPlayerUnit refuses an id already present.
        /// ClearPlayerUnitComponets does not empty this list.
        /// </summary>
        public List<string> spawnedPlayerUnitIdList = new List<string>();
        /// <summary>
        /// Coroutine handles that ClearTombstoneCounter stops and then forgets.
        /// </summary>
        public List<Coroutine> tombstoneCounterList = new List<Coroutine>();

        /// <summary>
        /// Logs and returns null on an unknown id instead of throwing, so callers that dereference
        /// the result need the id confirmed in spawnedPlayerUnitIdList first.
        /// </summary>
        public UnitThinker GetPlayerUnitComponent(string unitId)
        {
            if (playerUnitComponentDictionary.ContainsKey(unitId) == false)
            {
                Debug.Log("playerUnitComponentDictionary do not have key : " + unitId);
                return null;
            }

            return playerUnitComponentDictionary[unitId];
        }
        


        /// <summary>
        /// Same null-on-miss lookup for brains; the NonControlBrain casts at the spawn sites turn a
        /// miss into null, which TrySpawnEnemyUnit checks and TrySpawnPlayerUnit passes on to
        /// MakeUnit.
        /// </summary>
        public UnitBrain GetBrain(string brainId)
        {
            if (brainDictionary.ContainsKey(brainId) == false)
            {
                Debug.Log("brainDictionary do not have key : " + brainId);
                return null;
            }

            return brainDictionary[brainId];
        }




        /// <summary>
        /// Rebuilds the brain index and empties the opponent list; player registries are left
        /// untouched. Spawns depend on this having run, since GetBrain reads only the rebuilt
        /// index.
        /// </summary>
        public void Init()
        {
            InitBrainDictionary();
            ClearOpponentUnitComponents();
        }

        /// <summary>
        /// Clearing first lets Init run again without duplicate keys, but two brains sharing a name
        /// within brainList still make Add throw.
        /// </summary>
        private void InitBrainDictionary()
        {
            brainDictionary.Clear();
            for (int i = 0; i < brainList.Count; i++)
            {
                brainDictionary.Add(brainList[i].name, brainList[i]);
            }
        }




        /// <summary>
        /// Empties the list and the dictionary together so the two stay in step.
        /// </summary>
        public void ClearPlayerUnitComponets()
        {
            playerUnitComponents.Clear();
            playerUnitComponentDictionary.Clear();
        }

        public void ClearOpponentUnitComponents()
        {
            opponentUnitComponents.Clear();
        }

        /// <summary>
        /// Takes a unit from the pool with full team, mask, brain and equipment setup. The prefab
        /// is requested with isPlayerUnit true when the team is camp_a, and also whenever
        /// unitOp.isOpponentUnit is set, whatever the team. The object is renamed after the unit id
        /// before Setup runs.
        /// </summary>
        public UnitThinker MakeUnit(UnitModel unitData, UnitStyle unitStyle, RoomModel roomData, MapNode mapNode, MapNode targetMapNode, bool usePfMapNode, bool isForceMove, Direction direction, UnitBrain unitBrain, Camp myTeam, Camp allyMask, Camp enemyMask, SYNONEX.ObjectProperty unitOp, List<EquipmentSlot> equipmentSlots, RoomComponent roomComponent)
        {
            bool isPlayerUnit = myTeam == Camp.camp_a;
            if (unitOp.isOpponentUnit)
            {
                isPlayerUnit = true;
            }
            GameObject unitGo = ObjectPool.Spawn(PrefabManager.Instance.GetUnitPrefab(unitData, isPlayerUnit));
            UnitThinker unitComponent = unitGo.GetComponent<UnitThinker>();
            unitComponent.name = "unit_" + unitData.unitId + "(Clone)";
            unitComponent.Setup(unitData, unitStyle, roomData, mapNode, targetMapNode, usePfMapNode, isForceMove, direction, unitBrain, unitOp, equipmentSlots, myTeam, allyMask, enemyMask, roomComponent);
            return unitComponent;
        }

        /// <summary>
        /// Lighter overload used by the bool-flag TrySpawnPlayerUnit: the caller states the prefab
        /// variant directly, and Setup receives no target node, brain, camp masks or equipment.
        /// </summary>
        public UnitThinker MakeUnit(UnitModel unitData, UnitStyle unitStyle, RoomModel roomData, MapNode mapNode, bool isForceMove, Direction direction, SYNONEX.ObjectProperty unitOp, RoomComponent roomComponent, bool isPlayerUnit)
        {
            GameObject unitGo = ObjectPool.Spawn(PrefabManager.Instance.GetUnitPrefab(unitData, isPlayerUnit));
            UnitThinker unitComponent = unitGo.GetComponent<UnitThinker>();
            unitComponent.name = "unit_" + unitData.unitId + "(Clone)";
            unitComponent.Setup(unitData, unitStyle, roomData, mapNode, isForceMove, direction, unitOp, roomComponent);
            return unitComponent;
        }

        /// <summary>
        /// Chooses the living spawned player unit with the lowest current-to-starting life ratio,
        /// skipping units at exactly full life. The best ratio starts at 1, so only wounded units
        /// qualify: with units at 80/100 and 30/60 the second wins at 0.5. Returns null when
        /// nothing is spawned or nobody is hurt. Current life comes from the player op dictionary;
        /// starting life is recomputed from unit data, upgrade level and items.
        /// </summary>
        public UnitThinker FindHealTarget()
        {
            if (spawnedPlayerUnitIdList.Count == 0)
            {
                return null;
            }

            UnitThinker targetUnitThinker = null;
            float nowTargetLifePercent = 1f;
            foreach (string unitId in spawnedPlayerUnitIdList)
            {
                // The op's isDead flag is checked per id, so a listed unit marked dead is passed
                // over.
                if (PlayerManager.Instance.playerUnitOpDictionary[unitId].isDead)
                {
                    continue;
                }
                UnitModel unitData = RepositoryManager.Instance.GetPlayerUnitDataFromUnitId(unitId);
                UnitUpgrade unitUpgrade = RepositoryManager.Instance.GetUnitUpgrade(unitData.unitType, unitData.unitMeta.level);
                List<UnitItem> unitItems = PlayerManager.Instance.GetUnitItems(true, unitData.unitId);
                // Same starting-life calculation UseHealSpell uses for its clamp, so the ratio
                // here and the healing cap agree.
                int startingLife_unit = (int)Stats.GetStartingLife(unitData, unitUpgrade, unitItems, false);

                int currentLife_target = PlayerManager.Instance.playerUnitOpDictionary[unitData.unitId].life;
                float lifePercent_target = (float)currentLife_target / (float)startingLife_unit;

                // lifepercen target is not full and smaller than now target threshold
                if (startingLife_unit != currentLife_target && lifePercent_target < nowTargetLifePercent)
                {
                    targetUnitThinker = GetPlayerUnitComponent(unitId);
                    nowTargetLifePercent = lifePercent_target;
                }
            }
            return targetUnitThinker;
        }

        /// <summary>
        /// Heals target by a share of its starting life, paid from the shared SP pool by the unit
        /// in unitData. The cost steps every five item levels because (level_item - 1) / 5 is
        /// integer division: with base sp 10, levels 1-5 cost 10 and levels 6-10 cost 20. The heal
        /// share is 30 percent at level 1 plus 2.3 points per level, so level 11 heals 53 percent.
        /// </summary>
        public bool UseHealSpell(UnitModel unitData, UnitItem unitItem, UnitThinker target)
        {
            // get caster
            string unitId = unitData.unitId;
            UnitThinker thinker = GetPlayerUnitComponent(unitId);

            // get spell model
            SpellModel spellModel = RepositoryManager.Instance.GetSpellData("spell_heal");

            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();

            // unit
            int level_unit = RepositoryManager.Instance.GetPlayerUnitMeta(unitData.unitId).level;
            UnitUpgrade unitUpgrade_unit = RepositoryManager.Instance.GetUnitUpgrade(unitData.unitType, level_unit);

            // get weapon item
            int level_item = unitItem.level;

            // calculate need sp
            int needSp = (int)(spellModel.sp + spellModel.sp * ((level_item - 1) / 5));

            // The SP check comes before any target work, so a short pool only shows the toast and
            // changes nothing.
            if (pm.currentSp < needSp)
            {
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("toast_notenoughsp"));
                return false;
            }

            // calculate heal percent
            float healPercent = 30f + ((float)level_item - 1) * 2.3f;

            string targetUnitId = target.unitData.unitId;
            UnitModel unitData_target = RepositoryManager.Instance.GetPlayerUnitDataFromUnitId(target.unitData.unitId);
            int level_target = RepositoryManager.Instance.GetPlayerUnitMeta(unitData_target.unitId).level;
            UnitUpgrade unitUpgrade_target = RepositoryManager.Instance.GetUnitUpgrade(unitData_target.unitType, level_target);
            List<UnitItem> unitItems_target = PlayerManager.Instance.GetUnitItems(true, unitData_target.unitId);
            int startingLife_target = (int)Stats.GetStartingLife(unitData_target, unitUpgrade_target, unitItems_target, false);

            // Truncated to int: starting life 250 at 30 percent gives 75. Current life plus this
            // is then clamped to starting life, so a unit at 240 of 250 ends at 250 while the
            // floating text still reads +75.
            int healAmount = (int)((float)startingLife_target * (healPercent / 100f));

            if (targetUnitId.Equals(string.Empty) == false)
            {
                // A target alive in op data but not spawned is still healed in data, refreshed in
                // the dock panel and charged SP; only the effects, sound and messages below are
                // skipped.
                if (PlayerManager.Instance.playerUnitOpDictionary[targetUnitId].isDead == false)
                {
                    PlayerManager.Instance.playerUnitOpDictionary[targetUnitId].life += healAmount;
                    PlayerManager.Instance.playerUnitOpDictionary[targetUnitId].life = Mathf.Clamp(PlayerManager.Instance.playerUnitOpDictionary[targetUnitId].life, 0, startingLife_target);

                    if (spawnedPlayerUnitIdList.Contains(targetUnitId) == true)
                    {
                        UnitThinker t = GetPlayerUnitComponent(targetUnitId);
                        // The op dictionary holds the persistent life; the component's life is
                        // copied from it so the two agree.
                        t.unitHealth.life = PlayerManager.Instance.playerUnitOpDictionary[targetUnitId].life;
                        if (t.unitHealth.healthUI != null)
                        {
                            t.unitHealth.healthUI.UpdateHpSlider(PlayerManager.Instance.playerUnitOpDictionary[targetUnitId].life);
                        }
                        uim.MakeCanvasMessageHud(t.transform, "+" + healAmount.ToString(), new Vector3(0f, 1.5f, 0f), Color.green, Color.black);
                        t.unitHealth.healthUI.SetMessageCloudActive(true, LanguageManager.Instance.GetTranslate("msg_heal"), 3);
                        SoundManager.Instance.Play("eat_potion");

                        // message
                        if (t != thinker)
                        {
                            thinker.unitHealth.healthUI.SetMessageCloudActive(true, LanguageManager.Instance.GetTranslate("msg_heal_caster"), 3);
                        }

                        // spawn effect
                        if (playerUnitHealEffect != null)
                        {
                            // The effect is created at the cell's world position, then parented to
                            // the unit and zeroed locally so it follows the unit as it moves.
                            Vector3 spawnPosition = sm.GetPositionFromMapNode(sm.currentRoomData, t.unitMovement.mapNode, "p");
                            GameObject effect = Instantiate(playerUnitHealEffect, spawnPosition, Quaternion.Euler(new Vector3(90f, 0f, 0f)));
                            effect.transform.SetParent(t.transform);
                            effect.transform.localPosition = Vector3.zero;
                        }
                    }

                    // update unit life
                    pm.pum.dockPanel.UpdateUnitLife(targetUnitId, PlayerManager.Instance.playerUnitOpDictionary[targetUnitId].life);

                    // SP is deducted only after the heal has been applied, and the UI refresh
                    // reads the reduced pool.
                    pm.AddSp(-needSp);
                    pm.uim.UpdateSpUI(pm.maxSp, pm.currentSp);
                    return true;
                }
                else
                {
                    Debug.Log("the unit is dead. can not give potion to unit");
                    return false;
                }
            }

            return false;
        }


        /// <summary>
        /// Marks the caster frenzied for 20 seconds at the five-level SP step of its weapon item. A
        /// unit already frenzied is refused, so two timers never overlap. The timer coroutine is
        /// started on the unit's UnitHealth and kept in frenzyCoroutine, so it belongs to that
        /// component rather than to this manager. A missing weapon, a dead or unspawned unit, or an
        /// empty id all return false without spending SP.
        /// </summary>
        public bool UseFrenzySpell(UnitModel unitData, UnitItem weaponUnitItem)
        {
            // when there is no equipped weapon
            if (weaponUnitItem == null)
            {
                Debug.LogError("no equipped weapon so item spell skipped");
                return false;
            }

            // get spell model
            SpellModel spellModel = RepositoryManager.Instance.GetSpellData("spell_frenzy");

            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();

            string unitId = unitData.unitId;

            // get weapon item
            int level_item = weaponUnitItem.level;

            // calculate need sp
            int needSp = (int)(spellModel.sp + spellModel.sp * ((level_item - 1) / 5));

            if (pm.currentSp < needSp)
            {
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("toast_notenoughsp"));
                return false;
            }
            
            if (unitId.Equals(string.Empty) == false)
            {
                if (PlayerManager.Instance.playerUnitOpDictionary[unitId].isDead == false)
                {
                    if (spawnedPlayerUnitIdList.Contains(unitId) == true)
                    {
                        UnitThinker u = GetPlayerUnitComponent(unitId);

                        if (u.unitHealth.isFrenzy == true)
                        {
                            Debug.LogError("This unit is already frenzy");
                            return false;
                        }

                        // message
                        u.unitHealth.healthUI.SetMessageCloudActive(true, LanguageManager.Instance.GetTranslate("msg_frenzy"), 3);

                        // Raised here and lowered by UseFrenzySpellHelper once its wait ends.
                        u.unitHealth.isFrenzy = true;
                        u.unitHealth.frenzyCoroutine = u.unitHealth.StartCoroutine(UseFrenzySpellHelper(u.unitHealth));

                        // spawn effect
                        if (frenzySpellEffect != null)
                        {
                            Vector3 spawnPosition = sm.GetPositionFromMapNode(sm.currentRoomData, u.unitMovement.mapNode, "p");
                            GameObject effect = Instantiate(frenzySpellEffect, spawnPosition, Quaternion.Euler(new Vector3(90f, 0f, 0f)));
                            effect.transform.SetParent(u.transform);
                            // Raised 0.8 above the unit after parenting, and stored on UnitHealth
                            // so the helper can destroy it when the frenzy ends.
                            effect.transform.localPosition = new Vector3(0f, 0.8f, 0f);
                            u.unitHealth.frenzyEffect = effect;
                        }

                        pm.AddSp(-needSp);
                        pm.uim.UpdateSpUI(pm.maxSp, pm.currentSp);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Waits 20 seconds of scaled time, then clears the frenzy flag and destroys the stored
        /// effect; WaitForSeconds follows Time.timeScale, so a lowered time scale stretches the
        /// frenzy.
        /// </summary>
        public IEnumerator UseFrenzySpellHelper(UnitHealth unitHealth)
        {
            yield return new WaitForSeconds(20f);
            unitHealth.isFrenzy = false;
            Destroy(unitHealth.frenzyEffect);
        }


        /// <summary>
        /// Casts for the unit selected in the dock panel: it clones that unit's repository data,
        /// takes whatever sits in the weapon slot (possibly null) and defers to the two-argument
        /// overload, which handles a missing weapon.
        /// </summary>
        public bool UseCrossFireSpell()
        {
            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
            string unitId = pm.pum.dockPanel.unitId;
            UnitModel unitDataOrigin = RepositoryManager.Instance.GetPlayerUnitDataFromUnitId(unitId);
            UnitModel unitData = (UnitModel)unitDataOrigin.Clone();
            List<UnitItem> unitItems = PlayerManager.Instance.GetUnitItems(true, unitData.unitId);
            UnitItem weaponUnitItem = unitItems[UnitEquipment.weaponSlotIndex];
            return UseCrossFireSpell(unitData, weaponUnitItem);
        }

        /// <summary>
        /// Fires an expanding cross of magic damage centred on the caster. Cost uses the five-level
        /// step and is never below 1. Radius grows by 3 every 3 item levels, so levels 1-3 reach 3
        /// cells and 4-6 reach 6. Damage is the unit's physical plus magic damage, scaled from 50
        /// percent at level 1 by about 11 points per level: a sum of 100 at level 4 gives (int)(50
        /// + 33.33) = 83.
        /// </summary>
        public bool UseCrossFireSpell(UnitModel unitData, UnitItem weaponUnitItem)
        {
            // when there is no equipped weapon
            if (weaponUnitItem == null)
            {
                Debug.LogError("no equipped weapon so item spell skipped");
                return false;
            }

            // get spell model
            SpellModel spellModel = RepositoryManager.Instance.GetSpellData("spell_crossfire");

            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();

            string unitId = unitData.unitId;

            // get weapon item
            int level_item = weaponUnitItem.level;

            // calculate need sp
            int needSp = (int)(spellModel.sp + spellModel.sp * ((level_item - 1) / 5));
            // A zero or negative spell sp would make the cast free; this floor keeps it at 1.
            if (needSp < 1)
            {
                needSp = 1;
            }

            if (pm.currentSp < needSp)
            {
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("toast_notenoughsp"));
                return false;
            }

            // calculate damage
            UnitMeta unitMeta = RepositoryManager.Instance.GetPlayerUnitMeta(unitData.unitId);
            UnitUpgrade unitUpgrade = RepositoryManager.Instance.GetUnitUpgrade(unitData.unitType, unitMeta.level);
            List<UnitItem> unitItems = PlayerManager.Instance.GetUnitItems(true, unitData.unitId);
            // Physical and magic damage are computed separately from the same data and summed into
            // a single figure that the spell then scales.
            int damage_unit_0 = (int)Stats.GetDamage(unitData, unitUpgrade, unitItems, 0f, DamageType.physical, false);
            int damage_unit_1 = (int)Stats.GetDamage(unitData, unitUpgrade, unitItems, 0f, DamageType.magic, false);
            int damage = damage_unit_0 + damage_unit_1;

            if (unitId.Equals(string.Empty) == false)
            {
                if (PlayerManager.Instance.playerUnitOpDictionary[unitId].isDead == false)
                {
                    if (spawnedPlayerUnitIdList.Contains(unitId) == true)
                    {
                        UnitThinker u = GetPlayerUnitComponent(unitId);

                        // message
                        u.unitHealth.healthUI.SetMessageCloudActive(true, LanguageManager.Instance.GetTranslate("msg_crossfire"), 3);

                        // setup data
                        int radius = 3 + (3 * ((level_item-1) / 3));
                        int newDamage = (int)(((float)damage * 0.5f) + ((float)damage * ((float)level_item - 1) * 0.1111f));
                        // Started on this manager rather than on the caster, so deactivating the
                        // caster's object does not stop the waves already under way.
                        StartCoroutine(UseCrossFireSpellHelper(u, radius, newDamage));

                        pm.AddSp(-needSp);
                        pm.uim.UpdateSpUI(pm.maxSp, pm.currentSp);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Step r hits only the four cells at exactly distance r along the axes, skipping any
        /// outside the room, so the cross grows one ring every 0.1 seconds; radius 3 runs three
        /// steps of up to four cells. The origin is captured once, so the cross stays put if the
        /// caster moves. All damage goes in as magic with zero physical and no knockback.
        /// </summary>
        private IEnumerator UseCrossFireSpellHelper(UnitThinker unitThinker, int radius, int damage)
        {
            MapNode explosionOrigion = unitThinker.unitMovement.mapNode;
            for (int r = 1; r < radius + 1; r++)
            {
                SoundManager.Instance.Play("bomb_fire");

                // get range from origin
                RoomModel roomData = unitThinker.roomData;
                List<MapNode> range = new List<MapNode>();
                for (int x = -r; x < r + 1; x++)
                {
                    for (int y = -r; y < r + 1; y++)
                    {
                        // && binds tighter than ||, so this reads as (on the vertical axis at
                        // distance r) or (on the horizontal axis at distance r).
                        if (x == 0 && r == Mathf.Abs(y) || y == 0 && r == Mathf.Abs(x))
                        {
                            MapNode mapNode = explosionOrigion + new MapNode(x, y);
                            if (mapNode.x < 0 || mapNode.x >= roomData.w || mapNode.y < 0 || mapNode.y >= roomData.h)
                            {
                                continue;
                            }
                            range.Add(mapNode);
                        }
                    }
                }

                // Units, then things, then towers are struck on the same cells before the effect
                // is drawn; the false flags spare trees and rocks.
                AttackUnitOnGrids(unitThinker.roomData, range, unitThinker.enemyMask, 0, damage, unitThinker.unitMovement.mapNode, false, unitThinker);
                AttackThingOnGrids(unitThinker.roomData, AttackType.magic, range, damage, false, false, unitThinker);
                AttackTowerOnGrids(unitThinker.roomData, AttackType.magic, range, unitThinker.enemyMask, damage, unitThinker);
                MakeExplosionEffect(range);

                yield return new WaitForSeconds(0.1f);
            }
        }


        /// <summary>
        /// Sends a three-wide strip of magic damage forward from the caster, one row every 0.1
        /// seconds, with rows from GetThornFloorSpellRange. Damage starts at half the unit's
        /// physical plus magic damage and adds about 16.7 points per item level: a sum of 120 at
        /// level 3 gives (int)(60 + 39.98) = 99. Checks and SP handling match the other weapon
        /// spells.
        /// </summary>
        public bool UseThornFloorSpell(UnitModel unitData, UnitItem weaponUnitItem)
        {
            // when there is no equipped weapon
            if (weaponUnitItem == null)
            {
                Debug.LogError("no equipped weapon so item spell skipped");
                return false;
            }

            // get spell model
            SpellModel spellModel = RepositoryManager.Instance.GetSpellData("spell_thornfloor");

            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();

            string unitId = unitData.unitId;

            // get weapon item
            int level_item = weaponUnitItem.level;

            // calculate need sp
            int needSp = (int)(spellModel.sp + spellModel.sp * ((level_item - 1) / 5));

            if (pm.currentSp < needSp)
            {
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("toast_notenoughsp"));
                return false;
            }

            // calculate damage
            UnitMeta unitMeta = RepositoryManager.Instance.GetPlayerUnitMeta(unitData.unitId);
            UnitUpgrade unitUpgrade = RepositoryManager.Instance.GetUnitUpgrade(unitData.unitType, unitMeta.level);
            List<UnitItem> unitItems = PlayerManager.Instance.GetUnitItems(true, unitData.unitId);
            int damage_unit_0 = (int)Stats.GetDamage(unitData, unitUpgrade, unitItems, 0f, DamageType.physical, false);
            int damage_unit_1 = (int)Stats.GetDamage(unitData, unitUpgrade, unitItems, 0f, DamageType.magic, false);
            int damage = damage_unit_0 + damage_unit_1;

            if (unitId.Equals(string.Empty) == false)
            {
                if (PlayerManager.Instance.playerUnitOpDictionary[unitId].isDead == false)
                {
                    if (spawnedPlayerUnitIdList.Contains(unitId) == true)
                    {
                        UnitThinker u = GetPlayerUnitComponent(unitId);

                        // message
                        u.unitHealth.healthUI.SetMessageCloudActive(true, LanguageManager.Instance.GetTranslate("msg_thornfloor"), 3);

                        // setup data
                        List<List<MapNode>> range = GetThornFloorSpellRange(unitData, weaponUnitItem);
                        int newDamage = (int)(((float)damage * 0.5f) + ((float)damage * ((float)level_item - 1) * 0.1666f));
                        StartCoroutine(UseThornFloorSpellHelper(u, range, newDamage));

                        pm.AddSp(-needSp);
                        pm.uim.UpdateSpUI(pm.maxSp, pm.currentSp);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Stops at the first row with no cells instead of skipping it, so a row wholly outside the
        /// room or over holes ends the strip there.
        /// </summary>
        private IEnumerator UseThornFloorSpellHelper(UnitThinker unitThinker, List<List<MapNode>> range, int damage)
        {
            for (int i = 0; i < range.Count; i++)
            {
                if (range[i].Count == 0)
                {
                    break;
                }

                AttackUnitOnGrids(unitThinker.roomData, range[i], unitThinker.enemyMask, 0, damage, unitThinker.unitMovement.mapNode, false, unitThinker);
                AttackThingOnGrids(unitThinker.roomData, AttackType.magic, range[i], damage, false, false, unitThinker);
                AttackTowerOnGrids(unitThinker.roomData, AttackType.magic, range[i], unitThinker.enemyMask, damage, unitThinker);
                MakeThornFloorEffect(range[i]);

                yield return new WaitForSeconds(0.1f);
            }
        }

        /// <summary>
        /// Builds rows from the caster's own cell outward along its facing, where up is y - 1 and
        /// down y + 1. Each row is the centre cell plus its two side neighbours, each dropped when
        /// outside the room or on a hole. Length is (int)(3 + (level - 1) × 0.9999): level 1 gives
        /// 3, level 2 gives 3.9999 truncated to 3, level 4 gives 5. Empty rows are still added, and
        /// the helper stops at the first one.
        /// </summary>
        public List<List<MapNode>> GetThornFloorSpellRange(UnitModel unitData, UnitItem weaponUnitItem)
        {
            // get roomData
            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
            RoomModel roomData = pm.sm.currentRoomData;

            // get unit thinker from unit id
            string unitId = unitData.unitId;
            UnitThinker thinker = GetPlayerUnitComponent(unitId);

            // weapon item level
            int level_item = weaponUnitItem.level;

            // determine length
            int length = (int)(3f + (3f * ((float)level_item - 1) * 0.3333f));

            // get direction
            int direction_x = 0;
            int direction_y = 0;
            // Any facing other than the four listed leaves both steps at zero, so every row sits
            // on the caster's cell and the side options keep their (0, 0) defaults.
            if (thinker.unitMovement.direction == Direction.up)
            {
                direction_y = -1;
            }
            else if (thinker.unitMovement.direction == Direction.down)
            {
                direction_y = 1;
            }
            else if (thinker.unitMovement.direction == Direction.right)
            {
                direction_x = 1;
            }
            else if (thinker.unitMovement.direction == Direction.left)
            {
                direction_x = -1;
            }

            // get cast map node
            MapNode unitMapNode = thinker.unitMovement.mapNode;

            // get range mapNodes
            List<List<MapNode>> result = new List<List<MapNode>>();
            for (int i = 0; i < length; i++)
            {
                List<MapNode> mapNodes = new List<MapNode>();

                MapNode mapNode = unitMapNode + new MapNode(i * direction_x, i * direction_y);
                MapNode mapNodeOption_0 = new MapNode(0, 0);
                MapNode mapNodeOption_1 = new MapNode(0, 0);
                // Side cells are ordered left then right as seen along the facing; the order
                // changes only list order, not which cells are hit.
                if (thinker.unitMovement.direction == Direction.up)
                {
                    mapNodeOption_0 = mapNode + new MapNode(-1, 0);
                    mapNodeOption_1 = mapNode + new MapNode(1, 0);
                }
                else if (thinker.unitMovement.direction == Direction.down)
                {
                    mapNodeOption_0 = mapNode + new MapNode(1, 0);
                    mapNodeOption_1 = mapNode + new MapNode(-1, 0);
                }
                else if (thinker.unitMovement.direction == Direction.right)
                {
                    mapNodeOption_0 = mapNode + new MapNode(0, -1);
                    mapNodeOption_1 = mapNode + new MapNode(0, 1);
                }
                else if (thinker.unitMovement.direction == Direction.left)
                {
                    mapNodeOption_0 = mapNode + new MapNode(0, 1);
                    mapNodeOption_1 = mapNode + new MapNode(0, -1);
                }

                List<MapNode> mapNodeList = new List<MapNode>();
                mapNodeList.Add(mapNode);
                mapNodeList.Add(mapNodeOption_0);
                mapNodeList.Add(mapNodeOption_1);

                for (int j = 0; j < mapNodeList.Count; j++)
                {
                    // Bounds use w - 1 and h - 1, the same test as >= w and >= h elsewhere.
                    if (mapNodeList[j].x < 0 || mapNodeList[j].x > roomData.w - 1
                        || mapNodeList[j].y < 0 || mapNodeList[j].y > roomData.h - 1)
                    {
                        continue;
                    }

                    // terrain check
                    MapTerrainType mapTerrainType = (MapTerrainType)roomData.metaNode[mapNodeList[j].x, mapNodeList[j].y].terrainType;
                    if (mapTerrainType == MapTerrainType.hole)
                    {
                        continue;
                    }

                    mapNodes.Add(mapNodeList[j]);
                }

                result.Add(mapNodes);
            }

            return result;
        }


        /// <summary>
        /// Rains arrows in five waves of random cells around the caster, 0.1 seconds apart. Damage
        /// starts at a quarter of the unit's physical plus magic damage and adds about 8.3 points
        /// per item level: a sum of 100 at level 4 gives (int)(25 + 24.999) = 49. Checks and SP
        /// handling match the other weapon spells.
        /// </summary>
        public bool UseArrowRainSpell(UnitModel unitData, UnitItem weaponUnitItem)
        {
            // when there is no equipped weapon
            if (weaponUnitItem == null)
            {
                Debug.LogError("no equipped weapon so item spell skipped");
                return false;
            }

            // get spell model
            SpellModel spellModel = RepositoryManager.Instance.GetSpellData("spell_arrowrain");

            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();

            string unitId = unitData.unitId;

            // get weapon item
            int level_item = weaponUnitItem.level;

            // calculate need sp
            int needSp = (int)(spellModel.sp + spellModel.sp * ((level_item - 1) / 5));

            if (pm.currentSp < needSp)
            {
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("toast_notenoughsp"));
                return false;
            }

            // calculate damage
            UnitMeta unitMeta = RepositoryManager.Instance.GetPlayerUnitMeta(unitData.unitId);
            UnitUpgrade unitUpgrade = RepositoryManager.Instance.GetUnitUpgrade(unitData.unitType, unitMeta.level);
            List<UnitItem> unitItems = PlayerManager.Instance.GetUnitItems(true, unitData.unitId);
            int damage_unit_0 = (int)Stats.GetDamage(unitData, unitUpgrade, unitItems, 0f, DamageType.physical, false);
            int damage_unit_1 = (int)Stats.GetDamage(unitData, unitUpgrade, unitItems, 0f, DamageType.magic, false);
            int damage = damage_unit_0 + damage_unit_1;

            if (unitId.Equals(string.Empty) == false)
            {
                if (PlayerManager.Instance.playerUnitOpDictionary[unitId].isDead == false)
                {
                    if (spawnedPlayerUnitIdList.Contains(unitId) == true)
                    {
                        UnitThinker u = GetPlayerUnitComponent(unitId);

                        // message
                        u.unitHealth.healthUI.SetMessageCloudActive(true, LanguageManager.Instance.GetTranslate("msg_arrowrain"), 3);
                        
                        // setup data
                        List<List<MapNode>> range = GetArrowRainSpellRange(unitData, weaponUnitItem);
                        int newDamage = (int)(((float)damage * 0.25f) + ((float)damage * ((float)level_item - 1) * 0.08333f));
                        StartCoroutine(UseArrowRainSpellHelper(u, range, newDamage));

                        pm.AddSp(-needSp);
                        pm.uim.UpdateSpUI(pm.maxSp, pm.currentSp);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same wave driver as thorn floor, ending at an empty wave; waves from
        /// GetArrowRainSpellRange each hold at least one cell.
        /// </summary>
        private IEnumerator UseArrowRainSpellHelper(UnitThinker unitThinker, List<List<MapNode>> range, int damage)
        {
            for (int i = 0; i < range.Count; i++)
            {
                if (range[i].Count == 0)
                {
                    break;
                }

                AttackUnitOnGrids(unitThinker.roomData, range[i], unitThinker.enemyMask, 0, damage, unitThinker.unitMovement.mapNode, false, unitThinker);
                AttackThingOnGrids(unitThinker.roomData, AttackType.magic, range[i], damage, false, false, unitThinker);
                AttackTowerOnGrids(unitThinker.roomData, AttackType.magic, range[i], unitThinker.enemyMask, damage, unitThinker);
                MakeArrowRainEffect(range[i]);

                yield return new WaitForSeconds(0.1f);
            }
        }

        /// <summary>
        /// Draws five waves of cells from the square of half-width radius around the caster;
        /// Random.Range's int upper bound is exclusive, hence radius + 1. Radius is (int)(3 +
        /// (level - 1) × 0.1665): 3 through level 7, 4 from level 8. Length is (int)(10 + (level -
        /// 1) × 2.222), and each wave holds length / 5 + 1 cells because the loop runs while loop
        /// &lt;= mapNodeCount: level 1 gives 10 / 5 = 2, so 3 cells per wave.
        /// </summary>
        public List<List<MapNode>> GetArrowRainSpellRange(UnitModel unitData, UnitItem weaponUnitItem)
        {
            // get roomData
            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
            RoomModel roomData = pm.sm.currentRoomData;

            // get unit thinker from unit id
            string unitId = unitData.unitId;
            UnitThinker thinker = GetPlayerUnitComponent(unitId);

            // determine count
            int count = 5;

            // weapon item level
            int level_item = weaponUnitItem.level;

            // determine radius
            int radius = (int)(3f + (3f * ((float)level_item - 1) * 0.0555f));

            // determine length
            int length = (int)(10f + (10f * ((float)level_item - 1) * 0.2222f));

            // mapNode count
            int mapNodeCount = (int)((float)length / (float)count);

            // get cast map node
            MapNode unitMapNode = thinker.unitMovement.mapNode;

            // get range mapNodes
            List<List<MapNode>> result = new List<List<MapNode>>();
            for (int i = 0; i < count; i++)
            {
                List<MapNode> mapNodes = new List<MapNode>();

                int loop = 0;
                while (loop <= mapNodeCount)
                {
                    // Picks outside the room are discarded without counting, so the wave keeps
                    // drawing. Holes are not filtered and cells can repeat: a repeated cell hits a
                    // unit once per wave, since AttackUnitOnGrids tests Contains, but things and
                    // towers once per occurrence, since those helpers walk the list.
                    MapNode mapNode = unitMapNode + new MapNode(UnityEngine.Random.Range(-radius, radius + 1), UnityEngine.Random.Range(-radius, radius + 1));

                    if (mapNode.x < 0 || mapNode.x > roomData.w - 1
                        || mapNode.y < 0 || mapNode.y > roomData.h - 1)
                    {
                        continue;
                    }

                    mapNodes.Add(mapNode);
                    loop++;
                }

                result.Add(mapNodes);
            }

            return result;
        }




        /// <summary>
        /// One burnt-explosion instance per cell, placed with the "q" variant of
        /// GetPositionFromMapNode and turned 90 degrees about x; the instances are not tracked by
        /// this manager.
        /// </summary>
        public void MakeExplosionEffect(List<MapNode> range)
        {
            foreach (MapNode item in range)
            {
                Vector3 spawnPosition = sm.GetPositionFromMapNode(sm.currentRoomData, item, "q");
                GameObject effect = Instantiate(explosionEffectWithBurnt, spawnPosition, Quaternion.Euler(new Vector3(90f, 0f, 0f)));
            }
        }

        /// <summary>
        /// One thorn instance per cell at the "q" position, unrotated and untracked.
        /// </summary>
        public void MakeThornFloorEffect(List<MapNode> range)
        {
            foreach (MapNode item in range)
            {
                Vector3 spawnPosition = sm.GetPositionFromMapNode(sm.currentRoomData, item, "q");
                GameObject effect = Instantiate(thornFloorEffect, spawnPosition, Quaternion.Euler(new Vector3(0f, 0f, 0f)));
            }
        }

        /// <summary>
        /// One arrow-rain instance per cell at the "q" position, unrotated and untracked.
        /// </summary>
        public void MakeArrowRainEffect(List<MapNode> range)
        {
            foreach (MapNode item in range)
            {
                Vector3 spawnPosition = sm.GetPositionFromMapNode(sm.currentRoomData, item, "q");
                GameObject effect = Instantiate(arrowRainEffect, spawnPosition, Quaternion.Euler(new Vector3(0f, 0f, 0f)));
            }
        }

        /// <summary>
        /// Returns the diamond of cells within Manhattan distance radius of mapNode, clipped to the
        /// room, minus any cell whose walk height differs from the centre's by more than 1. Radius
        /// 1 yields at most five cells and radius 2 at most thirteen. Heights are compared with the
        /// centre only, so a cell at centre height behind a raised cell is still included.
        /// </summary>
        public List<MapNode> GetBombRange(RoomModel roomData, MapNode mapNode, int radius)
        {
            List<MapNode> result = new List<MapNode>();

            for (int x = -radius; x < radius + 1; x++)
            {
                for (int y = -radius; y < radius + 1; y++)
                {
                    MapNode item = new MapNode(x, y) + mapNode;
                    if (item.x < 0 || item.x >= roomData.w || item.y < 0 || item.y >= roomData.h)
                    {
                        continue;
                    }

                    int distance = Mathf.Abs(x) + Mathf.Abs(y);
                    if (distance <= radius)
                    {
                        // block bomb blast through hill and cliff : cliff has a wall that is smaller than 15f
                        int originalWalkHeight = roomData.metaNode[mapNode.x, mapNode.y].walkHeight;
                        int nextWalkHeight = roomData.metaNode[item.x, item.y].walkHeight;
                        // With the centre at height 2, cells of height 1 to 3 stay and cells of
                        // height 0 or 4 are dropped.
                        if (nextWalkHeight > originalWalkHeight + 1)
                        {
                            continue;
                        }
                        else if (nextWalkHeight < originalWalkHeight - 1)
                        {
                            continue;
                        }

                        result.Add(item);
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Casts bomb for the unit selected in the dock panel using the item in its tool slot, as
        /// the parameterless cross fire entry does with the weapon slot.
        /// </summary>
        public bool UseBombSpell()
        {
            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
            string unitId = pm.pum.dockPanel.unitId;
            UnitModel unitDataOrigin = RepositoryManager.Instance.GetPlayerUnitDataFromUnitId(unitId);
            UnitModel unitData = (UnitModel)unitDataOrigin.Clone();
            List<UnitItem> unitItems = PlayerManager.Instance.GetUnitItems(true, unitData.unitId);
            UnitItem toolUnitItem = unitItems[UnitEquipment.toolSlotIndex];
            return UseBombSpell(unitData, toolUnitItem);
        }

        /// <summary>
        /// Places a bomb thing on the caster's own cell after the usual SP, alive and spawned
        /// checks, paying the five-level step of the tool item. The bomb's behaviour belongs to
        /// BombComponent, which receives the caster, its data and the tool. The bomb's op is marked
        /// as no obstacle.
        /// </summary>
        public bool UseBombSpell(UnitModel unitData, UnitItem toolUnitItem)
        {
            // when there is no equipped tool
            if (toolUnitItem == null)
            {
                Debug.LogError("no equipped tool so item spell skipped");
                return false;
            }

            // get spell model
            SpellModel spellModel = RepositoryManager.Instance.GetSpellData("spell_bomb");

            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
            RoomComponent rc = sm.currentRoomComponent;

            string unitId = unitData.unitId;

            // get tool item
            int level_item = toolUnitItem.level;

            // calculate need sp
            int needSp = (int)(spellModel.sp + spellModel.sp * ((level_item - 1) / 5));

            if (pm.currentSp < needSp)
            {
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("toast_notenoughsp"));
                return false;
            }

            if (unitId.Equals(string.Empty) == false)
            {
                if (PlayerManager.Instance.playerUnitOpDictionary[unitId].isDead == false)
                {
                    if (spawnedPlayerUnitIdList.Contains(unitId) == true)
                    {
                        UnitThinker u = GetPlayerUnitComponent(unitId);

                        // message
                        u.unitHealth.healthUI.SetMessageCloudActive(true, LanguageManager.Instance.GetTranslate("msg_bomb"), 3);

                        // setup data
                        MapNode bombMapNode = u.unitMovement.mapNode;

                        // set bomb ObjectProperty
                        SYNONEX.ObjectProperty bombOP = new SYNONEX.ObjectProperty();
                        bombOP.objectId = "thing_bomb";
                        bombOP.objectType = "bomb";
                        bombOP.isObstacle = false;

                        // spawn
                        GameObject bombGameObject = PrefabManager.Instance.GetThingPrefab(bombOP.objectId);
                        GameObject bombGameObjectSpawned = ObjectPool.Spawn(bombGameObject);
                        BombComponent bombComponent = bombGameObjectSpawned.GetComponent<BombComponent>();
                        // Parented under the room's thing container before InitBomb runs.
                        bombComponent.transform.SetParent(rc.thingContainer);
                        bombComponent.InitBomb(u.roomData, bombMapNode, bombOP, u, unitData, toolUnitItem);

                        // put data to roomData and roomComponent
                        rc.PutThingGameObjectToDictionary(bombMapNode, bombComponent);
                        u.roomData.SetThingOpToDictionary(bombMapNode, bombOP);

                        pm.AddSp(-needSp);
                        pm.uim.UpdateSpUI(pm.maxSp, pm.currentSp);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a tornado on the cell in front of the caster, carrying the caster's facing. That
        /// cell must be inside the room, within 2 walk-height steps of the caster's cell and not a
        /// hole; these checks run before the SP check, so a bad spot refuses with a log line and no
        /// toast. Cost uses the five-level step of the weapon item.
        /// </summary>
        public bool UseTornadoSpell(UnitModel unitData, UnitItem weaponUnitItem)
        {
            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();

            // get spell model
            SpellModel spellModel = RepositoryManager.Instance.GetSpellData("spell_tornado");

            // get caster
            string unitId = unitData.unitId;
            UnitThinker thinker = GetPlayerUnitComponent(unitId);

            // get mapNode
            MapNode unitMapNode = thinker.unitMovement.mapNode;
            MapNode castMapNode = thinker.unitMovement.GetFrontMapNode(); 

            // check whether cast map node is out of size
            RoomModel roomData = pm.sm.currentRoomData;
            if (castMapNode.x < 0 || castMapNode.x > roomData.w-1 || castMapNode.y < 0 || castMapNode.y > roomData.h-1)
            {
                Debug.Log("can not make tornado on this mapnode : " + castMapNode.ToString());
                return false;
            }

            // check whether cast map node's walk height is too high compare to unitMapNode's walk hegiht
            if (roomData.metaNode[castMapNode.x, castMapNode.y].walkHeight > roomData.metaNode[unitMapNode.x, unitMapNode.y].walkHeight + 2)
            {
                Debug.Log("castMapNode is too high compare to unitMapNode");
                return false;
            }

            // check whether cast map node's walk hegiht is too low compare to unitMapNode's walk height
            if (roomData.metaNode[castMapNode.x, castMapNode.y].walkHeight < roomData.metaNode[unitMapNode.x, unitMapNode.y].walkHeight - 2)
            {
                Debug.Log("castMapNode is too low compare to unitMapNode");
                return false;
            }

            // check whether cast map node's is hole
            MapTerrainType castMapTerrainType = (MapTerrainType)roomData.metaNode[castMapNode.x, castMapNode.y].terrainType;
            if (castMapTerrainType == MapTerrainType.hole)
            {
                Debug.Log("castMapNode is hole");
                return false;
            }

            // get weapon item
            int level_item = weaponUnitItem.level;

            // calculate need sp
            int needSp = (int)(spellModel.sp + spellModel.sp * ((level_item - 1) / 5));

            if (pm.currentSp < needSp)
            {
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("toast_notenoughsp"));
                return false;
            }

            if (unitId.Equals(string.Empty) == false)
            {
                if (PlayerManager.Instance.playerUnitOpDictionary[unitId].isDead == false)
                {
                    if (spawnedPlayerUnitIdList.Contains(unitId) == true)
                    {
                        // message
                        thinker.unitHealth.healthUI.SetMessageCloudActive(true, LanguageManager.Instance.GetTranslate("msg_tornado"), 3);

                        // setup data
                        RoomComponent rc = sm.currentRoomComponent;

                        // set tornado ObjectProperty
                        SYNONEX.ObjectProperty tornadoOP = new SYNONEX.ObjectProperty();
                        tornadoOP.objectId = "thing_tornado";
                        tornadoOP.objectType = "tornado";
                        tornadoOP.isObstacle = false;
                        tornadoOP.direction = thinker.unitMovement.direction;

                        // spawn
                        GameObject tornadoGameObject = PrefabManager.Instance.GetThingPrefab(tornadoOP.objectId);
                        GameObject tornadoGameObjectSpawned = ObjectPool.Spawn(tornadoGameObject);
                        TornadoComponent tornadoComponent = tornadoGameObjectSpawned.GetComponent<TornadoComponent>();
                        tornadoComponent.transform.SetParent(rc.thingContainer);
                        // A pooled tornado may already carry a UnitFocus child, so one is added
                        // only when missing; it is then tinted with the camp_a darken colour.
                        if (tornadoComponent.GetComponentInChildren<UnitFocus>() == null)
                        {
                            Transform unitFocus = Instantiate(PrefabManager.Instance.unitFocus);
                            unitFocus.SetParent(tornadoComponent.transform);
                            unitFocus.localPosition = Vector3.zero;
                            unitFocus.localScale = Vector3.one;
                        }
                        tornadoComponent.GetComponentInChildren<UnitFocus>().InitUnitFocus(RepositoryManager.Instance.GetColor(Camp.camp_a.ToString() + "_darken"));

                        tornadoComponent.InitTornado(thinker.roomData, castMapNode, tornadoOP, thinker, unitData, weaponUnitItem);

                        // put data to roomData and roomComponent
                        rc.PutThingGameObjectToDictionary(castMapNode, tornadoComponent);
                        thinker.roomData.SetThingOpToDictionary(castMapNode, tornadoOP);

                        pm.AddSp(-needSp);
                        pm.uim.UpdateSpUI(pm.maxSp, pm.currentSp);
                        return true;
                    }
                }
            }

            return false;
        }



        /// <summary>
        /// Returns the first living spawned unit, in spawn order, whose shield is exactly 0, or
        /// null; unlike FindHealTarget it does not compare candidates.
        /// </summary>
        public UnitThinker FindShieldTarget()
        {
            if (spawnedPlayerUnitIdList.Count == 0)
            {
                return null;
            }

            foreach (string unitId in spawnedPlayerUnitIdList)
            {
                if (PlayerManager.Instance.playerUnitOpDictionary[unitId].isDead)
                {
                    continue;
                }
                UnitThinker thinker = GetPlayerUnitComponent(unitId);
                if (thinker.unitHealth.shield == 0)
                {
                    return thinker;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds 2 to the target's shield and turns on its shield displays, paid by the caster. The
        /// cost steps every fifteen item levels, since (level_item - 1) / 15 is integer division:
        /// levels 1-15 cost sp and 16-30 twice that. Returns false when the caster is not spawned.
        /// </summary>
        public bool UseShieldSpell(UnitModel unitData, UnitItem unitItem, UnitThinker target)
        {
            // get caster
            string unitId = unitData.unitId;
            UnitThinker thinker = GetPlayerUnitComponent(unitId);
            if (thinker == null)
            {
                return false;
            }

            // get spell model
            SpellModel spellModel = RepositoryManager.Instance.GetSpellData("spell_shield");

            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();

            // get weapon item
            int level_item = unitItem.level;

            // calculate need sp
            int needSp = (int)(spellModel.sp + spellModel.sp * ((level_item - 1) / 15));

            if (pm.currentSp < needSp)
            {
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("toast_notenoughsp"));
                return false;
            }
            string targetUnitId = target.unitData.unitId;

            // The caster's id is tested for emptiness but the target's for death and spawn state,
            // so any living spawned ally can be shielded.
            if (unitId.Equals(string.Empty) == false)
            {
                if (PlayerManager.Instance.playerUnitOpDictionary[targetUnitId].isDead == false)
                {
                    if (spawnedPlayerUnitIdList.Contains(targetUnitId) == true)
                    {
                        UnitThinker t = GetPlayerUnitComponent(targetUnitId);

                        // message
                        t.unitHealth.healthUI.SetMessageCloudActive(true, LanguageManager.Instance.GetTranslate("msg_shield"), 3);

                        // Shields stack: two casts on the same unit leave it at 4.
                        t.unitHealth.shield += 2;
                        t.unitHealth.healthUI.UpdateShieldValue(t.unitHealth.shield);
                        t.unitHealth.healthUI.SetShieldActive(true);
                        t.SetShieldActive(true);

                        pm.AddSp(-needSp);
                        pm.uim.UpdateSpUI(pm.maxSp, pm.currentSp);

                        // message
                        if (t != thinker)
                        {
                            thinker.unitHealth.healthUI.SetMessageCloudActive(true, LanguageManager.Instance.GetTranslate("msg_shield_caster"), 3);
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Regenerates part of the caster's starting life over time, with the cost stepping every
        /// 30 unit levels. The total is 40 percent at level 1 plus 0.69 points per level, so level
        /// 30 restores about 60 percent; starting life 300 at level 1 gives 120. A unit already
        /// regenerating is refused, and SP is spent only once the coroutine has started.
        /// </summary>
        public bool UsePotionSpell(UnitModel unitData)
        {
            // get spell model
            SpellModel spellModel = RepositoryManager.Instance.GetSpellData("spell_potion");

            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();

            string unitId = unitData.unitId;

            // get level
            int level_unit = unitData.unitMeta.level;

            // caculate need sp
            int needSp = (int)(spellModel.sp + spellModel.sp * ((level_unit - 1) / 30));

            if (pm.currentSp < needSp)
            {
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("toast_notenoughsp"));
                return false;
            }

            // calculate life gain amount for 5 second
            UnitUpgrade unitUpgrade = RepositoryManager.Instance.GetUnitUpgrade(unitData.unitType, unitData.unitMeta.level);
            List<UnitItem> unitItems = PlayerManager.Instance.GetUnitItems(true, unitData.unitId);
            int startingLife = (int)Stats.GetStartingLife(unitData, unitUpgrade, unitItems, false);
            // (level_unit - 1) is an int multiplied by a float, so no level step is truncated
            // here, unlike the SP cost.
            float lifePercent = 40f + ((level_unit - 1) * 0.69f);
            float addedLife = startingLife * (lifePercent / 100f);

            if (unitId.Equals(string.Empty) == false)
            {
                if (PlayerManager.Instance.playerUnitOpDictionary[unitId].isDead == false)
                {
                    if (spawnedPlayerUnitIdList.Contains(unitId) == true)
                    {
                        UnitThinker u = GetPlayerUnitComponent(unitId);

                        if (u.unitHealth.isPotioning == true)
                        {
                            Debug.LogError("This unit is already potioning");
                            return false;
                        }

                        // message
                        u.unitHealth.healthUI.SetMessageCloudActive(true, LanguageManager.Instance.GetTranslate("msg_potion"), 3);
                        SoundManager.Instance.Play("eat_potion");

                        u.unitHealth.isPotioning = true;
                        // Started on the unit's UnitHealth and kept in potionCoroutine, tying it
                        // to that component's lifetime.
                        u.unitHealth.potionCoroutine = u.unitHealth.StartCoroutine(UsePotionSpellHelper(unitData, u, startingLife, addedLife));

                        pm.AddSp(-needSp);
                        pm.uim.UpdateSpUI(pm.maxSp, pm.currentSp);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Applies addedLife in up to ten ticks, each a truncated tenth held between 1 and 1000,
        /// the first immediate and the rest 0.5 seconds apart, so a full run spans 4.5 seconds;
        /// addedLife 120 gives 12 per tick. It stops early on death or when life reaches
        /// startingLife, and when the loop ends, by finishing or breaking, it clears isPotioning.
        /// </summary>
        public IEnumerator UsePotionSpellHelper(UnitModel unitData, UnitThinker unitThinker, int startingLife, float addedLife)
        {
            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
            int addedLifePerLoop = Mathf.Clamp((int)(addedLife / 10), 1, 1000);

            for (int i = 0; i < 10; i++)
            {
                // break when unit is dead
                if (PlayerManager.Instance.playerUnitOpDictionary[unitData.unitId].isDead == true)
                {
                    break;
                }

                PlayerManager.Instance.playerUnitOpDictionary[unitData.unitId].life += addedLifePerLoop;
                // Clamped to starting life every tick, so the last tick may add less than the
                // floating +amount shows.
                PlayerManager.Instance.playerUnitOpDictionary[unitData.unitId].life = Mathf.Clamp(PlayerManager.Instance.playerUnitOpDictionary[unitData.unitId].life, 0, startingLife);
                unitThinker.unitHealth.life = PlayerManager.Instance.playerUnitOpDictionary[unitData.unitId].life;
                if (unitThinker.unitHealth.healthUI != null)
                {
                    unitThinker.unitHealth.healthUI.UpdateHpSlider(PlayerManager.Instance.playerUnitOpDictionary[unitData.unitId].life);
                }
                uim.MakeCanvasMessageHud(unitThinker.transform, "+" + addedLifePerLoop.ToString(), new Vector3(0f, 1.5f, 0f), Color.green, Color.black);
                pm.pum.dockPanel.UpdateUnitLife(unitData.unitId, PlayerManager.Instance.playerUnitOpDictionary[unitData.unitId].life);

                // break when it reach a max life
                if (PlayerManager.Instance.playerUnitOpDictionary[unitData.unitId].life == startingLife)
                {
                    break;
                }

                yield return new WaitForSeconds(0.5f);
            }

            unitThinker.unitHealth.isPotioning = false;
        }

        /// <summary>
        /// Brings a dead unit back at its tombstone: the unit must be dead, not yet revived, and
        /// have a tombstone in the current room, so a unit revives at most once while isRevived
        /// stays set. Cost steps every 15 unit levels. The op is set alive, revived and at full
        /// starting life before spawning, because TrySpawnPlayerUnit turns away dead units. SP is
        /// spent only when the spawn succeeds.
        /// </summary>
        public bool UseReviveSpell(UnitModel unitData)
        {
            string unitId = unitData.unitId;

            // get spell model
            SpellModel spellModel = RepositoryManager.Instance.GetSpellData("spell_revive");

            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();

            UnitMeta unitMeta = RepositoryManager.Instance.GetPlayerUnitMeta(unitId);
            int level_unit = RepositoryManager.Instance.GetPlayerUnitMeta(unitData.unitId).level;
            UnitUpgrade unitUpgrade = RepositoryManager.Instance.GetUnitUpgrade(unitData.unitType, level_unit);
            List<UnitItem> unitItems = PlayerManager.Instance.GetUnitItems(true, unitData.unitId);

            // caculate need sp
            int needSp = (int)(spellModel.sp + spellModel.sp * ((unitMeta.level - 1) / 15));

            if (pm.currentSp < needSp)
            {
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("toast_notenoughsp"));
                return false;
            }

            int startingLife = (int)Stats.GetStartingLife(unitData, unitUpgrade, unitItems, false);

            if (unitId.Equals(string.Empty) == false)
            {
                if (PlayerManager.Instance.playerUnitOpDictionary[unitId].isDead == true && PlayerManager.Instance.playerUnitOpDictionary[unitId].isRevived == false)
                {
                    // Finds the tombstone SpawnTombstone left for this unit id in the current
                    // room.
                    TombstoneComponent tombstoneComponent = sm.currentRoomComponent.GetTombstoneComponent(unitId);
                    if (tombstoneComponent != null)
                    {
                        PlayerManager.Instance.playerUnitOpDictionary[unitId].isDead = false;
                        PlayerManager.Instance.playerUnitOpDictionary[unitId].isRevived = true;
                        PlayerManager.Instance.playerUnitOpDictionary[unitId].life = startingLife;

                        // update unit UI
                        pm.pum.dockPanel.UpdateUnitLife(unitId, PlayerManager.Instance.playerUnitOpDictionary[unitId].life);
                        pm.pum.dockPanel.UpdateUnitStatus(unitId, UnitStatus.ready);
                        pm.pum.dockPanel.SetListItemUp(unitId, true);

                        // destroy tombstone
                        tombstoneComponent.DestroyTombstone();

                        // try spawn unit
                        bool isSucceed = TrySpawnPlayerUnit(unitId, tombstoneComponent.mapNode, needSp) != null;
                        if (isSucceed)
                        {
                            SoundManager.Instance.Play("revive");
                            // Reads the component TrySpawnPlayerUnit has just registered and turns
                            // on the dead ring on the unit's face.
                            GetPlayerUnitComponent(unitId).unitFace.SetDeadRingActive(true);
                            pm.AddSp(-needSp);

                            // message
                            UnitThinker t = GetPlayerUnitComponent(unitId);
                            t.unitHealth.healthUI.SetMessageCloudActive(true, LanguageManager.Instance.GetTranslate("msg_revive"), 3);


                            pm.uim.UpdateSpUI(pm.maxSp, pm.currentSp);
                        }
                        else
                        {
                            Debug.Log("unit is not spawned");
                        }
                        return isSucceed;
                    }
                    else
                    {
                        Debug.Log("tombstoneComponent is null");
                    }
                }
            }
            else
            {
                Debug.Log("targetUnitId is empty");
            }
            return false;
        }

        /// <summary>
        /// Returns false without any effect.
        /// </summary>
        public bool UseKeySpell()
        {
            return false;
        }

        /// <summary>
        /// Deals physical and magic damage to each unit in the room whose camp matches targetMask
        /// and whose cell is in range; every hit lands. Knockback points away from origin along the
        /// dominant axis: origin (5,5) and a unit at (7,6) give x = -2, y = -1, so |x| &gt; |y| and
        /// the push is right. Ties fall to up or down by y, and a unit standing on origin gets
        /// down.
        /// </summary>
        public void AttackUnitOnGrids(RoomModel roomData, List<MapNode> range, Camp targetMask, int damage_physical, int damage_magic, MapNode origin, bool isKnockBack, UnitThinker fromUnitThinker)
        {
            RoomComponent rc = sm.currentRoomComponent;

            foreach (GameObject unit in rc.unitGameObjectList)
            {
                UnitThinker unitThinker = unit.GetComponent<UnitThinker>();
                if (UnitThinker.GetCampMaskStatus(targetMask, unitThinker.myCamp) == false)
                {
                    continue;
                }
                if (range.Contains(unitThinker.unitMovement.mapNode) == false)
                {
                    continue;
                }
                Direction direction = Direction.none;
                MapNode unitMapNode = unitThinker.unitMovement.mapNode;
                int x = origin.x - unitMapNode.x;
                int y = origin.y - unitMapNode.y;
                if (x < 0)
                {
                    if (Mathf.Abs(x) > Mathf.Abs(y))
                    {
                        direction = Direction.right;
                    }
                    else if (y > 0)
                    {
                        direction = Direction.up;
                    }
                    else
                    {
                        direction = Direction.down;
                    }
                }
                else
                {
                    if (Mathf.Abs(x) > Mathf.Abs(y))
                    {
                        direction = Direction.left;
                    }
                    else if (y > 0)
                    {
                        direction = Direction.up;
                    }
                    else
                    {
                        direction = Direction.down;
                    }
                }
                unitThinker.unitHealth.TakeDamage(damage_physical, damage_magic, direction, isKnockBack, fromUnitThinker);
            }
        }

        /// <summary>
        /// Variant that rolls to hit. Physical and magic each roll separately from 0 to 100 against
        /// 350 times the attacker's rate over the target's defences times the attacker's share of
        /// the two levels, clamped to 45-95 percent; equal levels make that share one half. A
        /// missed part deals 0, and when both miss no damage is dealt and a floating word appears
        /// instead. Direction is fromUnitThinker's facing, not derived from origin.
        /// </summary>
        public void AttackUnitOnGrids(RoomModel roomData, UnitHealth attackerHealth, List<MapNode> range, Camp targetMask, int damage_melee, int damage_magic, MapNode origin, bool isKnockBack, UnitThinker fromUnitThinker)
        {
            RoomComponent rc = sm.currentRoomComponent;
            UnitThinker attackerThinker = attackerHealth.GetComponent<UnitThinker>();
            
            foreach (GameObject unit in rc.unitGameObjectList)
            {
                UnitThinker unitThinker = unit.GetComponent<UnitThinker>();
                if (UnitThinker.GetCampMaskStatus(targetMask, unitThinker.myCamp) == false)
                {
                    continue;
                }
                if (range.Contains(unitThinker.unitMovement.mapNode) == false)
                {
                    continue;
                }

                // avoid demage calculation
                UnitHealth targetHealth = unitThinker.GetComponent<UnitHealth>();

                float toHitPercent = 350f * (attackerHealth.rate_attack / (attackerHealth.rate_attack + targetHealth.rate_defense + targetHealth.rate_block)) * ((float)attackerThinker.unitData.unitMeta.level / ((float)attackerThinker.unitData.unitMeta.level + (float)unitThinker.unitData.unitMeta.level));
                float toMagicPercent = 350f * (attackerHealth.rate_magic / (attackerHealth.rate_magic + targetHealth.rate_resist)) * ((float)attackerThinker.unitData.unitMeta.level / ((float)attackerThinker.unitData.unitMeta.level + (float)unitThinker.unitData.unitMeta.level));
                // Clamping means even a weak attacker lands 45 percent of its rolls and a strong
                // one still misses 5 percent.
                float toHitPercentClamped = Mathf.Clamp(toHitPercent, 45f, 95f);
                float toMagicPercentClamped = Mathf.Clamp(toMagicPercent, 45f, 95f);

                Direction direction = Direction.up;
                direction = fromUnitThinker.unitMovement.direction;

                float roll = UnityEngine.Random.Range(0f, 100f);
                float rollForMagic = UnityEngine.Random.Range(0f, 100f);
                bool isHit = false;
                bool isHitForMagic = false;
                if (roll < toHitPercentClamped)
                {
                    isHit = true;
                }
                if (rollForMagic < toMagicPercentClamped)
                {
                    isHitForMagic = true;
                }
                
                if (isHit == false && isHitForMagic == false)
                {
                    SoundManager.Instance.Play("block");
                    // The word depends on the attacker's camp: a camp_a attacker shows Miss in
                    // red, any other camp shows Block in green.
                    if (attackerThinker.myCamp == Camp.camp_a)
                    {
                        uim.MakeCanvasMessageHud(unitThinker.transform, "Miss", new Vector3(0f, 1.5f, 0f), Color.red, Color.white);
                    }
                    else if (attackerThinker.myCamp != Camp.camp_a)
                    {
                        uim.MakeCanvasMessageHud(unitThinker.transform, "Block", new Vector3(0f, 1.5f, 0f), Color.green, Color.black);
                    }
                }
                else
                {
                    unitThinker.unitHealth.TakeDamage(isHit ? damage_melee : 0, isHitForMagic ? damage_magic : 0, direction, isKnockBack, fromUnitThinker);
                }
            }
        }

        /// <summary>
        /// Applies area effects to things on each cell: grass is cut and pots broken whatever the
        /// flags, while trees and rocks take damage only when their flag is true. Cells without a
        /// thing list are skipped, and tree damage uses a random direction. The spell helpers pass
        /// false for both flags, so their blasts leave trees and rocks standing.
        /// </summary>
        public void AttackThingOnGrids(RoomModel roomData, AttackType attackType, List<MapNode> range, int damage_melee, bool giveDamageToTree, bool giveDamageToRock, UnitThinker from)
        {
            RoomComponent rc = sm.currentRoomComponent;
            foreach (MapNode item in range)
            {
                List<ThingComponent> listData = rc.GetThingGameObjectListFromMapNode(item);
                if (listData != null)
                {
                    foreach (ThingComponent thingComponent in listData)
                    {
                        if (thingComponent.thingType == ThingType.grass)
                        {
                            GrassComponent grassComponent = thingComponent.GetComponent<GrassComponent>();
                            grassComponent.CutGrass();
                        }
                        else if (thingComponent.thingType == ThingType.pot)
                        {
                            PotComponent potComponent = thingComponent.GetComponent<PotComponent>();
                            potComponent.BreakePot();
                        }
                        else if (thingComponent.thingType == ThingType.tree && giveDamageToTree == true)
                        {
                            TreeComponent treeComponent = thingComponent.GetComponent<TreeComponent>();
                            treeComponent.TakeDamage(damage_melee, Direction.random, from);
                        }
                        else if (thingComponent.thingType == ThingType.rock && giveDamageToRock == true)
                        {
                            RockComponent rockComponent = thingComponent.GetComponent<RockComponent>();
                            rockComponent.TakeDamage(damage_melee, from);
                        }
                    }
                }
                else
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Damages each tower in range whose camp matches targetMask, dispatching by tower type to
        /// the matching component's damage method with the attacker and its camp; a tower lacking
        /// the expected component is left untouched.
        /// </summary>
        public void AttackTowerOnGrids(RoomModel roomData, AttackType attackType, List<MapNode> range, Camp targetMask, int damage, UnitThinker from)
        {
            RoomComponent rc = sm.currentRoomComponent;
            foreach (MapNode item in range)
            {
                TowerComponent targetTowerComponent = rc.GetTowerGameObjectFromMapNode(item);
                if (targetTowerComponent != null && UnitThinker.GetCampMaskStatus(targetMask, targetTowerComponent.camp) == true)
                {
                    if (targetTowerComponent != null)
                    {
                        if (targetTowerComponent.towerType == TowerType.domain)
                        {
                            DomainTower dt = targetTowerComponent.GetComponent<DomainTower>();
                            if (dt != null)
                            {
                                dt.DomainTowerTakeDamage(damage, from, from.myCamp);
                            }
                        }
                        else if (targetTowerComponent.towerType == TowerType.attack)
                        {
                            AttackTower at = targetTowerComponent.GetComponent<AttackTower>();
                            if (at != null)
                            {
                                at.AttackTowerTakeDamage(damage, from, from.myCamp);
                            }
                        }
                        else if (targetTowerComponent.towerType == TowerType.spawn)
                        {
                            SpawnTower st = targetTowerComponent.GetComponent<SpawnTower>();
                            if (st != null)
                            {
                                st.SpawnTowerTakeDamage(damage, from, from.myCamp);
                            }
                        }
                        else if (targetTowerComponent.towerType == TowerType.nexus)
                        {
                            NexusTower nt = targetTowerComponent.GetComponent<NexusTower>();
                            if (nt != null)
                            {
                                nt.NexusTowerTakeDamage(damage, from, from.myCamp);
                            }
                        }
                        else if (targetTowerComponent.towerType == TowerType.wall)
                        {
                            WallTower wt = targetTowerComponent.GetComponent<WallTower>();
                            if (wt != null)
                            {
                                wt.WallTowerTakeDamage(damage, from, from.myCamp);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Chooses a spawn cell from candidates: it finds the camp_b nexus among the room's towers
        /// and picks the standable candidate with the smallest Manhattan distance to it. With no
        /// camp_b nexus the reference stays (0, 0). Returns null when no candidate is standable;
        /// otherwise defers to the single-cell overload.
        /// </summary>
        public UnitThinker TrySpawnPlayerUnit(string unitId, List<MapNode> mapNodes, int neededSp)
        {
            MapNode nexusPosition = new MapNode(0, 0);
            foreach (KeyValuePair<MapNode, SYNONEX.ObjectProperty> towerItem in sm.currentRoomData.towerOpDictionary)
            {
                MapNode mapNode = towerItem.Key;
                SYNONEX.ObjectProperty towerOP = towerItem.Value;
                // Enum.Parse throws if a tower op's objectType or camp string names no enum
                // member.
                TowerType towerType = (TowerType)Enum.Parse(typeof(TowerType), towerOP.objectType);
                Camp camp = (Camp)Enum.Parse(typeof(Camp), towerOP.camp);
                if (towerType == TowerType.nexus && camp == Camp.camp_b)
                {
                    nexusPosition = mapNode;
                }
            }

            bool isFound = false;
            MapNode spawnPosition = new MapNode(0, 0);
            int maxDistance = 99999;
            foreach (MapNode item in mapNodes)
            {
                if (sm.currentRoomData.GetStandStatus(item) == true)
                {
                    // Strict less-than keeps the earliest of equally near cells; the distance is
                    // computed twice but is the same value.
                    if (GetDistanceBetweenMapNode(item, nexusPosition) < maxDistance)
                    {
                        maxDistance = GetDistanceBetweenMapNode(item, nexusPosition);
                        isFound = true;
                        spawnPosition = item;
                    }
                }
            }

            if (isFound == true)
            {
                return TrySpawnPlayerUnit(unitId, spawnPosition, neededSp);
            }

            return null;
        }

        /// <summary>
        /// Spawns one player unit at mapNode and registers it everywhere this manager and the room
        /// track units. Returns null if the unit is already spawned, dead, or SP is below neededSp;
        /// SP is checked but not spent, so callers deduct it. The unit joins camp_a with camp_b and
        /// camp_c as enemies and an empty ally mask.
        /// </summary>
        public UnitThinker TrySpawnPlayerUnit(string unitId, MapNode mapNode, int neededSp)
        {
            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();

            // when the unit is already spawned
            if (spawnedPlayerUnitIdList.Contains(unitId) == true)
            {
                return null;
            }

            RoomComponent rc = sm.currentRoomComponent;
            // when unit is dead
            if (PlayerManager.Instance.playerUnitOpDictionary[unitId].isDead == true)
            {
                return null;
            }
            UnitModel unitData = RepositoryManager.Instance.GetPlayerUnitDataFromUnitId(unitId);

            // when sp is lack
            if (pm.currentSp < neededSp)
            {
                uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("toast_notenoughsp"));
                return null;
            }

            // gather data
            Camp myTeam = Camp.camp_a;
            Camp allyMask = Camp.none;
            Camp enemyMask = Camp.none;
            UnitThinker.SetCampMaskStatus(ref enemyMask, Camp.camp_b, true);
            UnitThinker.SetCampMaskStatus(ref enemyMask, Camp.camp_c, true);

            List<EquipmentSlot> equipmentSlots = PlayerManager.Instance.GetEquipmentSlotsData(true, unitId);

            // Human, skeleton and goblin units pick a brain by weapon: spear or polearm to
            // spearman, mace or battleaxe to cleric, bow or crossbow to archer, staff to wizard,
            // any other weapon stays swordman. Only without a weapon does the tool decide: pickaxe
            // to miner, axe to lumberjack. Animal, beast, monster, dinosaur and siege units take
            // their reference stage unit's id as the brain name; giants and other types stay
            // swordman.
            string brainType = "swordman";
            if (unitData.unitType == UnitType.human || unitData.unitType == UnitType.skeleton || unitData.unitType == UnitType.goblin)
            {
                if (equipmentSlots[UnitEquipment.weaponSlotIndex].itemData != null)
                {
                    WeaponModel weaponData = (WeaponModel)equipmentSlots[UnitEquipment.weaponSlotIndex].itemData;
                    if (weaponData.weaponType == WeaponType.spear || weaponData.weaponType == WeaponType.polearm)
                    {
                        brainType = "spearman";
                    }
                    else if (weaponData.weaponType == WeaponType.mace || weaponData.weaponType == WeaponType.battleaxe)
                    {
                        brainType = "cleric";
                    }
                    else if (weaponData.weaponType == WeaponType.bow || weaponData.weaponType == WeaponType.crossbow)
                    {
                        brainType = "archer";
                    }
                    else if (weaponData.weaponType == WeaponType.staff)
                    {
                        brainType = "wizard";
                    }
                }
                else if (equipmentSlots[UnitEquipment.toolSlotIndex].itemData != null)
                {
                    ToolModel toolData = (ToolModel)equipmentSlots[UnitEquipment.toolSlotIndex].itemData;
                    if (toolData.toolType == ToolType.pickaxe)
                    {
                        brainType = "miner";
                    }
                    else if (toolData.toolType == ToolType.axe)
                    {
                        brainType = "lumberjack";
                    }
                }

                
            }
            else if (unitData.unitType == UnitType.giant)
            {
                brainType = "swordman";
            }
            else if (unitData.unitType == UnitType.animal || unitData.unitType == UnitType.beast || unitData.unitType == UnitType.monster || unitData.unitType == UnitType.dinosaur || unitData.unitType == UnitType.siege)
            {
                UnitModel referenceUnitData = RepositoryManager.Instance.GetStageUnit(unitData.referenceId);
                brainType = referenceUnitData.unitId;
            }

            NonControlBrain brain = (NonControlBrain)GetBrain(brainType);

            // Units head for the first pathfinding marker when the room has any, else for
            // rc.bravoNexusTower's cell, else keep their spawn cell as target.
            MapNode targetMapNode = mapNode;
            bool usePfMapNode = false;
            if (sm.currentRoomData.pfMarkerMapNodeList.Count > 0)
            {
                targetMapNode = sm.currentRoomData.pfMarkerMapNodeList[0];
                usePfMapNode = true;
            }
            else if (rc.bravoNexusTower != null)
            {
                targetMapNode = rc.bravoNexusTower.mapNode;
            }

            bool isForceMove = false;
            // isForceMove mirrors pm.isUseFlag at the moment of spawning.
            if (pm.isUseFlag)
            {
                isForceMove = true;
            }

            Direction direction = Direction.down;

            UnitThinker ut = MakeUnit(PlayerManager.Instance.playerUnitDatasDictionary[unitId], RepositoryManager.Instance.GetPlayerUnitStyle(unitId), sm.currentRoomData, mapNode, targetMapNode, usePfMapNode, isForceMove, direction, brain, myTeam, allyMask, enemyMask, PlayerManager.Instance.playerUnitOpDictionary[unitId], equipmentSlots, rc);
            // A pooled unit may already carry a UnitFocus child, so one is added only when missing
            // before it is tinted with the team's darken colour.
            if (ut.GetComponentInChildren<UnitFocus>() == null)
            {
                Transform unitFocus = Instantiate(PrefabManager.Instance.unitFocus);
                unitFocus.SetParent(ut.transform);
                unitFocus.localPosition = Vector3.zero;
                unitFocus.localScale = Vector3.one;
            }
            ut.GetComponentInChildren<UnitFocus>().InitUnitFocus(RepositoryManager.Instance.GetColor(myTeam + "_darken"));
            ut.SetPeriodicalThinkActive(true);
            // Registration runs through this manager's list and dictionary, the spawned id list,
            // then the room's unit objects, unit op list and op-by-cell map; spells here find
            // units only through the first three. The stand status update comes last so it sees
            // the op just placed at mapNode.
            playerUnitComponents.Add(ut);
            playerUnitComponentDictionary.Add(unitId, ut);

            spawnedPlayerUnitIdList.Add(unitId);
            rc.unitGameObjectList.Add(ut.gameObject);
            sm.currentRoomData.unitOpList.Add(PlayerManager.Instance.playerUnitOpDictionary[unitId]);
            sm.currentRoomData.SetUnitOpToDictionary(mapNode, PlayerManager.Instance.playerUnitOpDictionary[unitId]);
            sm.currentRoomData.UpdateStandStatus(mapNode);

            // update unit count panel
            pm.pum.UpdateUnitCountUI();

            if (playerUnitSpawnEffect != null)
            {
                Vector3 spawnPosition = sm.GetPositionFromMapNode(sm.currentRoomData, mapNode, "r");
                GameObject effect = Instantiate(playerUnitSpawnEffect, spawnPosition, Quaternion.Euler(new Vector3(90f, 0f, 0f)));
            }

            // unit spawn
            SoundManager.Instance.Play("waterdrop");

            return ut;
        }

        /// <summary>
        /// Builds a unit with no registration, SP or death checks, leaving placement to the caller.
        /// A player unit uses its stored op and player style; any other gets a fresh op at level 1,
        /// type human, camp_c and life -1, with the stage style.
        /// </summary>
        public UnitThinker TrySpawnPlayerUnit(bool isPlayerUnit, UnitModel unitData, MapNode mapNode, Direction direction)
        {
            RoomComponent rc = sm.currentRoomComponent;
            if (isPlayerUnit == true)
            {
                UnitThinker ut = MakeUnit(unitData, RepositoryManager.Instance.GetPlayerUnitStyle(unitData.unitId), sm.currentRoomData, mapNode, false, direction, PlayerManager.Instance.playerUnitOpDictionary[unitData.unitId], rc, true);
                return ut;
            }
            else
            {
                SYNONEX.ObjectProperty unitOP = new SYNONEX.ObjectProperty();
                unitOP.objectId = unitData.unitId;
                unitOP.level = 1;
                unitOP.objectType = UnitType.human.ToString();
                unitOP.life = -1;
                unitOP.camp = Camp.camp_c.ToString();
                UnitThinker ut = MakeUnit(unitData, RepositoryManager.Instance.GetStageUnitStyle(unitData.unitId), sm.currentRoomData, mapNode, false, direction, unitOP, rc, false);
                return ut;
            }
        }

        /// <summary>
        /// Spawns a stage enemy at mapNode from unitOp, which is also registered in the room data.
        /// The stage unit is cloned so unitOp's level can be set on the clone's meta rather than on
        /// the repository entry. Returns null, logging the brain name, when no brain matches.
        /// Enemies join the room's lists but not this manager's player registries.
        /// </summary>
        public UnitThinker TrySpawnEnemyUnit(string unitId, MapNode mapNode, SYNONEX.ObjectProperty unitOp)
        {
            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
            RoomComponent rc = sm.currentRoomComponent;

            UnitModel unitData = (UnitModel)RepositoryManager.Instance.GetStageUnit(unitId).Clone();
            unitData.unitMeta = new UnitMeta(unitData.unitId, unitOp.level, -1, 0);
            
            // gather data
            Camp myTeam = Camp.camp_b;
            Camp allyMask = Camp.none;
            Camp enemyMask = Camp.none;

            List<EquipmentSlot> equipmentSlots = new List<EquipmentSlot>();
            equipmentSlots = PlayerManager.Instance.GetEquipmentSlotsData(false, unitData.unitId);

            UnitStyle getUnitStyle = null;
            // Only human, giant, skeleton and goblin units get a style here; others pass null to
            // MakeUnit.
            if (unitData.unitType == UnitType.human || unitData.unitType == UnitType.giant)
            {
                HumanUnitStyle humanUnitStyle = (HumanUnitStyle)RepositoryManager.Instance.GetStageUnitStyle(unitData.unitId);
                if (humanUnitStyle != null)
                {
                    getUnitStyle = humanUnitStyle;
                }
            }
            else if (unitData.unitType == UnitType.skeleton || unitData.unitType == UnitType.goblin)
            {
                UnitStyle skeletonUnitStyle = RepositoryManager.Instance.GetStageUnitStyle(unitData.unitId);
                if (skeletonUnitStyle != null)
                {
                    getUnitStyle = skeletonUnitStyle;
                }
            }

            string brainType = "swordman";
            if (unitData.unitType == UnitType.human || unitData.unitType == UnitType.skeleton || unitData.unitType == UnitType.goblin)
            {
                if (equipmentSlots[UnitEquipment.weaponSlotIndex].itemData != null)
                {
                    WeaponModel weaponData = (WeaponModel)equipmentSlots[UnitEquipment.weaponSlotIndex].itemData;
                    if (weaponData.weaponType == WeaponType.spear || weaponData.weaponType == WeaponType.polearm)
                    {
                        brainType = "spearman";
                    }
                    else if (weaponData.weaponType == WeaponType.mace || weaponData.weaponType == WeaponType.battleaxe)
                    {
                        brainType = "cleric";
                    }
                    else if (weaponData.weaponType == WeaponType.bow || weaponData.weaponType == WeaponType.crossbow)
                    {
                        brainType = "archer";
                    }
                    else if (weaponData.weaponType == WeaponType.staff)
                    {
                        brainType = "wizard";
                    }
                }
                else if (equipmentSlots[UnitEquipment.toolSlotIndex].itemData != null)
                {
                    ToolModel toolData = (ToolModel)equipmentSlots[UnitEquipment.toolSlotIndex].itemData;
                    if (toolData.toolType == ToolType.pickaxe)
                    {
                        brainType = "miner";
                    }
                    else if (toolData.toolType == ToolType.axe)
                    {
                        brainType = "lumberjack";
                    }
                }
            }
            else if (unitData.unitType == UnitType.giant)
            {
                brainType = "swordman";
            }
            else if (unitData.unitType == UnitType.animal || unitData.unitType == UnitType.beast || unitData.unitType == UnitType.monster || unitData.unitType == UnitType.dinosaur || unitData.unitType == UnitType.etc)
            {
                // Unlike the player path, these types use their own id as the brain name, and etc
                // takes the place of siege in the list.
                brainType = unitData.unitId;
            }

            NonControlBrain brain = (NonControlBrain)GetBrain(brainType);
            if (brain==null)
            { 
                Debug.Log("brain : " + brainType);
                return null;
            }

            // Camp follows brain tendency: offensive brains join camp_b against camp_a, defensive
            // ones join camp_c with no enemies, and any other tendency keeps camp_b with no
            // enemies.
            if (brain.initialUnitTendency == UnitTendency.offensive)
            {
                myTeam = Camp.camp_b;
                enemyMask = Camp.camp_a;
            }
            else if (brain.initialUnitTendency == UnitTendency.defensive)
            {
                myTeam = Camp.camp_c;
                enemyMask = Camp.none;
            }

            MapNode targetMapNode = mapNode;

            // Goes through the StageManager's um reference rather than calling MakeUnit on this
            // instance.
            UnitThinker ut = sm.um.MakeUnit(unitData, getUnitStyle, sm.currentRoomData, mapNode, targetMapNode, false, false, Direction.random, brain, myTeam, allyMask, enemyMask, unitOp, equipmentSlots, rc);
            if (ut.GetComponentInChildren<UnitFocus>() == null)
            {
                Transform unitFocus = Instantiate(PrefabManager.Instance.unitFocus);
                unitFocus.SetParent(ut.transform);
                unitFocus.localPosition = Vector3.zero;
                unitFocus.localScale = Vector3.one;
            }
            ut.GetComponentInChildren<UnitFocus>().InitUnitFocus(RepositoryManager.Instance.GetColor(myTeam + "_darken"));
            ut.SetPeriodicalThinkActive(true);

            // Enemies are parented under the room's unit container, which the player path does not
            // do.
            ut.transform.SetParent(rc.unitContainer);

            rc.unitGameObjectList.Add(ut.gameObject);
            sm.currentRoomData.unitOpList.Add(unitOp);
            sm.currentRoomData.SetUnitOpToDictionary(mapNode, unitOp);
            sm.currentRoomData.UpdateStandStatus(mapNode);

            // update unit count
            pm.pum.UpdateUnitCountUI();

            if (playerUnitSpawnEffect != null)
            {
                Vector3 spawnPosition = sm.GetPositionFromMapNode(sm.currentRoomData, mapNode, "r");
                GameObject effect = Instantiate(playerUnitSpawnEffect, spawnPosition, Quaternion.Euler(new Vector3(90f, 0f, 0f)));
            }

            return ut;
        }

        /// <summary>
        /// Re-reads equipment slots from PlayerManager and recomputes stats and props for each unit
        /// in playerUnitComponents from its data and persistent op.
        /// </summary>
        public void UpdateUnitStatAndProp()
        {
            foreach (UnitThinker ut in playerUnitComponents)
            {
                UnitModel unitData = ut.unitData;
                SYNONEX.ObjectProperty unitOp = PlayerManager.Instance.playerUnitOpDictionary[ut.unitData.unitId];

                ut.unitEquipment.equipmentSlots = PlayerManager.Instance.GetEquipmentSlotsData(true, unitData.unitId);
                ut.unitHealth.UpdateStat(unitData, unitOp);
                ut.unitHealth.UpdateProp(unitData, unitOp);
            }
        }



        /// <summary>
        /// Picks one drop by weight: each reward takes the band [acc, acc + frequency) and a roll
        /// in [0, total) selects its band. Frequencies 3 and 1 give bands [0,3) and [3,4), so 75
        /// and 25 percent. A zero total rolls 0, matches no band and returns null. The level is the
        /// unit level times 2 for coin or divided by 5 otherwise, truncated and clamped from 1 to
        /// the same transform of unitUpgradeMaxLevel: level 12 gives 24 for coin, 2 for an item.
        /// </summary>
        public UnitReward GetUnitReward(string unitId, int unitLevel)
        {
            List<UnitReward> stageUnitRewards = RepositoryManager.Instance.GetStageUnitRewards(unitId);
            if (stageUnitRewards == null || stageUnitRewards.Count == 0)
            {
                return null;
            }
            List<RewardRange> rewardRange = new List<RewardRange>();
            int accValue = 0;
            for (int i = 0; i < stageUnitRewards.Count; i++)
            {
                RewardRange r = new RewardRange(stageUnitRewards[i].itemId, accValue, accValue + stageUnitRewards[i].frequency);
                accValue += stageUnitRewards[i].frequency;
                rewardRange.Add(r);
            }
            int roll = UnityEngine.Random.Range(0, accValue);

            for (int i = 0; i < rewardRange.Count; i++)
            {
                if (roll >= rewardRange[i].startValue)
                {
                    if (roll < rewardRange[i].endValue)
                    {
                        float itemPortion = -1;
                        if (rewardRange[i].itemId.Equals("coin"))
                        {
                            itemPortion = 0.5f;
                        }
                        else
                        {
                            itemPortion = 5f;
                        }
                        int MaxLevel = (int)(RepositoryManager.unitUpgradeMaxLevel / itemPortion);
                        return new UnitReward(unitId, rewardRange[i].itemId, Mathf.Clamp((int)(unitLevel / itemPortion), 1, MaxLevel), 0);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Sets isWaitUnitSpawn to value.
        /// </summary>
        public void WaitUnitSpawnState(bool value)
        {
            isWaitUnitSpawn = value;
        }

        /// <summary>
        /// StopCoroutine stops only coroutines started by this same component, so the handles must
        /// come from this manager's StartCoroutine; null entries are skipped and the list is
        /// emptied afterwards.
        /// </summary>
        public void ClearTombstoneCounter()
        {
            foreach (Coroutine cor in tombstoneCounterList)
            {
                if (cor != null)
                    StopCoroutine(cor);
            }
            tombstoneCounterList.Clear();
        }

        /// <summary>
        /// Leaves a tombstone on the dead unit's cell, returning early for a cell outside the room.
        /// The tombstone is an obstacle; its op goes into the room data and its object into both
        /// the room's thing list and thing dictionary before stand status is recomputed for the
        /// cell. UseReviveSpell later looks it up by unit id through the room component.
        /// </summary>
        public void SpawnTombstone(UnitThinker unitThinker)
        {
            // failsafe
            if (unitThinker.unitMovement.mapNode.x < 0 || unitThinker.unitMovement.mapNode.x >= sm.currentRoomData.w || unitThinker.unitMovement.mapNode.y < 0 || unitThinker.unitMovement.mapNode.y >= sm.currentRoomData.h)
            {
                Debug.Log("try spawn tombstone wrong position so just return it");
                return;
            }
            GameObject tombstonePrefab = PrefabManager.Instance.GetThingPrefab("thing_tombstone");
            GameObject tombstoneGameObject = ObjectPool.Spawn(tombstonePrefab);
            TombstoneComponent tombstoneComponent = tombstoneGameObject.GetComponent<TombstoneComponent>();
            tombstoneComponent.transform.SetParent(sm.currentRoomComponent.thingContainer);
            SYNONEX.ObjectProperty tombstoneOP = new SYNONEX.ObjectProperty();
            tombstoneOP.objectId = "thing_tombstone";
            tombstoneOP.objectType = "tombstone";
            tombstoneOP.isObstacle = true;
            tombstoneComponent.InitTombstone(this, sm.currentRoomData, unitThinker.unitMovement.mapNode, tombstoneOP, unitThinker);
            sm.currentRoomData.SetThingOpToDictionary(unitThinker.unitMovement.mapNode, tombstoneOP);
            sm.currentRoomComponent.thingGameObjectList.Add(tombstoneGameObject);
            sm.currentRoomComponent.PutThingGameObjectToDictionary(unitThinker.unitMovement.mapNode, tombstoneComponent);
            sm.currentRoomData.UpdateStandStatus(unitThinker.unitMovement.mapNode);
        }

        /// <summary>
        /// True if any unit in the current deck is not dead and has an axe in its tool slot; the
        /// slot item's data is cast to ToolModel.
        /// </summary>
        public bool HasAvalableLumberjack()
        {
            List<Formation> formationList = RepositoryManager.Instance.GetDeck(GameManager.Instance.GetDeckIndex());
            foreach (Formation f in formationList)
            {
                if (string.IsNullOrEmpty(f.unitId) == false)
                {
                    List<UnitItem> unitItemList = PlayerManager.Instance.GetUnitItems(true, f.unitId);
                    if (unitItemList[UnitEquipment.toolSlotIndex] != null)
                    {
                        UnitItem useUnitItem = unitItemList[UnitEquipment.toolSlotIndex];
                        ToolModel toolModel = (ToolModel)RepositoryManager.Instance.GetItemData(useUnitItem.itemId);
                        if (toolModel.toolType == ToolType.axe && PlayerManager.Instance.playerUnitOpDictionary[f.unitId].isDead == false)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True if any unit in the current deck is not dead and has a pickaxe in its tool slot.
        /// </summary>
        public bool HasAvalableMiner()
        {
            List<Formation> formationList = RepositoryManager.Instance.GetDeck(GameManager.Instance.GetDeckIndex());
            foreach (Formation f in formationList)
            {
                if (string.IsNullOrEmpty(f.unitId) == false)
                {
                    List<UnitItem> unitItemList = PlayerManager.Instance.GetUnitItems(true, f.unitId);
                    if (unitItemList[UnitEquipment.toolSlotIndex] != null)
                    {
                        UnitItem useUnitItem = unitItemList[UnitEquipment.toolSlotIndex];
                        ToolModel toolModel = (ToolModel)RepositoryManager.Instance.GetItemData(useUnitItem.itemId);
                        if (toolModel.toolType == ToolType.pickaxe && PlayerManager.Instance.playerUnitOpDictionary[f.unitId].isDead == false)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True if any unit in the current deck is not dead and has anything in its weapon slot;
        /// the weapon type is not inspected.
        /// </summary>
        public bool HasAvalableAttacker()
        {
            List<Formation> formationList = RepositoryManager.Instance.GetDeck(GameManager.Instance.GetDeckIndex());
            foreach (Formation f in formationList)
            {
                if (string.IsNullOrEmpty(f.unitId) == false)
                {
                    List<UnitItem> unitItemList = PlayerManager.Instance.GetUnitItems(true, f.unitId);
                    if (unitItemList[UnitEquipment.weaponSlotIndex] != null && PlayerManager.Instance.playerUnitOpDictionary[f.unitId].isDead == false)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Manhattan distance: (1,2) to (4,0) gives 3 + 2 = 5.
        /// </summary>
        protected int GetDistanceBetweenMapNode(MapNode mapNodeA, MapNode mapNodeB)
        {
            int x = mapNodeA.x - mapNodeB.x;
            int y = mapNodeA.y - mapNodeB.y;
            return Mathf.Abs(x) + Mathf.Abs(y);
        }
    }
}
