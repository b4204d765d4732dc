/*
 * Runs A* on StageManager's grid for one request at a time. StartFindPath launches a coroutine
 * that computes the whole path at once, waits one frame, then reports it to PathRequestManager.
 * Costs, estimates and parent links are written onto the grid's own Node objects, so each search
 * overwrites what the previous one left there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EllaLor;

namespace Pathfinding
{
    /// <summary>
    /// A* over StageManager's grid, four ways. Cells that are not standable (obstacles, units, towers) are walls,
    /// except the target cell itself. Sits beside StageManager and answers PathRequestManager's requests one at a time.
    /// </summary>
    public class Pathfinding : MonoBehaviour
    {
        private StageManager _sm;
        public StageManager sm
        {
            get
            {
                if (_sm == null)
                {
                    _sm = GetComponent<StageManager>();
                }
                return _sm;
            }
        }

        private Coroutine findPathCoroutine;

        void Awake()
        {
            // Registers itself so PathRequestManager does not need a scene search.
            PathRequestManager.pathfinding = this;
        }

        public void StartFindPath(MapNode startMapNode, MapNode targetMapNode)
        {
            findPathCoroutine = StartCoroutine(FindPathHelper(startMapNode, targetMapNode));
        }

        public void StopFindPath()
        {
            if (findPathCoroutine != null)
            {
                StopCoroutine(findPathCoroutine);
                findPathCoroutine = null;
            }
        }

        private IEnumerator FindPathHelper(MapNode startMapNode, MapNode targetMapNode)
        {
            bool pathSuccess;
            MapNode[] waypoints = FindPath(startMapNode, targetMapNode, out pathSuccess);
            yield return null;
            // Cleared before reporting, so a StopFindPath after this point does nothing, even if
            // the report starts the next request's coroutine.
            findPathCoroutine = null;
            PathRequestManager.FinishedProcessingPath(waypoints, pathSuccess);
        }

        /// <summary>
        /// The cells from the one after startMapNode up to targetMapNode; empty when there is no path.
        /// </summary>
        public MapNode[] FindPath(MapNode startMapNode, MapNode targetMapNode, out bool pathSuccess)
        {
            pathSuccess = false;
            Node[,] grid = sm.grid;
            int w = grid.GetLength(0);
            int h = grid.GetLength(1);
            // If either end lies outside the grid, the search fails at once, with pathSuccess
            // false.
            if (startMapNode.x < 0 || startMapNode.x >= w || startMapNode.y < 0 || startMapNode.y >= h ||
                targetMapNode.x < 0 || targetMapNode.x >= w || targetMapNode.y < 0 || targetMapNode.y >= h)
            {
                return new MapNode[0];
            }

            Node startNode = sm.NodeFromMapNode(startMapNode);
            Node targetNode = sm.NodeFromMapNode(targetMapNode);
            List<Node> openSet = new List<Node>();
            HashSet<Node> closedSet = new HashSet<Node>();

            // The start's fields are reset because Node values persist from earlier searches.
            startNode.gCost = 0;
            startNode.hCost = GetDistance(startNode, targetNode);
            startNode.parent = null;
            openSet.Add(startNode);

            while (openSet.Count > 0)
            {
                // A linear scan picks the lowest fCost. Ties go to the smaller hCost, the node
                // estimated nearer the target.
                Node currentNode = openSet[0];
                for (int i = 1; i < openSet.Count; i++)
                {
                    if (openSet[i].fCost < currentNode.fCost || (openSet[i].fCost == currentNode.fCost && openSet[i].hCost < currentNode.hCost))
                    {
                        currentNode = openSet[i];
                    }
                }

                openSet.Remove(currentNode);
                closedSet.Add(currentNode);

                // When start and target are the same cell, this succeeds on the first pass and the
                // path built below is empty.
                if (currentNode == targetNode)
                {
                    pathSuccess = true;
                    break;
                }

                foreach (Node neighbour in sm.GetNeighbours(currentNode))
                {
                    // The target is let through even when it is not standable, so a path can end
                    // on an occupied cell. Other blocked cells are never entered.
                    if (closedSet.Contains(neighbour) || (!neighbour.isStandable && neighbour != targetNode))
                    {
                        continue;
                    }

                    int newCost = currentNode.gCost + GetDistance(currentNode, neighbour);
                    bool isOpened = openSet.Contains(neighbour);
                    // A node not yet in openSet always takes the new cost, so a stale gCost left
                    // by an earlier search cannot block it.
                    if (!isOpened || newCost < neighbour.gCost)
                    {
                        neighbour.gCost = newCost;
                        neighbour.hCost = GetDistance(neighbour, targetNode);
                        neighbour.parent = currentNode;
                        if (!isOpened)
                        {
                            openSet.Add(neighbour);
                        }
                    }
                }
            }

            if (!pathSuccess)
            {
                return new MapNode[0];
            }

            // Walks parent links back from the target, stopping before the start, then reverses.
            // For example, start (0,0) and target (2,0) through (1,0) give [(1,0),(2,0)].
            List<MapNode> path = new List<MapNode>();
            Node pathNode = targetNode;
            while (pathNode != startNode)
            {
                path.Add(new MapNode(pathNode.gridX, pathNode.gridY));
                pathNode = pathNode.parent;
            }
            path.Reverse();
            return path.ToArray();
        }

        private int GetDistance(Node nodeA, Node nodeB)
        {
            // Grid distance in both axes, scaled by 10. For example, (2,3) to (5,1) gives 10 * (3
            // + 2) = 50.
            return 10 * (Mathf.Abs(nodeA.gridX - nodeB.gridX) + Mathf.Abs(nodeA.gridY - nodeB.gridY));
        }
    }
}
