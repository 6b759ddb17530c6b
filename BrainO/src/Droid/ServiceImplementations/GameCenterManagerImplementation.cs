// Plain stand-in: the Android side of the game services is not rebuilt. It keeps only what
// MainActivity calls, and each call does nothing; the shared code reaches the game services
// through Xamarinos.GameCenter.Forms.CrossGameCenterManager.

using Android.App;
using Android.Content;

namespace BrainO.Droid.ServiceImplementations
{
    /// <summary>
    /// Holds the game services helper that MainActivity passes its activity results, permission
    /// results and start and stop to.
    /// </summary>
    public class GameCenterManagerImplementation
    {
        /// <summary>
        /// Never null, because OnRequestPermissionsResult reads it without a check.
        /// </summary>
        public static GameHelper GameHelper { get; } = new GameHelper();
    }

    /// <summary>
    /// Receives MainActivity's calls and ignores them.
    /// </summary>
    public class GameHelper
    {
        /// <summary>
        /// Request code of the game services permission request. Nothing here makes that request,
        /// so a result with this code only reaches SaveAutoLoginData, which does nothing.
        /// </summary>
        public int RequestGameCenterFeatureId { get; } = 9001;

        public void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public void SaveAutoLoginData()
        {
        }

        public void Start()
        {
        }

        public void Stop()
        {
        }
    }
}
