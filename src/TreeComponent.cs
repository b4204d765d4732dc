using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    public class TreeComponent : ThingComponent
    {
        public RoomComponent roomComponent;
        public int startingLife = 20;       // a thingOp.life of -1 is full life
        public float fallDuration = 1f;

        /// <summary>
        /// roomComponent receives OnTreeFall when the tree falls.
        /// </summary>
        public void InitTree(RoomModel roomData, MapNode mapNode, ObjectProperty thingOp, RoomComponent roomComponent)
        {
            this.Init(roomData, mapNode, thingOp);
            this.roomComponent = roomComponent;
        }

        /// <summary>
        /// Work damage (an axe); at no life left the tree falls the way it was hit, leaves its lumber and frees its cell.
        /// </summary>
        public void TakeDamage(int damage, Direction direction, UnitThinker from)
        {
            if (!ThingHelper.TakeWorkDamage(this, damage, startingLife))
            {
                return;
            }
            SetDirection(direction);
            transform.rotation = transform.rotation * Quaternion.Euler(90f, 0f, 0f);
            ThingHelper.DropContents(this);
            StartCoroutine(ThingHelper.RemoveAfter(this, fallDuration));
            roomComponent.OnTreeFall(this);
        }
    }
}
