/*
 * Path request kinds: none, forced or targeted moves, and tracing various targets.
 */
using UnityEngine;
using Pathfinding;

namespace Pathfinding
{
    public enum PathRequestType
    {
        none,
        forcemove,
        traceunit,
        traceitem,
        tracetower,
        tracething,
        targetmove
    }
}
