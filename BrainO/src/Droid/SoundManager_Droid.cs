/*
 * Plays app audio through Android MediaPlayer: one static player for looping menu or game music
 * and another for the short button click. Each method completes its task before returning, with
 * true on success and false when a player call throws. PlaySoundMenu creates the music player when
 * none exists, and the player survives pauses. Only a stop action releases it, after which the
 * next call creates a new player from the currently selected resource.
 */
using System;
using System.Threading.Tasks;
using Android.Media;
using BrainO.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(SoundManager_Droid))]
namespace BrainO.Droid
{
    public class SoundManager_Droid : ISoundManager
    {
        /// <summary>
        /// Static, so shared across instances; PlaySoundMenu creates and releases it, and
        /// VolumeSounds adjusts it.
        /// </summary>
        public static MediaPlayer mp;

        /// <summary>
        /// The click player, replaced by a new one on each PlaySoundButtons call.
        /// </summary>
        public static MediaPlayer mpButtons;
        /// <summary>
        /// Set by both play methods; an option that matches no case keeps the value set by the last
        /// matching call, or 0 before any match.
        /// </summary>
        int ResId;
        int position;

        public Task<bool> VolumeSounds(int Vol)
        {

            var tcs = new TaskCompletionSource<bool>();
            // If no music player exists yet, the call throws inside the try and the task completes
            // with false.
            try
            {
                // Vol is a percentage: 75 gives 0.75 for both the left and right channels.
                var f = (Vol) / 100f;
                mp.SetVolume(f, f);
                tcs.TrySetResult(true);
            }
            catch (Exception)
            {
                tcs.TrySetResult(false);
            }
            return tcs.Task;
        }

        public Task<bool> PlaySoundButtons(string opcion)
        {
			var tcs = new TaskCompletionSource<bool>();

			// Every listed option picks the same click sound.
			switch (opcion)
            {
				case "colors":
					ResId = Resource.Raw.buttonsound;
                    break;
				case "images":
					ResId = Resource.Raw.buttonsound;
                    break;
				case "math":
					ResId = Resource.Raw.buttonsound;
                    break;
				case "memory":
					ResId = Resource.Raw.buttonsound;
                    break;
				case "letter":
					ResId = Resource.Raw.buttonsound;
                    break;
				case "startgame":
					ResId = Resource.Raw.buttonsound;
                    break;               
            }

            // A new player is created on every call, so IsPlaying below is always false for it;
            // the previous player is released first.
            mpButtons?.Release();
            mpButtons?.Dispose();
            mpButtons = MediaPlayer.Create(Forms.Context, ResId);
            try
            {
                if (mpButtons.IsPlaying)
                {
                    mpButtons.Stop();
                    mpButtons.Release();
                    mpButtons.Dispose();
                    mpButtons = MediaPlayer.Create(Forms.Context, ResId);
                }
                mpButtons.Start();

                tcs.TrySetResult(true);
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.StackTrace);

                tcs.TrySetResult(false);
            }

            return tcs.Task;
        }

        public Task<bool> PlaySoundMenu(string opcion, string accion, int Vol)
        {
            var tcs = new TaskCompletionSource<bool>();
            var Loop = false;

            switch (opcion)
            {               
                case "menussound":
                    ResId = Resource.Raw.menussound;
                    Loop = true;
                    break;
                case "gamesound":
                    ResId = Resource.Raw.gamesound;
                    Loop = true;
                    break;                
            }

            // A player that already exists keeps its track even if opcion now names a different
            // one; the new choice takes effect only after a stop.
            if (mp == null)
            {
                mp = MediaPlayer.Create(Forms.Context, ResId);
            }

            try
            {
                // Stop tears the player down and clears the field, so the next call builds a fresh
                // player.
                if (accion == "stop")
                {
                    mp.Stop();
                    mp.Reset();
                    mp.Release();
                    mp.Dispose();

                    mp = null;

                    position = 0;
                }
                else if (accion.Equals("pause"))
                {
                    mp.Pause();
                }
                else
                {
                    // Any other action starts the player, or resumes it from where it was paused.
                    mp.Start();
                    // Completion is not raised while Looping is true, so this reset applies only
                    // to a track chosen by an unmatched option.
                    mp.Completion += (sender, e) =>
                    {
                        mp.Reset();
                    };

                    // Loop is true for both named tracks and false for any other option.
                    mp.Looping = Loop;
                }
                tcs.TrySetResult(true);
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.StackTrace);
                tcs.TrySetResult(false);
            }

            return tcs.Task;
        }

    }
}
