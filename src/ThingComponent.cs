/*
 * Gives a grid object an id and a type, parsing the type from its object property string, and
 * finds the tile in front of it. GetFrontMapNode works out the adjacent tile from the inherited
 * direction and mapNode.
 */
using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    public class ThingComponent : Entity
    {
        /// <summary>
        /// thingId
        /// </summary>
        public string thingId;
        public ThingType thingType;
        public ObjectProperty thingOp;
        public ThingComponent ()
        {
        }

        /// <summary>
        /// 오오나 스테이지에서 쓰레기통, 의자, 리버블럭 등의 Thing류에 대한 클래스 (thingId, thingType 할당)
        /// </summary>
        /// <param name="roomData"></param>
        /// <param name="mapNode"></param>
        /// <param name="thingOp"></param>
        public void Init(RoomModel roomData, MapNode mapNode, ObjectProperty thingOp){
            // The base overload runs first and takes only the facing from the property. The
            // property, id and type fields are filled in after it.
            this.Init(roomData, mapNode, thingOp.direction);
            this.thingOp = thingOp;
            this.thingId = thingOp.objectId;
            // Enum.Parse matches objectType against ThingType names case-sensitively and throws if
            // none matches, so each thing property must carry a valid type name.
            this.thingType = (ThingType)System.Enum.Parse(typeof(ThingType), thingOp.objectType);
        }

        /// <summary>
        /// Returns the neighbouring tile in the facing direction, where up lowers y by one and down
        /// raises it. From (2,3) facing right it gives (3,3).
        /// </summary>
        public MapNode GetFrontMapNode(){
            int x = 0;
            int y = 0;
            if(this.direction == Direction.up){
                x = this.mapNode.x;
                y = this.mapNode.y - 1;
            }else if(this.direction == Direction.right){
                x = this.mapNode.x + 1;
                y = this.mapNode.y;
            }else if(this.direction == Direction.down){
                x = this.mapNode.x;
                y = this.mapNode.y + 1;
            }else if(this.direction == Direction.left){
                x = this.mapNode.x - 1;
                y = this.mapNode.y;
            }
            return new MapNode(x, y);
        }
    }
}
