using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// A tower that spawns units of its camp.
    /// </summary>
    public class SpawnTower : TowerComponent
    {
        public bool isPeriodicalThinkActive;
        public Coroutine periodicalThinkCoroutine;

        public void InitSpawnTower(RoomModel roomData, TowerModel towerData, MapNode mapNode, ObjectProperty towerOp, RoomComponent roomComponent)
        {
            this.InitTower(roomData, towerData, mapNode, towerOp, roomComponent);
        }

        public void SpawnTowerTakeDamage(int damage, UnitThinker from, Camp fromCamp)
        {
            this.TakeDamage(damage, from, fromCamp);
        }

        public void SetPeriodicalThinkActive(bool value)
        {
            isPeriodicalThinkActive = value;
            if (periodicalThinkCoroutine != null)
            {
                StopCoroutine(periodicalThinkCoroutine);
                periodicalThinkCoroutine = null;
            }
            if (value)
            {
                throw new System.NotImplementedException("issue 6");
            }
        }
    }
}
