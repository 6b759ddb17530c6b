/*
 * Mutable record of a signed-in user's name, email, token and token expiry.
 */
using System;

namespace BrainO.Core
{
    public class User
    {
        public string Name { get; set; }

        public string Token { get; set; }

        public string Email { get; set; }

        public DateTime TokenExpirationDate { get; set; }
    }
}
