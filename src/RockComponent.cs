using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    public class RockComponent : ThingComponent
    {
        public RoomComponent roomComponent;

        /// <summary>
        /// roomComponent receives OnRockBreak when the rock breaks.
        /// </summary>
        public void InitRock(RoomModel roomData, MapNode mapNode, ObjectProperty thingOp, RoomComponent roomComponent)
        {
            this.Init(roomData, mapNode, thingOp);
            this.roomComponent = roomComponent;
        }

        public void TakeDamage(int damage, UnitThinker from)
        {
            throw new System.NotImplementedException("issue 6");
        }
    }
}
