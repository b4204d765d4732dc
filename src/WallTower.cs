/*
 * A tower whose init and damage methods pass their arguments unchanged to TowerComponent's
 * InitTower and TakeDamage, adding no behaviour of their own.
 */
using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    public class WallTower : TowerComponent
    {
        public void InitWallTower(RoomModel roomData, TowerModel towerData, MapNode mapNode, ObjectProperty towerOp, RoomComponent roomComponent)
        {
            this.InitTower(roomData, towerData, mapNode, towerOp, roomComponent);
        }

        public void WallTowerTakeDamage(int damage, UnitThinker from, Camp fromCamp)
        {
            this.TakeDamage(damage, from, fromCamp);
        }
    }
}
