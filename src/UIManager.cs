/*
 * Drives the stage interface: a pixel minimap of the current room, a single preview under one
 * container, floating message HUDs, the attack-range grid and the SP bar. The minimap is two
 * textures with one pixel per room cell, shown at 6 UI units per pixel. MakeTerrainMap paints
 * terrain and water, UpdateObjectMap rebuilds the overlay of things, items and units, and
 * StartUpdateObjectMap repeats that rebuild on a timer using the stage manager's current room.
 * CalculateRoomCenter must run for a room before SetMapPositionToRoom is called with its id. Each
 * preview method empties the container before adding its object.
 */
using System.Collections;
using System.Collections.Generic;
using SYNONEX;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EllaLor
{
    public class UIManager : MonoBehaviour
    {
        private StageManager _sm;
        /// <summary>
        /// Finds the StageManager by its tag on first use and caches it. Unity's null check also
        /// treats a destroyed component as null, so a later access looks it up again. If no object
        /// carries the tag, the lookup throws.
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

        [Header("HUD")]
        public Transform container_hud;
        public CanvasHud canvasHudPrefab;

        [Header("HumanUnitPreview")]
        public Transform container_unitpreview;

        [Header("Spell Dock")]
        public PlaySpellDock playSpellDock;

        [Header("Unit Dock")]
        public PlayDockPanel dockPanel;

        [Header("Minimap")]
        public RectTransform transform_mapholder;
        public Texture2D texture_terrainmap;
        public Sprite sprite_terrainmap;
        public Image image_terrainmap;

        public Texture2D texture_objectmap;
        public Sprite sprite_objectmap;
        public Image image_objectmap;

        [Header("Scene Transition")]
        public SceneTransition sceneTransition;

        [Header("AttackRange")]
        public AttackRange attackRange;

        [Header("SP")]
        public Slider slider_sp;
        public TextMeshProUGUI text_sp;
        public Animator spAnimator;

        [Header("Toast Panel")]
        public ToastPanel toastPanel;

        [Header("Victory/Defeat")]
        public GameObject tombstonePrefab;
        [Header("Victory/Defeat")]
        public GameObject statuePrefab;
        
        
        /// <summary>
        /// Keyed by room id. CalculateRoomCenter clears it on every call, so it only ever holds the
        /// last room measured.
        /// </summary>
        public Dictionary<int, MapNode> roomCenterDictionary = new Dictionary<int, MapNode>();
        /// <summary>
        /// Seconds between object-map rebuilds in StartUpdateObjectMap.
        /// </summary>
        private float mapRefreshRate = 1f;

        private void Awake()
        {
            // The transition is switched on as the scene wakes, so it is active before Init calls
            // CloseSceneTransition.
            sceneTransition.gameObject.SetActive(true);
            InitButtonEvent();
        }

        private void Start()
        {

        }

        /// <summary>
        /// Closes the transition that Awake switched on and empties the preview container.
        /// </summary>
        public void Init()
        {
            sceneTransition.CloseSceneTransition();
            ClearUnitPreview();
        }

        private void InitButtonEvent()
        {
            
        }

        /// <summary>
        /// Stores the minimap pixel of the room's centre under its id. It uses the same
        /// cell-to-pixel mapping as MakeTerrainMap, so SetMapPositionToRoom can scroll to it.
        /// </summary>
        public void CalculateRoomCenter(RoomModel roomData)
        {
            roomCenterDictionary.Clear();
            // Start-of-search sentinels. With one room whose coordinates lie inside ±9999, the
            // four tests below reduce to xMin = x, xMax = x + w, yMin = y and yMax = y + h.
            int xMin = 9999;
            int xMax = -9999;
            int yMin = 9999;
            int yMax = -9999;
            if (roomData.x <= xMin) xMin = roomData.x;
            if ((roomData.x + roomData.w) >= xMax) xMax = roomData.x + roomData.w;
            if (roomData.y <= yMin) yMin = roomData.y;
            if ((roomData.y + roomData.h) >= yMax) yMax = roomData.y + roomData.h;
            // Simplifies to (w / 2 + 1, h - h / 2) with integer division. A 20 by 15 room gives
            // (11, 8), the middle of pixel columns 1..20 and rows 1..15 of its 22 by 17 map.
            MapNode node = new MapNode((roomData.x + roomData.w / 2) - (xMin - 1), (roomData.y - roomData.h / 2) - (yMin - 1) + roomData.h - 1);
            roomCenterDictionary.Add(roomData.roomId, node);
        }

        /// <summary>
        /// Scrolls the minimap holder to the stored centre of roomId. The indexer throws if
        /// CalculateRoomCenter has not been run for that room since its last clear.
        /// </summary>
        public void SetMapPositionToRoom(int roomId)
        {
            MapNode node = roomCenterDictionary[roomId];
            int mapCoverage = 308;
            // Each cell is 6 UI units, matching the sizing in MakeTerrainMap. The holder moves 6
            // units opposite to the node, then is offset by 308 / 2 - 3 = 151, which is half of
            // 308 less half a cell; node (11, 8) gives (85, 103).
            transform_mapholder.anchoredPosition =
            new Vector2(node.x * -6 + mapCoverage / 2 - 3f, node.y * -6 + mapCoverage / 2 - 3f);
        }

        /// <summary>
        /// Builds the terrain layer: one pixel per room cell plus a one-pixel border, coloured by
        /// terrain type, with water objects laid over it. It then wraps the texture in a sprite and
        /// sizes both the image and the scroll holder at 6 UI units per pixel.
        /// </summary>
        public void MakeTerrainMap(RoomModel roomData)
        {
            int xMin = 9999;
            int xMax = -9999;
            int yMin = 9999;
            int yMax = -9999;
            if (roomData.x <= xMin) xMin = roomData.x;
            if ((roomData.x + roomData.w) >= xMax) xMax = roomData.x + roomData.w;
            if (roomData.y <= yMin) yMin = roomData.y;
            if ((roomData.y + roomData.h) >= yMax) yMax = roomData.y + roomData.h;
            // The +2 adds a transparent border cell on each side, so a 20 by 15 room yields a 22
            // by 17 texture.
            int width = (xMax - xMin) + 2;
            int height = (yMax - yMin) + 2;

            texture_terrainmap = new Texture2D(width, height);
            // Every pixel is set transparent first, so the border and any unpainted cell show
            // through.
            for (int i = 0; i < texture_terrainmap.height; i++)
            {
                for (int j = 0; j < texture_terrainmap.width; j++)
                {
                    texture_terrainmap.SetPixel(j, i, new Color(0, 0, 0, 0));
                }
            }

            Color soilColor = new Color(0.627451f, 0.44313726f, 0.15294118f, 1f);
            Color grassColor = new Color(0.79607844f, 0.7529412f, 0.6627451f, 1f);
            Color dustColor = new Color(0.5137255f, 0.38039216f, 0.17254902f, 1f);
            Color gravelColor = new Color(0.63529414f, 0.6901961f, 0.5686275f, 1f);
            Color waterColor = new Color(0.72156864f, 0.90588236f, 1f, 1f);

            // metaNode is indexed [column, row], and the pixel for cell (j, i) works out to (j +
            // 1, h - i). Row 0 therefore lands at the top of the bottom-up texture: in a 15-row
            // room, row 0 goes to y 15 and row 14 to y 1. Terrain types not matched below stay
            // transparent.
            for (int i = 0; i < roomData.h; i++)
            {
                for (int j = 0; j < roomData.w; j++)
                {
                    if (roomData.metaNode[j, i].terrainType == (int)MapTerrainType.grass)
                    {
                        texture_terrainmap.SetPixel((roomData.x + j) - (xMin - 1), (roomData.y - i) - (yMin - 1) + roomData.h - 1, grassColor);
                    }
                    else if (roomData.metaNode[j, i].terrainType == (int)MapTerrainType.dirt || roomData.metaNode[j, i].terrainType == (int)MapTerrainType.rock)
                    {
                        texture_terrainmap.SetPixel((roomData.x + j) - (xMin - 1), (roomData.y - i) - (yMin - 1) + roomData.h - 1, dustColor);
                    }
                    else if (roomData.metaNode[j, i].terrainType == (int)MapTerrainType.wall)
                    {
                        texture_terrainmap.SetPixel((roomData.x + j) - (xMin - 1), (roomData.y - i) - (yMin - 1) + roomData.h - 1, soilColor);
                    }
                    else if (roomData.metaNode[j, i].terrainType == (int)MapTerrainType.brick || roomData.metaNode[j, i].terrainType == (int)MapTerrainType.pebble)
                    {
                        texture_terrainmap.SetPixel((roomData.x + j) - (xMin - 1), (roomData.y - i) - (yMin - 1) + roomData.h - 1, gravelColor);
                    }
                }
            }

            // Water comes from thingOpDictionary, not from the terrain grid, and is drawn after
            // the terrain pass, so it replaces the cell's colour. node.x and node.y go through the
            // same mapping as j and i above.
            foreach (KeyValuePair<MapNode, List<ObjectProperty>> thingOpSetBlock in roomData.thingOpDictionary)
            {
                MapNode node = thingOpSetBlock.Key;
                foreach (ObjectProperty op in thingOpSetBlock.Value)
                {
                    if (op == null || op.isDestroyed)
                    {
                        continue;
                    }

                    // Enum.Parse throws if objectType is not a ThingType name, which aborts the
                    // whole rebuild.
                    ThingType thingType = (ThingType)System.Enum.Parse(typeof(ThingType), op.objectType);
                    if (thingType == ThingType.water)
                    {
                        texture_terrainmap.SetPixel((roomData.x + node.x) - (xMin - 1), (roomData.y - node.y) - (yMin - 1) + roomData.h - 1, waterColor);
                    }
                }
            }

            // Point filtering keeps each cell a hard square when scaled up. Apply uploads the
            // SetPixel changes; without it none of them reach the displayed texture.
            texture_terrainmap.wrapMode = TextureWrapMode.Clamp;
            texture_terrainmap.filterMode = FilterMode.Point;
            texture_terrainmap.Apply();

            sprite_terrainmap = Sprite.Create(texture_terrainmap, new Rect(0, 0, texture_terrainmap.width, texture_terrainmap.height), new Vector2(0.5f, 0.5f));
            image_terrainmap.sprite = sprite_terrainmap;
            // 6 UI units per pixel; SetMapPositionToRoom relies on this same factor.
            image_terrainmap.rectTransform.sizeDelta = new Vector2(texture_terrainmap.width * 6, texture_terrainmap.height * 6);
            transform_mapholder.sizeDelta = new Vector2(texture_terrainmap.width * 6, texture_terrainmap.height * 6);
        }

        /// <summary>
        /// Endless loop that runs when driven as a coroutine. Each pass waits mapRefreshRate
        /// seconds, then rebuilds the object map from sm.currentRoomData, so a room change is
        /// picked up on the next pass. It ends only when the coroutine is stopped or its object is
        /// deactivated or destroyed.
        /// </summary>
        public IEnumerator StartUpdateObjectMap()
        {
            while (true)
            {
                // The wait comes first, so the first rebuild happens one interval after the
                // coroutine starts, not immediately.
                yield return new WaitForSeconds(mapRefreshRate);
                UpdateObjectMap(sm.currentRoomData);
            }
        }

        /// <summary>
        /// Rebuilds the object overlay at the same size and cell mapping as the terrain map,
        /// painting things, then items, then units. A later layer overwrites an earlier one on a
        /// shared cell, so a unit standing on an item shows its camp colour.
        /// </summary>
        public void UpdateObjectMap(RoomModel roomData)
        {
            int xMin = 9999;
            int xMax = -9999;
            int yMin = 9999;
            int yMax = -9999;
            if (roomData.x <= xMin) xMin = roomData.x;
            if ((roomData.x + roomData.w) >= xMax) xMax = roomData.x + roomData.w;
            if (roomData.y <= yMin) yMin = roomData.y;
            if ((roomData.y + roomData.h) >= yMax) yMax = roomData.y + roomData.h;
            int width = (xMax - xMin) + 2;
            int height = (yMax - yMin) + 2;

            // This runs on every refresh, so the previous texture and sprite are destroyed before
            // new ones are made.
            if (texture_objectmap != null)
            {
                Destroy(texture_objectmap);
                Destroy(sprite_objectmap);
            }
            texture_objectmap = new Texture2D(width, height);
            for (int i = 0; i < texture_objectmap.height; i++)
            {
                for (int j = 0; j < texture_objectmap.width; j++)
                {
                    texture_objectmap.SetPixel(j, i, new Color(0, 0, 0, 0));
                }
            }

            Color torchColor = new Color(1f, 0.8509804f, 0.050980393f, 1f);
            Color potionColor = new Color(0.92941177f, 0.24705882f, 0.03137255f, 1f);
            Color unitColor = new Color(0f, 0.05882353f, 0.9843137f, 1f);
            Color unitColorB = new Color(0f, 0.05882353f, 0.9843137f, 1f);
            Color fireTickColor = new Color(0.99607843f, 0.58431375f, 0.019607844f, 1f);
            Color spellScrollColor = new Color(0.52156866f, 0.21568628f, 0.70980394f, 1f);

            // Trap, tree, rock, moob and pot all draw in fireTickColor, and portal draws in
            // spellScrollColor. Other thing types, water included, leave the cell transparent on
            // this layer, and within one node the last matching entry wins.
            foreach (KeyValuePair<MapNode, List<ObjectProperty>> thingOpSetBlock in roomData.thingOpDictionary)
            {
                MapNode node = thingOpSetBlock.Key;
                foreach (ObjectProperty op in thingOpSetBlock.Value)
                {
                    if (op == null || op.isDestroyed)
                    {
                        continue;
                    }

                    ThingType thingType = (ThingType)System.Enum.Parse(typeof(ThingType), op.objectType);

                    if (thingType == ThingType.trap)
                    {
                        texture_objectmap.SetPixel((roomData.x + node.x) - (xMin - 1), (roomData.y - node.y) - (yMin - 1) + roomData.h - 1, fireTickColor);
                    }
                    else if (thingType == ThingType.tree)
                    {
                        texture_objectmap.SetPixel((roomData.x + node.x) - (xMin - 1), (roomData.y - node.y) - (yMin - 1) + roomData.h - 1, fireTickColor);
                    }
                    else if (thingType == ThingType.rock)
                    {
                        texture_objectmap.SetPixel((roomData.x + node.x) - (xMin - 1), (roomData.y - node.y) - (yMin - 1) + roomData.h - 1, fireTickColor);
                    }
                    else if (thingType == ThingType.moob)
                    {
                        texture_objectmap.SetPixel((roomData.x + node.x) - (xMin - 1), (roomData.y - node.y) - (yMin - 1) + roomData.h - 1, fireTickColor);
                    }
                    else if (thingType == ThingType.pot)
                    {
                        texture_objectmap.SetPixel((roomData.x + node.x) - (xMin - 1), (roomData.y - node.y) - (yMin - 1) + roomData.h - 1, fireTickColor);
                    }
                    else if (thingType == ThingType.portal)
                    {
                        texture_objectmap.SetPixel((roomData.x + node.x) - (xMin - 1), (roomData.y - node.y) - (yMin - 1) + roomData.h - 1, spellScrollColor);
                    }
                }
            }

            // Every live item is drawn in torchColor, whatever its type.
            foreach (KeyValuePair<MapNode, List<ObjectProperty>> itemOpSetBlock in roomData.itemOpDictionary)
            {
                MapNode node = itemOpSetBlock.Key;
                foreach (ObjectProperty op in itemOpSetBlock.Value)
                {
                    if (op == null || op.isDestroyed)
                    {
                        continue;
                    }
                    texture_objectmap.SetPixel((roomData.x + node.x) - (xMin - 1), (roomData.y - node.y) - (yMin - 1) + roomData.h - 1, torchColor);
                }
            }

            // The dictionary allows one unit per node. Units that are missing, destroyed or dead
            // are skipped.
            foreach (KeyValuePair<MapNode, ObjectProperty> unitOpBlock in roomData.unitOpDictionary)
            {
                MapNode node = unitOpBlock.Key;
                ObjectProperty op = unitOpBlock.Value;
                if (op == null || op.isDestroyed || op.isDead)
                {
                    continue;
                }

                // camp_a draws in unitColor, and both camp_b and camp_c draw in potionColor. A
                // camp string that parses to any other value stays white, and an unknown name
                // makes Enum.Parse throw.
                Color campColor = Color.white;
                if (op.camp != null && !op.camp.Equals(string.Empty))
                {
                    if ((Camp)System.Enum.Parse(typeof(Camp), op.camp) == Camp.camp_a)
                    {
                        campColor = unitColor;
                    }
                    else if ((Camp)System.Enum.Parse(typeof(Camp), op.camp) == Camp.camp_b)
                    {
                        campColor = potionColor;
                    }   
                    else if ((Camp)System.Enum.Parse(typeof(Camp), op.camp) == Camp.camp_c)
                    {
                        campColor = potionColor;
                    }   
                }
                else
                {
                    // A unit with a null or empty camp string takes the repository's camp_c colour
                    // instead.
                    campColor = RepositoryManager.Instance.GetColor("camp_c", 1f);
                }
                texture_objectmap.SetPixel((roomData.x + node.x) - (xMin - 1), (roomData.y - node.y) - (yMin - 1) + roomData.h - 1, campColor);
            }

            texture_objectmap.wrapMode = TextureWrapMode.Clamp;
            texture_objectmap.filterMode = FilterMode.Point;
            texture_objectmap.Apply();

            sprite_objectmap = Sprite.Create(texture_objectmap, new Rect(0, 0, texture_objectmap.width, texture_objectmap.height), new Vector2(0.5f, 0.5f));
            image_objectmap.sprite = sprite_objectmap;
            // Only the image is resized here. The holder keeps the size MakeTerrainMap gave it,
            // which matches when both were built from the same room.
            image_objectmap.rectTransform.sizeDelta = new Vector2(texture_objectmap.width * 6, texture_objectmap.height * 6);
        }

        /// <summary>
        /// Spawns a floating message HUD under container_hud and passes it the target, text, offset
        /// and colours.
        /// </summary>
        public void MakeCanvasMessageHud(Transform target, string message, Vector3 localOffset, Color fontColor, Color outlineColor)
        {
            var canvasHud = Instantiate(canvasHudPrefab);
            canvasHud.transform.SetParent(container_hud);
            // SetParent keeps the world scale by default, so the local scale is reset to one after
            // the move under the HUD container.
            canvasHud.transform.localScale = Vector3.one;
            canvasHud.Init(target, message, localOffset, fontColor, outlineColor);
        }

        /// <summary>
        /// Replaces the preview with a pooled player-unit model, set up by UnitFace with the given
        /// style and equipment as camp_a.
        /// </summary>
        public void UpdateUnitPreview(UnitModel unitData, UnitStyle unitStyle, List<EquipmentSlot> equipmentSlots)
        {
            ClearUnitPreview();

            GameObject previewUnit = ObjectPool.Spawn(PrefabManager.Instance.GetUnitPrefab(unitData, isPlayer: true));

            Transform rootTransform = previewUnit.GetComponent<Transform>();
            rootTransform.SetParent(container_unitpreview);
            // SetParent keeps the world pose, so position and rotation are reset to put the model
            // at the container's origin; the body's own rotation is reset too.
            rootTransform.localPosition = Vector3.zero;
            rootTransform.localRotation = Quaternion.identity;
            rootTransform.GetComponent<UnitMovement>().body.localRotation = Quaternion.identity;

            // With UnitThinker and UnitHealth disabled, their update callbacks do not run on the
            // preview. UnitFace is still set up so the model shows its look.
            rootTransform.GetComponent<UnitThinker>().enabled = false;
            rootTransform.GetComponent<UnitHealth>().enabled = false;
            rootTransform.GetComponent<UnitFace>().Setup(unitData, unitStyle, equipmentSlots, Camp.camp_a);
            // Unscaled time keeps the preview animating while Time.timeScale is 0.
            rootTransform.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
            // The UnitFocus child object is removed from the preview. It is looked up once for the
            // test and again for the Destroy.
            if (rootTransform.GetComponentInChildren<UnitFocus>() != null)
            {
                Destroy(rootTransform.GetComponentInChildren<UnitFocus>().gameObject);
            }
        }

        /// <summary>
        /// Same preview flow as UpdateUnitPreview, but for a shop entry, and always with the empty
        /// equipment set from PlayerManager.
        /// </summary>
        public void UpdateUnitPreviewForShop(UnitShopItemModel unitShopItemData)
        {
            Debug.Log("UIManager.UpdateUnitPreviewForShop(" + unitShopItemData.shopItemId + ")");
            ClearUnitPreview();
            UnitModel unitData = null;
            UnitStyle unitStyle = null;
            List<EquipmentSlot> equipmentSlots = PlayerManager.Instance.GetEmptyEquipmentSlotsData();

            // Human, skeleton, goblin and giant entries are assembled from the shop item's own id,
            // type, grade and appearance fields. For any other type, unitStyle stays null and
            // UnitFace receives null.
            if (unitShopItemData.unitType == UnitType.human || unitShopItemData.unitType == UnitType.skeleton || unitShopItemData.unitType == UnitType.goblin || unitShopItemData.unitType == UnitType.giant)
            {
                unitData = new UnitModel();
                unitData.unitId = unitShopItemData.shopItemId;
                unitData.unitType = unitShopItemData.unitType;
                unitData.unitGrade = unitShopItemData.unitGrade;
                unitStyle = new HumanUnitStyle(
                    unitShopItemData.shopItemId,
                    unitShopItemData.hairColor,
                    unitShopItemData.skinColor,
                    unitShopItemData.clothColor,
                    unitShopItemData.hairStyle,
                    unitShopItemData.mustacheStyle,
                    unitShopItemData.clothStyle
                );
            }
            else
            {
                // stage에 등장할 수 있는 unit일 경우
                unitData = RepositoryManager.Instance.GetStageUnit(unitShopItemData.referenceId);
            }

            // Unlike the player preview, the prefab is requested with isPlayer false.
            GameObject previewUnit = ObjectPool.Spawn(PrefabManager.Instance.GetUnitPrefab(unitData, isPlayer: false));

            Transform rootTransform = previewUnit.GetComponent<Transform>();
            rootTransform.SetParent(container_unitpreview);
            rootTransform.localPosition = Vector3.zero;
            rootTransform.localRotation = Quaternion.identity;
            rootTransform.GetComponent<UnitMovement>().body.localRotation = Quaternion.identity;

            rootTransform.GetComponent<UnitThinker>().enabled = false;
            rootTransform.GetComponent<UnitHealth>().enabled = false;
            rootTransform.GetComponent<UnitFace>().Setup(unitData, unitStyle, equipmentSlots, Camp.camp_a);
            rootTransform.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
            if (rootTransform.GetComponentInChildren<UnitFocus>() != null)
            { 
                Destroy(rootTransform.GetComponentInChildren<UnitFocus>().gameObject);
            }
        }
        
        /// <summary>
        /// Empties the preview container shared by both unit previews, the tombstone and the
        /// statue.
        /// </summary>
        public void ClearUnitPreview()
        {
            DestroyChildGameObject(container_unitpreview);
        }

        /// <summary>
        /// Shows the tombstone prefab in place of the preview; it is instantiated, not taken from
        /// ObjectPool.
        /// </summary>
        public void MakeTombstone()
        {
            ClearUnitPreview();

            GameObject newTombstone = Instantiate(tombstonePrefab);
            Transform rootTransform = newTombstone.GetComponent<Transform>();
            rootTransform.SetParent(container_unitpreview);
            rootTransform.localPosition = Vector3.zero;
            rootTransform.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// Shows the statue prefab in the preview container the same way MakeTombstone shows the
        /// tombstone.
        /// </summary>
        public void MakeStatue()
        {
            ClearUnitPreview();

            GameObject newStatue = Instantiate(statuePrefab);
            Transform rootTransform = newStatue.GetComponent<Transform>();
            rootTransform.SetParent(container_unitpreview);
            rootTransform.localPosition = Vector3.zero;
            rootTransform.localRotation = Quaternion.identity;
        }
        
        /// <summary>
        /// Moves the attack-range grid to the unit's map node and fills it with melee and missile
        /// ranges for the unit's weapon and facing. It goes through unitThinker's own references,
        /// including uim.attackRange, rather than this instance's fields.
        /// </summary>
        public void UpdateAttackGrid(UnitThinker unitThinker)
        {
            RoomModel roomData = unitThinker.sm.currentRoomData;
            // The as cast gives null when the weapon slot holds no item or a non-weapon item, and
            // the range methods receive that null. An empty slot list makes the index throw.
            WeaponModel weaponData  = unitThinker.unitEquipment.equipmentSlots[UnitEquipment.weaponSlotIndex].itemData as WeaponModel;
            unitThinker.uim.attackRange.SetAttackRangePosition(roomData, unitThinker.unitMovement.mapNode);
            unitThinker.uim.attackRange.UpdateAttackRange(
                unitThinker.unitHealth.GetAvalableMeleeRange(weaponData, roomData, unitThinker.unitMovement.direction),
                unitThinker.unitHealth.GetAvalableMissileRange(weaponData, roomData, unitThinker.unitMovement.direction));
        }

        public void UpdateSpUI(int maxSp, int currentSp)
        {
            // Slider clamps value to its range, so the maximum is set first; otherwise a value
            // above the old maximum would be cut down. The text reads like 3/10.
            slider_sp.maxValue = maxSp;
            slider_sp.value = currentSp;
            text_sp.text = $"{currentSp}/{maxSp}";
        }

        /// <summary>
        /// Destroys every direct child of parent. Destroy takes effect at the end of the frame, so
        /// those children remain until then, alongside anything added straight after.
        /// </summary>
        public void DestroyChildGameObject(Transform parent)
        {
            List<GameObject> aliveGameObject = new List<GameObject>();

            foreach (Transform child in parent)
            {
                aliveGameObject.Add(child.gameObject);
            }
            // Children are first copied into a list, so destruction is kept apart from walking the
            // Transform's child enumeration.
            aliveGameObject.ForEach(child =>
            {
                Destroy(child);
            });
        }
    }
}
