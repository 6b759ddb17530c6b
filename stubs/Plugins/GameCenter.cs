// Stands in for Xamarinos.GameCenter.Forms. A small replacement written from the app's callers; the
// game service is not rebuilt: it signs in locally, keeps the scores and achievements reported
// to it in memory, and prints a leaderboard when asked to show it.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Connectivity;

namespace Xamarinos.GameCenter.Forms
{
    /// <summary>
    /// The game service: sign-in, leaderboards and achievements.
    /// </summary>
    public interface IGameCenterManager
    {
        bool IsGameCenterAvailable { get; }

        bool IsGameCenterLoggedIn { get; }

        IReadOnlyCollection<string> Achievements { get; }

        Task<bool> LogIn();

        Task LogOut();

        Task SubmitScore(string leaderboardId, long score);

        Task UnlockAchievement(string achievementId);

        Task ShowLeaderboard(string leaderboardId);

        IReadOnlyList<long> GetScores(string leaderboardId);
    }

    /// <summary>
    /// Gives the game service of this machine.
    /// </summary>
    public static class CrossGameCenterManager
    {
        private static IGameCenterManager current = new LocalGameCenterManager();

        public static IGameCenterManager Current
        {
            get { return current; }
        }

        /// <summary>
        /// Called once as the app starts: the service begins signed out, as in a new process.
        /// </summary>
        public static void Init()
        {
            current = new LocalGameCenterManager();
        }
    }

    /// <summary>
    /// A local game service: logged in while the machine is connected when it signs in.
    /// </summary>
    internal sealed class LocalGameCenterManager : IGameCenterManager
    {
        private readonly object stateLock = new object();

        private readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

        private readonly HashSet<string> achievements = new HashSet<string>();

        private bool loggedIn;

        public bool IsGameCenterAvailable
        {
            get { return true; }
        }

        public bool IsGameCenterLoggedIn
        {
            get
            {
                lock (stateLock)
                {
                    return loggedIn;
                }
            }
        }

        public IReadOnlyCollection<string> Achievements
        {
            get
            {
                lock (stateLock)
                {
                    return achievements.ToList();
                }
            }
        }

        public Task<bool> LogIn()
        {
            bool connected = CrossConnectivity.Current.IsConnected;
            lock (stateLock)
            {
                loggedIn = connected;
            }

            return Task.FromResult(connected);
        }

        public Task LogOut()
        {
            lock (stateLock)
            {
                loggedIn = false;
            }

            return Task.CompletedTask;
        }

        public Task SubmitScore(string leaderboardId, long score)
        {
            lock (stateLock)
            {
                if (loggedIn && leaderboardId != null)
                {
                    List<long> list;
                    if (!scores.TryGetValue(leaderboardId, out list))
                    {
                        list = new List<long>();
                        scores[leaderboardId] = list;
                    }

                    list.Add(score);
                }
            }

            return Task.CompletedTask;
        }

        public Task UnlockAchievement(string achievementId)
        {
            lock (stateLock)
            {
                if (loggedIn && achievementId != null)
                {
                    achievements.Add(achievementId);
                }
            }

            return Task.CompletedTask;
        }

        public Task ShowLeaderboard(string leaderboardId)
        {
            IReadOnlyList<long> kept = GetScores(leaderboardId);
            Console.Out.WriteLine("[leaderboard] " + leaderboardId);
            foreach (long score in kept.OrderByDescending(score => score))
            {
                Console.Out.WriteLine(score.ToString(CultureInfo.InvariantCulture));
            }

            return Task.CompletedTask;
        }

        public IReadOnlyList<long> GetScores(string leaderboardId)
        {
            lock (stateLock)
            {
                List<long> list;
                if (leaderboardId != null && scores.TryGetValue(leaderboardId, out list))
                {
                    return list.ToList();
                }

                return new List<long>();
            }
        }
    }
}
