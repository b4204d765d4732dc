/*
 * Moves a grid-placed thing one cell when kicked. KnockBack computes the neighbouring cell and
 * gives up if that cell is off the room, not standable, higher than the current cell, or two or
 * more levels lower. Otherwise it deregisters the thing from the old cell in both the room
 * component and the room model. It then re-registers the thing under the new cell, adds its object
 * back to the room's thing list and places its transform at the new cell's world position.
 */
using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    public class MoobComponent : ThingComponent
    {
        public void InitMoob(RoomModel roomData, MapNode mapNode, ObjectProperty thingOp)
        {
            this.Init(roomData, mapNode, thingOp);
        }

        /// <summary>
        /// A kick pushes the moob one cell in the kicker's direction, under the same rule as UnitMovement.KnockBack.
        /// </summary>
        public void KnockBack(Direction direction)
        {
            MapNode nextMapNode = mapNode;
            if (direction == Direction.up)
            {
                nextMapNode.y = nextMapNode.y - 1;
            }
            else if (direction == Direction.right)
            {
                nextMapNode.x = nextMapNode.x + 1;
            }
            else if (direction == Direction.down)
            {
                nextMapNode.y = nextMapNode.y + 1;
            }
            else if (direction == Direction.left)
            {
                nextMapNode.x = nextMapNode.x - 1;
            }
            if (nextMapNode.x < 0 || nextMapNode.x >= roomData.w || nextMapNode.y < 0 || nextMapNode.y >= roomData.h) return;

            int beforeWalkHeight = roomData.metaNode[mapNode.x, mapNode.y].walkHeight;
            int afterWalkHeight = roomData.metaNode[nextMapNode.x, nextMapNode.y].walkHeight;
            // Only a level step or a one-level drop is allowed. Example: from walk height 3,
            // targets at height 3 or 2 are accepted, while 4 (higher) and 1 (two lower) are
            // refused.
            if (!roomData.GetStandStatus(nextMapNode) || afterWalkHeight > beforeWalkHeight || afterWalkHeight <= beforeWalkHeight - 2) return;

            RoomComponent roomComponent = sm.currentRoomComponent;
            roomComponent.RemoveThingGameObject(mapNode, this);
            roomData.ClearThingOpFromMapNode(mapNode, thingOp);

            mapNode = nextMapNode;
            roomData.SetThingOpToDictionary(mapNode, thingOp);
            roomComponent.thingGameObjectList.Add(gameObject);
            roomComponent.PutThingGameObjectToDictionary(mapNode, this);
            transform.position = sm.GetPositionFromMapNode(roomData, mapNode, gameObject.name);
        }
    }
}
