using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    public class GrassComponent : ThingComponent
    {
        public void InitGrass(RoomModel roomData, MapNode mapNode, ObjectProperty thingOp)
        {
            this.Init(roomData, mapNode, thingOp);
        }

        public void CutGrass()
        {
            throw new System.NotImplementedException("issue 6");
        }
    }
}
