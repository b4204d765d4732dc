using System;
using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// A deploy cell of a camp (camp_a's are the player's spawn cells).
    /// </summary>
    public class GreenZoneComponent : ThingComponent
    {
        public Camp camp;

        public void InitGreenZone(RoomModel roomData, MapNode mapNode, ObjectProperty thingOp)
        {
            this.Init(roomData, mapNode, thingOp);
            this.camp = (Camp)Enum.Parse(typeof(Camp), thingOp.camp);
        }
    }
}
