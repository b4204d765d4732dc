using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// A tower that shoots HighAngleProjectiles at enemies in range.
    /// </summary>
    public class AttackTower : TowerComponent
    {
        public float rate_attack;
        public float rate_magic;
        public bool isPeriodicalThinkActive;
        public Coroutine periodicalThinkCoroutine;

        public void InitAttackTower(RoomModel roomData, TowerModel towerData, MapNode mapNode, ObjectProperty towerOp, RoomComponent roomComponent)
        {
            this.InitTower(roomData, towerData, mapNode, towerOp, roomComponent);
        }

        public void AttackTowerTakeDamage(int damage, UnitThinker from, Camp fromCamp)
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
