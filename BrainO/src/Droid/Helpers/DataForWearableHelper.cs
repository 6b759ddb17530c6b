/*
 * Turns the current user's locally stored scores and achievements into compact delimited strings
 * for a wearable. Each method picks the LocalDB implementation among all DependencyService
 * registrations of its manager interface, reads records for Strings.UserId and joins fields with
 * its own separators: underscores and hyphens for history, asterisks for achievement flags, pipes
 * for best scores. The methods share no state and can be called in any order. Each returns an
 * empty string when no LocalDB manager is registered.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BrainO.Constants;
using BrainO.Core;
using BrainO.Helpers;
using Xamarinos;

namespace BrainO.Droid.Helpers
{
    public class DataForWearableHelper
    {

        /// <summary>
        /// Builds history as "Game_Score_ShortDate-", oldest day first. Only the first five entries
        /// overall are written, because entryCount counts entries, not days. Returns an
        /// empty string when there is no local DB manager or no scores.
        /// </summary>
        public static string ScoreHistoryForWearable()
        {
            string historyData = "";
            ObservableCollection<StatsVM> statsList = new ObservableCollection<StatsVM>();
            // Takes the first global registration whose type is LocalDB; the result is null when
            // there is none, which skips all the work below.
            var scoreManager = DependencyService.GetAll<IScoreManager>(DependencyFetchTarget.GlobalInstance).Where(x => x.GetScoreManagerType() == ScoreManagerType.LocalDB).FirstOrDefault();

            if (scoreManager != null)
            {

                foreach (var stat in scoreManager.GetScores(Strings.UserId))
                {

                    // The time of day is dropped, so two scores on the same day, one at 9:00 and
                    // one at 18:00, get equal DatePlay values and fall into one group.
                    statsList.Add(new StatsVM(new StatsM()
                    {
                        GameName = stat.Type.ToString(),
                        Score = stat.Score,
                        DatePlay = new DateTime(stat.Date.Year, stat.Date.Month, stat.Date.Day),

                    }));
                }

                // Sorting comes before grouping, and group by keeps the order in which keys first
                // appear, so the groups come oldest day first. The group key is a
                // culture-dependent short date string.
                var query = from sortList in statsList
                            orderby sortList.DatePlay
                            group sortList by sortList.DatePlay into eventGroup
                            select new Grouping<string, StatsVM>(eventGroup.Key.ToShortDateString(), eventGroup);

                var groupedStats = query.ToList();
                int entryCount = 0;
                foreach (var group in groupedStats.ToList())
                {
                    foreach (var stat in group.ToList())
                    {
                        // Once five entries have been written, the loop keeps running and counting
                        // but appends nothing more. Example: three scores on day one and four on
                        // day two write all three from day one and the first two from day two.
                        if (entryCount < 5)
                        {
                            // Each entry looks like "Math_120_" followed by the short date and a
                            // trailing "-", so the finished string ends with a hyphen.
                            historyData = historyData + stat.GameName + "_" + stat.Score + "_" + stat.DatePlay.ToShortDateString() + "-";
                        }
                        entryCount++;
                    }   
                }
            }
            return historyData;
        }


        /// <summary>
        /// Writes five flags in a fixed order: Math, WhoIs, Memory, Colors, EliteGamer. Example:
        /// "True*False*False*True*False*". The receiver gets only the order, never the Type names.
        /// Returns an empty string when there is no local DB manager.
        /// </summary>
        public static string AchievementsForWear()
        {
            string achievementData = string.Empty;
            List<Achievements> achievements = new List<Achievements>();

            // Uses the same selection as the score methods, but over IAchievementManager
            // registrations of type LocalDB.
            var achievementsManager = DependencyService.GetAll<IAchievementManager>(DependencyFetchTarget.GlobalInstance).Where(x => x.GetAchievementManagerType() == AchievementManagerType.LocalDB).FirstOrDefault();// achs from base
            if (achievementsManager != null)
            {
                var userAchievements = achievementsManager.GetAchievements(Strings.UserId);

                // A type the user doesn't have yields default(AchievementType), so the flag is
                // false unless that default equals this type.
                var mathAch = userAchievements.Where(x => x.Type == AchievementType.MathGladiator).Select(x => x.Type).OrderByDescending(x => x).FirstOrDefault();
                // Where keeps only MathGladiator values, so the result is MathGladiator when the
                // user holds it, whatever the ordering does. The four checks below follow the same
                // pattern for their own types.
                if (mathAch == AchievementType.MathGladiator)
                {
                    achievements.Add(new Achievements() { Type = "MathAchievement", IsGet = true });
                }
                else
                {
                    achievements.Add(new Achievements() { Type = "MathAchievement", IsGet = false });
                }

                var whoIsAch = userAchievements.Where(x => x.Type == AchievementType.TrueDetective).Select(x => x.Type).OrderByDescending(x => x).FirstOrDefault();

                if (whoIsAch == AchievementType.TrueDetective)
                {
                    achievements.Add(new Achievements() { Type = "WhoIsAchievement", IsGet = true });
                }
                else
                {
                    achievements.Add(new Achievements() { Type = "WhoIsAchievement", IsGet = false });
                }

                var memAch = userAchievements.Where(x => x.Type == AchievementType.EideticMaster).Select(x => x.Type).OrderByDescending(x => x).FirstOrDefault();
                if (memAch == AchievementType.EideticMaster)
                {
                    achievements.Add(new Achievements() { Type = "MemoryAchievement", IsGet = true });
                }
                else
                {
                    achievements.Add(new Achievements() { Type = "MemoryAchievement", IsGet = false });
                }

                var colorsAch = userAchievements.Where(x => x.Type == AchievementType.ColorRockStar).Select(x => x.Type).OrderByDescending(x => x).FirstOrDefault();

                if (colorsAch == AchievementType.ColorRockStar)
                {
                    achievements.Add(new Achievements() { Type = "ColorsAchievement", IsGet = true });
                }
                else
                {
                    achievements.Add(new Achievements() { Type = "ColorsAchievement", IsGet = false });
                }

                var overallAch = userAchievements.Where(x => x.Type == AchievementType.EliteGamer).Select(x => x.Type).OrderByDescending(x => x).FirstOrDefault();

                if (overallAch == AchievementType.EliteGamer)
                {
                    achievements.Add(new Achievements() { Type = "EliteGamerAchievement", IsGet = true });
                }
                else
                {
                    achievements.Add(new Achievements() { Type = "EliteGamerAchievement", IsGet = false });
                }
            }

            // With no manager the list is empty and this loop appends nothing. Otherwise it always
            // holds exactly five entries in a fixed order.
            foreach (var ach in achievements)
            {
                // bool.ToString yields "True" or "False", and each flag is followed by "*",
                // including the last one.
                achievementData = achievementData + ach.IsGet.ToString() + "*";
            }
            return achievementData;
        }

        /// <summary>
        /// Output format is "math|colors|letter|memory", with no trailing separator. Example:
        /// "120|0|45|80". A game with no scores gives 0. Returns an empty string when there is no
        /// local DB manager.
        /// </summary>
        public static string ScoresForWear() // best score for each of the games
        {
            var scoreData = string.Empty;
            // Uses the same LocalDB selection as ScoreHistoryForWearable.
            var scoreManager = DependencyService.GetAll<IScoreManager>(DependencyFetchTarget.GlobalInstance).Where(x => x.GetScoreManagerType() == ScoreManagerType.LocalDB).FirstOrDefault();

            double mathData = 0;
            double colorsData = 0;
            double letterData = 0;
            double memoryData = 0;

            if (scoreManager != null)
            {
                var scores = scoreManager.GetScores(Strings.UserId);

                // Sorting descending and taking the first value gives the highest score for that
                // game, or 0 when the game has none.
                mathData = scores.Where(x => x.Type == GameType.Math).Select(x => x.Score).OrderByDescending(x => x).FirstOrDefault();
                colorsData = scores.Where(x => x.Type == GameType.Colors).Select(x => x.Score).OrderByDescending(x => x).FirstOrDefault();
                letterData = scores.Where(x => x.Type == GameType.Letter).Select(x => x.Score).OrderByDescending(x => x).FirstOrDefault();
                memoryData = scores.Where(x => x.Type == GameType.Memory).Select(x => x.Score).OrderByDescending(x => x).FirstOrDefault();


                // double.ToString follows the current culture, so fractional scores may use a
                // comma.
                scoreData = mathData.ToString() + "|"
                            + colorsData.ToString() + "|"
                            + letterData.ToString() + "|"
                            + memoryData;
            }

            return scoreData;
        }

        /// <summary>
        /// Used only inside AchievementsForWear to keep the order of the flags. Its Type strings
        /// are never written to the output.
        /// </summary>
        internal class Achievements
        {
            public string Type { get; set; }
            public bool IsGet { get; set; }
        }
    }
}
