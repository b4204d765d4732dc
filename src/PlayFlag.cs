/*
 * Holds the rally flag's grid cell and moves the flag to that cell's world position in a room,
 * through StageManager.
 */
using UnityEngine;

namespace EllaLor
{
    // The rally flag on the battlefield
    public class PlayFlag : MonoBehaviour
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

        /// <summary>
        /// (-1,-1) lies outside any grid, so FindPath returns an empty path for it until
        /// SetFlagPosition runs.
        /// </summary>
        public MapNode mapNode = new MapNode(-1, -1);

        [Header("Tutorial")]
        public GameObject helper_outline;

        public void SetFlagPosition(RoomModel roomData, MapNode mapNode)
        {
            this.mapNode = mapNode;
            transform.position = sm.GetPositionFromMapNode(roomData, mapNode);
        }

        public void SetFlagActive(bool active)
        {
            // Hiding or showing the flag leaves mapNode unchanged.
            gameObject.SetActive(active);
        }
    }
}
