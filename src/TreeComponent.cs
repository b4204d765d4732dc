using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    public class TreeComponent : ThingComponent
    {
        public RoomComponent roomComponent;

        /// <summary>
        /// roomComponent receives OnTreeFall when the tree falls.
        /// </summary>
        public void InitTree(RoomModel roomData, MapNode mapNode, ObjectProperty thingOp, RoomComponent roomComponent)
        {
            this.Init(roomData, mapNode, thingOp);
            this.roomComponent = roomComponent;
        }

        public void TakeDamage(int damage, Direction direction, UnitThinker from)
        {
            throw new System.NotImplementedException("issue 6");
        }
    }
}
