/*
 * Counts what is left in the room from the room data's object lists and writes each count as text.
 */
using SYNONEX;
using TMPro;
using UnityEngine;

namespace EllaLor
{
    // What is left of the stage's goals in the current room: opponents, enemy towers, trees and rocks
    public class GoalStatus : MonoBehaviour
    {
        public TextMeshProUGUI text_enemy;
        public TextMeshProUGUI text_tower;
        public TextMeshProUGUI text_tree;
        public TextMeshProUGUI text_rock;

        public void UpdateGoalStatus(RoomModel roomData)
        {
            int enemyCount = 0;
            foreach (ObjectProperty unitOp in roomData.unitOpList)
            {
                // Counts any living unit outside camp_a, so units of any other camp count as
                // opponents.
                if (!unitOp.isDead && unitOp.camp != Camp.camp_a.ToString())
                {
                    enemyCount++;
                }
            }

            int towerCount = 0;
            foreach (ObjectProperty towerOp in roomData.towerOpList)
            {
                // Only camp_b towers count here, unlike the unit count, which takes every camp
                // other than camp_a.
                if (!towerOp.isDestroyed && towerOp.camp == Camp.camp_b.ToString())
                {
                    towerCount++;
                }
            }

            int treeCount = 0;
            int rockCount = 0;
            foreach (ObjectProperty thingOp in roomData.thingOpList)
            {
                if (thingOp.isDestroyed)
                {
                    continue;
                }
                // Types are compared by their enum names. Destroyed things were skipped above, and
                // types other than tree and rock are not counted.
                if (thingOp.objectType == ThingType.tree.ToString())
                {
                    treeCount++;
                }
                else if (thingOp.objectType == ThingType.rock.ToString())
                {
                    rockCount++;
                }
            }

            text_enemy.text = enemyCount.ToString();
            text_tower.text = towerCount.ToString();
            text_tree.text = treeCount.ToString();
            text_rock.text = rockCount.ToString();
        }
    }
}
