/*
 * Stores and reads achievements in the player's local database, and does nothing or returns an
 * empty list when Database gives null.
 */
using System.Collections.Generic;
using System.Linq;

[assembly: Xamarinos.Dependency(typeof(BrainO.LocalDBAchievementManager))]
namespace BrainO
{
    /// <summary>
    /// Achievements in the UserAchievement table of the player's database.
    /// </summary>
    public class LocalDBAchievementManager : IAchievementManager
    {
        public AchievementManagerType GetAchievementManagerType()
        {
            return AchievementManagerType.LocalDB;
        }

        public void AddAchievement(string userId, UserAchievement achievement)
        {
            // The null-conditional call makes this a no-op when Database returns null.
            UserModelManager.Database(userId)?.Insert(achievement);
        }

        public IEnumerable<UserAchievement> GetAchievements(string userId)
        {
            // ToList reads all of the player's achievement rows at once, and ?? turns a missing
            // database into an empty list.
            return UserModelManager.Database(userId)?.Table<UserAchievement>().ToList() ?? new List<UserAchievement>();
        }
    }
}
