/*
 * Places a grass thing on its cell. CutGrass removes it once and ignores later calls.
 */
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

        /// <summary>
        /// An attack on the grass's cell cuts it away.
        /// </summary>
        public void CutGrass()
        {
            // Stops repeated cuts from updating the cell and starting a second removal.
            if (thingOp.isDestroyed)
            {
                return;
            }
            // Marked destroyed before the cell's stand status is recomputed, so that update
            // already treats the grass as gone. Removal starts with no delay.
            thingOp.isDestroyed = true;
            roomData.UpdateStandStatus(mapNode);
            StartCoroutine(ThingHelper.RemoveAfter(this, 0f));
        }
    }
}
