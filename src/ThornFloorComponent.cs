using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    public class ThornFloorComponent : TrapComponent
    {
        public void InitThornFloor(RoomModel roomData, TrapModel trapData, MapNode mapNode, ObjectProperty thingOp)
        {
            this.InitTrap(roomData, trapData, mapNode, thingOp);
        }
    }
}
