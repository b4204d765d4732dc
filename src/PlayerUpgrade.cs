using System;

namespace EllaLor
{
    /// <summary>
    /// One row of the player level table: exp is the total exp at which the level starts.
    /// </summary>
    [Serializable]
    public class PlayerUpgrade
    {
        public int level;
        public int exp;
    }
}
