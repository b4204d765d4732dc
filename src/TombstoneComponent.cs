using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// The grave a dead player unit leaves; the revive spell consumes it.
    /// </summary>
    public class TombstoneComponent : ThingComponent
    {
        public string unitId = string.Empty;
        public UnitManager um;

        public void InitTombstone(UnitManager um, RoomModel roomData, MapNode mapNode, ObjectProperty thingOp, UnitThinker deadUnitThinker)
        {
            this.Init(roomData, mapNode, thingOp);
            this.um = um;
            this.unitId = deadUnitThinker.unitData.unitId;
        }

        /// <summary>
        /// Frees the cell and takes the tombstone off the room (a pooled copy keeps no unitId).
        /// </summary>
        public void DestroyTombstone()
        {
            RoomComponent roomComponent = sm.currentRoomComponent;
            thingOp.isDestroyed = true;
            roomComponent.RemoveThingGameObject(mapNode, this);
            roomData.ClearThingOpFromMapNode(mapNode, thingOp);
            unitId = string.Empty;
            ObjectPool.Recycle(gameObject);
        }
    }
}
