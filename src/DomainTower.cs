using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    public class DomainTower : TowerComponent
    {
        /// <summary>
        /// Unlike the other towers it gets no RoomComponent: it reports to the stage's current room.
        /// </summary>
        public void InitDomainTower(RoomModel roomData, TowerModel towerData, MapNode mapNode, ObjectProperty towerOp)
        {
            this.InitTower(roomData, towerData, mapNode, towerOp, sm.currentRoomComponent);
        }

        public void DomainTowerTakeDamage(int damage, UnitThinker from, Camp fromCamp)
        {
            this.TakeDamage(damage, from, fromCamp);
        }
    }
}
