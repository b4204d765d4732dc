using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    public class ArrowLauncherComponent : TrapComponent
    {
        public void InitArrowLauncher(RoomModel roomData, TrapModel trapData, MapNode mapNode, ObjectProperty thingOp)
        {
            this.InitTrap(roomData, trapData, mapNode, thingOp);
        }
    }
}
