// Stand-in for Google Play Games' PlayGamesPlatform: ReportScore prints the report, keeps the best
// score of each leaderboard and answers true. There is no Play Games service here.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform
    {
        private readonly Dictionary<string, long> m_bestScores = new Dictionary<string, long>();

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public long BestScore(string board) => m_bestScores.TryGetValue(board, out var score) ? score : 0;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            m_bestScores[board] = Math.Max(BestScore(board), score);
            Debug.output.WriteLine("leaderboard: " + board + " score " + score + " (best " + m_bestScores[board] + ")");
            callback?.Invoke(true);
        }
    }
}
