using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    // On a unit that splits when it dies: spawns its split units where it fell
    public class UnitSplit : MonoBehaviour
    {
        public string splitUnitId;      // a stage unit id
        public int splitCount = 2;

        // From UnitThinker.DeadUnitHelper: the split units take the free cells nearest the fallen one, at its level and camp
        public void SpawnUnit()
        {
            UnitThinker unitThinker = GetComponent<UnitThinker>();
            RoomComponent roomComponent = unitThinker.sm.currentRoomComponent;
            for (int i = 0; i < splitCount; i++)
            {
                MapNode mapNode = roomComponent.GetAvalableGrid(unitThinker.unitMovement.mapNode);
                if (mapNode == new MapNode(-1, -1))
                {
                    return;
                }

                ObjectProperty unitOp = new ObjectProperty();
                unitOp.objectId = splitUnitId;
                unitOp.objectType = RepositoryManager.Instance.GetStageUnit(splitUnitId).unitType.ToString();
                unitOp.level = unitThinker.unitOp.level;
                unitOp.life = -1;
                unitOp.camp = unitThinker.myCamp.ToString();
                unitOp.exp = unitThinker.unitOp.exp / splitCount;
                unitThinker.um.TrySpawnEnemyUnit(splitUnitId, mapNode, unitOp);
            }
        }
    }
}
