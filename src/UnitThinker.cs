/*
 * Drives one unit by wiring its movement, health, face and equipment components together and
 * handing each frame, plus a periodic coroutine, to a UnitBrain. It turns path results into
 * single-tile steps through UnitMovement. The full Setup assigns brain, camps and projectiles and
 * subscribes the room to item pickups, while the lighter overload only repositions the unit and
 * rebuilds face and health. Death runs as a delayed coroutine that clears the grid, drops rewards,
 * updates the manager lists and returns the object to the pool. Static helpers read and edit Camp
 * bit masks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SYNONEX;
using System;
using System.Linq;

namespace EllaLor
{
    public class UnitThinker : MonoBehaviour
    {

        // SM
        private StageManager _sm;
        /// <summary>
        /// Each manager is found by tag on first access and cached in its backing field.
        /// </summary>
        public StageManager sm {
            get {
                if (this._sm == null) {
                    this._sm = GameObject.FindGameObjectWithTag("StageManager").GetComponent<StageManager>();
                }
                return this._sm;
            }
        }
        // UM
        private UnitManager _um;
        public UnitManager um {
            get {
                if (this._um == null) {
                    this._um = GameObject.FindGameObjectWithTag("UnitManager").GetComponent<UnitManager>();
                }
                return this._um;
            }
        }
        // UIM
        private UIManager _uim;
        public UIManager uim {
            get {
                if (this._uim == null) {
                    this._uim = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
                }
                return this._uim;
            }
        }
        
        public RoomModel roomData;
        public UnitModel unitData;

        [Header("Brain")]
        public UnitBrain unitBrain;

        /// <summary>
        /// The full Setup overwrites both values; the defaults here apply only before it runs.
        /// </summary>
        public int projectileCapacity = 10;
        public int remainProjectile = 10;
        [Header("Shield")]
        public bool isShield = false;

        public UnitThinker combatTarget;
        public ThingComponent workTarget;
        public FieldItem fieldItem;
        /// <summary>
        /// -1 together with usePfMapNode false means path markers are not followed. The full Setup
        /// starts the index at 0, and UnitMovement advances it as markers are reached.
        /// </summary>
        public int pfMapNodeIndex = -1;
        public bool usePfMapNode = false;
        public bool isForceMove = false;

        [Header("UnitComponent")]
        public UnitMovement unitMovement;
        public UnitHealth unitHealth;
        public UnitFace unitFace;
        public UnitEquipment unitEquipment;
        public ObjectProperty unitOp;
        public bool GetShieldStatus(){
            return this.isShield;
        }
        /// <summary>
        /// Keeps the flag and the animator's isShield parameter in step. KnockBack passes the flag
        /// on to MoveUnit.
        /// </summary>
        public void SetShieldStatus(bool value){
            this.isShield = value;
            this.unitHealth.animator.SetBool("isShield", value);
        }
        
        [Header("Camp")]
        public Camp myCamp;
        /// <summary>
        /// Bit masks of Camp values, read with GetCampMaskStatus.
        /// </summary>
        public Camp allyMask;
        public Camp enemyMask;
        public Coroutine periodicalThinkCoroutine;
        public bool isPeriodicalThinkActive = false;

        /// <summary>
        /// path is the last successful result, and targetIndex marks its next node for the gizmo
        /// drawing. cachedPath holds the steps left after OnPathFound starts the first one.
        /// </summary>
        public MapNode[] path;
        public int targetIndex;
        public bool drawPathFindingGizmos = false;
        public Pathfinding.PathRequestType lastPathRequestType;
        public MapNode[] cachedPath;
        public bool lastPathSuccess;


        /// <summary>
        /// isDeadAnimation stops OnPathFound from restarting periodic thinking during the death
        /// delay. deadAnimationTime is that delay in seconds.
        /// </summary>
        private bool isDeadAnimation = false;
        private float deadAnimationTime = 2;
        public Coroutine deadUnitHelper;

        /// <summary>
        /// Fired once for each item picked up in CheckItemGet. The full Setup replaces all
        /// subscribers with the current room's handler.
        /// </summary>
        public event GetItemHandler OnGetItem;
        public delegate void GetItemHandler(UnitThinker unitThinker, string itemId, int quantity);


        public bool unitThinkerLog;

        void Awake()
        {
            // Sibling components are looked up once, and Setup and the coroutines use them from
            // then on.
            this.unitMovement = GetComponent<UnitMovement>();
            this.unitHealth = GetComponent<UnitHealth>();
            this.unitFace = GetComponent<UnitFace>();
            this.unitEquipment = GetComponent<UnitEquipment>();
        }

        void OnEnable()
        {
            // Without a brain the component disables itself, which also stops Update. If the
            // component was disabled, setting enabled in the full Setup runs this again and
            // initializes the new brain.
            if (!this.unitBrain)
            {
                this.enabled = false;
                return;
            }

            this.unitBrain.Initialize(this);
        }

        public void Setup(UnitModel unitData, UnitStyle unitStyle, RoomModel roomData, MapNode mapNode, MapNode targetMapNode, bool usePfMapNode, bool isForceMove, Direction direction, UnitBrain unitBrain, ObjectProperty unitOp, List<EquipmentSlot> equipmentSlots, Camp myCamp, Camp allyMask, Camp enemyMask, RoomComponent roomComponent){
            this.unitData = unitData;
            this.roomData = roomData;

            this.unitBrain = unitBrain;

            this.unitOp = unitOp;

            this.myCamp = myCamp;
            this.allyMask = allyMask;
            this.enemyMask = enemyMask;

            this.usePfMapNode = usePfMapNode;
            // Per-spawn path state is reset so a reused object starts fresh: marker index 0, no
            // cached path and no request type.
            this.pfMapNodeIndex = 0;
            this.isForceMove = isForceMove;

            this.cachedPath = null;
            this.lastPathRequestType = Pathfinding.PathRequestType.none;

            UnitUpgrade unitUpgrade = RepositoryManager.Instance.GetUnitUpgrade(unitData.unitType, unitOp.level);

            // Capacity is 8 plus the upgrade bonus for this unit type and level, and the unit
            // starts holding 8. A bonus of 2 gives 8 out of 10.
            int initialProjectileCapacity = 8;
            this.projectileCapacity = initialProjectileCapacity + unitUpgrade.capacity;
            this.remainProjectile = initialProjectileCapacity;

            // Movement is placed first; face, equipment and health follow.
            this.unitMovement.Setup(roomData, mapNode, targetMapNode, direction);

            if(this.unitFace != null){
                this.unitFace.Setup(unitData, unitStyle, equipmentSlots, myCamp);
                // Removes any shield left over from an earlier use.
                this.SetShieldActive(false);
            }

            this.unitEquipment.Setup(unitData, equipmentSlots);
            this.unitHealth.Setup(unitData, equipmentSlots, unitOp, myCamp, roomComponent);

            // Runs after unitHealth.Setup so that the health UI, when present, shows the starting
            // count.
            this.SetProjectileCount(this.remainProjectile);

            // isDeadAnimation is cleared so that path results can resume periodic thinking.
            this.enabled = true;
            this.isDeadAnimation = false;

            // Clearing before subscribing leaves exactly one handler, even when the same pooled
            // object is set up again in another room.
            this.OnGetItem = null;
            this.OnGetItem += roomComponent.OnUnitGetItem;
        }

        /// <summary>
        /// Repositions the unit and rebuilds face and health. It leaves the brain, camps,
        /// projectiles, equipment component and OnGetItem as they are, and turns path markers off.
        /// </summary>
        public void Setup(UnitModel unitData, UnitStyle unitStyle, RoomModel roomData, MapNode mapNode, bool isForceMove, Direction direction, ObjectProperty unitOp, RoomComponent roomComponent)
        {
            this.unitData = unitData;
            this.roomData = roomData;

            this.unitOp = unitOp;

            this.usePfMapNode = false;
            this.pfMapNodeIndex = -1;
            this.isForceMove = isForceMove;

            this.unitMovement.Setup(roomData, mapNode, direction);

            if(this.unitFace != null){
                // The face gets empty equipment slots, while health receives this unit's slots
                // from the player data.
                this.unitFace.Setup(unitData, unitStyle, PlayerManager.Instance.GetEmptyEquipmentSlotsData(), this.myCamp);
                this.SetShieldActive(false);
            }

            List<EquipmentSlot> equipmentSlots = PlayerManager.Instance.GetEquipmentSlotsData(true, unitData.unitId);
            this.unitHealth.Setup(unitData, equipmentSlots, unitOp, this.myCamp, roomComponent);
        }

        void Start()
        {
                        
        }
        void Update()
        {
            if (this.unitBrain != null)
            {
                // The brain thinks every frame.
                this.unitBrain.Think(this);
            }
        }

        public int GetProjectileCount(){
            return this.remainProjectile;
        }

        public void SetProjectileCount(int value){
            // Clamped to 0..projectileCapacity. With capacity 10, a request of 12 stores 10 and -1
            // stores 0.
            this.remainProjectile = Mathf.Clamp(value, 0, this.projectileCapacity);
            if (this.unitHealth.healthUI != null)
            {
                this.unitHealth.healthUI.UpdateCapacityValue(this.GetProjectileCount());
            }
        }

        public void SetPeriodicalThinkActive(bool value)
        {
            // This field holds at most one periodic coroutine, and the previous one is stopped
            // before the brain starts another. With no brain, only the flag changes.
            this.isPeriodicalThinkActive = value;

            if (this.unitBrain != null)
            {
                if (value == true)
                {
                    if(this.periodicalThinkCoroutine != null)
                    {
                        StopCoroutine(this.periodicalThinkCoroutine);
                    }
                    this.periodicalThinkCoroutine = this.unitBrain.PeriodicalThink(this);
                }
                else
                {
                    if(this.periodicalThinkCoroutine != null)
                    {
                        StopCoroutine(this.periodicalThinkCoroutine);
                    }
                }
            }
        }

        /// <summary>
        /// Treats each Camp value as a single bit at position log2 of the value, and keeps the
        /// values whose bit is set in the mask. A mask of 5 yields values 1 and 4 but not 2.
        /// </summary>
        public static Camp[] GetCampArrayFromCampMask(Camp mask)
        {
            List<Camp> list = new List<Camp>();

            IEnumerable<Camp> values = EnumUtil.GetValues<Camp>();
            foreach (var value in values)
            {
                bool isIn = ((int)mask >> (int)Math.Log((int)value, 2) & 1) == 1;
                if (isIn)
                {
                    list.Add(value);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Adds or subtracts the camp's value only when its bit actually changes. Mask 2 with camp
        /// 4 made active becomes 6, and a second call leaves it at 6.
        /// </summary>
        public static void SetCampMaskStatus(ref Camp mask, Camp camp, bool active)
        {
            bool current = GetCampMaskStatus(mask, camp);
            if (current && !active)
            {
                mask = mask - (int)camp;
            }
            else if (!current && active)
            {
                mask = mask + (int)camp;
            }
        }

        /// <summary>
        /// Shift binds tighter than &amp;, so this computes (mask &gt;&gt; log2(camp)) &amp; 1.
        /// Mask 6 with camp 4 gives (6 &gt;&gt; 2) &amp; 1 = 1.
        /// </summary>
        public static bool GetCampMaskStatus(Camp mask, Camp camp)
        {
            return ((int)mask >> (int)Math.Log((int)camp, 2) & 1) == 1;
        }

        /// <summary>
        /// Draws the remaining path in the editor: first from the unit to path[targetIndex], then
        /// between consecutive nodes. path[i-1] is read only for nodes after targetIndex, so a
        /// targetIndex of 0 stays in range.
        /// </summary>
        public void OnDrawGizmos()
        {
            if (this.drawPathFindingGizmos)
            {
                Vector3 offset = new Vector3(0, .5f, 0);
                if (this.path != null)
                {
                    for (int i = this.targetIndex; i < path.Length; i++)
                    {
                        Gizmos.color = Color.black;

                        if (i == this.targetIndex)
                        {
                            Gizmos.DrawLine(this.transform.position + offset, this.sm.GetPositionFromMapNode(this.roomData, path[i], "h", false) + offset);
                        }
                        else
                        {
                            Gizmos.DrawLine(this.sm.GetPositionFromMapNode(this.roomData, path[i-1], "i", false) + offset, this.sm.GetPositionFromMapNode(this.roomData, path[i], "j", false) + offset);
                        }
                    }
                }
            }
        }

        public void OnPathFound(UnitThinker unitThinker, MapNode[] newPath, bool pathSuccessful, Pathfinding.PathRequestType pathRequestType)
        {
            // Recorded even when the result is discarded below.
            this.lastPathRequestType = pathRequestType;
            this.lastPathSuccess = pathSuccessful;

            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();

            if (unitThinker == null)
            {
                Log("UnitThinker.OnPathFound : unitThinker is null so return");
                return;
            }
               
            // Periodic thinking restarts only for an active unit that is not dying and only
            // outside stage loading.
            if (unitThinker.gameObject.activeInHierarchy && !unitThinker.isDeadAnimation && !pm.isLoadingStage)
            {
                this.SetPeriodicalThinkActive(true);
            }

            if (pathSuccessful)
            {
                this.path = newPath;

                // An empty path replaces the stored path but starts no step.
                if(this.path.Length > 0){

                    Direction beforeDirection = this.unitMovement.direction;
                    // The facing comes from the first step, with y growing downward. From (3,5), a
                    // step to (3,6) gives down and a step to (4,5) gives right. A first node that
                    // differs on both axes leaves up.
                    Direction afterDirection = Direction.up;
                    // X축 방향으로 이동하는 상황
                    if(this.unitMovement.mapNode.x == newPath[0].x){
                        // 아래쪽 방향으로 이동하는 상황
                        if(this.unitMovement.mapNode.y < newPath[0].y){
                            afterDirection = Direction.down;
                        }
                        // 위쪽 방향으로 이동하는 상황
                        else{
                            afterDirection = Direction.up;
                        }
                    }
                    // Y축 방향으로 이동하는 상황
                    else if (this.unitMovement.mapNode.y == newPath[0].y){
                        // 오른쪽 방향으로 이동하는 상황
                        if(this.unitMovement.mapNode.x < newPath[0].x){
                            afterDirection = Direction.right;
                        }
                        // 왼쪽 방향으로 이동하는 상황
                        else{
                            afterDirection = Direction.left;
                        }
                    }

                    // 중간에 경유하지 않고 턴과 무브를 동시에
                    if(this.unitBrain.rotationType == UnitTurn.turnandmove){
                        // Turns and moves in one call. The first node is used up, so cachedPath
                        // starts at the second. The move is not forced, so it does not start while
                        // an earlier move is still running.
                        this.unitMovement.MoveUnit
                        (this.roomData, this.roomData, 
                        this.unitMovement.mapNode, newPath[0], 
                        beforeDirection, afterDirection, 
                        this.unitMovement.moveDuration, this.unitMovement.rotationDuration, 
                        false, false, false, null);
                        this.cachedPath = newPath.Skip(1).ToArray();
                    }
                    // 중간에 경유하면서 무브 -> 턴 분리
                    else if(this.unitBrain.rotationType == UnitTurn.turnthenmove){
                        // When the facing must change, the move targets the current node, so only
                        // the turn takes effect and the full path stays cached for the next step.
                        // Otherwise the unit steps to newPath[0], and that node is dropped.
                        this.unitMovement.MoveUnit
                        (this.roomData, this.roomData, 
                        this.unitMovement.mapNode, ((beforeDirection != afterDirection) ? unitMovement.mapNode : newPath[0]),
                        beforeDirection, afterDirection, 
                        this.unitMovement.moveDuration, this.unitMovement.rotationDuration, 
                        false, false, false, null);
                        this.cachedPath = ((beforeDirection != afterDirection) ? newPath : newPath.Skip(1).ToArray());
                    }
                }
            }
        }
        /// <summary>
        /// Stops periodic thinking, marks the unit and its property dead, and restarts the removal
        /// coroutine so that this field holds only one.
        /// </summary>
        public void DeadUnit(){
            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();

            this.SetPeriodicalThinkActive(false);

            this.isDeadAnimation = true;
            this.unitOp.isDead = true;

            if (this.deadUnitHelper != null)
                StopCoroutine(this.deadUnitHelper);

            this.deadUnitHelper = StartCoroutine(this.DeadUnitHelper());
        }

        private IEnumerator DeadUnitHelper()
        {
            PlayManager pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();

            yield return new WaitForSeconds(this.deadAnimationTime);           // 유닛 사망시 사라지는 애니메이션 시간

            // Occupancy is cleared only after the delay, so the tile stays taken during the death
            // animation.
            this.roomData.ClearUnitOpFromMapNode(this.unitMovement.mapNode);

            // Rewards, tombstones and toasts are skipped while a stage is loading.
            if (!pm.isLoadingStage)
            {
                this.SpawnReward();
            }
                
            if (this.myCamp == Camp.camp_a)
            {
                // A player unit that was not revived leaves a tombstone and a toast. A revived one
                // instead triggers the ghost check.
                if (!this.unitOp.isRevived){
                    if (!pm.isLoadingStage)
                    {
                        this.um.SpawnTombstone(this);
                        this.uim.toastPanel.AddToast(string.Format(LanguageManager.Instance.GetTranslate("toast_unit_dead"),this.unitData.name), 3f, ToastType.danger, "smallicon_54");
                    }
                }
                else{
                    if(pm != null){
                        pm.CheckAllUnitGhost();
                    }
                }
            }





            // 사망시 애니메이션 (hit 트리거가 없는경우 죽었다가 무덤 되는 과정이 눈에 티가남. 하지만 그런거 신경 x)
            bool hasInitParam = false;
            // The init trigger fires only when the animator defines a parameter of that name.
            foreach (var param in this.unitHealth.animator.parameters)
            {
                if (param.name.Equals("init"))
                {
                    hasInitParam = true;
                    break;
                }
            }

            if(hasInitParam){
                this.unitHealth.SetAnimationTrigger("init", false, 1);                           
            }
            

            // Player units leave all three spawn collections. camp_b units leave the opponent list
            // only when flagged as opponent units.
            if (this.myCamp == Camp.camp_a)
            {
                this.um.spawnedPlayerUnitIdList.Remove(this.unitData.unitId);
                this.um.playerUnitComponents.Remove(this);
                this.um.playerUnitComponentDictionary.Remove(this.unitData.unitId);
            }
            else if (this.myCamp == Camp.camp_b && this.unitOp.isOpponentUnit == true)
            {
                this.um.opponentUnitComponents.Remove(this);
            }

            // A UnitSplit component, when present, spawns its units before the object is recycled.
            UnitSplit unitSplit = gameObject.GetComponent<UnitSplit>();
            if (unitSplit != null)
            {
                unitSplit.SpawnUnit();
            }
            pm.pum.UpdateUnitCountUI();
            // Recycling is the last step, taken right after the unit-count UI update.
            ObjectPool.Recycle(this.gameObject);
        }

        void OnDisable()
        {
            // Stops the coroutines tied to this unit and drops the field item reference, so a
            // pooled object does not carry it into its next use.
            if (this.unitHealth.healthUI != null && this.unitHealth.healthUI.messageCoroutine != null)
                StopCoroutine(this.unitHealth.healthUI.messageCoroutine);

            if (this.deadUnitHelper != null)
                StopCoroutine(this.deadUnitHelper);

            this.fieldItem = null;
        }

        public void SpawnReward()
        {

            // There is no reward when contents is null or empty. Otherwise a field item with the
            // stored quantity, facing down, appears on the unit's tile in the current room.
            if(this.unitOp.contents != null && !this.unitOp.contents.Equals(String.Empty)){
                string objectId = this.unitOp.contents;
                RoomComponent roomComponent = this.sm.currentRoomComponent;
                ObjectProperty op = new ObjectProperty();
                ItemModel itemData = RepositoryManager.Instance.GetItemData(objectId);
                op.objectId = itemData.itemId;
                op.objectType = itemData.itemType.ToString();
                op.direction = Direction.down;
                op.quantity = this.unitOp.quantity;
                roomComponent.AddFieldItemDynamically(itemData.itemId, op, this.unitMovement.mapNode);
            }
        }

        public void SetShieldActive(bool value)
        {
            // True creates a shield from the prefab only when none is attached, parented to the
            // unit at its origin. False destroys the attached shield.
            if (value)
            {
                if (this.unitFace.shieldSpell == null)
                {
                    Transform prefabShieldSpell = Instantiate<Transform>(PrefabManager.Instance.shieldSpell);
                    prefabShieldSpell.SetParent(this.transform);
                    prefabShieldSpell.localPosition = Vector3.zero;
                    this.unitFace.shieldSpell = prefabShieldSpell;
                }
            }
            else
            {
                if (this.unitFace.shieldSpell != null)
                {
                    Destroy(this.unitFace.shieldSpell.gameObject);
                }
            }
        }

        /// <summary>
        /// 아이템 있는지 체크
        /// </summary>
        public void CheckItemGet(MapNode targetMapNode)
        {
            RoomModel roomData = this.sm.currentRoomData;
            RoomComponent roomComponent = this.sm.currentRoomComponent;
            List<FieldItem> itemGameObjectList = roomComponent.GetItemGameObjectFromDictionary(targetMapNode);
            List<FieldItem> removeList = new List<FieldItem>();
            
            // Only items whose own mapNode equals targetMapNode are taken. Each one fires
            // OnGetItem with its quantity, is marked destroyed, goes back to the pool and is
            // announced with a floating message.
            if (itemGameObjectList != null && itemGameObjectList.Count > 0)
            {
                foreach (FieldItem itemGameObject in itemGameObjectList)
                {
                    if(itemGameObject != null && itemGameObject.mapNode != targetMapNode)
                    {
                        continue;
                    }

                    if (itemGameObject != null)
                    {
                        ItemModel getItemData = RepositoryManager.Instance.GetItemData(itemGameObject.itemId);

                        // Delegate
                        OnGetItem.Invoke(this, getItemData.itemId, itemGameObject.itemOp.quantity);
                        
                        itemGameObject.itemOp.isDestroyed = true;
                        ObjectPool.Recycle(itemGameObject.gameObject);

                        removeList.Add(itemGameObject);

                        //Hud
                        this.uim.MakeCanvasMessageHud(transform, "+" + itemGameObject.itemOp.quantity.ToString() + " " + getItemData.name, new Vector3(0,1.5f, 0), Color.white, Color.black);
                    }
                    else
                    {
                        Debug.LogError("왜 null이 여기에서 나오냐!!!");
                    }
                }

                // Removal waits until the loop ends, so the list being enumerated does not change
                // during the foreach if RemoveItemGameObject edits that same list.
                for (int i = 0; i < removeList.Count; i++)
                {
                    roomComponent.RemoveItemGameObject(targetMapNode, removeList[i]);
                }
            }
        }

        public void Log(string message)
        {
            // Writes only when unitThinkerLog is on.
            if (unitThinkerLog)
            {
                Debug.Log(message);
            }
        }
    }
}
