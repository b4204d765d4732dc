/*
 * Moves and turns a unit on a room grid. MoveUnit plays the matching animation trigger, moves the
 * unit's entry in the room's occupancy data to the destination and starts MoveUnitCo. That
 * coroutine updates the grid coordinates at once and then slides the transform over the move
 * duration. Turning runs separately through RotateBodyCo. The isUnitMoving and isUnitTurning flags
 * stop a second non-forced move, or a second turn, from starting while one is under way. When a
 * move or turn finishes, the docked player unit's attack-range display is refreshed, and after a
 * move the path-marker target may advance.
 */
using UnityEngine;
using System.Collections;
using System;
using SYNONEX;

namespace EllaLor
{
    public class UnitMovement : MonoBehaviour
    {
        // SM
        private StageManager _sm;
        /// <summary>
        /// Found by tag on first use and then cached. If no object carries the StageManager tag,
        /// this access fails.
        /// </summary>
        public StageManager sm {
            get {
                if (_sm == null) {
                    _sm = GameObject.FindGameObjectWithTag("StageManager").GetComponent<StageManager>();
                }
                return _sm;
            }
        }

        /// <summary>
        /// Default durations in seconds. KnockBack uses them, and MoveUnitCo stretches a move by
        /// 1.5 while the shield is up.
        /// </summary>
        public float moveDuration = .2f;
        public float rotationDuration = .2f;

        private UnitThinker unitThinker;
        public Transform body;
        /// <summary>
        /// isUnitMoving stays true for the length of MoveUnitCo and blocks non-forced moves.
        /// isUnitTurning does the same for RotateBody.
        /// </summary>
        public bool isUnitMoving = false;
        public bool isUnitTurning = false;
        [SerializeField] public MapNode targetMapNode;
        /// <summary>
        /// mapNode holds room-local coordinates, with y growing downward (up is y - 1).
        /// worldMapNode holds the same tile in world coordinates with y flipped, and MoveUnitCo
        /// keeps the two in step.
        /// </summary>
        public MapNode mapNode;
        public MapNode worldMapNode;
        public Direction direction = Direction.up;
        public Coroutine moveCoroutine;

        void Awake()
        {
            // Cached once. MoveUnit and the completion handlers reach health, brain, camp and UI
            // through it.
            unitThinker = GetComponent<UnitThinker>();
        }

        public void Setup(RoomModel _roomData, MapNode _mapNode, MapNode _targetMapNode, Direction _direction){
            this.mapNode = _mapNode;
            this.targetMapNode = _targetMapNode;
            this.direction = _direction;
            this.isUnitMoving = false;
            this.isUnitTurning = false;
            this.SetPosition(_roomData, _mapNode, this.direction);
        }

        public void Setup(RoomModel _roomData, MapNode _mapNode, Direction _direction){
            // The start node doubles as the target node.
            this.Setup(_roomData, _mapNode, _mapNode, _direction);
        }

        /// <summary>
        /// Snaps rotation and position at once. It runs no coroutine and changes neither the flags
        /// nor the occupancy data.
        /// </summary>
        public void SetPosition(RoomModel _roomData, MapNode _mapNode, Direction targetDirection){
            this.SetDirection(targetDirection);
            this.gameObject.transform.position = this.sm.GetPositionFromMapNode(_roomData, _mapNode, "g", false);
        }

        public void SetDirection(Direction direction){
            Quaternion targetRotation = Quaternion.identity;
            // Random.Range with int bounds excludes the upper bound, so 0 to 3 map evenly onto the
            // four directions and SetDirection does not store random as the facing.
            if(direction == Direction.random){      // 방향 커스텀, 랜덤
                int randomValue = UnityEngine.Random.Range(0, 4);
                if(randomValue == 0){
                    direction = Direction.up;
                }else if(randomValue == 1){
                    direction = Direction.right;
                }else if(randomValue == 2){
                    direction = Direction.down;
                }else if (randomValue == 3) {
                    direction = Direction.left;
                }
            }
            // Yaw about the Y axis: up 0, right 90, down 180, left 270. RotateBodyCo uses the same
            // mapping.
            if(direction == Direction.up){
                targetRotation = Quaternion.Euler(0, 0, 0);
            }else if(direction == Direction.right){
                targetRotation = Quaternion.Euler(0, 90, 0);
            }else if(direction == Direction.down){
                targetRotation = Quaternion.Euler(0, 180, 0); 
            }else if(direction == Direction.left){
                targetRotation = Quaternion.Euler(0, 270, 0);
            }
            // Without a body, only the stored direction changes.
            if(this.body != null){
                this.body.transform.rotation = targetRotation;
            }
            this.direction = direction;
        }

        public void MoveUnit(RoomModel beforeRoomData, RoomModel afterRoomData, MapNode beforeMapNode, MapNode afterMapNode, Direction beforeDirection, Direction afterDirection, float moveDuration, float rotateDuration, bool isShieldUp, bool force, bool excuteCallback, Action<UnitThinker, Direction> callBack, bool withRotate = true, MoveType moveType = MoveType.normal, float animationSpeed = 1)
        {
            // With the shield up the unit keeps its old facing, so the rotation step at the end is
            // skipped.
            if(isShieldUp) {
                afterDirection = beforeDirection;
            }
            // The trigger is set even when the move below does not start. Only dash passes
            // animationSpeed.
            if(moveType == MoveType.normal){
                this.unitThinker.unitHealth.SetAnimationTrigger("move", false);
            }else if(moveType == MoveType.dash){
                this.unitThinker.unitHealth.SetAnimationTrigger("move_dash", false, animationSpeed);
            }else if(moveType == MoveType.jump){
                this.unitThinker.unitHealth.SetAnimationTrigger("move_jump", false);
            }else if(moveType == MoveType.backdash){
                this.unitThinker.unitHealth.SetAnimationTrigger("move_backdash", false);
            }else if(moveType == MoveType.push) {
                this.unitThinker.unitHealth.SetAnimationTrigger("move_push", false);
            }else if(moveType == MoveType.teleport){
                this.unitThinker.unitHealth.SetAnimationTrigger("move_teleport", false);
            }
            // This equals force || !isUnitMoving: a forced move always proceeds, and a normal one
            // proceeds only when no move is running.
            if((!force && !isUnitMoving) || force){
                // An inactive object cannot run coroutines, so here nothing moves and the
                // occupancy data stays as it is.
                if(this.gameObject.activeSelf){
                    if(beforeMapNode != afterMapNode){
                        // Within one room the unit's property is taken from beforeMapNode. Across
                        // rooms the source node comes from worldMapNode converted into the old
                        // room's coordinates.
                        if(beforeRoomData == afterRoomData){
                            // A blocked destination ends the call here, before the coroutine
                            // starts and before the rotation at the end.
                            if(!afterRoomData.GetStandStatus(afterMapNode)){
                                return;
                            }
                            ObjectProperty op = afterRoomData.GetUnitOpFromMapNode(beforeMapNode);
                            // The property is written at the destination before the source entry
                            // is cleared.
                            afterRoomData.SetUnitOpToDictionary(afterMapNode, op);
                            afterRoomData.ClearUnitOpFromMapNode(beforeMapNode);
                        }else{
                            MapNode localMapNode = beforeRoomData.GetLocalMapNodeFromWorldMapNode(this.worldMapNode);
                            ObjectProperty op = beforeRoomData.GetUnitOpFromMapNode(localMapNode);
                            afterRoomData.SetUnitOpToDictionary(afterMapNode, op);
                            beforeRoomData.ClearUnitOpFromMapNode(localMapNode);
                        }
                    }

                   
                    // Hides the attack range while the docked player unit moves;
                    // OnUnitMoveCompleteAlways shows it again.
                    if(unitThinker.myCamp == Camp.camp_a && unitThinker.unitData.unitId.Equals(unitThinker.uim.dockPanel.unitId)) 
                        unitThinker.uim.attackRange.SetAttackRangeActive(false);
                    // A forced move stops the running coroutine so that only one drives the
                    // position. The new coroutine sets isUnitMoving again.
                    if(force && moveCoroutine != null) StopCoroutine(moveCoroutine);
                    moveCoroutine = StartCoroutine(MoveUnitCo(afterRoomData, beforeMapNode, afterMapNode, beforeDirection, afterDirection, moveDuration, isShieldUp, excuteCallback, callBack));
                }
            }
            // The turn does not depend on the move branch. A unit that could not move because it
            // was already moving or inactive may still turn, unless the blocked-destination return
            // was taken.
            if(withRotate && beforeDirection != afterDirection){
                this.RotateBody(afterDirection, rotateDuration);
            }
        }

        IEnumerator MoveUnitCo(RoomModel roomData, MapNode beforeMapNode, MapNode afterMapNode, Direction beforeDirection, Direction afterDirection, float _moveDuration, bool isShieldUp, bool excuteCallback, Action<UnitThinker, Direction> callBack)
        {
            this.isUnitMoving = true;
            
            // 현재 물리 위치 갱신
            this.mapNode.x = afterMapNode.x;
            // Grid coordinates change before the slide begins, so anything reading mapNode during
            // the animation already sees the destination.
            this.mapNode.y = afterMapNode.y;
            // World y flips local y. With room y 10 and h 5, local y 0 gives world y 14 and local
            // y 4 gives 10. World x is room x plus local x.
            this.worldMapNode.x = roomData.x + this.mapNode.x;
            this.worldMapNode.y = roomData.y + roomData.h - this.mapNode.y - 1;

            Vector3 initialPosition = this.transform.position;
            Vector3 targetPosition = this.sm.GetPositionFromMapNode(roomData, this.mapNode, "a", this.unitThinker.unitBrain.isFloating);

            // The shield adds half again to the move time: 0.2 s becomes 0.3 s.
            float moveTime = (isShieldUp) ? _moveDuration * 1.5f : _moveDuration;
            float percent = 0;
            // percent grows by deltaTime / moveTime each frame. Vector3.Lerp clamps t to 0..1, so
            // the last pass, with percent just over 1, lands exactly on the target. At 60 fps a
            // 0.2 s move takes about a dozen frames.
            while (percent <= 1)
            {
                percent += Time.deltaTime * (1 / (moveTime));
                this.transform.position = Vector3.Lerp(initialPosition, targetPosition, percent);
                yield return null;
            }
            // The flag clears first, so the handlers and callBack below can start a new non-forced
            // move. The always-run handler comes before the optional one and before the caller's
            // callback.
            this.isUnitMoving = false;
            this.OnUnitMoveCompleteAlways();
            if(excuteCallback){
                this.OnUnitMoveComplete();
            }
            if (callBack != null)
            {
                callBack(this.unitThinker, afterDirection);
            }
            
        }
       
        public void RotateBody(Direction _direction, float duration)
        {
            // While another turn runs or the object is inactive, a turn request is dropped, not
            // queued.
            if (!this.isUnitTurning && this.gameObject.activeSelf)
            {
                StartCoroutine(RotateBodyCo(_direction, duration));
            }
        }
        IEnumerator RotateBodyCo(Direction _direction, float duration)
        {
            this.isUnitTurning = true;
            // The stored facing changes at the start of the turn, so GetFrontMapNode already
            // reports the new tile while the body is still turning.
            this.direction = _direction;
            Quaternion initialRotation = this.body.transform.rotation;
            Quaternion targetRotation = Quaternion.identity;
            if (direction == Direction.up)
            {
                targetRotation = Quaternion.Euler(0, 0, 0);
            }
            else if (direction == Direction.right)
            {
                targetRotation = Quaternion.Euler(0, 90, 0);
            }
            else if (direction == Direction.down)
            {
                targetRotation = Quaternion.Euler(0, 180, 0);
            }
            else if (direction == Direction.left)
            {
                targetRotation = Quaternion.Euler(0, 270, 0);
            }
            float percent = 0;
            // Quaternion.Lerp clamps t, so the final pass ends exactly on the target rotation.
            while (percent <= 1)
            {
                percent += Time.deltaTime * (1 / (duration));
                this.body.transform.rotation = Quaternion.Lerp(initialRotation, targetRotation, percent);
                yield return null;
            }
            this.isUnitTurning = false;
            this.OnUnitRotateComplete();
        }
        /// <summary>
        /// Pushes the unit one tile in the given direction without turning it. Both ends use the
        /// unit's own room, and the shield state decides the move duration.
        /// </summary>
        public void KnockBack(Direction direction){
            MapNode _mapNode = this.mapNode;
            if(direction == Direction.up){
                _mapNode.y = _mapNode.y - 1;
            }else if(direction == Direction.right){
                _mapNode.x = _mapNode.x + 1;
            }else if(direction == Direction.down){
                _mapNode.y = _mapNode.y + 1;
            }else if(direction == Direction.left){
                _mapNode.x = _mapNode.x - 1;
            }
            // Off-grid destinations are ignored; the valid range is 0..w-1 by 0..h-1.
            if(_mapNode.x < 0 || _mapNode.x >= this.unitThinker.roomData.w ||  _mapNode.y < 0 || _mapNode.y >= this.unitThinker.roomData.h) return;

            int beforeWalkHeight = this.unitThinker.roomData.metaNode[this.unitThinker.unitMovement.mapNode.x, this.unitThinker.unitMovement.mapNode.y].walkHeight;
            int afterWalkHeight = this.unitThinker.roomData.metaNode[_mapNode.x, _mapNode.y].walkHeight;
    
            bool isStandable = this.unitThinker.roomData.GetStandStatus(_mapNode);
            // The destination must be standable and at the same height or one step lower. From
            // height 3, heights 3 and 2 pass, while 4 and 1 do not.
            if(isStandable && afterWalkHeight <= beforeWalkHeight && afterWalkHeight > beforeWalkHeight - 2){
                // Not forced, so a knockback that arrives while a move runs does not move the
                // unit.
                this.MoveUnit(this.unitThinker.roomData, this.unitThinker.roomData, this.mapNode, _mapNode, this.direction, this.direction, moveDuration, rotationDuration, this.unitThinker.GetShieldStatus(), false, true, null);
            }
        }
        
        /// <summary>
        /// Runs at the end of each completed move coroutine, whatever excuteCallback says.
        /// </summary>
        public void OnUnitMoveCompleteAlways(){
            if(this.unitThinker.myCamp == Camp.camp_a && this.unitThinker.unitData.unitId.Equals(this.unitThinker.uim.dockPanel.unitId)) {
                this.unitThinker.uim.UpdateAttackGrid(this.unitThinker);
                this.unitThinker.uim.attackRange.SetAttackRangeActive(true);
            }

            // Advances along the room's path markers when the unit is within Manhattan distance 3
            // of its target and a later marker exists. With three markers the index goes 0, 1, 2
            // and then stays at 2.
            if(this.unitThinker.usePfMapNode && this.unitThinker.pfMapNodeIndex < this.sm.currentRoomData.pfMarkerMapNodeList.Count - 1 && this.GetDistanceBetweenMapNode(this.mapNode, this.targetMapNode) < 3){
                this.unitThinker.pfMapNodeIndex++;
                this.targetMapNode = this.sm.currentRoomData.pfMarkerMapNodeList[this.unitThinker.pfMapNodeIndex];
            }
        }

        public void OnUnitMoveComplete(){
            
        }
        /// <summary>
        /// Rebuilds the docked player unit's attack grid for the new facing and shows the range
        /// again.
        /// </summary>
        public void OnUnitRotateComplete(){
            if(this.unitThinker.myCamp == Camp.camp_a && this.unitThinker.unitData.unitId.Equals(this.unitThinker.uim.dockPanel.unitId)){
                this.unitThinker.uim.UpdateAttackGrid(this.unitThinker);
                this.unitThinker.uim.attackRange.SetAttackRangeActive(true);
            }
        }

        /// <summary>
        /// Uses the same neighbour rule as ThingComponent, read from this unit's node and facing.
        /// From (2,3) facing up it gives (2,2).
        /// </summary>
        public MapNode GetFrontMapNode(){
            int x = 0;
            int y = 0;
            if(this.direction == Direction.up){
                x = this.mapNode.x;
                y = this.mapNode.y - 1;
            }else if(this.direction == Direction.right){
                x = this.mapNode.x + 1;
                y = this.mapNode.y;
            }else if(this.direction == Direction.down){
                x = this.mapNode.x;
                y = this.mapNode.y + 1;
            }else if(this.direction == Direction.left){
                x = this.mapNode.x - 1;
                y = this.mapNode.y;
            }
            return new MapNode(x, y);
        }

        /// <summary>
        /// Manhattan distance: (1,2) to (4,0) is 3 + 2 = 5.
        /// </summary>
        private int GetDistanceBetweenMapNode(MapNode mapNodeA, MapNode mapNodeB)
        {
            int distanceX = mapNodeA.x - mapNodeB.x;
            int distanceY = mapNodeA.y - mapNodeB.y;
            return Mathf.Abs(distanceX) + Mathf.Abs(distanceY);
        }
    }
}
