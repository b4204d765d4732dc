/*
 * Byte-backed enums for map layer kinds and grid orientations.
 */
using UnityEngine;

namespace SYNONEX
{
    public enum LayerType : byte
    {
        tilelayer,
        objectgroup
    }

    public enum Orientation : byte
    {
        orthogonal,
        isometric,
        staggered
    }
}
