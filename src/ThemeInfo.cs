using System;
using UnityEngine;

namespace EllaLor
{
    /// <summary>
    /// The sky and sun of a stage theme.
    /// </summary>
    [Serializable]
    public class ThemeInfo
    {
        public Color skyColor;
        public float intensity;
        public Quaternion sunRotation;
    }
}
