namespace BrainO
{
    /// <summary>
    /// Stores the players, each in the UserModel table of the player's own database file.
    /// </summary>
    public interface IUserModelManager
    {
        /// <summary>
        /// Never null: an unknown or empty id gives an empty UserModel.
        /// </summary>
        UserModel getUser(string userId);

        void saveUser(UserModel user);
    }
}
