/*
 * Read-only player record: id, name, email, and a token with its expiry.
 */
using System;

namespace BrainO.Core.Interfaces
{
    public interface IUser
    {
        string Id { get; }
        string Name { get; }
        string Email { get; }
        string Token { get; }
        DateTime TokenExpirationDate { get; }
    }
}
