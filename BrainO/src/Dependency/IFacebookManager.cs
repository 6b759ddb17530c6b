using System.Threading.Tasks;

namespace BrainO.Dependency
{
    /// <summary>
    /// The phone's Facebook sign-in and sharing.
    /// </summary>
    public interface IFacebookManager
    {
        /// <summary>
        /// The signed-in player, or null when sign-in gave no user.
        /// </summary>
        Task<UserModel> FacebookLogin();

        Task<bool> FacebookLogout();

        /// <summary>
        /// Restores the session of a stored player from the token Facebook issued.
        /// </summary>
        Task<bool> RecreateNativeToken(string token, string userId);

        Task<bool> ShareMessage(string message);

        Task<bool> ShareImage(string message, string image);
    }
}
