using System.Collections;
using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// What the destroyed things share: dropping their contents and leaving the room.
    /// </summary>
    public static class ThingHelper
    {
        /// <summary>
        /// Work damage (an axe, a pickaxe) against a tree's or rock's life, -1 being full life: true when it is used up,
        /// the thing then destroyed and its cell freed.
        /// </summary>
        public static bool TakeWorkDamage(ThingComponent thing, int damage, int startingLife)
        {
            ObjectProperty thingOp = thing.thingOp;
            if (thingOp.isDestroyed)
            {
                return false;
            }
            int life = (thingOp.life == -1 ? startingLife : thingOp.life) - damage;
            thingOp.life = Mathf.Max(life, 0);
            if (life > 0)
            {
                return false;
            }
            thingOp.isDestroyed = true;
            thing.roomData.UpdateStandStatus(thing.mapNode);
            return true;
        }

        /// <summary>
        /// The thing's contents (lumber, ore, a chest's item) as a field item on its cell, once.
        /// </summary>
        public static void DropContents(ThingComponent thing)
        {
            ObjectProperty thingOp = thing.thingOp;
            if (string.IsNullOrEmpty(thingOp.contents))
            {
                return;
            }
            ItemModel itemData = RepositoryManager.Instance.GetItemData(thingOp.contents);
            ObjectProperty itemOp = new ObjectProperty();
            itemOp.objectId = itemData.itemId;
            itemOp.objectType = itemData.itemType.ToString();
            itemOp.direction = Direction.down;
            itemOp.quantity = Mathf.Max(1, thingOp.quantity);
            thing.sm.currentRoomComponent.AddFieldItemDynamically(itemData.itemId, itemOp, thing.mapNode);
            thingOp.contents = string.Empty;
        }

        /// <summary>
        /// Takes a destroyed thing off the room after delay seconds: never at once, since the callers
        /// (UnitHealth's actions, UnitManager.AttackThingOnGrids) loop over the cell's things.
        /// </summary>
        public static IEnumerator RemoveAfter(ThingComponent thing, float delay)
        {
            yield return new WaitForSeconds(delay);
            thing.sm.currentRoomComponent.RemoveThingGameObject(thing.mapNode, thing);
            thing.roomData.ClearThingOpFromMapNode(thing.mapNode, thing.thingOp);
            ObjectPool.Recycle(thing.gameObject);
        }
    }
}
