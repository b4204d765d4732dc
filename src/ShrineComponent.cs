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

        /// <summary>
        /// A prayer at the shrine gives its offering (its contents) once, as a field item on its cell.
        /// </summary>
        public void InteractShrine()
        {
            ThingHelper.DropContents(this);
        }
    }
}
