/*
 * Two process-wide static values for a game's id and name.
 */
namespace BrainO.Core
{
    public class Game
    {
        public static string ObjectId { get; set; }

        public static string Name { get; set; }
    }
}
