/*
 * Maps achievements to and from the game service's ids, using the name of each AchievementType
 * member as the id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarinos.GameCenter.Forms;

[assembly: Xamarinos.Dependency(typeof(BrainO.GameCenterAchievementManager))]
namespace BrainO
{
    /// <summary>
    /// Achievements unlocked in the game service, named after their AchievementType.
    /// </summary>
    public class GameCenterAchievementManager : IAchievementManager
    {
        public AchievementManagerType GetAchievementManagerType()
        {
            return AchievementManagerType.GameCenter;
        }

        public void AddAchievement(string userId, UserAchievement achievement)
        {
            // The enum name is the id, so renaming a member changes which achievement is unlocked.
            // userId is not used.
            CrossGameCenterManager.Current.UnlockAchievement(achievement.Type.ToString());
        }

        public IEnumerable<UserAchievement> GetAchievements(string userId)
        {
            // Enum.Parse throws on an id that no AchievementType name matches.
            return CrossGameCenterManager.Current.Achievements
                .Select(id => new UserAchievement { Type = (AchievementType)Enum.Parse(typeof(AchievementType), id) });
        }
    }
}
