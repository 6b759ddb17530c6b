/*
 * Mutable implementation of IStats that holds one play record: user, game, score and when it was
 * played. Each property reads and writes its backing field, and five of those fields are also
 * public, so writes through either the field or the property are seen by both.
 */
using System;
using BrainO.Core.Interfaces;

namespace BrainO.Core
{
    public class StatsM : IStats
    {
        public string gameId;
        public string gameName;
        public string userId;
        public string userName;
        public double score;
        /// <summary>
        /// Stays DateTime.MinValue until DatePlay is assigned.
        /// </summary>
        private DateTime datePlay;

        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        public string GameId
        {
            get { return gameId; }
            set { gameId = value; }
        }

        public string GameName
        {
            get { return gameName; }
            set { gameName = value; }
        }

        public double Score
        {
            get { return score; }
            set { score = value; }
        }

        public DateTime DatePlay
        {
            get { return datePlay; }
            set { datePlay = value; }
        }
    }
}
