using System.Collections.Generic;
using UnityEngine;

namespace EllaLor
{
    // The cells the unit selected in the dock can hit, shown over the battlefield at its cell
    public class AttackRange : MonoBehaviour
    {
        private StageManager _sm;
        public StageManager sm
        {
            get
            {
                if (_sm == null)
                {
                    _sm = GameObject.FindGameObjectWithTag("StageManager").GetComponent<StageManager>();
                }
                return _sm;
            }
        }

        public MapNode mapNode = new MapNode(-1, -1);
        public List<MapNode> meleeRange = new List<MapNode>();
        public List<MapNode> missileRange = new List<MapNode>();

        public void SetAttackRangeActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetAttackRangePosition(RoomModel roomData, MapNode mapNode)
        {
            this.mapNode = mapNode;
            transform.position = sm.GetPositionFromMapNode(roomData, mapNode);
        }

        // missileRange is null for a unit without a missile weapon
        public void UpdateAttackRange(List<MapNode> meleeRange, List<MapNode> missileRange)
        {
            this.meleeRange = meleeRange;
            this.missileRange = missileRange ?? new List<MapNode>();
        }
    }
}
