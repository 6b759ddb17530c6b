/*
 * Saves and reads scores in the player's local database. ScoresPageXaml picks this manager by its
 * LocalDB type.
 */
using System.Collections.Generic;
using System.Linq;

[assembly: Xamarinos.Dependency(typeof(BrainO.LocalDBScoreManager))]
namespace BrainO
{
    /// <summary>
    /// Scores in the ScoreModel table of the player's database.
    /// </summary>
    public class LocalDBScoreManager : IScoreManager
    {
        public ScoreManagerType GetScoreManagerType()
        {
            return ScoreManagerType.LocalDB;
        }

        public void AddScore(string userId, ScoreModel score)
        {
            UserModelManager.Database(userId)?.Insert(score);
        }

        public List<ScoreModel> GetScores(string userId)
        {
            // Returns the stored rows of every game, or an empty list when there is no database,
            // so callers need no null check.
            return UserModelManager.Database(userId)?.Table<ScoreModel>().ToList() ?? new List<ScoreModel>();
        }
    }
}
