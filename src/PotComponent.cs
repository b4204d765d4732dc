using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    public class PotComponent : ThingComponent
    {
        public void InitPot(RoomModel roomData, MapNode mapNode, ObjectProperty thingOp)
        {
            this.Init(roomData, mapNode, thingOp);
        }

        /// <summary>
        /// A kick (UnitHealth.KickAttackAction) breaks the pot.
        /// </summary>
        public void TakeDamage(int damage)
        {
            BreakePot();
        }

        /// <summary>
        /// An attack or spell on the pot's cell (UnitManager.AttackThingOnGrids): the pot breaks, leaves what it held and frees its cell.
        /// </summary>
        public void BreakePot()
        {
            if (thingOp.isDestroyed)
            {
                return;
            }
            thingOp.isDestroyed = true;
            roomData.UpdateStandStatus(mapNode);
            ThingHelper.DropContents(this);
            StartCoroutine(ThingHelper.RemoveAfter(this, 0f));
        }
    }
}
