using BrainO.Core.Interfaces;
namespace BrainO.Core
{
    /// <summary>
    /// Class for show the games in the user list
    /// </summary>
    public class GameVM : BaseViewModel
    {
        private IGame Model
        {
            get;
            set;
        }

        /// <summary>
        /// Reads IGame through on every access, copying nothing and raising no change
        /// notifications.
        /// </summary>
        public GameVM(IGame model)
        {
            this.Model = model;
        }
        public string GameId
        {
            get { return Model.GameId; }
        }

        public string GameName
        {
            get { return Model.GameName; }
        }
    }
}
