/*
 * A tower that spawns enemy units while it is alive. Every spawnInterval seconds it drops units
 * that are gone or dead from its list, then spawns one if fewer than spawnMax remain. A spawn
 * picks a unit set from the stage by a random range value and a free grid next to the tower. It
 * builds the unit's state and records whatever TrySpawnEnemyUnit returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// A tower that spawns units of the stage's unit set beside itself (UnitManager.TrySpawnEnemyUnit).
    /// </summary>
    public class SpawnTower : TowerComponent
    {

        [Header("Spawn")]
        public float spawnInterval = 10f;
        public int spawnMax = 3;            // its units alive at once
        public List<UnitThinker> spawnedUnits = new List<UnitThinker>();

        public void InitSpawnTower(RoomModel roomData, TowerModel towerData, MapNode mapNode, ObjectProperty towerOp, RoomComponent roomComponent)
        {
            this.InitTower(roomData, towerData, mapNode, towerOp, roomComponent);
            // Cleared so a reused tower does not count units from an earlier stage.
            spawnedUnits.Clear();
            SetPeriodicalThinkActive(true);
        }

        public void SpawnTowerTakeDamage(int damage, UnitThinker from, Camp fromCamp)
        {
            this.TakeDamage(damage, from, fromCamp);
        }

        protected override IEnumerator PeriodicalThink()
        {
            while (!dead)
            {
                yield return new WaitForSeconds(spawnInterval);
                // Drops destroyed, inactive and dead units, which frees room under spawnMax.
                spawnedUnits.RemoveAll(u => u == null || !u.gameObject.activeInHierarchy || u.unitHealth.dead);
                // dead is checked again because the tower may have died during the wait.
                if (!dead && spawnedUnits.Count < spawnMax)
                {
                    SpawnUnit();
                }
            }
        }

        private void SpawnUnit()
        {
            StageModel stageData = sm.currentStage;
            StageUnitSet stageUnitSet = stageData.GetEnemyIdUsingRangeValue(GameManager.Instance.prng.Next(0, stageData.maxStageUnitRangeValue));
            MapNode spawnMapNode = roomComponent.GetAvalableGrid(mapNode);
            // MapNode(-1, -1) means no free grid. The tick is skipped and the next interval tries
            // again.
            if (stageUnitSet == null || spawnMapNode == new MapNode(-1, -1))
            {
                return;
            }

            // as a stage unit (StageManager.ProcessStageUnitData)
            ObjectProperty unitOp = new ObjectProperty();
            unitOp.objectId = stageUnitSet.unitId;
            unitOp.level = stageUnitSet.unitLevel;
            unitOp.objectType = RepositoryManager.Instance.GetStageUnit(stageUnitSet.unitId).unitType.ToString();
            // -1 is full life.
            unitOp.life = -1;
            unitOp.camp = camp.ToString();
            // Exp is set to the unit level, as for other stage units.
            unitOp.exp = stageUnitSet.unitLevel;
            // A null result is added too; the next tick removes it.
            spawnedUnits.Add(sm.um.TrySpawnEnemyUnit(stageUnitSet.unitId, spawnMapNode, unitOp));
        }
    }
}
