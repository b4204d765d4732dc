/*
 * Reads every JSON table from Resources once, in Awake, into dictionaries keyed by id, shaping
 * some rows into models through private record classes, and serves them through getters. Getters
 * that index a dictionary directly throw for an unknown key, while those that go through Find
 * return null. Stage models get their weighted unit and boss draw ranges computed at load, which
 * needs the unit sets read first. At play time SetMetaDataToRoomData parses a Tiled room map into
 * a RoomModel, calling PutObject for each placed object and each painted tile. The player getters
 * read PlayerManager.Instance rather than data of their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// The game's data, read from Resources (data/*.json, rooms/room_*.json), and views of the player's units and decks.
    /// What it returns are the originals: callers clone what they change.
    /// </summary>
    public class RepositoryManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake. The object persists across scene loads, so the data is loaded once per
        /// session.
        /// </summary>
        public static RepositoryManager Instance;

        // highest level of the upgrade tables
        public static int unitUpgradeMaxLevel;
        /// <summary>
        /// Like unitUpgradeMaxLevel, this holds the largest level seen while loading. Being static,
        /// it outlives the instance.
        /// </summary>
        public static int playerMaxLevel;

        [Header("Player")]
        // styles of the player's units (the units themselves are PlayerManager's)
        public Dictionary<string, UnitStyle> playerUnitStyleDictionary = new Dictionary<string, UnitStyle>();

        /// <summary>
        /// Stage units keyed by unitId. This table and the three after it are filled from the same
        /// rows of data/units.json.
        /// </summary>
        private Dictionary<string, UnitModel> stageUnitDictionary = new Dictionary<string, UnitModel>();
        private Dictionary<string, UnitStyle> stageUnitStyleDictionary = new Dictionary<string, UnitStyle>();
        private Dictionary<string, List<UnitItem>> stageUnitItemsDictionary = new Dictionary<string, List<UnitItem>>();
        private Dictionary<string, List<UnitReward>> stageUnitRewardsDictionary = new Dictionary<string, List<UnitReward>>();
        /// <summary>
        /// Keyed by the unitType name and the level joined with an underscore, for example human_3.
        /// </summary>
        private Dictionary<string, UnitUpgrade> unitUpgradeDictionary = new Dictionary<string, UnitUpgrade>();
        private Dictionary<int, PlayerUpgrade> playerUpgradeDictionary = new Dictionary<int, PlayerUpgrade>();

        /// <summary>
        /// Range grids converted to cell offsets from the unit. They are read before the items,
        /// because weapons refer to them by range id.
        /// </summary>
        private Dictionary<string, List<MapNode>> weaponRangeDictionary = new Dictionary<string, List<MapNode>>();
        private Dictionary<string, ItemModel> itemDictionary = new Dictionary<string, ItemModel>();
        private Dictionary<string, SpellModel> spellDictionary = new Dictionary<string, SpellModel>();
        private Dictionary<string, ThingModel> thingDictionary = new Dictionary<string, ThingModel>();
        private Dictionary<string, TowerModel> towerDictionary = new Dictionary<string, TowerModel>();
        private Dictionary<string, TrapModel> trapDictionary = new Dictionary<string, TrapModel>();

        private Dictionary<int, RoomSetModel> roomSetDictionary = new Dictionary<int, RoomSetModel>();
        private Dictionary<int, ThingSetModel> thingSetDictionary = new Dictionary<int, ThingSetModel>();
        private Dictionary<int, ItemSetModel> itemSetDictionary = new Dictionary<int, ItemSetModel>();
        private Dictionary<int, UnitSetModel> unitSetDictionary = new Dictionary<int, UnitSetModel>();

        private Dictionary<string, CampaignModel> campaignDictionary = new Dictionary<string, CampaignModel>();
        /// <summary>
        /// Keyed as campaignId_stageId. Arena stages use the grade name and stage id the same way,
        /// and decoration stages use the stage id alone.
        /// </summary>
        private Dictionary<string, StageModel> campaignStageDictionary = new Dictionary<string, StageModel>();
        private Dictionary<ArenaGrade, ArenaModel> arenaDictionary = new Dictionary<ArenaGrade, ArenaModel>();
        private Dictionary<string, StageModel> arenaStageDictionary = new Dictionary<string, StageModel>();
        private Dictionary<int, StageModel> decorationStageDictionary = new Dictionary<int, StageModel>();

        private Dictionary<StageTheme, ThemeInfo> themeDictionary = new Dictionary<StageTheme, ThemeInfo>();
        /// <summary>
        /// Named colours from data/colors, parsed once. GetColor hands out copies of them.
        /// </summary>
        private Dictionary<string, Color> colorDictionary = new Dictionary<string, Color>();

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            LoadData();
        }

        #region LOAD

        /// <summary>
        /// Resources.Load returns null for a missing asset, so a missing file ends in a
        /// NullReferenceException on .text rather than an empty table.
        /// </summary>
        private static T Load<T>(string path)
        {
            return JsonConvert.DeserializeObject<T>(Resources.Load<TextAsset>(path).text);
        }

        /// <summary>
        /// Order matters here. Weapon ranges must be loaded before items, and the sets before
        /// campaigns, arenas and decorations, whose stages look up unit sets in MakeStage. A
        /// repeated id in any table overwrites the earlier row, since every insert uses the
        /// indexer.
        /// </summary>
        private void LoadData()
        {
            foreach (KeyValuePair<string, string[]> range in Load<Dictionary<string, string[]>>("data/weaponranges"))
            {
                weaponRangeDictionary[range.Key] = ReadRangeGrid(range.Value);
            }

            foreach (ItemRecord r in Load<List<ItemRecord>>("data/items"))
            {
                itemDictionary[r.itemId] = r.ToItemModel(weaponRangeDictionary);
            }

            foreach (SpellRecord r in Load<List<SpellRecord>>("data/spells"))
            {
                spellDictionary[r.spellId] = new SpellModel(r.spellId, r.name, r.icon, r.description, r.sp, r.slotIndex, r.coolTime);
            }

            foreach (ThingModel thing in Load<List<ThingModel>>("data/things"))
            {
                thingDictionary[thing.thingId] = thing;
            }

            foreach (TowerModel tower in Load<List<TowerModel>>("data/towers"))
            {
                towerDictionary[tower.towerId] = tower;
            }

            foreach (TrapModel trap in Load<List<TrapModel>>("data/traps"))
            {
                trapDictionary[trap.trapId] = trap;
            }

            foreach (UnitRecord r in Load<List<UnitRecord>>("data/units"))
            {
                // Every stage unit gets a fresh UnitMeta carrying its own id.
                r.unitMeta = new UnitMeta(r.unitId, 1, -1, 0);
                stageUnitDictionary[r.unitId] = r;
                if (r.style != null)
                {
                    stageUnitStyleDictionary[r.unitId] = r.style.ToUnitStyle(r.unitId, r.unitType);
                }
                // One entry per equipment slot. Null ids stay null so that list positions match
                // the slotIndex GetStageUnitItem is asked for.
                stageUnitItemsDictionary[r.unitId] = r.items.Select(itemId => itemId == null ? null : new UnitItem(itemId, 1)).ToList();
                // Each reward keeps the item id and draw weight from the file.
                stageUnitRewardsDictionary[r.unitId] = r.rewards.Select(reward => new UnitReward(r.unitId, reward.itemId, 0, reward.frequency)).ToList();
            }

            foreach (UnitUpgrade upgrade in Load<List<UnitUpgrade>>("data/unitupgrades"))
            {
                unitUpgradeDictionary[upgrade.unitType + "_" + upgrade.level] = upgrade;
                // The maximum is the largest level present, not the row count, so gaps in the
                // table do not lower it.
                unitUpgradeMaxLevel = Math.Max(unitUpgradeMaxLevel, upgrade.level);
            }

            foreach (PlayerUpgrade upgrade in Load<List<PlayerUpgrade>>("data/playerupgrades"))
            {
                playerUpgradeDictionary[upgrade.level] = upgrade;
                playerMaxLevel = Math.Max(playerMaxLevel, upgrade.level);
            }

            // All four kinds of set come from this one file, and they are loaded before any stage
            // is made.
            SetsRecord sets = Load<SetsRecord>("data/sets");
            foreach (RoomSetRecord r in sets.roomSets)
            {
                roomSetDictionary[r.roomSetId] = new RoomSetModel(r.roomSetId, r.roomIds);
            }
            foreach (ThingSetRecordSet r in sets.thingSets)
            {
                thingSetDictionary[r.thingSetId] = new ThingSetModel(r.thingSetId, r.things);
            }
            foreach (ItemSetRecordSet r in sets.itemSets)
            {
                itemSetDictionary[r.itemSetId] = new ItemSetModel(r.itemSetId, r.items);
            }
            foreach (UnitSetRecordSet r in sets.unitSets)
            {
                unitSetDictionary[r.unitSetId] = new UnitSetModel(r.unitSetId, r.units);
            }

            foreach (CampaignRecord r in Load<List<CampaignRecord>>("data/campaigns"))
            {
                // stageCount counts the campaign's rows as listed, even if two of them share a
                // stage id and overwrite each other below.
                campaignDictionary[r.campaignId] = new CampaignModel() { campaignId = r.campaignId, icon = r.icon, stageCount = r.stages.Count };
                foreach (StageRecord s in r.stages)
                {
                    campaignStageDictionary[r.campaignId + "_" + s.stageId] = MakeStage(s, r.campaignId, ArenaGrade.none, StageType.campaign);
                }
            }

            foreach (ArenaRecord r in Load<List<ArenaRecord>>("data/arenas"))
            {
                arenaDictionary[r.arenaGrade] = new ArenaModel() { arenaGrade = r.arenaGrade, tier = r.tier, icon = r.icon };
                foreach (StageRecord s in r.stages)
                {
                    // Arena stages carry no campaignId, and campaign stages carry ArenaGrade.none.
                    arenaStageDictionary[r.arenaGrade + "_" + s.stageId] = MakeStage(s, null, r.arenaGrade, StageType.arena);
                }
            }

            foreach (StageRecord s in Load<List<StageRecord>>("data/decorations"))
            {
                decorationStageDictionary[s.stageId] = MakeStage(s, null, ArenaGrade.none, StageType.decoration);
            }

            // Json.NET turns the object's keys into StageTheme values by name. sunRotation must
            // hold three Euler angles in degrees, in x, y, z order.
            foreach (KeyValuePair<StageTheme, ThemeRecord> theme in Load<Dictionary<StageTheme, ThemeRecord>>("data/themes"))
            {
                themeDictionary[theme.Key] = new ThemeInfo()
                {
                    skyColor = ParseColor(theme.Value.skyColor),
                    intensity = theme.Value.intensity,
                    sunRotation = Quaternion.Euler(theme.Value.sunRotation[0], theme.Value.sunRotation[1], theme.Value.sunRotation[2])
                };
            }

            foreach (KeyValuePair<string, string> color in Load<Dictionary<string, string>>("data/colors"))
            {
                colorDictionary[color.Key] = ParseColor(color.Value);
            }
        }

        /// <summary>
        /// A stage with its enemy and boss draws: each unit of the unit set spans its frequency, at the stage's level.
        /// </summary>
        private StageModel MakeStage(StageRecord s, string campaignId, ArenaGrade arenaGrade, StageType stageType)
        {
            // The stage fields are copied from the record; the two range lists are filled
            // afterwards, each with its running total passed out.
            StageModel stage = new StageModel(s.stageId, s.roomSetIds, s.thingSetId, s.unitSetId, s.boss, s.itemSetId, s.towerSetId,
                                              campaignId, arenaGrade, s.actId, s.prevStageId, s.nextStageId, stageType,
                                              s.stageName, s.unitCount, s.level, s.theme, s.time, s.hasGift);
            stage.stageUnitRangeList = MakeUnitRanges(s.unitSetId, s.level, out stage.maxStageUnitRangeValue);
            stage.stageBossRangeList = MakeUnitRanges(s.boss, s.level, out stage.maxStageBossRangeValue);
            return stage;
        }

        /// <summary>
        /// Builds cumulative weights. A set with frequencies 3 and 5 gives ranges 0 to 3 and 3 to
        /// 8, with maxValue 8, so a draw between 0 and 8 picks a unit by weight. A missing set (for
        /// example a boss of -1 when no set has that id) gives an empty list and 0. Every range
        /// carries the stage's level.
        /// </summary>
        private List<UnitRange> MakeUnitRanges(int unitSetId, int level, out int maxValue)
        {
            List<UnitRange> ranges = new List<UnitRange>();
            maxValue = 0;
            UnitSetModel unitSet = GetUnitSet(unitSetId);
            if (unitSet == null)
            {
                return ranges;
            }
            foreach (UnitSetRecord record in unitSet.unitSetRecords)
            {
                ranges.Add(new UnitRange(record.unitId, level, maxValue, maxValue + record.frequency));
                maxValue += record.frequency;
            }
            return ranges;
        }

        /// <summary>
        /// A range drawn facing up: 'o' is the unit, 'x' a cell it reaches.
        /// </summary>
        private static List<MapNode> ReadRangeGrid(string[] rows)
        {
            // The first row containing 'o' is the unit's row. Each grid must contain an 'o':
            // otherwise FindIndex returns -1 and the next line throws.
            int unitRow = Array.FindIndex(rows, row => row.Contains('o'));
            int unitColumn = rows[unitRow].IndexOf('o');
            List<MapNode> range = new List<MapNode>();
            for (int y = 0; y < rows.Length; y++)
            {
                for (int x = 0; x < rows[y].Length; x++)
                {
                    if (rows[y][x] == 'x')
                    {
                        // Offsets are taken relative to the unit, with rows counting downward. For
                        // rows "x" then "o", the cell above the unit becomes (0, -1).
                        range.Add(new MapNode(x - unitColumn, y - unitRow));
                    }
                }
            }
            return range;
        }

        // "#RRGGBB"
        private static Color ParseColor(string hex)
        {
            // Reads two hex digits per channel after the '#'. For example, #FF8000 gives 1,
            // 128/255 (about 0.5) and 0. Alpha is always 1, and a string shorter than seven
            // characters throws.
            Func<int, float> channel = i => Convert.ToInt32(hex.Substring(1 + i * 2, 2), 16) / 255f;
            return new Color(channel(0), channel(1), channel(2), 1f);
        }

        // the value of key, or null
        private static V Find<K, V>(Dictionary<K, V> dictionary, K key)
        {
            V value;
            // On a miss, TryGetValue leaves value at default(V), which is null for reference
            // types.
            dictionary.TryGetValue(key, out value);
            return value;
        }

        #endregion

        #region DATA

        public Color GetColor(string key, float alpha = 1f)
        {
            // Color is a struct, so setting alpha changes only the returned copy and never the
            // stored colour. An unknown key throws.
            Color color = colorDictionary[key];
            color.a = alpha;
            return color;
        }

        public ThemeInfo GetThemeInfo(StageTheme theme)
        {
            return themeDictionary[theme];
        }

        /// <summary>
        /// This getter and the other direct getters in this region throw KeyNotFoundException for
        /// an id their table does not hold.
        /// </summary>
        public ItemModel GetItemData(string itemId)
        {
            return itemDictionary[itemId];
        }

        public List<MapNode> GetWeaponRange(string rangeId)
        {
            return weaponRangeDictionary[rangeId];
        }

        public SpellModel GetSpellData(string spellId)
        {
            return spellDictionary[spellId];
        }

        public ThingModel GetThingData(string thingId)
        {
            return thingDictionary[thingId];
        }

        public TowerModel GetTowerData(string towerId)
        {
            return towerDictionary[towerId];
        }

        public TrapModel GetTrapData(string trapId)
        {
            return trapDictionary[trapId];
        }

        public UnitUpgrade GetUnitUpgrade(UnitType unitType, int level)
        {
            return unitUpgradeDictionary[unitType + "_" + level];
        }

        public PlayerUpgrade GetPlayerUpgrade(int level)
        {
            return playerUpgradeDictionary[level];
        }

        #endregion

        #region STAGE UNIT

        public UnitModel GetStageUnit(string unitId)
        {
            // Throws for an id that is not in data/units.json.
            return stageUnitDictionary[unitId];
        }

        // null for a unit without a style
        public UnitStyle GetStageUnitStyle(string unitId)
        {
            return Find(stageUnitStyleDictionary, unitId);
        }

        // null for an empty slot, or a unit that is not a stage unit (an arena opponent's)
        public UnitItem GetStageUnitItem(string unitId, int slotIndex)
        {
            List<UnitItem> unitItems = Find(stageUnitItemsDictionary, unitId);
            // A slot index past the end of the unit's list also gives null.
            return unitItems != null && slotIndex < unitItems.Count ? unitItems[slotIndex] : null;
        }

        public List<UnitReward> GetStageUnitRewards(string unitId)
        {
            return Find(stageUnitRewardsDictionary, unitId);
        }

        #endregion

        #region SETS

        // the sets return null for an id without a set (-1 or 0: none)
        public RoomSetModel GetRoomSet(int roomSetId)
        {
            return Find(roomSetDictionary, roomSetId);
        }

        public ThingSetModel GetThingSet(int thingSetId)
        {
            return Find(thingSetDictionary, thingSetId);
        }

        public ItemSetModel GetItemSet(int itemSetId)
        {
            return Find(itemSetDictionary, itemSetId);
        }

        public UnitSetModel GetUnitSet(int unitSetId)
        {
            return Find(unitSetDictionary, unitSetId);
        }

        #endregion

        #region CAMPAIGN AND ARENA

        public CampaignModel GetCampaign(string campaignId)
        {
            return campaignDictionary[campaignId];
        }

        public StageModel GetCampaignStageData(string campaignId, int stageId)
        {
            return campaignStageDictionary[campaignId + "_" + stageId];
        }

        public ArenaModel GetArena(ArenaGrade arenaGrade)
        {
            return arenaDictionary[arenaGrade];
        }

        public StageModel GetArenaStageData(ArenaGrade arenaGrade, int stageId)
        {
            return arenaStageDictionary[arenaGrade + "_" + stageId];
        }

        public StageModel GetDecorationStageData(int stageId)
        {
            return decorationStageDictionary[stageId];
        }

        #endregion

        #region PLAYER

        public UnitModel GetPlayerUnitDataFromUnitId(string unitId)
        {
            // Reads PlayerManager's live dictionary, so it throws for a unit PlayerManager does
            // not hold.
            return PlayerManager.Instance.playerUnitDatasDictionary[unitId];
        }

        public UnitMeta GetPlayerUnitMeta(string unitId)
        {
            return GetPlayerUnitDataFromUnitId(unitId).unitMeta;
        }

        public UnitStyle GetPlayerUnitStyle(string unitId)
        {
            return Find(playerUnitStyleDictionary, unitId);
        }

        public UnitItem GetPlayerItem(string unitId, int slotIndex)
        {
            // Indexes the item list directly, so unlike GetStageUnitItem a slot past the end
            // throws.
            return PlayerManager.Instance.GetUnitItems(true, unitId)[slotIndex];
        }

        /// <summary>
        /// The slots of a deck of the player's record.
        /// </summary>
        public List<Formation> GetDeck(int deckIndex)
        {
            // Builds new Formation objects on every call, so changing them does not touch
            // playerData. GetFormation and GetFormationFromSlotIndex rebuild the whole deck each
            // time they are called.
            return PlayerManager.Instance.playerData.Formations[deckIndex].Select(f => new Formation(f.SlotIndex, f.UnitId)).ToList();
        }

        // null when the unit is not in the deck
        public Formation GetFormation(int deckIndex, string unitId)
        {
            // List.Find returns null when no slot matches.
            return GetDeck(deckIndex).Find(f => f.unitId == unitId);
        }

        public Formation GetFormationFromSlotIndex(int deckIndex, int slotIndex)
        {
            return GetDeck(deckIndex).Find(f => f.slotIndex == slotIndex);
        }

        #endregion

        #region ROOM

        public TextAsset GetRoomTextAsset(int roomId)
        {
            // Resources.Load gives null when there is no room file with that id.
            return Resources.Load<TextAsset>("rooms/room_" + roomId);
        }

        /// <summary>
        /// The room of a map with its size only; a map of w x h cells is (w + 1) / 12 x (h + 1) / 12 room units.
        /// </summary>
        public RoomModel GetRoom(int roomId)
        {
            // Parses the whole map only to read its width and height.
            JObject map = JObject.Parse(GetRoomTextAsset(roomId).text);
            // Integer division truncates: a map 35 cells wide gives 36 / 12 = 3 room units, while
            // one 34 wide gives 35 / 12 = 2.
            int roomUnit = RoomModel.meterPerRoomSize + 1;
            return new RoomModel(roomId, ((int)map["width"] + 1) / roomUnit, ((int)map["height"] + 1) / roomUnit);
        }

        /// <summary>
        /// Fills roomData from a room map (Tiled JSON): the terrain, height and mask tile layers give each cell,
        /// the object tile layer paints plain things, the object groups place things, items, towers, units and markers.
        /// </summary>
        public void SetMetaDataToRoomData(StageModel stageData, RoomModel roomData, TextAsset textAsset)
        {
            // Tile layers are stored by name in tileLayers. Any layer that is not a tile layer is
            // treated as an object group, and its objects are collected for the second pass.
            JObject map = JObject.Parse(textAsset.text);
            int mapWidth = (int)map["width"];
            int tileWidth = (int)map["tilewidth"];
            int tileHeight = (int)map["tileheight"];

            Dictionary<string, int[]> tileLayers = new Dictionary<string, int[]>();
            List<JObject> objects = new List<JObject>();
            foreach (JObject layer in map["layers"])
            {
                // A layer type with no LayerType name makes Enum.Parse throw.
                LayerType layerType = (LayerType)Enum.Parse(typeof(LayerType), (string)layer["type"]);
                if (layerType == LayerType.tilelayer)
                {
                    tileLayers[(string)layer["name"]] = layer["data"].ToObject<int[]>();
                }
                else
                {
                    objects.AddRange(layer["objects"].Children<JObject>());
                }
            }

            // cells
            for (int y = 0; y < roomData.h; y++)
            {
                for (int x = 0; x < roomData.w; x++)
                {
                    // Tiled stores each layer's data row by row, so the index steps by the map's
                    // width.
                    int i = y * mapWidth + x;
                    // The terrain layer is required, since the indexer throws without it. The
                    // height, mask, entrance and object layers are optional through GetTileCode.
                    MapTerrainType terrainType = (MapTerrainType)tileLayers["terrain"][i];
                    bool isStandable = terrainType != MapTerrainType.hole && terrainType != MapTerrainType.wall;
                    int terrainHeight = GetTileCode(tileLayers, "height", i);

                    roomData.metaNode[x, y].terrainType = (int)terrainType;
                    // A height of 0 (no tile) falls back to the terrain's default. Walk height
                    // starts equal to the terrain height, and flight height sits 3 above it.
                    roomData.metaNode[x, y].terrainHeight = terrainHeight != 0 ? terrainHeight : GetDefaultTerrainHeight(terrainType);
                    roomData.metaNode[x, y].walkHeight = roomData.metaNode[x, y].terrainHeight;
                    roomData.metaNode[x, y].flightHeight = roomData.metaNode[x, y].terrainHeight + 3;
                    roomData.metaNode[x, y].isStandable = isStandable;
                    roomData.metaNode[x, y].hasUnit = false;
                    // Without a mask tile, a unit may be put on any standable cell. With a tile,
                    // it is allowed only when the code is MapMaskType.on, so any other code
                    // forbids even a standable cell. Entrance defaults to allowed.
                    roomData.metaNode[x, y].isPossiblePutUnit = GetMask(tileLayers, "mask", i, isStandable);
                    roomData.metaNode[x, y].isPossiblePutUnitEntrance = GetMask(tileLayers, "entrance", i, true);
                }
            }

            // objects of the object groups: a tile object (gid: MapObjectType) covering width x height pixels above its y
            HashSet<MapNode> coveredMapNodes = new HashSet<MapNode>();
            foreach (JObject mapObject in objects)
            {
                // The gid is cast straight to MapObjectType, so the tile's number is read as the
                // object type.
                MapObjectType objectType = (MapObjectType)(int)mapObject["gid"];
                // Tiled writes properties as an array of name/value pairs. Flattening them into
                // one object lets PopulateObject fill ObjectProperty members by name, and lets
                // PutObject test whether a key was given.
                JObject properties = new JObject();
                if (mapObject["properties"] != null)
                {
                    foreach (JObject property in mapObject["properties"])
                    {
                        properties[(string)property["name"]] = property["value"];
                    }
                }

                // Tile objects are anchored at their bottom-left corner, so y is the bottom edge
                // and the top is y minus the height. With 32-pixel tiles, x 32, y 64 and a 32 by
                // 32 size give left 1, right 2, top 1 and bottom 2, which is the single cell (1,
                // 1).
                int left = (int)((float)mapObject["x"] / tileWidth);
                int right = (int)(((float)mapObject["x"] + (float)mapObject["width"]) / tileWidth);
                int top = (int)(((float)mapObject["y"] - (float)mapObject["height"]) / tileHeight);
                int bottom = (int)((float)mapObject["y"] / tileHeight);
                for (int y = top; y < bottom; y++)
                {
                    for (int x = left; x < right; x++)
                    {
                        // Each covered cell gets a fresh ObjectProperty, so a multi-cell object
                        // places an independent copy per cell. Direction is down unless the
                        // properties set it.
                        ObjectProperty op = new ObjectProperty();
                        op.direction = Direction.down;
                        JsonConvert.PopulateObject(properties.ToString(), op);
                        PutObject(stageData, roomData, objectType, new MapNode(x, y), op, properties, (string)mapObject["name"]);
                        // Recorded so that the tile-layer pass below skips these cells.
                        coveredMapNodes.Add(new MapNode(x, y));
                    }
                }
            }

            // things painted on the object tile layer
            for (int y = 0; y < roomData.h; y++)
            {
                for (int x = 0; x < roomData.w; x++)
                {
                    int code = GetTileCode(tileLayers, "object", y * mapWidth + x);
                    // A painted tile on a cell that an object already covers is skipped, so the
                    // object group wins.
                    if (code == 0 || coveredMapNodes.Contains(new MapNode(x, y)))
                    {
                        continue;
                    }
                    ObjectProperty op = new ObjectProperty();
                    op.direction = Direction.down;
                    // Painted things have no properties and no name, so PutObject's defaults apply
                    // to them.
                    PutObject(stageData, roomData, (MapObjectType)code, new MapNode(x, y), op, new JObject(), null);
                }
            }

            // Runs after every marker, including the path_ ones, has been registered.
            roomData.PathFindingMarkerPostProcess();
        }

        /// <summary>
        /// Sends each object by type to the room's lists and per-cell dictionaries, filling in from
        /// the game data any fields the map left out.
        /// </summary>
        private void PutObject(StageModel stageData, RoomModel roomData, MapObjectType objectType, MapNode mapNode, ObjectProperty op, JObject properties, string name)
        {
            if (objectType == MapObjectType.unit)
            {
                if (op.objectType == null)
                {
                    // Without an objectType, the objectId must be a stage unit id, or GetStageUnit
                    // throws.
                    op.objectType = GetStageUnit(op.objectId).unitType.ToString();
                }
                // Presence is tested on properties rather than on op, because after PopulateObject
                // a level of 0 cannot be told apart from a missing one.
                if (properties["level"] == null)
                {
                    op.level = stageData.level;
                }
                if (properties["exp"] == null)
                {
                    // Falls back to the level just chosen, so a unit with neither property on a
                    // level 5 stage gets level 5 and exp 5.
                    op.exp = op.level;
                }
                roomData.unitPosition.Add(mapNode);
                roomData.unitOpList.Add(op);
                roomData.SetUnitOpToDictionary(mapNode, op);
            }
            else if (objectType == MapObjectType.tower)
            {
                if (op.objectType == null)
                {
                    op.objectType = GetTowerData(op.objectId).towerType.ToString();
                }
                roomData.towerOpList.Add(op);
                roomData.SetTowerOpToDictionary(mapNode, op);
            }
            else if (objectType == MapObjectType.item)
            {
                if (op.objectType == null)
                {
                    op.objectType = GetItemData(op.objectId).itemType.ToString();
                }
                if (properties["quantity"] == null)
                {
                    // An item with no quantity property counts as 1.
                    op.quantity = 1;
                }
                roomData.itemOpList.Add(op);
                roomData.SetItemOpToDictionary(mapNode, op);
            }
            else if (objectType == MapObjectType.marker)
            {
                // A marker's id is its name in the map, which also keys the three marker
                // dictionaries. A later marker with the same name replaces the earlier one there,
                // but both stay in markerOpList.
                op.objectId = name;
                op.objectType = ThingType.marker.ToString();
                roomData.markerOpList.Add(op);
                roomData.markerMapNodeDictionary[name] = mapNode;
                roomData.markerMapnodeObjectPropertySetDictionary[name] = new MapNodeObjectPropertySet(mapNode, op);
                // path markers: the way units of camp_a walk, in the order of their names
                if (name.StartsWith("path_"))
                {
                    roomData.pfMarkerMapNodeDictionary[name] = mapNode;
                }
            }
            else
            {
                if (op.objectId == null)
                {
                    // A thing without an id gets thing_ plus the object type's name, and
                    // GetThingData below must know that id.
                    op.objectId = "thing_" + objectType;
                }
                if (op.objectType == null)
                {
                    op.objectType = objectType.ToString();
                }
                // a trap (trap_<kind>, of traps.json) is no obstacle unless the map says so
                if (properties["isObstacle"] == null && objectType != MapObjectType.trap)
                {
                    // Traps are skipped because their ids belong to the traps table, not the
                    // things table GetThingData reads.
                    op.isObstacle = GetThingData(op.objectId).isObstacle;
                }
                roomData.thingOpList.Add(op);
                roomData.SetThingOpToDictionary(mapNode, op);
            }
        }

        // 0 when the layer is missing (Tiled writes 0 for an empty cell)
        private static int GetTileCode(Dictionary<string, int[]> tileLayers, string layerName, int index)
        {
            int[] data = Find(tileLayers, layerName);
            return data != null ? data[index] : 0;
        }

        private static bool GetMask(Dictionary<string, int[]> tileLayers, string layerName, int index, bool defaultValue)
        {
            int code = GetTileCode(tileLayers, layerName, index);
            // A code of 0 (no tile or no layer) returns the caller's default.
            return code == 0 ? defaultValue : code == (int)MapMaskType.on;
        }

        // in thirds of a metre: a floor stands at 9, a wall one metre higher, a hole one metre lower
        private static int GetDefaultTerrainHeight(MapTerrainType terrainType)
        {
            if (terrainType == MapTerrainType.wall)
            {
                return 12;
            }
            if (terrainType == MapTerrainType.hole)
            {
                return 6;
            }
            return 9;
        }

        #endregion

        #region RECORDS

        // Shapes of the data files where the models take constructor arguments

        private class ItemRecord
        {
            public string itemId;
            public string name;
            /// <summary>
            /// Initializers hold for fields the JSON leaves out, since Json.NET only sets the
            /// members it finds.
            /// </summary>
            public string description = string.Empty;
            public string icon;
            public ItemQuality itemQuality = ItemQuality.normal;
            public ItemType itemType = ItemType.material;
            public EquipmentType equipmentType;
            public bool isStackable;
            public bool isCraftable;
            public int durability = -1;
            public int requireLevel = 1;
            public string requireCampaign;
            public WeaponType weaponType;
            public int damage;
            public ToolType toolType;
            public int efficiency;
            public float speed = 1f;
            public string range;
            public ItemOption spellOption;
            public List<ItemOption> options = new List<ItemOption>();

            /// <summary>
            /// Only weapons and tools become equipment carrying spellOption and options. Any other
            /// equipmentType gives a plain ItemModel with its itemType, and both options are
            /// dropped. A weapon's range id must be a key of data/weaponranges, or the lookup
            /// throws.
            /// </summary>
            public ItemModel ToItemModel(Dictionary<string, List<MapNode>> weaponRanges)
            {
                EquipmentModel equipment;
                if (equipmentType == EquipmentType.weapon)
                {
                    WeaponModel weapon = new WeaponModel(itemId, name, description, icon, itemQuality, isStackable, isCraftable, durability, requireLevel, requireCampaign,
                                                         weaponType, damage, speed, true);
                    weapon.range = weaponRanges[range];
                    equipment = weapon;
                }
                else if (equipmentType == EquipmentType.tool)
                {
                    equipment = new ToolModel(itemId, name, description, icon, itemQuality, isStackable, isCraftable, durability, requireLevel, requireCampaign,
                                              toolType, efficiency, speed, true);
                }
                else
                {
                    return new ItemModel(itemId, name, description, icon, itemQuality, itemType, isStackable, isCraftable, true);
                }
                equipment.spellOption = spellOption;
                equipment.options = options;
                return equipment;
            }
        }

        private class SpellRecord
        {
            public string spellId;
            public string name;
            public string icon;
            public string description = string.Empty;
            public float sp;
            public int slotIndex;
            public int coolTime;
        }

        // a unit of data/units.json: the unit and its style, items and rewards
        private class UnitRecord : UnitModel
        {
            /// <summary>
            /// Null when the row has no style; LoadData then stores no style for that unit.
            /// </summary>
            public StyleRecord style;
            public List<string> items = new List<string>();     // item ids by equipment slot, null for an empty slot
            public List<RewardRecord> rewards = new List<RewardRecord>();
        }

        private class StyleRecord
        {
            public string hairColor;
            public string skinColor;
            public string clothColor;
            public int hairStyle;
            public int mustacheStyle;
            public int clothStyle;

            // humans and giants have the whole style, other units their colours
            public UnitStyle ToUnitStyle(string unitId, UnitType unitType)
            {
                if (unitType == UnitType.human || unitType == UnitType.giant)
                {
                    return new HumanUnitStyle(unitId, hairColor, skinColor, clothColor, hairStyle, mustacheStyle, clothStyle);
                }
                return new UnitStyle(unitId, hairColor, skinColor);
            }
        }

        private class RewardRecord
        {
            public string itemId;
            public int frequency;
        }

        private class SetsRecord
        {
            public List<RoomSetRecord> roomSets;
            public List<ThingSetRecordSet> thingSets;
            public List<ItemSetRecordSet> itemSets;
            public List<UnitSetRecordSet> unitSets;
        }

        private class RoomSetRecord
        {
            public int roomSetId;
            public string roomIds;      // "1,2,3"
        }

        private class ThingSetRecordSet
        {
            public int thingSetId;
            public List<ThingSetRecord> things;
        }

        private class ItemSetRecordSet
        {
            public int itemSetId;
            public List<ItemSetRecord> items;
        }

        private class UnitSetRecordSet
        {
            public int unitSetId;
            public List<UnitSetRecord> units;
        }

        private class StageRecord
        {
            public int stageId;
            public List<int> roomSetIds;
            public int thingSetId;
            public int unitSetId;
            /// <summary>
            /// -1 means no boss: unless some unit set has id -1, MakeUnitRanges finds no set and
            /// the boss list stays empty.
            /// </summary>
            public int boss = -1;
            public int itemSetId;
            public int towerSetId;
            public int actId;
            public int prevStageId = -1;
            public int nextStageId = -1;
            public string stageName;
            public int unitCount;
            public int level = 1;
            public StageTheme theme;
            public int time = -1;
            public bool hasGift;
        }

        private class CampaignRecord
        {
            public string campaignId;
            public string icon;
            public List<StageRecord> stages;
        }

        private class ArenaRecord
        {
            public ArenaGrade arenaGrade;
            public int tier;
            public string icon;
            public List<StageRecord> stages;
        }

        private class ThemeRecord
        {
            public string skyColor;
            public float intensity;
            public float[] sunRotation;     // Euler angles
        }

        #endregion
    }
}
