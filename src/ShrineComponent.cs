using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    public class ShrineComponent : ThingComponent
    {
        public void InitShrine(RoomModel roomData, MapNode mapNode, ObjectProperty thingOp)
        {
            this.Init(roomData, mapNode, thingOp);
        }

        public void InteractShrine()
        {
            throw new System.NotImplementedException("issue 6");
        }
    }
}
