/*
 * Serializable request that carries an arena grade as its enum name string.
 */
using System;

namespace EllaLor
{
    [Serializable]
    public class ArenaLeaderboardRequest
    {
        public string ArenaGrade;

        public ArenaLeaderboardRequest(ArenaGrade arenaGrade)
        {
            ArenaGrade = arenaGrade.ToString();
        }
    }
}
