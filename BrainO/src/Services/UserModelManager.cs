using SQLite;

[assembly: Xamarin.Forms.Dependency(typeof(BrainO.UserModelManager))]
namespace BrainO
{
    /// <summary>
    /// Keeps each player in the UserModel table of the player's own database file.
    /// </summary>
    public class UserModelManager : IUserModelManager
    {
        private static readonly object sync = new object();
        private static string openUserId;

        /// <summary>
        /// The database of the given player. SqliteHelper keeps one file open whatever id it is
        /// asked for, so its instance is dropped first when the player changes. Null for an empty
        /// id.
        /// </summary>
        internal static SQLiteConnection Database(string userId)
        {
            lock (sync)
            {
                if (openUserId != userId)
                {
                    SqliteHelper.deleteInstance();
                    openUserId = userId;
                }
                return SqliteHelper.getInstance(userId)?.DBConnection;
            }
        }

        public UserModel getUser(string userId)
        {
            var user = Database(userId)?.Find<UserModel>(userId);
            return user ?? new UserModel();
        }

        public void saveUser(UserModel user)
        {
            Database(user.UserId)?.InsertOrReplace(user);
        }
    }
}
