using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// The crystal core of a camp; losing it ends the stage (RoomComponent.OnTowerDead).
    /// </summary>
    public class NexusTower : TowerComponent
    {
        public void InitNexusTower(RoomModel roomData, TowerModel towerData, MapNode mapNode, ObjectProperty towerOp, RoomComponent roomComponent)
        {
            this.InitTower(roomData, towerData, mapNode, towerOp, roomComponent);
        }

        public void NexusTowerTakeDamage(int damage, UnitThinker from, Camp fromCamp)
        {
            this.TakeDamage(damage, from, fromCamp);
        }
    }
}
