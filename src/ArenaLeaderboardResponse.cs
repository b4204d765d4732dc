/*
 * Serializable leaderboard reply holding a list of players, item and scanned counts, and the
 * grade.
 */
using System;
using System.Collections.Generic;

namespace EllaLor
{
    [Serializable]
    public class ArenaLeaderboardResponse
    {
        public List<DDBPlayer> Items;
        public int Count;
        public int ScannedCount;
        public string ArenaGrade;
    }
}
