/*
 * A trap that, every thornInterval seconds after it is set up, attacks its own cell and plays the
 * thorn effect there, but only when a living unit stands on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// Thorns spring up every thornInterval seconds and hurt the units on its cell, of every camp but its own.
    /// </summary>
    public class ThornFloorComponent : TrapComponent
    {
        public float thornInterval = 2f;

        public void InitThornFloor(RoomModel roomData, TrapModel trapData, MapNode mapNode, ObjectProperty thingOp)
        {
            this.InitTrap(roomData, trapData, mapNode, thingOp);
            // Stops any earlier thorn loop, so initialising the same component again leaves one
            // loop running.
            StopAllCoroutines();
            StartCoroutine(ThornHelper());
        }

        private IEnumerator ThornHelper()
        {
            List<MapNode> range = new List<MapNode>();
            range.Add(mapNode);
            while (true)
            {
                yield return new WaitForSeconds(thornInterval);
                ObjectProperty unitOp = roomData.GetUnitOpFromMapNode(mapNode);
                if (unitOp != null && !unitOp.isDead)
                {
                    // The target mask is 31 with the trap's own camp bit cleared.
                    sm.um.AttackUnitOnGrids(roomData, range, (Camp)(31 & ~(int)myCamp), trapData.attack, 0, mapNode, false, null);
                    sm.um.MakeThornFloorEffect(range);
                }
            }
        }
    }
}
