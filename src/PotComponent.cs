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
        /// A kick (UnitHealth.KickAttackAction).
        /// </summary>
        public void TakeDamage(int damage)
        {
            throw new System.NotImplementedException("issue 6");
        }

        /// <summary>
        /// An attack or spell on the pot's cell (UnitManager.AttackThingOnGrids).
        /// </summary>
        public void BreakePot()
        {
            throw new System.NotImplementedException("issue 6");
        }
    }
}
