/*
 * Holds one room's cell grid and the objects placed on it, and keeps each cell's standable and
 * unit flags in step with those objects. The constructor sizes metaNode from the room's size in
 * room units and fills every cell with corridor, standable and no unit. SetRoomPosition later
 * fixes the room's world offset x, y. Every Set and Clear method for things, towers and units ends
 * by calling UpdateStandStatus. That call recomputes the cell and writes the result into metaNode
 * and, once they are assigned, into grid and gridForReachability. Marker lookups and
 * RoomSetModel's comma-separated room id list sit alongside.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using SYNONEX;

namespace EllaLor
{
    [System.Serializable]
    public class RoomModel
    {


        /// <summary>
        /// Cells per room unit. One extra cell per unit is added as a separator, so rooms sit on a
        /// pitch of meterPerRoomSize + 1 = 12 cells.
        /// </summary>
        public static int meterPerRoomSize = 11;

        public int roomId;

        /// <summary>
        /// roomPositionX/Y and roomSizeWidth/Height are in room units. The x, y, w and h fields
        /// below hold the same values in cells.
        /// </summary>
        public int roomPositionX;
        public int roomPositionY;
        public int roomSizeWidth;
        public int roomSizeHeight;

        /// <summary>
        /// World cell offset of the room, set only by SetRoomPosition; it stays 0 until then.
        /// </summary>
        public int x;
        public int y;
        public int w; // width
        public int h; // height

        /// <summary>
        /// Per-cell state indexed [column, row] in local cells, with row 0 at the top edge (see
        /// GetLocalMapNodeFromWorldMapNode).
        /// </summary>
        public MetaNode[,] metaNode;

        [Header("Unit")]
        public int enemyCount;

        /// <summary>
        /// These grids are written by UpdateStandStatus only when they are non-null, using the same
        /// [x, y] index as metaNode, so they must be at least w by h.
        /// </summary>
        [Header("Pathfinding")]
        public Node[,] grid;
        public Node[,] gridForReachability;


        [Header("Thing")]
        public List<SYNONEX.ObjectProperty> thingOpList = new List<SYNONEX.ObjectProperty>();
        /// <summary>
        /// Every thing placed on a cell is kept in a list, so several things can share a cell and
        /// each one's obstacle and destroyed flags are checked.
        /// </summary>
        public Dictionary<MapNode, List<ObjectProperty>> thingOpDictionary = new Dictionary<MapNode, List<ObjectProperty>>();

        [Header("Marker")]
        public List<ObjectProperty> markerOpList = new List<ObjectProperty>();
        public Dictionary<string, MapNodeObjectPropertySet> markerMapnodeObjectPropertySetDictionary = new Dictionary<string, MapNodeObjectPropertySet>();
        /// <summary>
        /// Read by GetMarker. A missing id gives the sentinel MapNode(-1, -1) rather than null.
        /// </summary>
        public Dictionary<string, MapNode> markerMapNodeDictionary = new Dictionary<string, MapNode>();

        // 길찾기 시스템을 이용하는 마커를 등록하는 딕셔너리와 리스트
        public SortedDictionary<string, MapNode> pfMarkerMapNodeDictionary = new SortedDictionary<string, MapNode>();
        /// <summary>
        /// Rebuilt from pfMarkerMapNodeDictionary by PathFindingMarkerPostProcess, so it follows
        /// that dictionary's sorted key order.
        /// </summary>
        public List<MapNode> pfMarkerMapNodeList = new List<MapNode>();


        [Header("Item")]
        public List<ObjectProperty> itemOpList = new List<ObjectProperty>();
        public Dictionary<MapNode, List<ObjectProperty>> itemOpDictionary = new Dictionary<MapNode, List<ObjectProperty>>();


        [Header("Tower")]
        public List<ObjectProperty> towerOpList = new List<ObjectProperty>();
        /// <summary>
        /// Each cell holds at most one tower, and below, at most one unit. A second Set on the same
        /// cell replaces the first.
        /// </summary>
        public Dictionary<MapNode, ObjectProperty> towerOpDictionary = new Dictionary<MapNode, ObjectProperty>();

        public List<MapNode> unitPosition = new List<MapNode>();
        public List<ObjectProperty> unitOpList = new List<ObjectProperty>();
        public Dictionary<MapNode, ObjectProperty> unitOpDictionary = new Dictionary<MapNode, ObjectProperty>();

        /// <summary>
        /// Sizes the grid from room units as w = roomSizeWidth * 12 - 1. A 2-unit-wide room at
        /// position 0 is 23 cells wide (cells 0 to 22). A neighbour placed 2 units to the right
        /// starts at cell 24, which leaves cell 23 as the single separator.
        /// </summary>
        public RoomModel(int roomId, int roomSizeWidth, int roomSizeHeight)
        {
            this.roomId = roomId;
            this.roomSizeWidth = roomSizeWidth;
            this.roomSizeHeight = roomSizeHeight;
            w = roomSizeWidth * (meterPerRoomSize + 1) - 1;
            h = roomSizeHeight * (meterPerRoomSize + 1) - 1;
            metaNode = new MetaNode[w, h];
            SetDefaultDataToMetaNode();
        }

        /// <summary>
        /// World-space corner on the XZ plane. Cell x maps to X and cell y maps to Z, so the top
        /// edge is at y + h.
        /// </summary>
        public Vector3 topLeft
        {
            get
            {
                return new Vector3(x, 0, y + h);
            }
        }

        /// <summary>
        /// Appends rather than replaces, then recomputes standability for the cell.
        /// </summary>
        public void SetThingOpToDictionary(MapNode mapNode, ObjectProperty thingOp)
        {

            // thing을 추가하고 이전 thing들의 목록도 가지고 있도록 한다.
            if (!thingOpDictionary.ContainsKey(mapNode))
            {
                thingOpDictionary.Add(mapNode, new List<ObjectProperty>());
            }
            thingOpDictionary[mapNode].Add(thingOp);

            UpdateStandStatus(mapNode);
        }

        /// <summary>
        /// Returns the stored list itself, so changes made by the caller show up in the dictionary.
        /// Returns null when the cell never had a thing.
        /// </summary>
        public List<ObjectProperty> GetThingOpListFromMapNode(MapNode mapNode)
        {
            if (!thingOpDictionary.ContainsKey(mapNode))
            {
                return null;
            }
            return thingOpDictionary[mapNode];
        }

        /// <summary>
        /// Logs and returns false when the cell has no entry, and skips the recompute in that case.
        /// The list is kept even when it becomes empty.
        /// </summary>
        public bool ClearThingOpFromMapNode(MapNode mapNode, ObjectProperty thingOp)
        {
            if (!thingOpDictionary.ContainsKey(mapNode))
            {
                Debug.Log("thingOpDictionary do not have key: " + mapNode.ToString());
                return false;
            }
            bool result = thingOpDictionary[mapNode].Remove(thingOp);
            UpdateStandStatus(mapNode);
            return result;
        }

        /// <summary>
        /// 매퍼에서 마커 이름이 동일한 마커가 더이상 없는 경우엔 충돌 여부를 알아볼 수 없다.
        /// 그러한 경우 new MapNode(-1,-1) 를 리턴하니, 이 부분을 체크해서 방어 로직을 짜는 일을 기억하자.
        /// </summary>
        /// <param name="markerId"></param>
        /// <returns></returns>
        public MapNode GetMarker(string markerId)
        {
            if (!markerMapNodeDictionary.ContainsKey(markerId))
            {
                return new MapNode(-1, -1);
            }
            return markerMapNodeDictionary[markerId];
        }

        public MapNodeObjectPropertySet GetMapNodeObjectPropertySet(string markerId)
        {
            if (!markerMapnodeObjectPropertySetDictionary.ContainsKey(markerId))
            {
                return null;
            }
            return markerMapnodeObjectPropertySetDictionary[markerId];
        }

        /// <summary>
        /// Works like SetThingOpToDictionary. UpdateStandStatus does not read items, so the
        /// recompute leaves the flags as things, units and towers decide them.
        /// </summary>
        public void SetItemOpToDictionary(MapNode mapNode, ObjectProperty itemOp)
        {
            if (!itemOpDictionary.ContainsKey(mapNode))
            {
                itemOpDictionary.Add(mapNode, new List<ObjectProperty>());
            }
            itemOpDictionary[mapNode].Add(itemOp);

            UpdateStandStatus(mapNode);
        }

        public List<ObjectProperty> GetItemOpListFromMapNode(MapNode mapNode)
        {
            if (!itemOpDictionary.ContainsKey(mapNode))
            {
                return null;
            }
            return itemOpDictionary[mapNode];
        }


        /// <summary>
        /// A duplicate cell is logged and overwritten, not rejected.
        /// </summary>
        public void SetTowerOpToDictionary(MapNode mapNode, ObjectProperty towerOp)
        {
            if (!towerOpDictionary.ContainsKey(mapNode))
            {
                towerOpDictionary.Add(mapNode, towerOp);
            }
            else
            {
                Debug.Log("there is unitOp data in towerOpDictionary[" + mapNode.ToString() + "] already");
                Debug.Log("fix logical error");
                towerOpDictionary[mapNode] = towerOp;
            }

            UpdateStandStatus(mapNode);
        }

        /// <summary>
        /// dictionary에 해당 mapNode가 없는 경우 null을 리턴한다.
        /// 해당 메소드의 결과값을 사용하는 과정에서 null처리를 해줘야 한다.
        /// </summary>
        public ObjectProperty GetTowerOpFromMapNode(MapNode mapNode)
        {
            if (!towerOpDictionary.ContainsKey(mapNode))
            {
                return null;
            }
            return towerOpDictionary[mapNode];
        }

        /// <summary>
        /// Returns false when no tower was on the cell; the cell is recomputed either way.
        /// </summary>
        public bool ClearTowerOpFromMapNode(MapNode mapNode)
        {
            bool result = towerOpDictionary.Remove(mapNode);
            UpdateStandStatus(mapNode);
            return result;
        }

        public void SetUnitOpToDictionary(MapNode mapNode, ObjectProperty unitOp)
        {
            if (!unitOpDictionary.ContainsKey(mapNode))
            {
                unitOpDictionary.Add(mapNode, unitOp);
            }
            else
            {
                Debug.Log("there is unitOp data in unitOpDictionary[" + mapNode.ToString() + "] already");
                Debug.Log("fix logical error");
                unitOpDictionary[mapNode] = unitOp;
            }

            UpdateStandStatus(mapNode);
        }

        /// <summary>
        /// dictionary에 해당 mapNode가 없는 경우 null을 리턴한다.
        /// 해당 메소드의 결과값을 사용하는 과정에서 null처리를 해줘야 한다.
        /// </summary>
        public ObjectProperty GetUnitOpFromMapNode(MapNode mapNode)
        {
            if (!unitOpDictionary.ContainsKey(mapNode))
            {
                return null;
            }
            return unitOpDictionary[mapNode];
        }

        public bool ClearUnitOpFromMapNode(MapNode mapNode)
        {
            bool result = unitOpDictionary.Remove(mapNode);
            UpdateStandStatus(mapNode);
            return result;
        }

        /// <summary>
        /// Converts room units to world cells on the same 12-cell pitch. Position (3, 1) gives x =
        /// 36 and y = 12.
        /// </summary>
        public void SetRoomPosition(int roomPositionX, int roomPositionY)
        {
            this.roomPositionX = roomPositionX;
            this.x = roomPositionX * (meterPerRoomSize + 1);
            this.roomPositionY = roomPositionY;
            this.y = roomPositionY * (meterPerRoomSize + 1);
        }

        /// <summary>
        /// Walks the whole w by h grid row by row. It runs from the constructor, before grid or
        /// gridForReachability exists.
        /// </summary>
        private void SetDefaultDataToMetaNode()
        {
            for (int row = 0; row < h; row++)
            {
                for (int col = 0; col < w; col++)
                {
                    //metaNode[,] 역시 pathfinding 배열인 grid[,] 처럼 last-row-to-top 배열이다.
                    metaNode[col, row].terrainType = (int)GlobalConstants.TERRAIN_TYPE.CORRIDOR;
                    metaNode[col, row].isStandable = true;
                    metaNode[col, row].hasUnit = false;
                }
            }
        }

        /// <summary>
        /// Converts a world cell to a local metaNode index. Columns shift by x, and rows flip so
        /// world row y + h - 1 becomes local row 0. With x = 12, y = 0 and h = 23, world (15, 22)
        /// gives local (3, 0) and world (15, 0) gives local (3, 22).
        /// </summary>
        public MapNode GetLocalMapNodeFromWorldMapNode(MapNode worldMapNode)
        {
            return new MapNode(worldMapNode.x - x, y + h - worldMapNode.y - 1);
        }

        /// <summary>
        /// true is standable
        /// </summary>
        public bool UpdateStandStatus(MapNode mapNode)
        {
            bool standable = true;
            bool unitExist = false;

            List<ObjectProperty> thingOpList = GetThingOpListFromMapNode(mapNode);
            if (thingOpList != null)
            {
                foreach (ObjectProperty thingOp in thingOpList)
                {
                    if (thingOp.isObstacle && !thingOp.isDestroyed)
                    {
                        standable = false;
                        break;
                    }
                }
            }

            if (standable)
            {
                ObjectProperty unitOp = GetUnitOpFromMapNode(mapNode);
                if (unitOp != null && !unitOp.isDead)
                {
                    standable = false;
                    unitExist = true;
                }
            }

            if (standable)
            {
                ObjectProperty towerOp = GetTowerOpFromMapNode(mapNode);
                if (towerOp != null && !towerOp.isDestroyed)
                {
                    standable = false;
                }
            }

            // The result goes to metaNode and grid, while gridForReachability receives only
            // isStandable.
            metaNode[mapNode.x, mapNode.y].isStandable = standable;
            metaNode[mapNode.x, mapNode.y].hasUnit = unitExist;
            
            if (grid != null)
            {
                grid[mapNode.x, mapNode.y].isStandable = standable;
                grid[mapNode.x, mapNode.y].hasUnit = unitExist;
            }

            if (gridForReachability != null)
            {
                gridForReachability[mapNode.x, mapNode.y].isStandable = standable;
                
            }

            return standable;
        }

        /// <summary>
        /// Stricter than the cached flag: any unit or tower entry on the cell makes it not
        /// standable, even a dead unit or a destroyed tower.
        /// </summary>
        public bool GetStandStatus(MapNode mapNode)
        {
            return metaNode[mapNode.x, mapNode.y].isStandable && GetUnitOpFromMapNode(new MapNode(mapNode.x, mapNode.y)) == null && GetTowerOpFromMapNode(new MapNode(mapNode.x, mapNode.y)) == null;
        }


        /// <summary>
        /// True unless the cell holds an obstacle thing that is not destroyed. Units and towers are
        /// ignored, and a cell with no thing list counts as free.
        /// </summary>
        public bool GetThingStatus(MapNode mapNode)
        {
            List<ObjectProperty> thingOpList = GetThingOpListFromMapNode(mapNode);
            if (thingOpList != null)
            {
                foreach (ObjectProperty thingOp in thingOpList)
                {
                    if (thingOp.isObstacle && !thingOp.isDestroyed)
                    {
                        return false;
                    }
                }
            }
            else
            {
                // thingOpList 는 아무것도 없으면 null 를 리턴하기 때문에, 반드시 local 데이터 사용을 위해선 아래와 같은 방어로직을 사용하여야 한다.
                return true;
            }

            return true;
        }

        /// <summary>
        /// Call this after changing pfMarkerMapNodeDictionary. The list is cleared first, so
        /// repeated calls do not duplicate entries.
        /// </summary>
        public void PathFindingMarkerPostProcess()
        {
            pfMarkerMapNodeList.Clear();
            foreach (KeyValuePair<string, MapNode> entry in pfMarkerMapNodeDictionary)
            {
                pfMarkerMapNodeList.Add(entry.Value);
            }
        }
    }

    /// <summary>
    /// Pairs a marker's cell with its object property, stored by marker id in
    /// markerMapnodeObjectPropertySetDictionary.
    /// </summary>
    [Serializable]
    public class MapNodeObjectPropertySet
    {
        public ObjectProperty op;
        public MapNode mapNode;

        public MapNodeObjectPropertySet(MapNode mapNode, ObjectProperty op)
        {
            this.mapNode = mapNode;
            this.op = op;
        }
    }

    [Serializable]
    public class RoomSetModel
    {
        public int roomSetId;
        public List<int> roomIdList = new List<int>();
        /// <summary>
        /// Parses a comma-separated id string, so "3,7,12" gives [3, 7, 12]. int.Parse throws on an
        /// empty or non-numeric piece, so "3,,7" fails.
        /// </summary>
        public RoomSetModel(int roomSetId, string roomIdString)
        {
            this.roomSetId = roomSetId;
            int[] intArray = Array.ConvertAll(roomIdString.Split(','), int.Parse);
            this.roomIdList = intArray.ToList();

        }
        /// <summary>
        /// Uniform pick: the int overload of Random.Range excludes its maximum, so every index from
        /// 0 to Count - 1 can come up. An empty list throws on the index.
        /// </summary>
        public int GetRandomRoomId()
        {
            int randomIndex = UnityEngine.Random.Range(0, roomIdList.Count);
            return roomIdList[randomIndex];
        }

    }

}
