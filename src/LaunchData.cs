using UnityEngine;

namespace EllaLor
{
    /// <summary>
    /// The start velocity and flight time of a ballistic arc (UnitHealth.CalculateLaunchData).
    /// </summary>
    public struct LaunchData
    {
        public readonly Vector3 initialVelocity;
        public readonly float timeToTarget;

        public LaunchData(Vector3 initialVelocity, float timeToTarget)
        {
            this.initialVelocity = initialVelocity;
            this.timeToTarget = timeToTarget;
        }
    }
}
