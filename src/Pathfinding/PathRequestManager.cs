/*
 * Runs path searches one at a time. RequestPath queues a request and starts it only when no search
 * is running. Pathfinding answers through FinishedProcessingPath, which hands the result to the
 * request's callback and then starts the next queued request. currentPathRequest and
 * isProcessingPath carry the shared state from the start of a search to its answer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EllaLor;

namespace Pathfinding
{
    /// <summary>
    /// The queue of path requests. Each answer goes to the request's callback (UnitThinker.OnPathFound)
    /// with the request's unit and PathRequestType, one frame after the request is taken up.
    /// </summary>
    public static class PathRequestManager
    {
        struct PathRequest
        {
            public UnitThinker unitThinker;
            public MapNode pathStart;
            public MapNode pathEnd;
            public PathRequestType pathRequestType;
            public Action<UnitThinker, MapNode[], bool, PathRequestType> callback;

            public PathRequest(UnitThinker unitThinker, MapNode pathStart, MapNode pathEnd, PathRequestType pathRequestType, Action<UnitThinker, MapNode[], bool, PathRequestType> callback)
            {
                this.unitThinker = unitThinker;
                this.pathStart = pathStart;
                this.pathEnd = pathEnd;
                this.pathRequestType = pathRequestType;
                this.callback = callback;
            }
        }

        /// <summary>
        /// Set by Pathfinding.Awake. If it is still null when a request starts, it is looked up in
        /// the scene.
        /// </summary>
        public static Pathfinding pathfinding;

        static Queue<PathRequest> pathRequestQueue = new Queue<PathRequest>();
        static PathRequest currentPathRequest;
        /// <summary>
        /// True from Dequeue until the answer arrives. While it is set, new requests only wait in
        /// the queue.
        /// </summary>
        static bool isProcessingPath;

        public static void RequestPath(UnitThinker unitThinker, MapNode pathStart, MapNode pathEnd, PathRequestType pathRequestType, Action<UnitThinker, MapNode[], bool, PathRequestType> callback)
        {
            pathRequestQueue.Enqueue(new PathRequest(unitThinker, pathStart, pathEnd, pathRequestType, callback));
            TryProcessNext();
        }

        static void TryProcessNext()
        {
            if (!isProcessingPath && pathRequestQueue.Count > 0)
            {
                currentPathRequest = pathRequestQueue.Dequeue();
                isProcessingPath = true;
                if (pathfinding == null)
                {
                    pathfinding = UnityEngine.Object.FindObjectOfType<Pathfinding>();
                }
                pathfinding.StartFindPath(currentPathRequest.pathStart, currentPathRequest.pathEnd);
            }
        }

        public static void FinishedProcessingPath(MapNode[] path, bool success)
        {
            PathRequest finishedPathRequest = currentPathRequest;
            // The flag drops before the callback, so a request made inside the callback starts at
            // once. The TryProcessNext that follows then finds a search running and does nothing.
            isProcessingPath = false;
            finishedPathRequest.callback(finishedPathRequest.unitThinker, path, success, finishedPathRequest.pathRequestType);
            TryProcessNext();
        }

        public static void ClearPathRequestQueue()
        {
            pathRequestQueue.Clear();
            // Pending requests are dropped without callbacks. A search already started is not
            // stopped here; Pathfinding.StopFindPath halts it.
            isProcessingPath = false;
        }
    }
}
