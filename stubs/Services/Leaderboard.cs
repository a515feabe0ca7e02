// Stand-in for the ranking server: an in-process leaderboard keeping each player's best score.
using System.Collections.Generic;
using System.Linq;

namespace RankingServer
{
    /// <summary>Scores by player guid.</summary>
    public static class Leaderboard
    {
        private static readonly Dictionary<string, int> _Scores = new Dictionary<string, int>();

        /// <summary>Keeps the better of the player's posted scores.</summary>
        public static void Post(string guid, int score)
        {
            int best;
            if (!_Scores.TryGetValue(guid, out best) || score > best) _Scores[guid] = score;
        }

        /// <summary>1 + the number of players with a higher score.</summary>
        public static int RankOf(int score) { return 1 + _Scores.Values.Count(s => s > score); }

        /// <summary>The best scores first.</summary>
        public static List<KeyValuePair<string, int>> Top(int count)
        {
            return _Scores.OrderByDescending(p => p.Value).Take(count).ToList();
        }

        public static void Clear() { _Scores.Clear(); }
    }
}
