using System.Collections.Generic;

namespace BrainO
{
    /// <summary>
    /// Where the achievements go: the local database or the game service.
    /// </summary>
    public interface IAchievementManager
    {
        AchievementManagerType GetAchievementManagerType();

        void AddAchievement(string userId, UserAchievement achievement);

        IEnumerable<UserAchievement> GetAchievements(string userId);
    }
}
