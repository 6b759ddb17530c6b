using System.Collections.Generic;

namespace BrainO
{
    /// <summary>
    /// Where the scores go: the local database or the game service.
    /// </summary>
    public interface IScoreManager
    {
        ScoreManagerType GetScoreManagerType();

        /// <summary>
        /// Stores the score for the player and fills in its Id.
        /// </summary>
        void AddScore(string userId, ScoreModel score);

        List<ScoreModel> GetScores(string userId);
    }
}
