/*
 * Process-wide stats values; every property is static, so all code shares one copy.
 */
namespace BrainO.Core
{
    public class Stats
    {
        public static string ObjectId { get; set; }

        public static string User_Id { get; set; }

        public static string Game_Id { get; set; }

        public static double Score { get; set; }
    }
}
