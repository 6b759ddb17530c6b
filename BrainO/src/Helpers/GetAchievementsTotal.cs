/*
 * Counts, as a task, the achievements of one type stored for Strings.UserId by the registered
 * achievement manager that reports LocalDB as its type.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarinos;
using BrainO.Constants;

namespace BrainO.Helpers
{
    public static class GetAchievementsTotal
    {
        public static Task<int> GetTotalAchievements(AchievementType type)
        {
            var task = new TaskCompletionSource<int>();
            var total = 0;
            
            // Of all globally registered achievement managers, only the first whose type is
            // LocalDB is used.
            var achManager = DependencyService.GetAll<IAchievementManager>(DependencyFetchTarget.GlobalInstance).Where(x => x.GetAchievementManagerType() == AchievementManagerType.LocalDB).FirstOrDefault();
            if (achManager != null)
            {
                foreach (var ach in achManager.GetAchievements(Strings.UserId).Where(x => x.Type == type))
                {
                    total++;
                }
                // The result is set only inside this branch, after counting every matching
                // achievement.
                task.TrySetResult(total);
            }

            return task.Task;
        }
    }
}
