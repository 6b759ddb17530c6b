/*
 * Read-only view model that wraps an IStats for list display. Every property forwards to the
 * wrapped model on each read, so later changes to the model show through, though nothing here
 * raises a change notification for them.
 */
using System;
using BrainO.Core.Interfaces;

namespace BrainO.Core
{
    /// <summary>
    /// Class for show the stats in the user list
    /// </summary>
    public class StatsVM : BaseViewModel
    {
        private IStats Model
        {
            get;
            set;
        }

        /// <summary>
        /// The model is not null-checked; with a null model every property read throws
        /// NullReferenceException.
        /// </summary>
        public StatsVM(IStats model)
        {
            this.Model = model;
        }

        public string UserId
        {
            get { return Model.UserId; }
        }
        public string UserName
        {
            get { return Model.UserName; }
        }
        public string GameId
        {
            get { return Model.GameId; }
        }

        public string GameName
        {
            get { return Model.GameName; }
        }
        public double Score
        {
            get { return Model.Score; }
        }
        public DateTime DatePlay
        {
            get { return Model.DatePlay; }
        }
    }
}
