using System;
using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// Base of the traps; trapType is set on the prefab (RoomComponent reads it before Init).
    /// </summary>
    public class TrapComponent : ThingComponent
    {
        public TrapType trapType;
        public TrapModel trapData;
        public Camp myCamp;

        protected void InitTrap(RoomModel roomData, TrapModel trapData, MapNode mapNode, ObjectProperty thingOp)
        {
            this.Init(roomData, mapNode, thingOp);
            this.trapData = trapData;
            this.myCamp = string.IsNullOrEmpty(thingOp.camp) ? Camp.none : (Camp)Enum.Parse(typeof(Camp), thingOp.camp);
        }
    }
}
