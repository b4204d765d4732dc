using UnityEngine;

namespace EllaLor
{
    /// <summary>
    /// A cell of the path-finding grid (RoomModel.grid), kept in step with MetaNode by RoomModel.UpdateStandStatus.
    /// </summary>
    public class Node
    {
        public bool isStandable;
        public bool hasUnit;
        public Vector3 worldPosition;
        public int gridX;
        public int gridY;

        // A* costs of the search in progress
        public int gCost;
        public int hCost;
        public Node parent;

        public Node(bool walkable, bool hasUnit, Vector3 worldPoint, int gridX, int gridY)
        {
            this.isStandable = walkable;
            this.hasUnit = hasUnit;
            this.worldPosition = worldPoint;
            this.gridX = gridX;
            this.gridY = gridY;
        }

        public int fCost
        {
            get
            {
                return gCost + hCost;
            }
        }
    }
}
