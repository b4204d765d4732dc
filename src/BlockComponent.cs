/*
 * A terrain tile that records its cell and terrain type and moves itself to that cell's world
 * position, which it gets from a StageManager found once by tag and cached.
 */
using UnityEngine;

namespace EllaLor
{
    /// <summary>
    /// One terrain tile of a room.
    /// </summary>
    public class BlockComponent : MonoBehaviour
    {
        private StageManager _sm;
        public StageManager sm
        {
            get
            {
                // Unity's == null is also true for a destroyed object, so a destroyed StageManager
                // is looked up again.
                if (_sm == null)
                {
                    _sm = GameObject.FindGameObjectWithTag("StageManager").GetComponent<StageManager>();
                }
                return _sm;
            }
        }

        public MapNode mapNode;
        public MapTerrainType terrainType;

        public void InitBlock(RoomModel roomData, MapNode mapNode, MapTerrainType terrainType)
        {
            this.mapNode = mapNode;
            this.terrainType = terrainType;
            transform.position = sm.GetPositionFromMapNode(roomData, mapNode, gameObject.name);
        }
    }
}
