/*
 * Base for anything placed on a room's grid. Init stores the room and cell, sets the facing, then
 * asks the StageManager for the world position of that cell. The StageManager is looked up by tag
 * on first use and cached.
 */
using UnityEngine;

namespace EllaLor
{
    public class Entity : MonoBehaviour
    {
        private StageManager _sm;
        public StageManager sm
        {
            get
            {
                // Needs a scene object tagged StageManager that carries a StageManager component.
                // The lookup is repeated only while the cached reference is null.
                if (_sm == null)
                {
                    _sm = GameObject.FindGameObjectWithTag("StageManager").GetComponent<StageManager>();
                }
                return _sm;
            }
        }

        public RoomModel roomData;
        public MapNode mapNode;
        public Direction direction;

        /// <summary>
        /// Places the entity on mapNode of roomData, facing direction (random picks one of the four).
        /// </summary>
        public void Init(RoomModel roomData, MapNode mapNode, Direction direction)
        {
            this.roomData = roomData;
            this.mapNode = mapNode;
            // The facing is set before the position. Both are applied directly to this transform.
            SetDirection(direction);
            transform.position = sm.GetPositionFromMapNode(roomData, mapNode, gameObject.name);
        }

        public void SetDirection(Direction direction)
        {
            if (direction == Direction.random)
            {
                // The upper bound of the integer Random.Range is exclusive, so this yields 0 to 3,
                // each mapped to one of the four directions.
                int randomValue = Random.Range(0, 4);
                if (randomValue == 0)
                {
                    direction = Direction.up;
                }
                else if (randomValue == 1)
                {
                    direction = Direction.right;
                }
                else if (randomValue == 2)
                {
                    direction = Direction.down;
                }
                else
                {
                    direction = Direction.left;
                }
            }

            // Rotates about Y in steps of 90 degrees: up 0, right 90, down 180, left 270. Any
            // other value leaves the rotation as it is.
            if (direction == Direction.up)
            {
                transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            else if (direction == Direction.right)
            {
                transform.rotation = Quaternion.Euler(0, 90, 0);
            }
            else if (direction == Direction.down)
            {
                transform.rotation = Quaternion.Euler(0, 180, 0);
            }
            else if (direction == Direction.left)
            {
                transform.rotation = Quaternion.Euler(0, 270, 0);
            }
            // Stores the resolved direction, so a random request is saved as the direction it
            // actually picked.
            this.direction = direction;
        }
    }
}
