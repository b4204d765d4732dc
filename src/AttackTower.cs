/*
 * A tower whose think loop, started through InitAttackTower, wakes every attackInterval seconds,
 * picks the nearest living hostile unit in its room by grid distance and fires an arcing
 * HighAngleProjectile at it. GetLaunchVelocity is public and static, so the arrow trap uses the
 * same arc math. Damage to the tower goes through AttackTowerTakeDamage into TakeDamage.
 */
using System.Collections;
using System.Collections.Generic;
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

        [Header("Attack")]
        public Rigidbody arrowPrefab;
        public int attackRange = 4;         // cells, counted along the grid
        public float attackInterval = 2f;

        public void InitAttackTower(RoomModel roomData, TowerModel towerData, MapNode mapNode, ObjectProperty towerOp, RoomComponent roomComponent)
        {
            this.InitTower(roomData, towerData, mapNode, towerOp, roomComponent);
            SetPeriodicalThinkActive(true);
        }

        public void AttackTowerTakeDamage(int damage, UnitThinker from, Camp fromCamp)
        {
            this.TakeDamage(damage, from, fromCamp);
        }

        protected override IEnumerator PeriodicalThink()
        {
            while (!dead)
            {
                // The wait comes first, so dead is checked again after it before the tower picks a
                // target and fires.
                yield return new WaitForSeconds(attackInterval);
                UnitThinker target = GetClosestEnemy();
                if (target != null && !dead)
                {
                    Fire(target);
                }
            }
        }

        // the closest living unit in range that is hostile to this tower's camp
        private UnitThinker GetClosestEnemy()
        {
            UnitThinker result = null;
            // Starting one past the range means only units within attackRange can win: with 4, a
            // unit 4 cells away is taken and one 5 away is not. Because the comparison is strict,
            // a tie keeps the unit found first.
            int minDistance = attackRange + 1;
            foreach (GameObject unitObj in roomComponent.unitGameObjectList)
            {
                UnitThinker unitThinker = unitObj.GetComponent<UnitThinker>();
                // Skips objects without a UnitThinker, dead units, units of the tower's own camp,
                // and units whose enemy mask does not include the tower's camp.
                if (unitThinker == null || unitThinker.unitHealth.dead || unitThinker.myCamp == camp || !UnitThinker.GetCampMaskStatus(unitThinker.enemyMask, camp))
                {
                    continue;
                }
                MapNode node = unitThinker.unitMovement.mapNode;
                // Grid distance is the sum of the x and y differences: a unit at (3,5) and a tower
                // at (1,4) are 2+1 = 3 cells apart.
                int distance = Mathf.Abs(node.x - mapNode.x) + Mathf.Abs(node.y - mapNode.y);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    result = unitThinker;
                }
            }
            return result;
        }

        private void Fire(UnitThinker target)
        {
            Vector3 source = transform.position + new Vector3(0f, 1.5f, 0f);
            Vector3 targetPosition = target.transform.position + new Vector3(0f, 0.5f, 0f);
            Rigidbody clone = Instantiate(arrowPrefab, source, Quaternion.identity);
            clone.useGravity = true;
            clone.velocity = GetLaunchVelocity(source, targetPosition, 1f);
            List<GameObject> skipList = new List<GameObject>();
            skipList.Add(gameObject);
            // The projectile's enemy mask is only the target's camp, and its colour comes from
            // RepositoryManager by the tower camp's name.
            clone.GetComponent<HighAngleProjectile>().Init(towerData.attack, 0, target.myCamp, null, this, null, skipList, RepositoryManager.Instance.GetColor(camp.ToString()));
        }

        /// <summary>
        /// The start velocity of an arc that rises altitude metres above the higher end and comes down on target.
        /// </summary>
        public static Vector3 GetLaunchVelocity(Vector3 source, Vector3 target, float altitude)
        {
            // Physics.gravity.y is negative, so gravity here is a positive magnitude.
            float gravity = -Physics.gravity.y;
            float dy = target.y - source.y;
            // The peak sits altitude above whichever end is higher: measured from the target when
            // it is higher, otherwise from the source.
            float height = altitude + Mathf.Max(0f, dy);
            // Flight time is the rise to the peak plus the fall from the peak to the target. With
            // gravity 9.81, both ends at equal height and altitude 1, each half is about 0.45 s,
            // the total about 0.90 s, and the upward speed about 4.43 m/s.
            float time = Mathf.Sqrt(2f * height / gravity) + Mathf.Sqrt(2f * (height - dy) / gravity);
            Vector3 horizontal = new Vector3(target.x - source.x, 0f, target.z - source.z) / time;
            return horizontal + Vector3.up * Mathf.Sqrt(2f * gravity * height);
        }
    }
}
