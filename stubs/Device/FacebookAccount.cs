// Stands in for the phone's part: the Facebook SDK sign-in and sharing of the Android layer,
// behind BrainO.Dependency.IFacebookManager. A local account: nothing reaches the network.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BrainO.Dependency;

namespace BrainO.Device
{
    /// <summary>
    /// Signs in the machine's user as a local player, with a token it issues and keeps in
    /// <c>facebook_tokens.txt</c> in the personal folder; prints and records what would be posted.
    /// </summary>
    public class FacebookAccount : IFacebookManager
    {
        private static readonly object fileLock = new object();
        private readonly List<string> posts = new List<string>();
        private string currentToken;

        /// <summary>
        /// What would have been posted, in order.
        /// </summary>
        public IReadOnlyList<string> Posts
        {
            get { return posts; }
        }

        private static string Folder
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify); }
        }

        private static string TokenFile
        {
            get { return Path.Combine(Folder, "facebook_tokens.txt"); }
        }

        /// <summary>
        /// Signs in the machine's user with a new token.
        /// </summary>
        public Task<UserModel> FacebookLogin()
        {
            string userId = Environment.UserName;
            string token = Guid.NewGuid().ToString("N");
            lock (fileLock)
            {
                File.AppendAllLines(TokenFile, new[] { userId + "\t" + token });
            }

            currentToken = token;
            Console.WriteLine("[facebook] signed in as " + userId);
            return Task.FromResult(new UserModel
            {
                UserId = userId,
                UserName = userId,
                ImageUrl = new Uri(Path.Combine(Folder, "facebook_" + userId + ".png")).AbsoluteUri,
                FBUserToken = token,
                LastSeen = DateTime.Now
            });
        }

        /// <summary>
        /// Revokes the token of this session, if any; always succeeds.
        /// </summary>
        public Task<bool> FacebookLogout()
        {
            if (currentToken != null)
            {
                lock (fileLock)
                {
                    File.WriteAllLines(TokenFile, ReadTokens().Where(line => !line.EndsWith("\t" + currentToken, StringComparison.Ordinal)));
                }

                currentToken = null;
                Console.WriteLine("[facebook] signed out");
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// True only for a token issued here to that user and not revoked.
        /// </summary>
        public Task<bool> RecreateNativeToken(string token, string userId)
        {
            bool valid;
            lock (fileLock)
            {
                valid = ReadTokens().Contains(userId + "\t" + token);
            }

            if (valid)
            {
                currentToken = token;
            }

            return Task.FromResult(valid);
        }

        public Task<bool> ShareMessage(string message)
        {
            return Post(message);
        }

        public Task<bool> ShareImage(string message, string image)
        {
            return Post(message + " [" + image + "]");
        }

        private Task<bool> Post(string text)
        {
            lock (posts)
            {
                posts.Add(text);
            }

            Console.WriteLine("[facebook] post: " + text);
            return Task.FromResult(true);
        }

        private static string[] ReadTokens()
        {
            return File.Exists(TokenFile) ? File.ReadAllLines(TokenFile) : new string[0];
        }
    }
}
