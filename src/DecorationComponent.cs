/*
 * Places a decoration on its cell through ThingComponent.Init and adds no setup of its own.
 */
using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    public class DecorationComponent : ThingComponent
    {
        public void InitDecoration(RoomModel roomData, MapNode mapNode, ObjectProperty thingOp)
        {
            this.Init(roomData, mapNode, thingOp);
        }
    }
}
