/*
 * A trap that fires an arrow every fireInterval seconds from a coroutine started by
 * InitArrowLauncher once the trap fields are set. Each shot walks up to fireRange cells in the
 * trap's direction, stops at the room edge, and lobs a HighAngleProjectile onto the last cell
 * reached, using AttackTower's arc math. The projectile may hit every camp except the launcher's
 * own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// Shoots an arrow along its direction every fireInterval seconds; it hurts every camp but its own.
    /// </summary>
    public class ArrowLauncherComponent : TrapComponent
    {
        public Rigidbody arrowPrefab;
        public int fireRange = 4;           // cells ahead where the arrow comes down
        public float fireInterval = 3f;

        public void InitArrowLauncher(RoomModel roomData, TrapModel trapData, MapNode mapNode, ObjectProperty thingOp)
        {
            this.InitTrap(roomData, trapData, mapNode, thingOp);
            // Stopping first means a second call to InitArrowLauncher does not leave two firing
            // loops running.
            StopAllCoroutines();
            StartCoroutine(FireHelper());
        }

        private IEnumerator FireHelper()
        {
            while (true)
            {
                // The wait comes before Fire, so the first arrow flies fireInterval seconds after
                // init, not at once.
                yield return new WaitForSeconds(fireInterval);
                Fire();
            }
        }

        private void Fire()
        {
            MapNode targetMapNode = mapNode;
            // Example: a trap at x=1 facing left with fireRange 4 steps to x=0, then x=-1 falls
            // outside the room and breaks the loop, so the target is x=0.
            for (int i = 0; i < fireRange; i++)
            {
                MapNode next = GetNextMapNode(targetMapNode);
                if (next.x < 0 || next.x >= roomData.w || next.y < 0 || next.y >= roomData.h)
                {
                    break;
                }
                targetMapNode = next;
            }
            // A trap whose first step already leaves the room keeps its own cell as the target and
            // does not fire.
            if (targetMapNode == mapNode)
            {
                return;
            }

            Vector3 source = transform.position + new Vector3(0f, 0.5f, 0f);
            Vector3 target = sm.GetPositionFromMapNode(roomData, targetMapNode, gameObject.name) + new Vector3(0f, 0.5f, 0f);
            Rigidbody clone = Instantiate(arrowPrefab, source, Quaternion.identity);
            clone.useGravity = true;
            // The arc peaks 0.5 above the higher of launch point and landing point.
            clone.velocity = AttackTower.GetLaunchVelocity(source, target, 0.5f);
            List<GameObject> skipList = new List<GameObject>();
            skipList.Add(gameObject);
            // The mask keeps the low five bits and clears the launcher's own camp bit; for
            // example, a camp value of 2 gives 31 & ~2 = 29.
            Camp enemyMask = (Camp)(31 & ~(int)myCamp);
            clone.GetComponent<HighAngleProjectile>().Init(trapData.attack, 0, enemyMask, null, null, this, skipList, Color.white);
        }

        private MapNode GetNextMapNode(MapNode from)
        {
            if (direction == Direction.up) return new MapNode(from.x, from.y - 1);
            if (direction == Direction.right) return new MapNode(from.x + 1, from.y);
            if (direction == Direction.down) return new MapNode(from.x, from.y + 1);
            return new MapNode(from.x - 1, from.y);
        }
    }
}
