using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    public class SwitcherComponent : ThingComponent
    {
        public void InitSwitcher(RoomModel roomData, MapNode mapNode, ObjectProperty thingOp)
        {
            this.Init(roomData, mapNode, thingOp);
        }

        public void InteractSwitcher()
        {
            throw new System.NotImplementedException("issue 6");
        }
    }
}
