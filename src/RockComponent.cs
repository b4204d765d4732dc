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
            if (thingOp.isDestroyed)
            {
                return;
            }
            int life = (thingOp.life == -1 ? startingLife : thingOp.life) - damage;
            thingOp.life = Mathf.Max(life, 0);
            if (life > 0)
            {
                return;
            }

            thingOp.isDestroyed = true;
            roomData.UpdateStandStatus(mapNode);
            ThingHelper.DropContents(this);
            StartCoroutine(ThingHelper.RemoveAfter(this, breakDuration));
            roomComponent.OnRockBreak(this);
        }
    }
}
