/*
 * Read-only record of one score: its player, game, value and date.
 */
using System;

namespace BrainO.Core.Interfaces
{
    public interface IStats
    {
        string UserId { get; }
        string UserName { get; }
        string GameId { get; }
        string GameName { get; }
        double Score { get; }
        DateTime DatePlay { get; }
    }
}
