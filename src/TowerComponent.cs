/*
 * Holds a tower's data, camp and life, and lets subclasses run a repeating PeriodicalThink loop.
 * Damage counts life down until the tower dies; it is then marked destroyed, its cell's stand
 * status is updated and RoomComponent.OnTowerDead is told.
 */
using System;
using System.Collections;
using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// Base of every tower: its data, camp and life; dying reports to RoomComponent.OnTowerDead.
    /// </summary>
    public class TowerComponent : Entity
    {
        public TowerType towerType;
        public Camp camp;
        public TowerModel towerData;
        public ObjectProperty towerOp;
        public RoomComponent roomComponent;
        public int life;
        public bool dead;
        public bool isPeriodicalThinkActive;
        public Coroutine periodicalThinkCoroutine;

        protected void InitTower(RoomModel roomData, TowerModel towerData, MapNode mapNode, ObjectProperty towerOp, RoomComponent roomComponent)
        {
            this.Init(roomData, mapNode, towerOp.direction);
            this.towerData = towerData;
            this.towerOp = towerOp;
            this.roomComponent = roomComponent;
            // Type and camp come from their names in towerOp; Enum.Parse throws on a name with no
            // matching member.
            this.towerType = (TowerType)Enum.Parse(typeof(TowerType), towerOp.objectType);
            this.camp = (Camp)Enum.Parse(typeof(Camp), towerOp.camp);
            this.life = towerData.life;
            this.dead = false;
        }

        // Attack and spawn towers act on their own every few seconds (PeriodicalThink).
        public void SetPeriodicalThinkActive(bool value)
        {
            isPeriodicalThinkActive = value;
            // Any running loop is stopped first, so at most one runs and calling with true
            // restarts it.
            if (periodicalThinkCoroutine != null)
            {
                StopCoroutine(periodicalThinkCoroutine);
                periodicalThinkCoroutine = null;
            }
            if (value)
            {
                periodicalThinkCoroutine = StartCoroutine(PeriodicalThink());
            }
        }

        protected virtual IEnumerator PeriodicalThink()
        {
            // Does nothing here; a tower that acts overrides it.
            yield break;
        }

        protected void TakeDamage(int damage, UnitThinker from, Camp fromCamp)
        {
            // A dead tower ignores further hits, so OnTowerDead is not reported again.
            if (dead)
            {
                return;
            }

            life -= damage;
            if (life <= 0)
            {
                // Life is floored at 0: 50 life taking 70 damage ends at 0, not -20.
                life = 0;
                dead = true;
                towerOp.isDestroyed = true;
                roomData.UpdateStandStatus(mapNode);
                roomComponent.OnTowerDead(this, from);
            }
        }
    }
}
