using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    public class RockComponent : ThingComponent
    {
        public RoomComponent roomComponent;
        public int startingLife = 20;       // a thingOp.life of -1 is full life
        public float breakDuration = 0.5f;

        /// <summary>
        /// roomComponent receives OnRockBreak when the rock breaks.
        /// </summary>
        public void InitRock(RoomModel roomData, MapNode mapNode, ObjectProperty thingOp, RoomComponent roomComponent)
        {
            this.Init(roomData, mapNode, thingOp);
            this.roomComponent = roomComponent;
        }

        /// <summary>
        /// Work damage (a pickaxe); at no life left the rock breaks, leaves its ore and frees its cell.
        /// </summary>
        public void TakeDamage(int damage, UnitThinker from)
        {
            if (!ThingHelper.TakeWorkDamage(this, damage, startingLife))
            {
                return;
            }
            ThingHelper.DropContents(this);
            StartCoroutine(ThingHelper.RemoveAfter(this, breakDuration));
            roomComponent.OnRockBreak(this);
        }
    }
}
