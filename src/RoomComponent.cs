/*
 * Builds and tears down the scene objects for one room of a stage from a RoomModel, and reacts to
 * gameplay events inside that room. Init places the room first. RenderRoom then spawns pooled
 * blocks, things, field items, towers and units from roomData's dictionaries, and records them in
 * per-category lists and MapNode-keyed lookups; DerenderRoom recycles and destroys them again.
 * Trees, rocks, most towers and all units receive this component, and its On callbacks update goal
 * status, exp, sp and the stage result through the stage, UI and play managers. A shared
 * enemyCount links unit creation, damage and death, and dead units leave unitGameObjectList only
 * in the next LateUpdate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SYNONEX;
using TMPro;
using Facebook.Unity;

namespace EllaLor
{
    /// <summary>
    /// Holds both spawned GameObjects and roomData. The lists are what DerenderRoom recycles and
    /// the dictionaries serve lookups by grid cell, so additions and removals must go through both,
    /// via the Put and Remove helpers, to keep them consistent.
    /// </summary>
    public class RoomComponent : MonoBehaviour
    {
        /// <summary>
        /// Cached StageManager, filled on the first read of sm.
        /// </summary>
        private StageManager _sm;
        public StageManager sm
        {
            // Finds the object tagged StageManager once and caches its component. If no object has
            // that tag, FindGameObjectWithTag returns null and the GetComponent call throws, so sm
            // may only be read once the stage scene is loaded.
            get
            {
                // Unity's overloaded null check is also true after the cached component has been
                // destroyed, so a replacement in a newly loaded scene is found again.
                if (_sm == null)
                {
                    _sm = GameObject.FindGameObjectWithTag("StageManager").GetComponent<StageManager>();
                }
                return _sm;
            }
        }
        private UIManager _uim;
        public UIManager uim
        {
            // Same lazy, cached lookup as sm, but by the UIManager tag; it throws the same way
            // when no tagged object exists.
            get
            {
                if (_uim == null)
                {
                    _uim = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
                }
                return _uim;
            }
        }

        /// <summary>
        /// Living units treated as hostile to camp_a in this room. RenderRoom resets it to zero and
        /// counts non-opponent units whose goal camp includes camp_a. OnUnitTakeDamage adds one
        /// when camp_a first provokes an offensive non-camp_a unit, and OnUnitDead subtracts one
        /// for each dead unit whose enemy mask includes camp_a. Example: two offensive stage units
        /// give 2, provoking a third gives 3, and three such deaths bring it to 0.
        /// </summary>
        public int enemyCount;

        [Header("Room")]
        public Transform roomTransform;
        /// <summary>
        /// Set by Init; placement, bounds checks and every grid lookup in this class read w, h, x,
        /// y, metaNode and the op dictionaries from it.
        /// </summary>
        public RoomModel roomData;

        [Header("Block")]
        public Transform blockContainer;
        /// <summary>
        /// One pooled block per cell after RenderRoom, w*h entries in all; DerenderRoom recycles
        /// them.
        /// </summary>
        public List<GameObject> blockGameObjectList = new List<GameObject>();

        [Header("Thing")]
        public Transform thingContainer;
        /// <summary>
        /// Spawned thing objects other than markers; these are exactly the things DerenderRoom
        /// recycles.
        /// </summary>
        public List<GameObject> thingGameObjectList = new List<GameObject>();
        /// <summary>
        /// Maps a grid cell to every thing component on it. A cell may hold several things, so each
        /// value is a list created on the first insert for that cell.
        /// </summary>
        public Dictionary<MapNode, List<ThingComponent>> thingGameObjectDictionary = new Dictionary<MapNode, List<ThingComponent>>();

        /// <summary>
        /// Appends to the cell's list and creates the list on the first thing for that cell. It
        /// does not touch thingGameObjectList, which RenderRoom adds to separately.
        /// </summary>
        public void PutThingGameObjectToDictionary(MapNode mapNode, ThingComponent thingComponent)
        {
            if (!thingGameObjectDictionary.ContainsKey(mapNode))
            {
                thingGameObjectDictionary.Add(mapNode, new List<ThingComponent>());
            }
            thingGameObjectDictionary[mapNode].Add(thingComponent);
        }

        /// <summary>
        /// Returns the live list stored in the dictionary, so callers that modify it change the
        /// lookup itself. A cell that never had a thing gives null, while a cell whose things were
        /// all removed gives an empty list.
        /// </summary>
        public List<ThingComponent> GetThingGameObjectListFromMapNode(MapNode mapNode)
        {
            if (!thingGameObjectDictionary.ContainsKey(mapNode))
            {
                return null;
            }
            return thingGameObjectDictionary[mapNode];
        }

        /// <summary>
        /// Scans thingGameObjectList for a TombstoneComponent with a matching unitId. The loop does
        /// not stop at a match, so with several matches the last one in list order is returned, and
        /// null when none match.
        /// </summary>
        public TombstoneComponent GetTombstoneComponent(string unitId)
        {
            TombstoneComponent result = null;
            foreach (var tsObj in thingGameObjectList)
            {
                var tsComp = tsObj.GetComponent<TombstoneComponent>();
                if (tsComp != null && tsComp.unitId.Equals(unitId) == true)
                {
                    result = tsComp;
                }
            }
            return result;
        }

        /// <summary>
        /// The object leaves thingGameObjectList first, so it drops out of DerenderRoom's recycle
        /// set even when the cell has no entry and false is returned. Returns true only if the
        /// component was found in that cell's list.
        /// </summary>
        public bool RemoveThingGameObject(MapNode mapNode, ThingComponent thingComponent)
        {
            thingGameObjectList.Remove(thingComponent.gameObject);
            if (!thingGameObjectDictionary.ContainsKey(mapNode))
            {
                return false;
            }
            return thingGameObjectDictionary[mapNode].Remove(thingComponent);
        }

        [Header("Item")]
        public Transform itemContainer;
        /// <summary>
        /// Field items spawned in this room; DerenderRoom recycles their game objects.
        /// </summary>
        public List<FieldItem> itemGameObjectList = new List<FieldItem>();
        /// <summary>
        /// Several items may share a cell, so each value is a list, as with things.
        /// </summary>
        public Dictionary<MapNode, List<FieldItem>> itemGameObjectDictionary = new Dictionary<MapNode, List<FieldItem>>();

        /// <summary>
        /// Adds the item to both the list and the dictionary, keyed by the item's mapNode field at
        /// this moment. A null item is only logged and stored nowhere.
        /// </summary>
        public void PutItemGameObject(FieldItem fieldItem)
        {
            if (fieldItem != null)
            {
                itemGameObjectList.Add(fieldItem);
                if (!itemGameObjectDictionary.ContainsKey(fieldItem.mapNode))
                {
                    itemGameObjectDictionary.Add(fieldItem.mapNode, new List<FieldItem>());
                }
                itemGameObjectDictionary[fieldItem.mapNode].Add(fieldItem);
            }
            else
            {
                Debug.LogError("왜 null인 fieldItem을 넣으려는 상황이 온 것인가??!!!!");
            }
        }

        /// <summary>
        /// Same contract as GetThingGameObjectListFromMapNode: the live list, null for a cell never
        /// used, and an empty list once all its items are removed.
        /// </summary>
        public List<FieldItem> GetItemGameObjectFromDictionary(MapNode mapNode)
        {
            if (!itemGameObjectDictionary.ContainsKey(mapNode))
            {
                return null;
            }
            return itemGameObjectDictionary[mapNode];
        }

        /// <summary>
        /// The mapNode argument must be the cell the item was stored under, its mapNode when
        /// PutItemGameObject ran. Otherwise the list entry is removed while the dictionary entry
        /// stays.
        /// </summary>
        public void RemoveItemGameObject(MapNode mapNode, FieldItem fieldItem)
        {
            itemGameObjectList.Remove(fieldItem);
            if (!itemGameObjectDictionary.ContainsKey(mapNode))
            {
                return;
            }
            itemGameObjectDictionary[mapNode].Remove(fieldItem);
        }

        [Header("Unit")]
        public Transform unitContainer;
        /// <summary>
        /// Unit objects created by RenderRoom. After a death they are removed here only in the next
        /// LateUpdate, through unitToRemoveFromUnitGameObjectList.
        /// </summary>
        public List<GameObject> unitGameObjectList = new List<GameObject>();

        [Header("Tower")]
        public NexusTower alphaNexusTower;
        public NexusTower bravoNexusTower;
        public Transform towerContainer;
        public List<GameObject> towerGameObjectList = new List<GameObject>();
        /// <summary>
        /// One tower per cell. Putting a second tower on the same cell replaces the first in the
        /// dictionary, while both stay in towerGameObjectList.
        /// </summary>
        public Dictionary<MapNode, TowerComponent> towerGameObjectDictionary = new Dictionary<MapNode, TowerComponent>();

        /// <summary>
        /// Adds or overwrites, so the last tower put for a cell wins.
        /// </summary>
        public void PutTowerGameObjectToDictionary(MapNode mapNode, TowerComponent towerComponent)
        {
            if (!towerGameObjectDictionary.ContainsKey(mapNode))
            {
                towerGameObjectDictionary.Add(mapNode, towerComponent);
            }
            else
            {
                towerGameObjectDictionary[mapNode] = towerComponent;
            }
        }

        /// <summary>
        /// Null when no tower is stored for the cell.
        /// </summary>
        public TowerComponent GetTowerGameObjectFromMapNode(MapNode mapNode)
        {
            if (!towerGameObjectDictionary.ContainsKey(mapNode))
            {
                return null;
            }
            return towerGameObjectDictionary[mapNode];
        }

        /// <summary>
        /// Removes the whole entry for the cell, whatever component it holds; towerComponent is
        /// used only to drop its object from towerGameObjectList. Returns false when the cell has
        /// no entry.
        /// </summary>
        public bool RemoveTowerGameObject(MapNode mapNode, TowerComponent towerComponent)
        {
            towerGameObjectList.Remove(towerComponent.gameObject);
            if (!towerGameObjectDictionary.ContainsKey(mapNode))
            {
                return false;
            }
            return towerGameObjectDictionary.Remove(mapNode);
        }

        [Header("Green Zone")]
        public List<GreenZoneComponent> greenZones = new List<GreenZoneComponent>();

        [Header("Etc")]
        public Transform label;

        /// <summary>
        /// World position of the room's corner at the largest z. Init puts roomTransform at (x, 0,
        /// y), so adding h on z gives (x, 0, y + h). Example: x 10, y 20, h 8 gives (10, 0, 28).
        /// </summary>
        public Vector3 topLeftPosition
        {
            get
            {
                return roomTransform.position + new Vector3(0f, 0f, (float)roomData.h);
            }
        }

        /// <summary>
        /// Units that died during this frame. OnUnitDead queues them, and LateUpdate later removes
        /// their objects from unitGameObjectList, so the list does not change while code in the
        /// same frame may be iterating it.
        /// </summary>
        public List<UnitThinker> unitToRemoveFromUnitGameObjectList = new List<UnitThinker>();

        /// <summary>
        /// LateUpdate runs after every Update of the frame, so queued removals are applied only
        /// once this frame's Update work is done.
        /// </summary>
        private void LateUpdate()
        {
            if (unitToRemoveFromUnitGameObjectList.Count > 0)
            {
                for (int i = 0; i < unitToRemoveFromUnitGameObjectList.Count; i++)
                {
                    // Removal is by game object; a unit queued twice simply makes the second
                    // Remove return false.
                    unitGameObjectList.Remove(unitToRemoveFromUnitGameObjectList[i].gameObject);
                }
                // Cleared after the loop rather than inside it, so the indices stay valid while
                // iterating.
                unitToRemoveFromUnitGameObjectList.Clear();
            }

            // processRoomClear stays raised at most until this LateUpdate resets it.
            if (processRoomClear == true)
            {
                processRoomClear = false;
            }
        }

        /// <summary>
        /// Receives the dead unit and its killer, which may be null. Only deaths outside camp_a
        /// refresh goal status, grant exp and count down enemyCount. Every death, camp_a units
        /// included, is queued for removal from unitGameObjectList.
        /// </summary>
        public void OnUnitDead(UnitThinker myUnitThinker, UnitThinker fromUnitThinker)
        {
            if (myUnitThinker.myCamp != Camp.camp_a)
            {
                //  update room status
                GameObject playUIManagerObject = GameObject.FindGameObjectWithTag("PlayUIManager");
                // PlayUIManager is optional here. If the tagged object or its component is
                // missing, the goal update and dock exp are skipped, but the floating exp text
                // below is still shown.
                PlayUIManager playUIManager = (playUIManagerObject != null) ? playUIManagerObject.GetComponent<PlayUIManager>() : null;
                if (playUIManager != null)
                {
                    playUIManager.goalStatus.UpdateGoalStatus(sm.currentRoomData);
                }

                // Exp and the kill message go only to killers in camp_a; kills by other camps or
                // unknown killers grant nothing.
                if (fromUnitThinker != null && fromUnitThinker.myCamp == Camp.camp_a)
                {
                    //  every killing opponent makes exp to dock unit
                    if (playUIManager != null && uim.dockPanel.dockUnitDictionary.ContainsKey(fromUnitThinker.unitData.unitId))
                        uim.dockPanel.dockUnitDictionary[fromUnitThinker.unitData.unitId].UpdateExp(playUIManager.panel_spoil.AddExp(fromUnitThinker.unitData.unitId, myUnitThinker.unitOp.exp));
                    // The floating text appears 1.5 units above the killer even when the killer is
                    // not a dock unit. A dock entry, when present, is updated with the value
                    // panel_spoil.AddExp returns.
                    uim.MakeCanvasMessageHud(fromUnitThinker.transform, "+" + myUnitThinker.unitOp.exp.ToString() + " Exp", new Vector3(0f, 1.5f, 0f), Color.yellow, Color.black);

                    // The cloud text is translated from a key built from the killer's unit type,
                    // for example msg_kill_human for a human killer.
                    fromUnitThinker.unitHealth.healthUI.SetMessageCloudActive(true, LanguageManager.Instance.GetTranslate("msg_kill_" + fromUnitThinker.unitData.unitType.ToString()), 3);
                }

                //  auto room clear
                if (UnitThinker.GetCampMaskStatus(myUnitThinker.enemyMask, Camp.camp_a))
                {
                    // Only units whose enemy mask includes camp_a are counted down, matching what
                    // RenderRoom and OnUnitTakeDamage counted up.
                    enemyCount -= 1;
                    if (enemyCount == 0)
                    {
                        // Raised only at the exact moment the count reaches zero.
                        processRoomClear = true;
                    }
                }
            }
            // Queued rather than removed at once; LateUpdate applies the removal.
            unitToRemoveFromUnitGameObjectList.Add(myUnitThinker);
        }

        /// <summary>
        /// A living non-camp_a unit whose NonControlBrain is currently offensive adds the
        /// attacker's camp to its enemy mask the first time that camp hits it. If the attacker is
        /// camp_a, enemyCount grows by one. The mask is checked first, so repeated hits from the
        /// same camp count once. Hits on camp_a units refresh their life in the dock panel.
        /// </summary>
        public void OnUnitTakeDamage(UnitThinker toUnitThinker, UnitThinker fromUnitThinker)
        {
            //  SetEnemyUnit
            if (toUnitThinker.myCamp != Camp.camp_a && toUnitThinker.unitHealth.life != 0)
            {
                // The as cast yields null for any other brain type, which skips the provoke logic.
                NonControlBrain nonControlBrain = toUnitThinker.unitBrain as NonControlBrain;
                //EnemyEncounter
                if (nonControlBrain != null && fromUnitThinker != null && !UnitThinker.GetCampMaskStatus(toUnitThinker.enemyMask, fromUnitThinker.myCamp) && nonControlBrain.dynamicUnitTendency == UnitTendency.offensive)
                {
                    // Passed by ref so the unit's own mask field is changed, not a copy.
                    UnitThinker.SetCampMaskStatus(ref toUnitThinker.enemyMask, fromUnitThinker.myCamp, true);
                    //enemy unit counting
                    if (fromUnitThinker.myCamp == Camp.camp_a)
                        enemyCount += 1;
                }
            }

            // The dock panel's life display follows every hit on a camp_a unit, including a hit
            // that brings life to zero.
            if (toUnitThinker.myCamp == Camp.camp_a)
            {
                uim.dockPanel.UpdateUnitLife(toUnitThinker.unitData.unitId, toUnitThinker.unitHealth.life);
            }
        }

        /// <summary>
        /// Handles any destroyed tower, but only nexus towers grant exp or decide the stage. Both
        /// managers are found by tag and GetComponent is called on the result directly, so a
        /// missing tagged object throws before the null check further down.
        /// </summary>
        public void OnTowerDead(TowerComponent towerComponent, UnitThinker fromUnitThinker)
        {
            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
            PlayUIManager playUIManager = GameObject.FindGameObjectWithTag("PlayUIManager").GetComponent<PlayUIManager>();

            //  every destroying tower makes exp to dock unit
            if (fromUnitThinker != null && fromUnitThinker.myCamp == Camp.camp_a && towerComponent.towerType == TowerType.nexus)
            {
                // towerOp.exp was set in RenderRoom to 10 plus the stage level, so a nexus on a
                // level 5 stage grants 15. The dock entry is updated only when the killer is a
                // dock unit.
                if (uim.dockPanel.dockUnitDictionary.ContainsKey(fromUnitThinker.unitData.unitId))
                {
                    uim.dockPanel.dockUnitDictionary[fromUnitThinker.unitData.unitId].UpdateExp(playUIManager.panel_spoil.AddExp(fromUnitThinker.unitData.unitId, towerComponent.towerOp.exp));
                }
                uim.MakeCanvasMessageHud(fromUnitThinker.transform, "+" + towerComponent.towerOp.exp.ToString() + " Exp", new Vector3(0f, 1.5f, 0f), Color.yellow, Color.black);
            }

            //  stage clear auto or stage failure
            if (towerComponent.towerType == TowerType.nexus)
            {
                // Losing camp_a's own nexus ends the stage as a failure with the collapse result.
                if (towerComponent.camp == Camp.camp_a)
                {
                    pm.StageClearFailure(StageResultType.collapse);

                    //  캐릭터를 크리스탈 코어쪽으로 나가게
                    sm.cc.StageClear(towerComponent.transform.position, 1f);
                }
                else if(towerComponent.camp == Camp.camp_b)
                {
                    // Any stage time other than -1 ends the stage through StageClearSuccess(2f)
                    // and sends the character toward the destroyed nexus via sm.cc.StageClear.
                    if(sm.currentStage.time != -1)
                    {
                        pm.StageClearSuccess(2f);

                        //  캐릭터를 크리스탈 코어쪽으로 나가게
                        sm.cc.StageClear(towerComponent.transform.position, 1f);
                    }
                    else
                    {
                        // 무한 스테이지면 깬 사실만 알려주고, 스테이지 결과가 자동으로 나가지 않아야 함.
                        uim.toastPanel.AddToast(LanguageManager.Instance.GetTranslate("ui_infinityclear"), ToastType.info, 5f);
                        // Reached through pm.pum rather than through the playUIManager found
                        // above.
                        pm.pum.button_stageclear.gameObject.SetActive(true);
                    }
                }
            }

            //  update goalStatus
            if (playUIManager != null)
            {
                // Goal status is refreshed for every tower death, nexus or not.
                playUIManager.goalStatus.UpdateGoalStatus(sm.currentRoomData);
            }
        }

        /// <summary>
        /// A felled tree refreshes goal status and adds 1 sp, then pushes maxSp and currentSp to
        /// the UI. GetComponent is called on the tagged object directly, so the null checks only
        /// guard a missing component, not a missing object.
        /// </summary>
        public void OnTreeFall(TreeComponent treeComponent)
        {
            //  update goal status
            PlayUIManager playUIManager = GameObject.FindGameObjectWithTag("PlayUIManager").GetComponent<PlayUIManager>();
            if (playUIManager != null)
            {
                playUIManager.goalStatus.UpdateGoalStatus(sm.currentRoomData);
            }

            //  add sp
            PlayManager playManager = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
            if(playManager != null)
            {
                // AddSp runs before UpdateSpUI so the UI shows the increased value.
                playManager.AddSp(1);
                uim.UpdateSpUI(playManager.maxSp, playManager.currentSp);
            }
        }

        /// <summary>
        /// Same flow as OnTreeFall, for a broken rock: goal status refresh and 1 more sp.
        /// </summary>
        public void OnRockBreak(RockComponent rockComponent)
        {
            //  update goal status
            PlayUIManager playUIManager = GameObject.FindGameObjectWithTag("PlayUIManager").GetComponent<PlayUIManager>();
            if (playUIManager != null)
            {
                playUIManager.goalStatus.UpdateGoalStatus(sm.currentRoomData);
            }

            //  add sp
            PlayManager playManager = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
            if (playManager != null)
            {
                playManager.AddSp(1);
                uim.UpdateSpUI(playManager.maxSp, playManager.currentSp);
            }
        }

        /// <summary>
        /// Forwards itemId and quantity to the spoils panel. The object tagged PlayUIManager must
        /// exist, or the GetComponent call throws.
        /// </summary>
        public void OnUnitGetItem(UnitThinker unitThinker, string itemId, int quantity)
        {
            PlayUIManager playUIManager = GameObject.FindGameObjectWithTag("PlayUIManager").GetComponent<PlayUIManager>();
            playUIManager.panel_spoil.AddSpoil(itemId, quantity);
        }

        /// <summary>
        /// Must run before RenderRoom, HasWater and topLeftPosition, which all read roomData. Map y
        /// becomes world z, so a room at (4, 7) sits at world (4, 0, 7).
        /// </summary>
        public void Init(RoomModel roomData)
        {
            this.roomData = roomData;

            roomTransform.position = new Vector3((float)roomData.x, 0f, (float)roomData.y);

            // Local centre of the room: w 10 and h 6 give (5, 0, 3).
            label.localPosition = new Vector3((float)roomData.w * 0.5f, 0f, (float)roomData.h * 0.5f);
            label.name = "room_" + roomData.roomId;
        }

        private void Update()
        {
        }

        /// <summary>
        /// Set by OnUnitDead when enemyCount reaches zero, and reset by the following LateUpdate.
        /// </summary>
        private bool processRoomClear;

        /// <summary>
        /// Rebuilds the room's objects from roomData in a fixed order: blocks, things, field items,
        /// towers, then units. enemyCount is reset just before units are counted. Ops that are
        /// null, destroyed or dead produce no object, so things destroyed or units killed earlier
        /// stay gone when the room is rendered again.
        /// </summary>
        public void RenderRoom(StageModel stageData)
        {
            //  clear room
            DestroyChildGameObject(blockContainer);

            // The old block children were handed to Destroy above, which Unity applies at the end
            // of the frame. The thing, item and unit bookkeeping is emptied without recycling, so
            // the loops below rebuild it from roomData alone.
            thingGameObjectList.Clear();
            thingGameObjectDictionary.Clear();

            itemGameObjectList.Clear();
            itemGameObjectDictionary.Clear();

            unitGameObjectList.Clear();

            //  make room blocks
            for (int yi = 0; yi < roomData.h; yi++)
            {
                // metaNode is indexed [x, y], so every cell from (0, 0) to (w - 1, h - 1) gets one
                // pooled block.
                for (int xi = 0; xi < roomData.w; xi++)
                {
                    // The block prefab is chosen by the stage theme and the cell's terrain type.
                    GameObject blockPrefab = PrefabManager.Instance.GetBlockPrefab(stageData.theme, roomData.metaNode[xi, yi].terrainType);
                    GameObject blockObj = ObjectPool.Spawn(blockPrefab);
                    BlockComponent blockCom = blockObj.GetComponent<BlockComponent>();
                    blockCom.transform.SetParent(blockContainer);

                    //  set block sprite
                    blockCom.InitBlock(roomData, new MapNode(xi, yi), (MapTerrainType)roomData.metaNode[xi, yi].terrainType);

                    // Tracked so DerenderRoom can return it to the pool.
                    blockGameObjectList.Add(blockObj);
                }
            }

            //  make things on block (ex. tree, rock, ... etc)
            greenZones.Clear();
            // Things come from roomData.thingOpDictionary, possibly several per cell; greenZones
            // was emptied just before so it lists only this render's zones.
            foreach (var objPropList in roomData.thingOpDictionary)
            {
                MapNode mapNode = objPropList.Key;
                foreach (var objProp in objPropList.Value)
                {
                    // Null or destroyed ops are skipped, so a thing destroyed earlier is not
                    // spawned again.
                    if (objProp == null || objProp.isDestroyed)
                        continue;

                    // The generic ids are rewritten inside the stored op, so "thing_tree" becomes
                    // "thing_tree_" followed by the theme name. On a later render the id no longer
                    // equals the generic one, so no second suffix is added.
                    if(objProp.objectId.Equals("thing_water"))
                    {
                        objProp.objectId = "thing_water_" + stageData.theme.ToString();
                    }
                    else if (objProp.objectId.Equals("thing_tree"))
                    {
                        objProp.objectId = "thing_tree_" + stageData.theme.ToString();
                    }
                    else if (objProp.objectId.Equals("thing_grass"))
                    {
                        objProp.objectId = "thing_grass_" + stageData.theme.ToString();
                    }

                    GameObject thingPrefab = PrefabManager.Instance.GetThingPrefab(objProp.objectId);
                    GameObject thingObj = ObjectPool.Spawn(thingPrefab);
                    ThingComponent thingComponent = thingObj.GetComponent<ThingComponent>();
                    thingComponent.transform.SetParent(thingContainer);

                    // objectType must be the exact name of a ThingType member, or Enum.Parse
                    // throws and stops the render.
                    ThingType objectType = (ThingType)Enum.Parse(typeof(ThingType), objProp.objectType);
                    if (objectType == ThingType.deco)
                    {
                        DecorationComponent decorationComponent = thingComponent.GetComponent<DecorationComponent>();
                        decorationComponent.InitDecoration(roomData, mapNode, objProp);
                    }
                    else if (objectType == ThingType.chest)
                    {
                        ChestComponent chestComponent = thingComponent.GetComponent<ChestComponent>();
                        chestComponent.Init(roomData, mapNode, objProp);
                    }
                    else if (objectType == ThingType.tree)
                    {
                        TreeComponent treeComponent = thingComponent.GetComponent<TreeComponent>();
                        // Trees, and rocks below, also receive this room, the component whose
                        // OnTreeFall and OnRockBreak handlers grant sp.
                        treeComponent.InitTree(roomData, mapNode, objProp, this);
                    }
                    else if (objectType == ThingType.rock)
                    {
                        RockComponent rockComponent = thingComponent.GetComponent<RockComponent>();
                        rockComponent.InitRock(roomData, mapNode, objProp, this);
                    }
                    else if (objectType == ThingType.pot)
                    {
                        Debug.Log(objProp.objectId);
                        PotComponent potComponent = thingComponent.GetComponent<PotComponent>();
                        potComponent.InitPot(roomData, mapNode, objProp);
                    }
                    else if (objectType == ThingType.water)
                    {
                        WaterComponent waterComponent = thingComponent.GetComponent<WaterComponent>();

                        // Picks the water sprite from the four orthogonal neighbours.
                        // animationType 1, 2, 5 and 6 stand for zero, one, three and four water
                        // neighbours. Two neighbours give 3 when they are opposite and 4 when they
                        // form a corner. waterDirection orients the sprite and defaults to up.
                        int animationType = 0;
                        int numWater = 0;
                        //
                        bool hasUpWater = HasWater(mapNode + new MapNode(0, -1));
                        if (hasUpWater == true)
                        {
                            numWater += 1;
                        }
                        //
                        bool hasRightWater = HasWater(mapNode + new MapNode(1, 0));
                        if (hasRightWater == true)
                        {
                            numWater += 1;
                        }
                        //
                        bool hasDownWater = HasWater(mapNode + new MapNode(0, 1));
                        if (hasDownWater == true)
                        {
                            numWater += 1;
                        }
                        //
                        bool hasLeftWater = HasWater(mapNode + new MapNode(-1, 0));
                        if (hasLeftWater == true)
                        {
                            numWater += 1;
                        }
                        //
                        Direction waterDirection = Direction.up;

                        if (numWater == 0)
                        {
                            animationType = 1;
                        }
                        else if (numWater == 1)
                        {
                            // One neighbour: the direction points at it; a lone upper neighbour
                            // keeps the default up.
                            if (hasRightWater == true)
                            {
                                waterDirection = Direction.right;
                            }
                            else if (hasDownWater == true)
                            {
                                waterDirection = Direction.down;
                            }
                            else if (hasLeftWater == true)
                            {
                                waterDirection = Direction.left;
                            }
                            animationType = 2;
                        }
                        else if (numWater == 2)
                        {
                            // Opposite pair: a vertical line keeps up and a horizontal line
                            // becomes right.
                            if ((hasUpWater == true && hasDownWater == true) || (hasRightWater == true && hasLeftWater == true))
                            {
                                if (hasRightWater == true)
                                {
                                    waterDirection = Direction.right;
                                }
                                animationType = 3;
                            }
                            else
                            {
                                // Corner, decided by the first matching rule: up and right stays
                                // up, right and down gives right, down and left gives down, left
                                // and up gives left.
                                if (hasRightWater == true && hasUpWater != true)
                                {
                                    waterDirection = Direction.right;
                                }
                                else if (hasDownWater == true && hasRightWater != true)
                                {
                                    waterDirection = Direction.down;
                                }
                                else if (hasLeftWater == true && hasDownWater != true)
                                {
                                    waterDirection = Direction.left;
                                }
                                animationType = 4;
                            }
                        }
                        else if (numWater == 3)
                        {
                            // Three neighbours: the direction names the missing side, and a
                            // missing upper side keeps up. Example: water up, right and down but
                            // not left gives left.
                            if (hasRightWater == false)
                            {
                                waterDirection = Direction.right;
                            }
                            else if (hasDownWater == false)
                            {
                                waterDirection = Direction.down;
                            }
                            else if (hasLeftWater == false)
                            {
                                waterDirection = Direction.left;
                            }
                            animationType = 5;
                        }
                        else if (numWater == 4)
                        {
                            animationType = 6;
                        }
                        // Written into the op so the chosen orientation stays with the data.
                        objProp.direction = waterDirection;

                        //  choose water sprite by pattern
                        waterComponent.InitWater(roomData, mapNode, objProp, animationType);
                    }
                    else if (objectType == ThingType.moob)
                    {
                        MoobComponent moobComponent = thingComponent.GetComponent<MoobComponent>();
                        moobComponent.InitMoob(roomData, mapNode, objProp);
                    }
                    else if (objectType == ThingType.trap)
                    {
                        string objectId = objProp.objectId;
                        // Traps take the stage level rather than a level of their own, and the
                        // level is also written into the op.
                        int trapLevel = stageData.level;
                        //  trapLevel 정보 objProp에 기록
                        objProp.level = trapLevel;

                        //  데이터 teble
                        TrapModel trapModel = RepositoryManager.Instance.GetTrapData(objectId);
                        // TrapMeta is built from the trap's id and the stage level.
                        trapModel.trapMeta = new TrapMeta(trapModel.trapId, trapLevel);

                        TrapComponent trapComponent = thingComponent.GetComponent<TrapComponent>();
                        // The component is cast to its concrete subclass according to trapType.
                        // Other trap types get no init call here, but they are still tracked
                        // below.
                        if (trapComponent.trapType == TrapType.arrowlauncher)
                        {
                            ArrowLauncherComponent arrowLauncherComponent = (ArrowLauncherComponent)trapComponent;
                            arrowLauncherComponent.InitArrowLauncher(roomData, trapModel, mapNode, objProp);
                        }
                        else if (trapComponent.trapType == TrapType.thornfloor)
                        {
                            ThornFloorComponent thornFloorComponent = (ThornFloorComponent)trapComponent;
                            thornFloorComponent.InitThornFloor(roomData, trapModel, mapNode, objProp);
                        }
                    }
                    else if (objectType == ThingType.grass)
                    {
                        GrassComponent grassComponent = thingComponent.GetComponent<GrassComponent>();
                        grassComponent.InitGrass(roomData, mapNode, objProp);
                    }
                    else if (objectType == ThingType.shrine)
                    {
                        ShrineComponent shrineComponent = thingComponent.GetComponent<ShrineComponent>();
                        shrineComponent.InitShrine(roomData, mapNode, objProp);
                    }
                    else if (objectType == ThingType.switcher)
                    {
                        SwitcherComponent switcherComponent = thingComponent.GetComponent<SwitcherComponent>();
                        switcherComponent.InitSwitcher(roomData, mapNode, objProp);
                    }
                    else if (objectType == ThingType.blocker)
                    {
                        BlockerComponent blockerComponent = thingComponent.GetComponent<BlockerComponent>();
                        blockerComponent.InitBlocker(roomData, mapNode, objProp);
                    }
                    else if (objectType == ThingType.greenzone)
                    {
                        // A green zone with no camp, or an empty one, is given camp_c in the op
                        // before its init.
                        if (objProp.camp == null || objProp.camp.Equals(String.Empty) == true)
                        {
                            objProp.camp = Camp.camp_c.ToString();
                        }
                        GreenZoneComponent greenZoneComponent = thingComponent.GetComponent<GreenZoneComponent>();
                        greenZoneComponent.InitGreenZone(roomData, mapNode, objProp);

                        // Every green zone is listed, whatever its camp.
                        greenZones.Add(greenZoneComponent);
                    }
                    else if (objectType == ThingType.marker)
                    {
                        // Markers are spawned under thingContainer but kept in neither the list
                        // nor the dictionary; only DestroyChildGameObject(thingContainer) in
                        // DerenderRoom removes them.
                        continue;
                    }
                    else
                    {
                        // Thing types without a specific branch use the base init.
                        thingComponent.Init(roomData, mapNode, objProp);
                    }

                    thingGameObjectList.Add(thingObj);
                    // Stored under the op's cell key, next to any other things on that cell.
                    PutThingGameObjectToDictionary(mapNode, thingComponent);
                }
            }

            //  make field items (ex. ... etc)
            foreach (var objPropList in roomData.itemOpDictionary)
            {
                // Each non-destroyed item op spawns a pooled FieldItem under itemContainer.
                // PutItemGameObject then keys it by the item's mapNode field after Init has run.
                MapNode mapNode = objPropList.Key;
                foreach (var objProp in objPropList.Value)
                {
                    if (objProp == null || objProp.isDestroyed)
                        continue;

                    GameObject itemPrefab = PrefabManager.Instance.GetFieldItemPrefab(objProp.objectId);
                    GameObject itemObj = ObjectPool.Spawn(itemPrefab);
                    FieldItem itemComponent = itemObj.GetComponent<FieldItem>();
                    itemComponent.transform.SetParent(itemContainer);
                    itemComponent.Init(roomData, mapNode, objProp);

                    PutItemGameObject(itemComponent);
                }
            }

            //  make towers
            foreach (var towerPropList in roomData.towerOpDictionary)
            {
                MapNode mapNode = towerPropList.Key;
                // The tower dictionary holds a single op per cell.
                ObjectProperty towerOp = towerPropList.Value;

                if (towerOp == null || towerOp.isDestroyed)
                    continue;

                string objectId = towerOp.objectId;
                int towerLevel = stageData.level;
                //  towerLevel 정보 objProp에 기록
                towerOp.level = towerLevel;

                int exp = 10; //  기본 경험치 10 (20210115)
                // Exp is 10 plus the stage level, for example 13 at level 3. OnTowerDead grants it
                // when a camp_a unit destroys a nexus.
                towerOp.exp = exp + towerLevel;

                GameObject towerPrefab = PrefabManager.Instance.GetTowerPrefab(objectId);
                // A missing prefab skips the tower before anything is spawned or recorded,
                // although towerOp has already received its level and exp.
                if (towerPrefab == null)
                {
                    Debug.Log("towerPrefab is null so skip");
                    continue;
                }
                GameObject towerObj = ObjectPool.Spawn(towerPrefab);

                //  데이터 teble
                TowerModel towerModel = RepositoryManager.Instance.GetTowerData(objectId);
                // TowerMeta is built from the tower id, the stage level and -1.
                towerModel.towerMeta = new TowerMeta(towerModel.towerId, towerLevel, -1);

                TowerComponent towerComponent = towerObj.GetComponent<TowerComponent>();
                towerComponent.transform.SetParent(towerContainer);
                // objectType must name a TowerType member, or Enum.Parse throws.
                TowerType myTowerType = (TowerType)Enum.Parse(typeof(TowerType), towerOp.objectType);
                if (myTowerType == TowerType.domain)
                {
                    DomainTower domainTower = towerComponent.GetComponent<DomainTower>();
                    domainTower.InitDomainTower(roomData, towerModel, mapNode, towerOp);
                }
                else if (myTowerType == TowerType.attack)
                {
                    AttackTower attackTower = towerComponent.GetComponent<AttackTower>();
                    attackTower.InitAttackTower(roomData, towerModel, mapNode, towerOp, this);
                }
                else if (myTowerType == TowerType.spawn)
                {
                    SpawnTower spawnTower = towerComponent.GetComponent<SpawnTower>();
                    spawnTower.InitSpawnTower(roomData, towerModel, mapNode, towerOp, this);
                }
                else if (myTowerType == TowerType.nexus)
                {
                    NexusTower nexusTower = towerComponent.GetComponent<NexusTower>();
                    nexusTower.InitNexusTower(roomData, towerModel, mapNode, towerOp, this);

                    // Each side's nexus is kept for later use; a nexus of any other camp is
                    // initialised but not recorded here.
                    if (nexusTower.camp == Camp.camp_a)
                    {
                        alphaNexusTower = nexusTower;
                    }
                    else if (nexusTower.camp == Camp.camp_b)
                    {
                        bravoNexusTower = nexusTower;
                    }
                }
                else if (myTowerType == TowerType.wall)
                {
                    WallTower wallTower = towerComponent.GetComponent<WallTower>();
                    wallTower.InitWallTower(roomData, towerModel, mapNode, towerOp, this);
                }

                towerGameObjectList.Add(towerObj);
                // A second tower on the same cell overwrites the dictionary entry.
                PutTowerGameObjectToDictionary(mapNode, towerComponent);
            }

            // Fighting stages expect both nexus towers. A missing one is only logged, and
            // rendering continues.
            if(stageData.stageType == StageType.fighting)
            {
                if (alphaNexusTower == null)
                {
                    Debug.LogError("this stage do not have nexus(alpha) : " + stageData.stageId);
                }
                if (bravoNexusTower == null)
                {
                    Debug.LogError("this stage do not have nexus(bravo) : " + stageData.stageId);
                }
            }

            //  make units
            enemyCount = 0;
            // Arena opponents are looked up by UnitId. Dictionary.Add throws if two opponents
            // share an id.
            Dictionary<string, DDBUnit> opponentUnitMap = new Dictionary<string, DDBUnit>();
            if(stageData.stageType == StageType.arena)
            {
                for (int i = 0; i < ArenaManager.Instance.opponentPlayerUnit.Count; i++)
                {
                    opponentUnitMap.Add(ArenaManager.Instance.opponentPlayerUnit[i].UnitId, ArenaManager.Instance.opponentPlayerUnit[i]);
                }
            }

            // The unit dictionary holds one op per cell. Null ops and ops marked dead are skipped,
            // so killed units are not created again.
            foreach (var unitPropList in roomData.unitOpDictionary)
            {
                MapNode mapNode = unitPropList.Key;
                ObjectProperty unitOp = unitPropList.Value;

                if (unitOp == null || unitOp.isDead)
                    continue;

                // Opponent units are built from the arena opponent's DDBUnit rather than from
                // stage unit data. The op's objectId must be in opponentUnitMap, or the indexer
                // throws KeyNotFoundException.
                if (unitOp.isOpponentUnit == true)
                {
                    string unitId = unitOp.objectId;

                    DDBUnit ddbUnit = opponentUnitMap[unitId];

                    UnitModel unitModel = new UnitModel(unitOp.objectId,
                                                        (UnitType)Enum.Parse(typeof(UnitType), ddbUnit.UnitType),
                                                        (UnitGrade)Enum.Parse(typeof(UnitGrade), ddbUnit.UnitGrade),
                                                        ddbUnit.Name, ddbUnit.BaseAttack, ddbUnit.BaseEfficiency, ddbUnit.BaseDefense, ddbUnit.BaseLife, ddbUnit.BaseMagicAttack, ddbUnit.BaseMagicResist,
                                                        ddbUnit.ReferenceId, ddbUnit.Portrait, DateTime.Parse(ddbUnit.CreationDateTime));
                    // Level, exp and rebirth come from the opponent's saved meta, not from
                    // unitOp.level.
                    unitModel.unitMeta = new UnitMeta(ddbUnit.UnitId, ddbUnit.UnitMeta.Level, ddbUnit.UnitMeta.Exp, ddbUnit.UnitMeta.Rebirth);

                    Camp unitCampInfo = Camp.none;
                    Camp unitEnemyInfo = Camp.none;
                    Camp goalCampInfo = Camp.none;

                    UnitStyle unitStyle = null;
                    // Human and giant units get a full HumanUnitStyle, skeleton and goblin units
                    // get a base style with hair and skin colours only, and other types keep a
                    // null style.
                    if (unitModel.unitType == UnitType.human || unitModel.unitType == UnitType.giant)
                    {
                        HumanUnitStyle humanUnitStyle = new HumanUnitStyle(unitId, ddbUnit.UnitStyle.HairColor, ddbUnit.UnitStyle.SkinColor, ddbUnit.UnitStyle.ClothColor, ddbUnit.UnitStyle.HairStyle, ddbUnit.UnitStyle.MustacheStyle, ddbUnit.UnitStyle.ClothStyle);
                        unitStyle = humanUnitStyle;
                    }
                    else if (unitModel.unitType == UnitType.skeleton || unitModel.unitType == UnitType.goblin)
                    {
                        UnitStyle animalUnitStyle = new UnitStyle(unitId, ddbUnit.UnitStyle.HairColor, ddbUnit.UnitStyle.SkinColor);
                        unitStyle = animalUnitStyle;
                    }


                    int unitLevel = unitOp.level;

                    //  상대팀 유닛 장비(상대팀) 착용
                    List<EquipmentSlot> yourEquipmentSlots = ArenaManager.Instance.GetEquipmentSlotsData(unitId);
                    //  UnitBrain 설정
                    string unitBrainId = "swordman";
                    // The brain comes from equipment. With a weapon: spear or polearm gives
                    // spearman, mace or battleaxe gives cleric, bow or crossbow gives archer,
                    // staff gives wizard, and any other weapon leaves swordman. The tool slot is
                    // checked only when no weapon is equipped: pickaxe gives miner, axe gives
                    // lumberjack. Example: no weapon and an axe gives lumberjack.
                    if (unitModel.unitType == UnitType.human || unitModel.unitType == UnitType.skeleton || unitModel.unitType == UnitType.goblin)
                    {
                        //  hand에 무기 정보가 있으면
                        if (yourEquipmentSlots[UnitEquipment.weaponSlotIndex].itemData != null)
                        {
                            WeaponModel weaponModel = (WeaponModel)yourEquipmentSlots[UnitEquipment.weaponSlotIndex].itemData;
                            if (weaponModel.weaponType == WeaponType.spear || weaponModel.weaponType == WeaponType.polearm)
                            {
                                unitBrainId = "spearman";
                            }
                            else if (weaponModel.weaponType == WeaponType.mace || weaponModel.weaponType == WeaponType.battleaxe)
                            {
                                unitBrainId = "cleric";
                            }
                            else if (weaponModel.weaponType == WeaponType.bow || weaponModel.weaponType == WeaponType.crossbow)
                            {
                                unitBrainId = "archer";
                            }
                            else if (weaponModel.weaponType == WeaponType.staff)
                            {
                                unitBrainId = "wizard";
                            }
                        }
                        //  hand에 toolset이 있으면
                        else if (yourEquipmentSlots[UnitEquipment.toolSlotIndex].itemData != null)
                        {
                            ToolModel toolModel = (ToolModel)yourEquipmentSlots[UnitEquipment.toolSlotIndex].itemData;
                            if (toolModel.toolType == ToolType.pickaxe)
                            {
                                unitBrainId = "miner";
                            }
                            else if (toolModel.toolType == ToolType.axe)
                            {
                                unitBrainId = "lumberjack";
                            }
                        }
                    }
                    else if (unitModel.unitType == UnitType.giant)
                    {
                        unitBrainId = "swordman";
                    }

                    // For opponents, offensive and defensive tendencies both give camp_b with goal
                    // camp_a. Any other tendency leaves both camps as none.
                    NonControlBrain unitBrain = (NonControlBrain)sm.um.GetBrain(unitBrainId);
                    if(unitBrain.initialUnitTendency == UnitTendency.offensive)
                    {
                        unitCampInfo = Camp.camp_b;
                        goalCampInfo = Camp.camp_a;
                    }
                    else if (unitBrain.initialUnitTendency == UnitTendency.defensive)
                    {
                        unitCampInfo = Camp.camp_b;
                        goalCampInfo = Camp.camp_a;
                    }

                    MapNode dockingMapNode = mapNode;
                    // The start cell doubles as the docking cell, and the enemy camp starts as
                    // none.
                    UnitThinker unitThinker = sm.um.MakeUnit(unitModel, unitStyle, roomData, mapNode, dockingMapNode,
                                                false, false, Direction.random, unitBrain, unitCampInfo, unitEnemyInfo, goalCampInfo,
                                                unitOp, yourEquipmentSlots, this);
                    // Kept in the unit manager's opponent list. Opponent units never add to
                    // enemyCount.
                    sm.um.opponentUnitComponents.Add(unitThinker);

                    // A UnitFocus child is created only when the unit has none. It is then tinted
                    // with the colour keyed by the camp name plus "_darken", for example
                    // camp_b_darken.
                    if(unitThinker.GetComponentInChildren<UnitFocus>() ==  null)
                    {
                        Transform unitFocus = UnityEngine.Object.Instantiate(PrefabManager.Instance.unitFocus);
                        unitFocus.SetParent(unitThinker.transform);
                        unitFocus.localPosition = Vector3.zero;
                        unitFocus.localScale = Vector3.one;
                    }
                    unitThinker.GetComponentInChildren<UnitFocus>().InitUnitFocus(RepositoryManager.Instance.GetColor(unitCampInfo.ToString() + "_darken", 1f));

                    unitThinker.transform.SetParent(unitContainer);
                    unitGameObjectList.Add(unitThinker.gameObject);
                }
                else
                {
                    UnitModel unitModel = (UnitModel)RepositoryManager.Instance.GetStageUnit(unitOp.objectId).Clone(); //RepositoryManager 에서 가져오는 data는 원본이기 때문에, clone을 만들어서 사용해야 한다. => 생각해보니 유닛은 원본으로 사용해도 될 것 같지만. 혹시 레벨업이나 rebirth등으로 유닛 data를 directing-override하는 경우가 발생한다면 원본 데이터의 오염이 발생하게 된다	

                    // Stage units start at the op's level, with exp -1 and rebirth 0.
                    UnitMeta unitMeta = new UnitMeta();
                    int unitLevel = unitOp.level;
                    unitMeta.unitId = unitModel.unitId;
                    unitMeta.level = unitLevel;
                    unitMeta.exp = -1;
                    unitMeta.rebirth = 0;
                    unitModel.unitMeta = unitMeta;

                    Camp unitCampInfo = Camp.none;
                    Camp unitEnemyInfo = Camp.none;
                    Camp goalCampInfo = Camp.none;

                    //  플레이어팀 유닛 장비(플레이팀) 착용
                    List<EquipmentSlot> equipmentSlotList = PlayerManager.Instance.GetEquipmentSlotsData(false, unitModel.unitId);

                    UnitStyle unitStyle = null;
                    if (unitModel.unitType == UnitType.human || unitModel.unitType == UnitType.giant)
                    {
                        // The stored style of a human or giant is cast to HumanUnitStyle. A null
                        // style is allowed and is passed on as null.
                        HumanUnitStyle humanUnitStyle = (HumanUnitStyle)RepositoryManager.Instance.GetStageUnitStyle(unitModel.unitId);
                        if (humanUnitStyle != null)
                        {
                            unitStyle = humanUnitStyle;
                        }
                    }
                    else if (unitModel.unitType == UnitType.skeleton || unitModel.unitType == UnitType.goblin)
                    {
                        UnitStyle animalUnitStyle = RepositoryManager.Instance.GetStageUnitStyle(unitModel.unitId);
                        if (animalUnitStyle != null)
                        {
                            unitStyle = animalUnitStyle;
                        }
                    }

                    //  UnitBrain 설정
                    string unitBrainId = "swordman";
                    if(unitModel.unitType == UnitType.human || unitModel.unitType == UnitType.skeleton || unitModel.unitType == UnitType.goblin)
                    {
                        //  hand에 무기 정보가 있으면
                        if (equipmentSlotList[UnitEquipment.weaponSlotIndex].itemData != null)
                        {
                            WeaponModel weaponModel = (WeaponModel)equipmentSlotList[UnitEquipment.weaponSlotIndex].itemData;
                            if (weaponModel.weaponType == WeaponType.spear || weaponModel.weaponType == WeaponType.polearm)
                            {
                                unitBrainId = "spearman";
                            }
                            else if(weaponModel.weaponType == WeaponType.mace || weaponModel.weaponType == WeaponType.battleaxe)
                            {
                                unitBrainId = "cleric";
                            }
                            else if (weaponModel.weaponType == WeaponType.bow || weaponModel.weaponType == WeaponType.crossbow)
                            {
                                unitBrainId = "archer";
                            }
                            else if (weaponModel.weaponType == WeaponType.staff)
                            {
                                unitBrainId = "wizard";
                            }
                        }
                        //  hand에 toolset이 있으면
                        else if (equipmentSlotList[UnitEquipment.toolSlotIndex].itemData != null)
                        {
                            ToolModel toolModel = (ToolModel)equipmentSlotList[UnitEquipment.toolSlotIndex].itemData;
                            if (toolModel.toolType == ToolType.pickaxe)
                            {
                                unitBrainId = "miner";
                            }
                            else if (toolModel.toolType == ToolType.axe)
                            {
                                unitBrainId = "lumberjack";

                            }
                        }
                    }
                    else if(unitModel.unitType == UnitType.giant)
                    {
                        unitBrainId = "swordman";
                    }
                    else if(unitModel.unitType == UnitType.animal || unitModel.unitType == UnitType.beast || unitModel.unitType == UnitType.monster || unitModel.unitType == UnitType.dinosaur || unitModel.unitType == UnitType.etc)
                    {
                        unitBrainId = unitModel.unitId;
                    }

                    NonControlBrain unitBrain = (NonControlBrain)sm.um.GetBrain(unitBrainId);
                    // When no brain exists for that id, the unit is logged and not created at all,
                    // and so is never counted or tracked.
                    if(unitBrain == null)
                    {
                        Debug.Log("brain : " + unitBrainId);
                        continue;
                    }
                    // Offensive units join camp_b and aim at camp_a. Defensive units join camp_c
                    // with no goal camp, which keeps them out of enemyCount.
                    if (unitBrain.initialUnitTendency == UnitTendency.offensive)
                    {
                        unitCampInfo = Camp.camp_b;
                        goalCampInfo = Camp.camp_a;
                    }
                    else if (unitBrain.initialUnitTendency == UnitTendency.defensive)
                    {
                        unitCampInfo = Camp.camp_c;
                        goalCampInfo = Camp.none;   //  방어형 유닛은 목표를 갖지 않는다.
                    }

                    MapNode dockingMapNode = mapNode;

                    UnitThinker unitThinker = sm.um.MakeUnit(unitModel, unitStyle, roomData, mapNode, dockingMapNode,
                                                false, false, Direction.random, unitBrain, unitCampInfo, unitEnemyInfo, goalCampInfo,
                                                unitOp, equipmentSlotList, this);

                    if (unitThinker.GetComponentInChildren<UnitFocus>() == null)
                    {
                        Transform unitFocus = UnityEngine.Object.Instantiate(PrefabManager.Instance.unitFocus);
                        unitFocus.SetParent(unitThinker.transform);
                        unitFocus.localPosition = Vector3.zero;
                        unitFocus.localScale = Vector3.one;
                    }
                    unitThinker.GetComponentInChildren<UnitFocus>().InitUnitFocus(RepositoryManager.Instance.GetColor(unitCampInfo.ToString() + "_darken", 1f));

                    unitThinker.transform.SetParent(unitContainer);
                    unitGameObjectList.Add(unitThinker.gameObject);

                    // The unit counts toward enemyCount when its goal camp mask includes camp_a,
                    // which with the tendencies above means offensive units.
                    if (UnitThinker.GetCampMaskStatus(goalCampInfo, Camp.camp_a) == true)
                    {
                        enemyCount += 1;
                    }
                }
            }
        }

        /// <summary>
        /// True when an in-room cell holds at least one thing op whose objectType parses to water.
        /// Cells outside 0..w-1 by 0..h-1 give false; in a 5 by 5 room, (5, 2) is false.
        /// isDestroyed is not checked here.
        /// </summary>
        public bool HasWater(MapNode mapNode)
        {
            if (mapNode.x < 0 || roomData.w - 1 < mapNode.x || mapNode.y < 0 || roomData.h - 1 < mapNode.y)
            {
                return false;
            }

            if (roomData.thingOpDictionary.ContainsKey(mapNode) == false)
            {
                return false;
            }

            foreach (var objProp in roomData.thingOpDictionary[mapNode])
            {
                // Every entry on the cell is parsed until water is found, and a string that is not
                // a ThingType name throws.
                ThingType myThingType = (ThingType)Enum.Parse(typeof(ThingType), objProp.objectType);
                if (myThingType == ThingType.water)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns every tracked object to the pool, then destroys whatever is still under the
        /// thing, unit, tower and item containers, such as markers. The lookup dictionaries are not
        /// cleared here.
        /// </summary>
        public void DerenderRoom()
        {
            foreach (var blockObj in blockGameObjectList)
            {
                ObjectPool.Recycle(blockObj);
            }
            blockGameObjectList.Clear();

            foreach (var thingObj in thingGameObjectList)
            {
                ObjectPool.Recycle(thingObj);
            }
            thingGameObjectList.Clear();
            foreach (var itemObj in itemGameObjectList)
            {
                ObjectPool.Recycle(itemObj.gameObject);
            }
            itemGameObjectList.Clear();
            foreach (var unitObj in unitGameObjectList)
            {
                UnitThinker ut = unitObj.GetComponent<UnitThinker>();
                // A running dead-unit coroutine is stopped before the unit goes back to the pool,
                // so it does not keep acting on a recycled object.
                if(ut != null && ut.deadUnitHelper != null)
                {
                    ut.StopCoroutine(ut.deadUnitHelper);
                }
                ObjectPool.Recycle(unitObj);
            }
            unitGameObjectList.Clear();
            foreach (var towerObj in towerGameObjectList)
            {
                ObjectPool.Recycle(towerObj);
            }
            towerGameObjectList.Clear();

            //  20210217
            DestroyChildGameObject(thingContainer);
            // These Destroy calls take effect at the end of the frame, like all Object.Destroy
            // calls.
            DestroyChildGameObject(unitContainer);
            DestroyChildGameObject(towerContainer);
            DestroyChildGameObject(itemContainer);
        }

        /// <summary>
        /// Turns periodic thinking on or off for every tracked unit, and each tracked object must
        /// carry a UnitThinker. Units queued for removal stay in the list until LateUpdate, so they
        /// are switched too.
        /// </summary>
        public void SetRoomUnitThink(bool value)
        {
            foreach (var unitObj in unitGameObjectList)
            {
                UnitThinker unitThinker = unitObj.GetComponent<UnitThinker>();
                unitThinker.SetPeriodicalThinkActive(value);
            }
        }

        /// <summary>
        /// Only attack and spawn towers have periodic thinking; other tower types are left
        /// untouched.
        /// </summary>
        public void SetRoomTowerThink(bool value)
        {
            foreach (var towerObj in towerGameObjectList)
            {
                var towerComponent = towerObj.GetComponent<TowerComponent>();
                if (towerComponent.towerType == TowerType.attack)
                {
                    AttackTower attackTower = towerObj.GetComponent<AttackTower>();
                    attackTower.SetPeriodicalThinkActive(value);
                }
                else if (towerComponent.towerType == TowerType.spawn)
                {
                    SpawnTower spawnTower = towerObj.GetComponent<SpawnTower>();
                    spawnTower.SetPeriodicalThinkActive(value);
                }
            }
        }

        /// <summary>
        /// Spawns an item during play and also stores its op in roomData, so a later RenderRoom of
        /// this room creates the item again. The prefab is chosen by itemOp.objectId.
        /// </summary>
        public void AddFieldItemDynamically(string itemId, ObjectProperty itemOp, MapNode mapNode)
        {
            GameObject itemPrefab = PrefabManager.Instance.GetFieldItemPrefab(itemOp.objectId);
            GameObject itemObj = ObjectPool.Spawn(itemPrefab);
            FieldItem itemComponent = itemObj.GetComponent<FieldItem>();
            itemComponent.transform.SetParent(itemContainer);
            itemComponent.Init(roomData, mapNode, itemOp);
            roomData.SetItemOpToDictionary(mapNode, itemOp);
            
            PutItemGameObject(itemComponent);
        }

        /// <summary>
        /// Searches square rings around originMapNode, radius 1 to 9, for the first cell that is
        /// standable and allows units; the origin itself is never tested. Rows run top to bottom
        /// and columns left to right. Example: origin (5, 5) at radius 1 tries (4,4), (5,4), (6,4),
        /// (4,5), (6,5), (4,6), (5,6), (6,6). Returns (-1, -1) when nothing fits.
        /// </summary>
        public MapNode GetAvalableGrid(MapNode originMapNode)
        {
            for (int a = 1; a < 10; a++)
            {
                for (int yi = originMapNode.y - a; yi < originMapNode.y + a + 1; yi++)
                {
                    for (int xi = originMapNode.x - a; xi < originMapNode.x + a + 1; xi++)
                    {
                        // Only border cells of the ring are tested, since interior cells were
                        // already tested at smaller radii; ring a has 8a cells.
                        if (yi == originMapNode.y - a || yi == originMapNode.y + a || xi == originMapNode.x - a || xi == originMapNode.x + a)
                        {
                            // Cells outside the room are skipped, so rings near an edge are
                            // partial.
                            if (xi < 0 || roomData.w - 1 < xi || yi < 0 || roomData.h - 1 < yi)
                            {
                                continue;
                            }

                            bool isStandable = roomData.GetStandStatus(new MapNode(xi, yi));
                            bool isPossiblePutUnit = roomData.metaNode[xi, yi].isPossiblePutUnit;

                            if (isStandable == true && isPossiblePutUnit == true)
                            {
                                return new MapNode(xi, yi);
                            }
                        }
                    }
                }
            }

            // Returned when no cell within radius 9 qualifies; callers must check for it.
            return new MapNode(-1, -1);
        }

        /// <summary>
        /// Rebuilds greenZones from every active GreenZoneComponent of camp_a among all loaded
        /// objects, not just this room's container. FindObjectsOfTypeAll also returns inactive
        /// objects and ones outside any scene, which the activeInHierarchy check filters out.
        /// </summary>
        public void UpdateGreenZones()
        {
            greenZones.Clear();
            var GzComps = Resources.FindObjectsOfTypeAll(typeof(GreenZoneComponent)) as GreenZoneComponent[];
            for (int i = 0; i < GzComps.Length; i++)
            {
                if (GzComps[i].gameObject.activeInHierarchy == false)
                    continue;

                if (GzComps[i].camp == Camp.camp_a)
                {
                    greenZones.Add(GzComps[i]);
                }
            }
        }

        /// <summary>
        /// parent의 모든 child를 삭제한다.
        /// </summary>
        public void DestroyChildGameObject(Transform parent)
        {
            // Children are gathered into a list first, then destroyed. Destroy is deferred to the
            // end of the frame, so the parent still lists them until then.
            List<GameObject> children = new List<GameObject>();
            foreach (Transform child in parent)
            {
                children.Add(child.gameObject);
            }

            children.ForEach((GameObject child) => {
                UnityEngine.Object.Destroy(child);
            });
        }
    }
}
