using System;

namespace EllaLor
{
    /// <summary>
    /// An arena league.
    /// </summary>
    [Serializable]
    public class ArenaModel
    {
        public ArenaGrade arenaGrade;
        public int tier;
        public string icon;
    }
}
