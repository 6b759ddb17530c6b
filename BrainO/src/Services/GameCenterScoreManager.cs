/*
 * Sends each score to its game's leaderboard and reads all the leaderboards back as one list of
 * ScoreModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrainO.Constants;
using Xamarinos.GameCenter.Forms;

[assembly: Xamarinos.Dependency(typeof(BrainO.GameCenterScoreManager))]
namespace BrainO
{
    /// <summary>
    /// Scores reported to the game service, one leaderboard per game.
    /// </summary>
    public class GameCenterScoreManager : IScoreManager
    {
        /// <summary>
        /// A GameType missing here makes AddScore throw KeyNotFoundException and is left out of
        /// GetScores.
        /// </summary>
        private static readonly Dictionary<GameType, string> Leaderboards = new Dictionary<GameType, string>
        {
            { GameType.Math, GameStrings.MathLeaderboardId },
            { GameType.Colors, GameStrings.ColorsLeaderboardId },
            { GameType.Memory, GameStrings.MemoryLeaderboardId },
            { GameType.Letter, GameStrings.LetterLeaderboardId }
        };

        public ScoreManagerType GetScoreManagerType()
        {
            return ScoreManagerType.GameCenter;
        }

        public void AddScore(string userId, ScoreModel score)
        {
            // The cast drops the fraction, so a score of 42.9 is submitted as 42. userId is not
            // used.
            CrossGameCenterManager.Current.SubmitScore(Leaderboards[score.Type], (long)score.Score);
        }

        public List<ScoreModel> GetScores(string userId)
        {
            // Flattens the scores of every leaderboard and tags each with its board's game. Date
            // is left unset.
            return Leaderboards.SelectMany(board => CrossGameCenterManager.Current.GetScores(board.Value)
                .Select(points => new ScoreModel { Type = board.Key, Score = points })).ToList();
        }
    }
}
