using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// A pickup lying on a cell; UnitThinker.CheckItemGet collects it.
    /// </summary>
    public class FieldItem : Entity
    {
        public string itemId;
        public ObjectProperty itemOp;

        public void Init(RoomModel roomData, MapNode mapNode, ObjectProperty itemOp)
        {
            this.Init(roomData, mapNode, itemOp.direction);
            this.itemOp = itemOp;
            this.itemId = itemOp.objectId;
        }
    }
}
