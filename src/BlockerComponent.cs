using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// A blocker keeps units off its cell through its thingOp.isObstacle (RoomModel.UpdateStandStatus).
    /// </summary>
    public class BlockerComponent : ThingComponent
    {
        public void InitBlocker(RoomModel roomData, MapNode mapNode, ObjectProperty thingOp)
        {
            this.Init(roomData, mapNode, thingOp);
        }
    }
}
