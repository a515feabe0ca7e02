using System;
using System.Collections.Generic;
using System.Linq;
using UnityGame.Core;

namespace UnityGame.App
{
    /// <summary>
    /// Client of the ranking server: posts the player's score under the save's Guid, fetches the
    /// rank of a score and the top list.
    /// </summary>
    public class Ranking
    {
        public class RankingData
        {
            public string Guid;
            public int Score;
        }

        const int ListCount = 100;

        public List<RankingData> RankingList { get; private set; } = new List<RankingData>();

        /// <summary>The rank last fetched by FetchRank (0 before any).</summary>
        public int Rank { get; private set; }

        public void PostRanking(int score, Action onSuccess, Action onError)
        {
            var guid = SaveManager.Instance.Game.Guid;
            if (string.IsNullOrEmpty(guid))
            {
                onError();
                return;
            }
            RankingServer.Leaderboard.Post(guid, score);
            onSuccess();
        }

        public void FetchRank(int score, Action<int> onRank)
        {
            Rank = RankingServer.Leaderboard.RankOf(score);
            onRank(Rank);
        }

        public void FetchRanking(Action onDone)
        {
            RankingList = RankingServer.Leaderboard.Top(ListCount)
                .Select(x => new RankingData { Guid = x.Key, Score = x.Value })
                .ToList();
            onDone();
        }
    }
}
