/*
 * Opens a SQLite database file for one user in the personal folder and makes sure the user, score
 * and achievement tables exist. One helper is cached statically and handed out by getInstance
 * until deleteInstance closes its connection and clears it. The three model classes define the
 * table schemas.
 */
using System;
using System.IO;
using SQLite;

namespace BrainO
{
    public class UserModel
    {
        /// <summary>
        /// The primary key is supplied by the caller, not generated.
        /// </summary>
        [PrimaryKey]
        public string UserId { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// If it's a twitter or a instagram or either a google photo
        /// </summary>
        public string ImageUrl { get; set; }
        public string FBUserToken { get; set; }
        public string Mail { get; set; }
        public string Password { get; set; }
        public DateTime? LastSeen { get; set; }
        public bool IsDefaultUser { get; set; }
    }

    public class ScoreModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public GameType Type { get; set; }
        public Double Score{ get; set; }
        public DateTime Date{ get; set; }
    }

    public class UserAchievement
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// This is a plain int column. Nothing here checks that a matching ScoreModel row exists.
        /// </summary>
        public int IdScoreModel { get; set; }
        public AchievementType Type { get; set; }
    }

    public class SqliteHelper
    {
        private string DB_NAME;

        public SQLiteConnection DBConnection { get; private set; }
        static SqliteHelper _sqliteHelper { get; set; }
        /// <summary>
        /// An empty or null userid returns null. Once a helper is cached, the userid is ignored:
        /// after a first call with "a", a call with "b" still returns the "a.db3" helper until
        /// deleteInstance runs.
        /// </summary>
        public static SqliteHelper getInstance(string userid)
        {
            if (string.IsNullOrEmpty(userid)) { return null; }
			var shelper = _sqliteHelper;
			if (shelper == null)
			{
                shelper = new SqliteHelper(userid);
                _sqliteHelper = shelper;
			}
			return shelper;
        }

        SqliteHelper(string userid)
        {
            // For example, userid "42" gives the file name "42.db3".
            DB_NAME = string.Format("{0}.db3", userid);
            openDBConnection();
        }
        void openDBConnection()
        {
            try
            {
                var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal); // Documents folder
                string path = Path.Combine(documentsPath, DB_NAME);
                DBConnection = new SQLiteConnection(path);
                // CreateTable only creates a table when it is missing, so reopening an existing
                // file keeps its rows.
                DBConnection.CreateTable<UserModel>();
                DBConnection.CreateTable<ScoreModel>();
                DBConnection.CreateTable<UserAchievement>();
            }
            catch (Exception)
            {
                // Any failure while building the path, opening the file or creating the tables
                // ends here. The original exception is discarded.
                throw new Exception("SqliteHelper -Could not create db file");
            }
        }
        public static void deleteInstance()
        {
            // Closes the cached helper's connection and drops the helper.
            _sqliteHelper?.DBConnection?.Close();
            // This does nothing when no helper is cached. The next getInstance call opens a new
            // connection for whichever userid it receives.
            _sqliteHelper = null;
        }
    }
}
