/*
 * Rebuilds one room of a stage from repository data, fills it with randomly placed units, things
 * and items, creates the room's scene object, and serves the room's pathfinding grid and reward
 * ceilings. The public MakeStage stops unit thinking and path requests and derenders the current
 * room. MakeStageData then seeds the shared generator, rebuilds a RoomModel through GetNewRoom and
 * makes it current. Units, things and items are placed into that model's lists and dictionaries by
 * drawing random cells and rejecting unsuitable ones. The private MakeStage then instantiates the
 * room prefab from it. currentRoomData is the shared state that the grid, neighbour, position,
 * gizmo and reward code all read, so MakeStage must run before them, and InitPathFinding must run
 * before any grid or neighbour query.
 */
using SYNONEX;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pathfinding;

namespace EllaLor {
    /// <summary>
    /// Scene component that owns the current stage and room and the pathfinding grid built from the
    /// room's metaNode cells.
    /// </summary>
    public class StageManager : MonoBehaviour {

        /// <summary>
        /// Each flag turns on one overlay in OnDrawGizmos. All of them read currentRoomData or
        /// currentRoomComponent, so enabling one before a room exists throws during drawing.
        /// </summary>
        [Header("Gizmo Options")]
        public bool displayNodeGizmos;
        /// <summary>
        /// Draws metaNode standability shifted a quarter cell toward -x, so it sits beside the B
        /// overlay instead of on top of it.
        /// </summary>
        public bool displayPathFindingGizmosA;
        /// <summary>
        /// Draws the pathfinding grid's standability shifted a quarter cell toward +x. The hasUnit,
        /// obstacle and item overlays use the same spot, so enabling several of them makes them
        /// overlap.
        /// </summary>
        public bool displayPathFindingGizmosB;
        public bool displayHasUnit;
        public bool displayHasObstacle;
        public bool enemyMaskGizmos;
        public bool displayItemGizmos;

        /// <summary>
        /// PathFinding
        /// </summary>
        public float nodeRadius = 0.5f;

        /// <summary>
        /// Cached result of the tag lookup below. Unity's overloaded == treats a destroyed
        /// component as null, so the lookup runs again after the object is destroyed.
        /// </summary>
        UnitManager _um;

        /// <summary>
        /// Resolved lazily on first access from the object tagged "UnitManager". It is used to look
        /// up unit rewards during placement.
        /// </summary>
        public UnitManager um {
            get {
                if (_um == null) {
                    _um = GameObject.FindGameObjectWithTag("UnitManager").GetComponent<UnitManager>();
                }
                return _um;
            }
        }

        /// <summary>
        /// Cached camera controller, filled on first access through cc.
        /// </summary>
        CameraController _cc;

        /// <summary>
        /// Resolved lazily from the object tagged "CameraController". SetCurrentRoom uses it to fit
        /// the camera to the room.
        /// </summary>
        public CameraController cc {
            get {
                if (_cc == null) {
                    _cc = GameObject.FindGameObjectWithTag("CameraController").GetComponent<CameraController>();
                }
                return _cc;
            }
        }

        /// <summary>
        /// Cached pathfinding component found on this same GameObject.
        /// </summary>
        Pathfinding.Pathfinding _pf;

        public Pathfinding.Pathfinding pf {
            get {
                if (_pf == null) {
                    _pf = gameObject.GetComponent<Pathfinding.Pathfinding>();
                }
                return _pf;
            }
        }

        /// <summary>
        /// Every random placement draw in this class goes through this one shared generator. For a
        /// given seed, the number and order of Next calls therefore decide the resulting layout.
        /// Adding or removing a draw anywhere in the placement methods changes every later cell
        /// choice.
        /// </summary>
        public System.Random prng {
            get {
                return GameManager.Instance.prng;
            }
        }

        [Header("Stage")]
        public StageModel currentStage;

        [Header("Room")]
        public int currentRoomId;  //현재 진행중인 방 번호 (idx : Int)

        /// <summary>
        /// Room model that placement, the pathfinding grid, gizmos and GetRewardMax all read. It is
        /// replaced by SetCurrentRoom.
        /// </summary>
        public RoomModel currentRoomData;

        /// <summary>
        /// Scene object for the current room. It stays null until the first MakeStage call, and
        /// DerenderRooms and the start of MakeStage test for that.
        /// </summary>
        public RoomComponent currentRoomComponent;

        /// <summary>
        /// Parent for the instantiated room. Every child under it is destroyed each time a stage is
        /// built.
        /// </summary>
        public Transform roomContainer;
        public RoomComponent roomPrefab;

        #region Stage Create and destroy

        /// <summary>
        /// Fits the camera to the room before storing it. The pathfinding grid is not rebuilt here;
        /// that needs a separate InitPathFinding call.
        /// </summary>
        public void SetCurrentRoom(RoomModel roomData) {
            if (cc != null) {
                cc.SetCameraBounds(roomData);
            }
            currentRoomData = roomData;
        }

        #endregion

        #region Making RoomData(save and restore)

        /// <summary>
        /// Stops units and pathfinding before anything is replaced, so no queued path request is
        /// served after currentRoomData changes. It returns the same stageData object it was given,
        /// now holding the new roomId. With makeIngameData false, only the room layout is built,
        /// with no units, things or items.
        /// </summary>
        public StageModel MakeStage(StageModel stageData, StageType stageType, int stageId, int roomId, bool makeIngameData = true) {

            if (currentRoomComponent != null) {
                currentRoomComponent.SetRoomUnitThink(false);
            }

            pf.StopFindPath();
            PathRequestManager.ClearPathRequestQueue();

            // Runs before currentRoomId is reassigned in MakeStageData, so it still refers to the
            // room being left.
            DerenderRooms(currentRoomId);

            // Must be assigned before MakeStageData, because ProcessStageUnitData draws enemy and
            // boss entries from currentStage rather than from its stageData parameter.
            currentStage = stageData;

            //Making meta data
            MakeStageData(stageType, currentStage, roomId, makeIngameData);

            //Making game environment by each meta data
            MakeStage();

            return currentStage;
        }

        /// <summary>
        /// 메타 데이터를 랜덤 시드로 재구성한다. 그리고 그 결과를 currentRoomData에 담아둔다.
        /// </summary>
        void MakeStageData(StageType stageType, StageModel stageData, int roomId, bool makeIngameData = true) {

            // With useRandomSeed on, the current time string becomes the seed, so each build
            // differs. Otherwise the stored currentSeed is reused, and the same seed and stage
            // repeat the same placement.
            if (GameManager.Instance.useRandomSeed) {
                GameManager.Instance.currentSeed = DateTime.Now.ToString();       //seed : DateTime
            }

            // The generator is reinitialised before any draw, from the seed together with the
            // stageId.
            GameManager.Instance.InitRandomGenerator(GameManager.Instance.currentSeed, stageData.stageId);

            int newRoomSizeWidth = -1;
            int newRoomSizeHeight = -1;

            currentRoomId = roomId;

            // The stored room with the same id supplies the width and height in room units, so the
            // regenerated model keeps those dimensions.
            RoomModel preRoomData = RepositoryManager.Instance.GetRoom(currentRoomId);
            newRoomSizeWidth = preRoomData.roomSizeWidth;
            newRoomSizeHeight = preRoomData.roomSizeHeight;

            RoomModel roomData = GetNewRoom(stageData, currentRoomId, newRoomSizeWidth, newRoomSizeHeight);

            stageData.roomId = roomData.roomId;
            // Enemy target equals units per room unit times room area. For example, unitCount 3 in
            // a 2×1 room gives 6 enemies.
            roomData.enemyCount = stageData.unitCount * roomData.roomSizeWidth * roomData.roomSizeHeight;

            // The room becomes current before placement, so the camera bounds already match it
            // while units are placed.
            SetCurrentRoom(roomData);

            if (makeIngameData) {

                // Arena opponents go first. Their marker cells are already in unitPosition when
                // ProcessStageUnitData counts them as fitValue and avoids them.
                if (stageType == StageType.arena) {
                    ProcessOpponentUnitData(stageData, ref roomData);
                }

                ProcessStageUnitData(stageData, ref roomData);

                // Things are placed before items. Item placement skips cells that hold things, but
                // thing placement never checks for items, so swapping the order would allow items
                // and things to share a cell.
                ThingSetModel thingSetModel = RepositoryManager.Instance.GetThingSet(stageData.thingSetId);
                if (thingSetModel != null && thingSetModel.thingSetRecords != null) {
                    foreach (var thingSetRecord in thingSetModel.thingSetRecords) {
                        string currentThingId = thingSetRecord.thingId;
                        int currentThingNumberPerUnit = thingSetRecord.count;
                        SetThingSpawnPositionAndData(currentThingId, currentThingNumberPerUnit, stageData, ref roomData);
                    }
                }

                ItemSetModel itemSetModel = RepositoryManager.Instance.GetItemSet(stageData.itemSetId);
                if (itemSetModel != null && itemSetModel.itemSetRecords != null) {
                    foreach (var itemSetRecord in itemSetModel.itemSetRecords) {
                        string currentItemId = itemSetRecord.itemId;
                        int currentItemNumberPerUnit = itemSetRecord.count;
                        SetItemSpawnPositionAndData(currentItemId, currentItemNumberPerUnit, stageData, ref roomData);
                    }
                }
            }
        }

        //Set Item Spawn Position
        void SetItemSpawnPositionAndData(string itemId, int itemPerRoomUnit, StageModel stageData, ref RoomModel roomData) {
            int sumOfItems = itemPerRoomUnit * roomData.roomSizeWidth * roomData.roomSizeHeight;
            int count = 0;
            int regenCount = 0;
            while (count < sumOfItems && regenCount < (sumOfItems * 2)) {
                regenCount++;
                int x = prng.Next(0, roomData.w);
                int y = prng.Next(0, roomData.h);

                // Only the four activated terrain kinds accept items. Any other terrain rejects
                // the draw.
                if ((SYNONEX.Terrain)roomData.metaNode[x, y].terrainType != SYNONEX.Terrain.SQUARE_1_2_ACTIVATE &&
                    (SYNONEX.Terrain)roomData.metaNode[x, y].terrainType != SYNONEX.Terrain.SQUARE_3_4_ACTIVATE &&
                    (SYNONEX.Terrain)roomData.metaNode[x, y].terrainType != SYNONEX.Terrain.SQUARE_7_8_ACTIVATE &&
                    (SYNONEX.Terrain)roomData.metaNode[x, y].terrainType != SYNONEX.Terrain.BRIDGE_ACTIVATE) {
                    continue;
                }

                if (!roomData.metaNode[x, y].isPossiblePutUnit) {
                    continue;
                }

                if (roomData.GetUnitOpFromMapNode(new MapNode(x, y)) != null) {
                    continue;
                }

                MapNode pos = new MapNode(x, y);
                List<ObjectProperty> itemOpList = roomData.GetThingOpListFromMapNode(pos);
                ObjectProperty towerOp = roomData.GetTowerOpFromMapNode(pos);

                // The cell must have no thing list, no tower and no existing item list, so this
                // method places at most one item per cell.
                if (itemOpList == null && towerOp == null && roomData.GetItemOpListFromMapNode(pos) == null) {

                    ItemModel itemData = RepositoryManager.Instance.GetItemData(itemId);
                    ObjectProperty objectProperty = new ObjectProperty();

                    objectProperty.objectId = itemId;
                    objectProperty.objectType = itemData.itemType.ToString();

                    // Coins gain one unit of quantity per stage level. Any other item gains one
                    // per five levels.
                    int itemAcquisitionUnit = -1;
                    if (itemId.Equals("coin")) {
                        itemAcquisitionUnit = 1;    // 1층마다
                    } else {
                        itemAcquisitionUnit = 5;    // 5층마다
                    }

                    int maxItemAcquisitionStep = RepositoryManager.unitUpgradeMaxLevel / itemAcquisitionUnit;
                    // The division is integer, and the result is clamped between 1 and
                    // unitUpgradeMaxLevel/step. For example, a non-coin item at level 12 gives
                    // 12/5 = 2, and at level 3 it gives 0, which is raised to 1.
                    int quantity = Mathf.Clamp(Mathf.FloorToInt(stageData.level / itemAcquisitionUnit), 1, maxItemAcquisitionStep);

                    objectProperty.quantity = quantity;

                    // The item is recorded both in the flat list and in the per-cell dictionary.
                    // The dictionary is what the later per-cell checks read.
                    roomData.itemOpList.Add(objectProperty);
                    roomData.SetItemOpToDictionary(pos, objectProperty);

                    count++;
                }
            }
        }

        /// <summary>
        /// 하나의 방 내에 Thing Spawn 정보 저장
        /// </summary>
        void SetThingSpawnPositionAndData(string thingId, int thingPerRoomUnit, StageModel stageData, ref RoomModel roomData) {

            int sumOfThings = thingPerRoomUnit * roomData.roomSizeWidth * roomData.roomSizeHeight;
            int count = 0;
            int regenCount = 0;

            int level = stageData.level;
            // Each rock tier's weight is 200 / 2^clamp(k − input, 0, 4), where k runs 0 to 4 from
            // stone to diamond.
            float input = (level - 1) * 0.1724138f;
            int point_a = (int)(100f * 2.0f * (1f / Mathf.Pow(2, Mathf.Clamp(0f - input, 0f, 4f))));
            int point_b = (int)(100f * 2.0f * (1f / Mathf.Pow(2, Mathf.Clamp(1f - input, 0f, 4f))));
            int point_c = (int)(100f * 2.0f * (1f / Mathf.Pow(2, Mathf.Clamp(2f - input, 0f, 4f))));
            int point_d = (int)(100f * 2.0f * (1f / Mathf.Pow(2, Mathf.Clamp(3f - input, 0f, 4f))));
            int point_e = (int)(100f * 2.0f * (1f / Mathf.Pow(2, Mathf.Clamp(4f - input, 0f, 4f))));
            // Worked level 1 (input 0): weights are 200, 100, 50, 25 and 12, with a sum of 387. At
            // level 30, input is 29×0.1724138 ≈ 5, every exponent clamps to 0, and all five tiers
            // weigh 200. Higher levels therefore shift the odds toward rarer ores.
            int pointSum = point_a + point_b + point_c + point_d + point_e;
            while (count < sumOfThings && regenCount < (sumOfThings * 5)) {
                regenCount++;
                int x = prng.Next(0, roomData.w);
                int y = prng.Next(0, roomData.h);

                if ((SYNONEX.Terrain)roomData.metaNode[x, y].terrainType != SYNONEX.Terrain.SQUARE_1_2_ACTIVATE &&
                    (SYNONEX.Terrain)roomData.metaNode[x, y].terrainType != SYNONEX.Terrain.SQUARE_3_4_ACTIVATE) {
                    continue;
                }

                if (!roomData.metaNode[x, y].isPossiblePutUnit) {
                    continue;
                }

                if (roomData.GetUnitOpFromMapNode(new MapNode(x, y)) != null) {
                    continue;
                }

                MapNode pos = new MapNode(x, y);
                List<ObjectProperty> thingOpList = roomData.GetThingOpListFromMapNode(pos);
                ObjectProperty towerOp = roomData.GetTowerOpFromMapNode(pos);

                // Any cell that already has a thing list is rejected, so each cell receives at
                // most one thing across all thing ids.
                if (thingOpList == null && towerOp == null) {

                    ThingModel thingData = RepositoryManager.Instance.GetThingData(thingId);

                    ObjectProperty objectProperty = new ObjectProperty();

                    objectProperty.objectId = thingId;
                    objectProperty.objectType = thingData.thingType.ToString();
                    objectProperty.isObstacle = thingData.isObstacle;

                    // The generic grass and tree ids are replaced with the theme-specific id, such
                    // as "thing_tree_" plus the stage theme. Trees and rocks get life −1, which is
                    // the value the unit code marks as max life, and exp equal to the stage level.
                    if (thingId.Equals("thing_flower")) {
                        objectProperty.direction = Direction.random;
                    } else if (thingData.thingType == ThingType.grass) {
                        if (thingId.Equals("thing_grass")) {
                            objectProperty.objectId = "thing_grass_" + stageData.theme.ToString();
                        }
                        objectProperty.direction = Direction.random;
                    } else if (thingData.thingType == ThingType.tree) {
                        if (thingId.Equals("thing_tree")) {
                            objectProperty.objectId = "thing_tree_" + stageData.theme.ToString();
                        }
                        objectProperty.direction = Direction.random;
                        objectProperty.contents = "lumber";
                        objectProperty.life = -1;
                        objectProperty.exp = stageData.level;
                    } else if (thingData.thingType == ThingType.rock) {
                        objectProperty.direction = Direction.random;
                        if (thingId.Equals("thing_rock_stone")) {
                            objectProperty.contents = "ore_stone";
                        } else if (thingId.Equals("thing_rock_copper")) {
                            objectProperty.contents = "ore_copper";
                        } else if (thingId.Equals("thing_rock_iron")) {
                            objectProperty.contents = "ore_iron";
                        } else if (thingId.Equals("thing_rock_obsidian")) {
                            objectProperty.contents = "ore_obsidian";
                        } else if (thingId.Equals("thing_rock_diamond")) {
                            objectProperty.contents = "ore_diamond";
                        } else if (thingId.Equals("thing_rock")) {
                            // The dice falls in [0, pointSum) and is compared against cumulative
                            // weights starting from diamond. At level 1, values 0–11 give diamond,
                            // 12–36 obsidian, 37–86 iron, 87–186 copper and 187–386 stone. The
                            // last branch always matches because the dice stays below pointSum.
                            float dice = prng.Next(0, pointSum);
                            if (dice < point_e) {
                                objectProperty.objectId = "thing_rock_diamond";
                                objectProperty.contents = "ore_diamond";
                            } else if (dice < (point_e + point_d)) {
                                objectProperty.objectId = "thing_rock_obsidian";
                                objectProperty.contents = "ore_obsidian";
                            } else if (dice < (point_e + point_d + point_c)) {
                                objectProperty.objectId = "thing_rock_iron";
                                objectProperty.contents = "ore_iron";
                            } else if (dice < (point_e + point_d + point_c + point_b)) {
                                objectProperty.objectId = "thing_rock_copper";
                                objectProperty.contents = "ore_copper";
                            } else if (dice < (point_e + point_d + point_c + point_b + point_a)) {
                                objectProperty.objectId = "thing_rock_stone";
                                objectProperty.contents = "ore_stone";
                            }
                        }
                        objectProperty.life = -1;
                        objectProperty.exp = stageData.level;
                    }

                    roomData.thingOpList.Add(objectProperty);
                    roomData.SetThingOpToDictionary(pos, objectProperty);

                    count++;
                }
            }
        }

        /// <summary>
        /// Arena에서 상대 캐릭터 등록
        /// </summary>
        void ProcessOpponentUnitData(StageModel stageData, ref RoomModel roomData) {

            Dictionary<int, MapNode> unitPositionMarkerList = new Dictionary<int, MapNode>();

            for (int i = 0; i < 8; i++) {
                // !! 상대 위치 마커(data_marker) 관리
                MapNode unitPositionMarker = roomData.GetMarker("unitposition_" + i.ToString());
                // A marker lookup that returns (-1,-1) means the map lacks that marker, so the
                // slot stays empty.
                if (unitPositionMarker == new MapNode(-1, -1)) {
                    Debug.Log("this map do not have marker : " + "unitposition_" + i.ToString());
                    continue;
                }
                unitPositionMarkerList.Add(i, unitPositionMarker);
            }

            Dictionary<string, DDBUnit> unitIdToUnitDB = new Dictionary<string, DDBUnit>();
            for (int i = 0; i < ArenaManager.Instance.opponentPlayerUnit.Count; i++) {
                // Dictionary.Add throws if two opponent units share a UnitId.
                unitIdToUnitDB.Add(ArenaManager.Instance.opponentPlayerUnit[i].UnitId, ArenaManager.Instance.opponentPlayerUnit[i]);
            }

            List<DDBFormation> formations = ArenaManager.Instance.opponentPlayer.Formations[ArenaManager.Instance.opponentPlayer.DeckIndex];
            for (int i = 0; i < formations.Count; i++) {
                if (string.IsNullOrEmpty(formations[i].UnitId) || !unitPositionMarkerList.ContainsKey(i)) {
                    continue;
                }

                // Throws KeyNotFoundException if a formation slot names a unit that is not in
                // opponentPlayerUnit.
                DDBUnit unit = unitIdToUnitDB[formations[i].UnitId];  // 대상이 되는 유닛의 정보를 불러옴.

                ObjectProperty objectProperty = new ObjectProperty();

                objectProperty.objectId = unit.UnitId;
                // Level and exp both come from the opponent unit's own level.
                objectProperty.level = objectProperty.exp = unit.UnitMeta.Level;
                objectProperty.objectType = unit.UnitType;
                objectProperty.life = -1; //Max life
                objectProperty.camp = "camp_b";
                objectProperty.isOpponentUnit = true;

                roomData.unitPosition.Add(unitPositionMarkerList[i]);
                roomData.unitOpList.Add(objectProperty);
                roomData.SetUnitOpToDictionary(unitPositionMarkerList[i], objectProperty);
            }
        }

        /// <summary>
        /// 스테이지 데이터를 통해서 방에 유닛을 배치함
        /// </summary>
        void ProcessStageUnitData(StageModel stageData, ref RoomModel roomData) {

            // Counts positions already taken, such as arena opponents, so the loop target adds
            // enemyCount to them. This assumes one dictionary entry per position.
            int fitValue = roomData.unitPosition.Count;
            int regenCount = 0;
            while (roomData.unitOpDictionary.Count < (fitValue + roomData.enemyCount) && regenCount < (roomData.w * roomData.h * 10)) {
                regenCount++;

                int x = prng.Next(0, roomData.w);
                int y = prng.Next(0, roomData.h);

                MapNode newNode = new MapNode(x, y);

                if (roomData.unitPosition.Contains(newNode)) {
                    continue;
                }

                if (!roomData.metaNode[x, y].isPossiblePutUnit) {
                    continue;
                }

                // The cell must allow units both generally and through the entrance flag. The
                // enemyMaskGizmos overlay shows the same two flags.
                if (!roomData.metaNode[x, y].isPossiblePutUnitEntrance) { // 상대방 입장지점에 유닛 안놓음
                    continue;
                }

                // Unlike items, enemies may share a cell with things that are not obstacles. Only
                // an obstacle thing rejects the cell.
                List<ObjectProperty> thingOpList = roomData.GetThingOpListFromMapNode(newNode);
                if (thingOpList != null) {
                    bool hasObstacle = false;
                    foreach (var thingOp in thingOpList) {
                        if (thingOp.isObstacle) {
                            hasObstacle = true;
                            break;
                        }
                    }

                    if (hasObstacle) {
                        continue;
                    }
                }

                ObjectProperty towerOp = roomData.GetTowerOpFromMapNode(newNode);
                if (towerOp != null) {
                    continue;
                }

                // The enemy type is drawn only after a cell passes every check. A null result from
                // the range lookup ends placement entirely rather than retrying.
                int spawnRandom = prng.Next(0, currentStage.maxStageUnitRangeValue);
                StageUnitSet stageUnitSet = currentStage.GetEnemyIdUsingRangeValue(spawnRandom);
                if (stageUnitSet == null) {
                    break;
                }

                UnitModel unitData = RepositoryManager.Instance.GetStageUnit(stageUnitSet.unitId);
                UnitReward unitReward = um.GetUnitReward(stageUnitSet.unitId, stageUnitSet.unitLevel);

                ObjectProperty objectProperty = new ObjectProperty();

                objectProperty.objectId = stageUnitSet.unitId;
                objectProperty.level = stageUnitSet.unitLevel;
                objectProperty.objectType = unitData.unitType.ToString();
                objectProperty.life = -1; //Max life
                objectProperty.camp = "camp_b";
                // A unit with no reward keeps the ObjectProperty defaults for contents and
                // quantity.
                if (unitReward != null) {
                    objectProperty.contents = unitReward.itemId;
                    objectProperty.quantity = unitReward.quantity;
                }
                objectProperty.exp = stageUnitSet.unitLevel;

                roomData.unitPosition.Add(newNode);
                roomData.unitOpList.Add(objectProperty);
                roomData.SetUnitOpToDictionary(newNode, objectProperty);
            }

            // Adds exactly one boss when the stage's boss unit set exists.
            UnitSetModel bossSetModel = RepositoryManager.Instance.GetUnitSet(stageData.boss);
            if (bossSetModel != null) {
                MapNode bossMarker = roomData.GetMarker("boss");
                // A missing boss marker is only logged. The boss is still placed at (-1,-1), as
                // the log message warns.
                if (bossMarker == new MapNode(-1, -1)) {
                    Debug.Log("this stage do not have boss marker so boss unit will spawned wrong position (or occur exception)");
                }

                int spawnBossRandom = prng.Next(0, currentStage.maxStageBossRangeValue);
                StageUnitSet stageBossUnitSet = currentStage.GetBossIdUsingRangeValue(spawnBossRandom);
                UnitModel unitData = RepositoryManager.Instance.GetStageUnit(stageBossUnitSet.unitId);
                UnitReward unitReward = um.GetUnitReward(stageBossUnitSet.unitId, stageBossUnitSet.unitLevel);

                ObjectProperty objectProperty = new ObjectProperty();

                objectProperty.objectId = stageBossUnitSet.unitId;
                objectProperty.level = stageBossUnitSet.unitLevel;
                objectProperty.objectType = unitData.unitType.ToString();
                objectProperty.life = -1; //Max life
                objectProperty.camp = "camp_b";
                objectProperty.isBoss = true;
                if (unitReward != null) {
                    objectProperty.contents = unitReward.itemId;
                    objectProperty.quantity = unitReward.quantity;
                }
                // Unlike normal enemies, whose exp equals their unit level, the boss's exp equals
                // the stage level.
                objectProperty.exp = stageData.level;

                roomData.unitPosition.Add(bossMarker);
                roomData.unitOpList.Add(objectProperty);
                roomData.SetUnitOpToDictionary(bossMarker, objectProperty);
            }
        }

        /// <summary>
        /// Builds a fresh RoomModel at position (0,0) with the given size. Its metaNode and markers
        /// then come from the room's text asset through the repository.
        /// </summary>
        RoomModel GetNewRoom(StageModel stageData, int roomId, int newRoomSizeWidth, int newRoomSizeHeight) {

            int xPos = 0;
            int yPos = 0;

            //Regenerate room data
            RoomModel roomData = new RoomModel(roomId, newRoomSizeWidth, newRoomSizeHeight);
            roomData.SetRoomPosition(xPos, yPos);

            TextAsset roomText = RepositoryManager.Instance.GetRoomTextAsset(roomId);
            RepositoryManager.Instance.SetMetaDataToRoomData(stageData, roomData, roomText);

            return roomData;
        }


        #endregion

        #region Making Stage

        /// <summary>
        /// Every existing child of roomContainer is destroyed before the new room is created.
        /// Unity's Destroy takes effect at the end of the frame, so old and new room objects
        /// coexist until then.
        /// </summary>
        void MakeStage() {
            DestroyChildGameObject(roomContainer);
            currentRoomComponent = MakeRoom(currentRoomData);
        }

        /// <summary>
        /// The room is initialised with its data before it is parented, then named "room_" plus the
        /// room id.
        /// </summary>
        RoomComponent MakeRoom(RoomModel roomData) {
            RoomComponent roomComponent = Instantiate(roomPrefab);
            roomComponent.Init(roomData);
            roomComponent.GetComponent<Transform>().SetParent(roomContainer);
            roomComponent.name = "room_" + roomData.roomId.ToString();
            return roomComponent;
        }

        #endregion

        #region PathFinding Features

        /// <summary>
        /// Reads straight from currentRoomData and is null until InitPathFinding has built the
        /// grid.
        /// </summary>
        public Node[,] grid {
            get {
                return currentRoomData.grid;
            }
        }

        /// <summary>
        /// A second grid with the same layout, kept as separate Node objects for reachability
        /// queries.
        /// </summary>
        public Node[,] gridForReachability {
            get {
                return currentRoomData.gridForReachability;
            }
        }

        /// <summary>
        /// Total cell count of the last grid built. For example, a 20×15 room gives 300.
        /// </summary>
        public int MaxSize {
            get {
                return gridSizeX * gridSizeY;
            }
        }

        public Vector2 gridWorldSize;
        float nodeDiameter;
        int gridSizeX, gridSizeY;

        /// <summary>
        /// Sizes come from the argument, but the grids are written onto currentRoomData, so the
        /// argument should be the current room. Grid sizes stay fixed until the next call, and the
        /// neighbour methods read them.
        /// </summary>
        public void InitPathFinding(RoomModel roomData) {
            gridWorldSize.x = roomData.w;
            gridWorldSize.y = roomData.h;
            nodeDiameter = nodeRadius * 2;
            gridSizeX = roomData.w;
            gridSizeY = roomData.h;
            CreatePathFindingGrid();
        }

        /// <summary>
        /// Builds both grids cell by cell from metaNode standability and unit flags. The second
        /// grid gets separate Node objects, so changing a node in one grid is not seen in the
        /// other.
        /// </summary>
        void CreatePathFindingGrid() {
            currentRoomData.grid = new Node[gridSizeX, gridSizeY];
            currentRoomData.gridForReachability = new Node[gridSizeX, gridSizeY];

            Vector3 topLeft = currentRoomData.topLeft;

            for (int y = 0; y < gridSizeY; y++) {
                for (int x = 0; x < gridSizeX; x++) {
                    // Cell centre in world space, with x growing toward +x and y toward −z. For
                    // example, topLeft (0,0,0) and cell (2,3) give (2.5, 0, −3.5).
                    Vector3 worldPoint = new Vector3(topLeft.x + x + 0.5f, 0f, topLeft.z - y - 0.5f);

                    bool walkable = currentRoomData.metaNode[x, y].isStandable;
                    bool hasUnitHere = currentRoomData.metaNode[x, y].hasUnit;
                    grid[x, y] = new Node(walkable, hasUnitHere, worldPoint, x, y);
                    gridForReachability[x, y] = new Node(walkable, hasUnitHere, worldPoint, x, y);
                }
            }
        }

        /// <summary>
        /// 상하좌우만 가능한 노드
        /// </summary>
        public List<Node> GetNeighbours(Node node) {
            List<Node> neighbours = new List<Node>();

            for (int x = -1; x <= 1; x++) {
                for (int y = -1; y <= 1; y++) {
                    // Skipping the centre and every offset with |x| equal to |y| leaves four
                    // directions. An edge cell gets three neighbours and a corner cell gets two.
                    if ((x == 0 && y == 0) || Mathf.Abs(x) == Mathf.Abs(y)) {
                        continue;
                    }

                    int checkX = node.gridX + x;
                    int checkY = node.gridY + y;

                    if (checkX >= 0 && checkX < gridSizeX && checkY >= 0 && checkY < gridSizeY) {
                        neighbours.Add(grid[checkX, checkY]);
                    }
                }
            }

            return neighbours;
        }

        /// <summary>
        /// Same four-direction walk as GetNeighbours, but it returns nodes from the reachability
        /// grid.
        /// </summary>
        public List<Node> GetNeighboursForReachability(Node node) {
            List<Node> neighboursForReachability = new List<Node>();

            for (int x = -1; x <= 1; x++) {
                for (int y = -1; y <= 1; y++) {
                    if ((x == 0 && y == 0) || Mathf.Abs(x) == Mathf.Abs(y)) {
                        continue;
                    }

                    int checkX = node.gridX + x;
                    int checkY = node.gridY + y;

                    if (checkX >= 0 && checkX < gridSizeX && checkY >= 0 && checkY < gridSizeY) {
                        neighboursForReachability.Add(gridForReachability[checkX, checkY]);
                    }
                }
            }

            return neighboursForReachability;
        }

        /// <summary>
        /// No bounds check is done, so a MapNode outside the grid throws IndexOutOfRangeException.
        /// </summary>
        public Node NodeFromMapNode(MapNode mapNode) {

            return grid[mapNode.x, mapNode.y];
        }

        /// <summary>
        /// Same lookup as NodeFromMapNode on the reachability grid, also without a bounds check.
        /// </summary>
        public Node NodeFromMapNodeForReachability(MapNode mapNode) {
            return gridForReachability[mapNode.x, mapNode.y];
        }

        /// <summary>
        /// An out-of-range cell logs the clue text and returns Vector3.one. Otherwise it returns
        /// the cell centre at height −3 + walkHeight/3, or flightHeight/3 for floating units. For
        /// example, a walkHeight of 6 gives y = −1.
        /// </summary>
        public Vector3 GetPositionFromMapNode(RoomModel roomData, MapNode mapNode, string clue = "empty", bool isFloating = false) {
            Vector3 topLeft = roomData.topLeft;

            if (mapNode.x < 0 || mapNode.x >= roomData.w || mapNode.y < 0 || mapNode.y >= roomData.h) {
                Debug.Log("roomData's index do not have mapNode position : " + clue);
                return Vector3.one;
            }

            float unitHeight = -3f + roomData.metaNode[mapNode.x, mapNode.y].walkHeight / 3f;
            if (isFloating) {
                unitHeight = -3f + roomData.metaNode[mapNode.x, mapNode.y].flightHeight / 3f;
            }

            return new Vector3(topLeft.x + mapNode.x + 0.5f, unitHeight, topLeft.z - mapNode.y - 0.5f);
        }

        /// <summary>
        /// Children are gathered into a list first and destroyed afterwards, so the transform being
        /// iterated is not changed during the loop.
        /// </summary>
        public void DestroyChildGameObject(Transform parent) {
            List<GameObject> children = new List<GameObject>();
            foreach (Transform child in parent) {
                children.Add(child.gameObject);
            }
            children.ForEach(child => Destroy(child));
        }

        #endregion

        #region Draw Gizmos

        /// <summary>
        /// Editor-only drawing. Each enabled flag draws one cube per cell, raised 0.1 above
        /// terrainHeight/3 − 3.25.
        /// </summary>
        void OnDrawGizmos() {

            if (displayNodeGizmos) {
                RoomComponent targetRoom = currentRoomComponent;

                Vector3 topLeftPosition = targetRoom.topLeftPosition;

                for (int y = 0; y < (targetRoom.roomData.metaNode.GetLength(1)); y++) {
                    for (int x = 0; x < (targetRoom.roomData.metaNode.GetLength(0)); x++) {

                        SYNONEX.Terrain currentTerrain = (SYNONEX.Terrain)targetRoom.roomData.metaNode[x, y].terrainType;

                        Vector3 terrainPos = topLeftPosition + new Vector3(x, 0, -y) + new Vector3(0.5f, 0, -0.5f);
                        // Terrain values ordered before SQUARE_1 are drawn blue and all others
                        // red, which relies on the enum's ordering.
                        if (currentTerrain < SYNONEX.Terrain.SQUARE_1) {
                            Gizmos.color = Color.blue;
                        } else {
                            Gizmos.color = Color.red;
                        }
                        Gizmos.DrawCube(terrainPos, Vector3.one * 0.8f);
                    }
                }
            }

            if (displayPathFindingGizmosA) {
                Vector3 topLeftPosition = currentRoomData.topLeft;
                Color blue = new Color(0, 0, 255, 0.5f);
                Color red = new Color(255, 0, 0, 0.5f);

                if (currentRoomData.metaNode != null) {
                    for (int y = 0; y < currentRoomData.metaNode.GetLength(1); y++) {
                        for (int x = 0; x < currentRoomData.metaNode.GetLength(0); x++) {
                            // Reads metaNode rather than the grid, so it shows the room data
                            // before any runtime changes to Node objects.
                            bool walkable = currentRoomData.metaNode[x, y].isStandable; // isNavaiable

                            float terrainHeight = (currentRoomData.metaNode[x, y].terrainHeight / 3f);

                            Vector3 terrainPos = topLeftPosition + new Vector3(x, ((terrainHeight - 3.25F) + 0.1f), -y) + new Vector3(0.5f, 0, -0.5f);

                            Gizmos.color = walkable ? blue : red;
                            Gizmos.DrawCube(terrainPos + new Vector3(-0.25f, 0, -0.25f), Vector3.one * 0.5f);
                        }
                    }
                }
            }

            if (displayPathFindingGizmosB) {
                Vector3 topLeftPosition = currentRoomData.topLeft;
                Color blue = new Color(0, 0, 255, 0.5f);
                Color red = new Color(255, 0, 0, 0.5f);

                if (currentRoomData.grid != null) {
                    for (int y = 0; y < currentRoomData.grid.GetLength(1); y++) {
                        for (int x = 0; x < currentRoomData.grid.GetLength(0); x++) {
                            bool walkable = currentRoomData.grid[x, y].isStandable; // isNavaiable

                            float terrainHeight = (currentRoomData.metaNode[x, y].terrainHeight / 3f);

                            Vector3 terrainPos = topLeftPosition + new Vector3(x, ((terrainHeight - 3.25F) + 0.1f), -y) + new Vector3(0.5f, 0, -0.5f);

                            Gizmos.color = walkable ? blue : red;
                            Gizmos.DrawCube(terrainPos + new Vector3(0.25f, 0, -0.25f), Vector3.one * 0.5f);
                        }
                    }
                }
            }

            if (displayHasUnit) {
                Vector3 topLeftPosition = currentRoomData.topLeft;
                Color blue = new Color(0, 0, 255, 0.5f);
                Color red = new Color(255, 0, 0, 0.5f);

                if (currentRoomData.grid != null) {
                    for (int y = 0; y < currentRoomData.grid.GetLength(1); y++) {
                        for (int x = 0; x < currentRoomData.grid.GetLength(0); x++) {
                            bool walkable = currentRoomData.grid[x, y].hasUnit; // isNavaiable

                            float terrainHeight = (currentRoomData.metaNode[x, y].terrainHeight / 3f);

                            Vector3 terrainPos = topLeftPosition + new Vector3(x, ((terrainHeight - 3.25F) + 0.1f), -y) + new Vector3(0.5f, 0, -0.5f);

                            Gizmos.color = walkable ? red : blue;
                            Gizmos.DrawCube(terrainPos + new Vector3(0.25f, 0, -0.25f), Vector3.one * 0.5f);
                        }
                    }
                }
            }

            if (displayHasObstacle) {
                Vector3 topLeftPosition = currentRoomData.topLeft;
                Color blue = new Color(0, 0, 255, 0.5f);
                Color red = new Color(255, 0, 0, 0.5f);

                if (currentRoomData.grid != null) {
                    for (int y = 0; y < currentRoomData.grid.GetLength(1); y++) {
                        for (int x = 0; x < currentRoomData.grid.GetLength(0); x++) {
                            // Red marks cells that are neither standable nor occupied by a unit,
                            // meaning cells blocked by terrain or objects alone.
                            bool walkable = currentRoomData.grid[x, y].isStandable == false && currentRoomData.grid[x, y].hasUnit == false; // isNavaiable

                            float terrainHeight = (currentRoomData.metaNode[x, y].terrainHeight / 3f);

                            Vector3 terrainPos = topLeftPosition + new Vector3(x, ((terrainHeight - 3.25F) + 0.1f), -y) + new Vector3(0.5f, 0, -0.5f);

                            Gizmos.color = walkable ? red : blue;
                            Gizmos.DrawCube(terrainPos + new Vector3(0.25f, 0, -0.25f), Vector3.one * 0.5f);
                        }
                    }
                }
            }

            if (displayItemGizmos) {
                Vector3 topLeftPosition = currentRoomData.topLeft;
                Color blue = new Color(0, 0, 255, 0.5f);
                Color red = new Color(255, 0, 0, 0.5f);

                if (currentRoomData.grid != null) {
                    for (int y = 0; y < currentRoomData.grid.GetLength(1); y++) {
                        for (int x = 0; x < currentRoomData.grid.GetLength(0); x++) {
                            // Red marks cells holding at least one item that has not been
                            // destroyed.
                            bool walkable = false;

                            List<ObjectProperty> itemOpList = currentRoomData.GetItemOpListFromMapNode(new MapNode(x, y));
                            if (itemOpList != null && itemOpList.Count > 0) {
                                int cnt = 0;
                                foreach (var op in itemOpList) {
                                    if (op.isDestroyed == false) {
                                        cnt++;
                                    }
                                }
                                if (cnt > 0) {
                                    walkable = true;
                                }
                            }

                            float terrainHeight = (currentRoomData.metaNode[x, y].terrainHeight / 3f);

                            Vector3 terrainPos = topLeftPosition + new Vector3(x, ((terrainHeight - 3.25F) + 0.1f), -y) + new Vector3(0.5f, 0, -0.5f);

                            Gizmos.color = walkable ? red : blue;
                            Gizmos.DrawCube(terrainPos + new Vector3(0.25f, 0, -0.25f), Vector3.one * 0.5f);
                        }
                    }
                }
            }

            if (enemyMaskGizmos) {
                RoomComponent targetRoom = currentRoomComponent;

                Vector3 topLeftPosition = targetRoom.topLeftPosition;
                Color blue = new Color(0, 0, 255, 0.5f);
                Color red = new Color(255, 0, 0, 0.5f);

                for (int y = 0; y < (targetRoom.roomData.metaNode.GetLength(1)); y++) {
                    for (int x = 0; x < (targetRoom.roomData.metaNode.GetLength(0)); x++) {

                        // Blue marks cells that pass both unit-placement flags, which are the
                        // candidate cells for ProcessStageUnitData before its object checks.
                        bool isEnemyMask = targetRoom.roomData.metaNode[x, y].isPossiblePutUnit && targetRoom.roomData.metaNode[x, y].isPossiblePutUnitEntrance;

                        float terrainHeight = (targetRoom.roomData.metaNode[x, y].terrainHeight / 3f);

                        Vector3 terrainPos = topLeftPosition + new Vector3(x, ((terrainHeight - 3.25F) + 0.1f), -y) + new Vector3(0.5f, 0, -0.5f);
                        if (isEnemyMask) {
                            Gizmos.color = blue;
                        } else {
                            Gizmos.color = red;
                        }
                        Gizmos.DrawCube(terrainPos, Vector3.one * 0.8f);
                    }
                }
            }
        }
        #endregion

        #region Room UI Features

        /// <summary>
        /// Renders through the current room component, so MakeStage must have created one first.
        /// </summary>
        public void ProcessRoomRender(StageModel stageData, RoomModel roomData) {
            RenderRooms(stageData);
        }

        void RenderRooms(StageModel stageData) {
            currentRoomComponent.RenderRoom(stageData);
        }

        /// <summary>
        /// Does nothing before the first room exists, which is the case on the first MakeStage
        /// call.
        /// </summary>
        void DerenderRooms(int roomId) {
            if (currentRoomComponent != null) {
                currentRoomComponent.DerenderRoom();
            }
        }

        #endregion

        #region Stage Reward int

        /// <summary>
        /// Computes upper bounds on diamonds, coins and ore for a stage, using currentRoomData's
        /// size, so it should follow MakeStage for the same stage. For example, unitCount 2 in a
        /// 2×2 room at level 5 gives 8 enemies. That yields 40 ore, 40 coins and 8 diamonds before
        /// the boss, thing, item and flat ore shares are added.
        /// </summary>
        public RewardMax GetRewardMax(StageModel stageData) {

            int diamondRewardMax = 0;    //게임에서 보상으로 획득 가능한 다이아 최대치
            int coinRewardMax = 0;      //게임에서 보상으로 획득 가능한 코인 최대치
            int oreRewardMax = 0;       //채집물에서 획득 가능한 최대 치
            RoomModel roomData = currentRoomData;

            UnitSetModel unitSetModel = RepositoryManager.Instance.GetUnitSet(stageData.unitSetId);
            int enemyCount = stageData.unitCount * roomData.roomSizeWidth * roomData.roomSizeHeight;
            oreRewardMax += enemyCount * stageData.level;       //적 처치 보상
            coinRewardMax += enemyCount * stageData.level;      //적 처치로 얻을 수 있는 보상

            diamondRewardMax += enemyCount;           //적 처지로 얻을 수 있는 최대 다이아몬드
            // The boss share of 5 plus the stage level for ore and coins, and one diamond, is
            // added only when the stage's unit set exists and boss is not −1.
            if (unitSetModel != null && stageData.boss != -1) {
                oreRewardMax += stageData.level + 5;     //보스 처치 보상
                coinRewardMax += stageData.level + 5;    //보스 처치로 얻을 수 있는 보상

                diamondRewardMax += 1;      //보스 처지로 얻을 수 있는 최대 다이아몬드
            }

            ThingSetModel thingSetModel = RepositoryManager.Instance.GetThingSet(stageData.thingSetId);
            if (thingSetModel != null) {
                List<ThingSetRecord> thingSetRecordList = thingSetModel.GetThingSetRecords();
                foreach (var thingSetItem in thingSetRecordList) {
                    // Only rock and tree things count toward ore, at one per placed thing. For
                    // example, 3 per room unit in a 2×2 room adds 12.
                    if (thingSetItem.thingId.StartsWith("thing_rock") || thingSetItem.thingId.StartsWith("thing_tree")) {
                        int thingCount = thingSetItem.count;
                        oreRewardMax += thingCount * roomData.roomSizeWidth * roomData.roomSizeHeight;
                    }
                }
            }

            ItemSetModel itemSetModel = RepositoryManager.Instance.GetItemSet(stageData.itemSetId);
            if (itemSetModel != null) {
                // Coin item records add to the coin maximum and gem records to the diamond
                // maximum, each scaled by room area. Other item ids add nothing.
                foreach (var itemSetRecord in itemSetModel.itemSetRecords) {
                    if (itemSetRecord.itemId.Equals("coin")) {
                        // 코인 아이템
                        coinRewardMax += itemSetRecord.count * roomData.roomSizeWidth * roomData.roomSizeHeight;
                    } else if (itemSetRecord.itemId.Equals("gem")) {
                        // 젬 아이템
                        diamondRewardMax += itemSetRecord.count * roomData.roomSizeWidth * roomData.roomSizeHeight;
                    }
                }
            }

            int stageTypeRewardMax = 10;
            // A flat 10 plus the stage level is added to ore. For example, level 5 adds 15.
            int stageLevelRewardMax = stageTypeRewardMax + stageData.level;

            oreRewardMax += stageLevelRewardMax;

            return new RewardMax(stageData.campaignId, stageData.stageId, diamondRewardMax, coinRewardMax, oreRewardMax);
        }

        #endregion
    }

}
