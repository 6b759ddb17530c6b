/*
 * A game's id and name, both read only here.
 */
namespace BrainO.Core.Interfaces
{
    public interface IGame
    {
        string GameId { get; }
        string GameName { get; }
    }
}
