using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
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
