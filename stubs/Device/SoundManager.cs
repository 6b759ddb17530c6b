// Stands in for the phone's part: Droid/SoundManager_Droid.cs (Android's MediaPlayer). Nothing
// plays; what would play is printed and recorded.

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrainO.Device
{
    /// <summary>
    /// The phone's sounds. Every call returns a completed task, as on Android, since the app
    /// waits on some of them on the main thread.
    /// </summary>
    public class SoundManager : ISoundManager
    {
        private readonly List<string> played = new List<string>();

        /// <summary>
        /// What would have played, in order: "menussound play", "button startgame", ...
        /// </summary>
        public IReadOnlyList<string> Played
        {
            get { return played; }
        }

        /// <summary>
        /// The music volume last set, 0 to 100.
        /// </summary>
        public int Volume { get; private set; }

        public Task<bool> VolumeSounds(int volume)
        {
            Volume = volume;
            Console.WriteLine("[sound] volume " + volume);
            return Task.FromResult(true);
        }

        public Task<bool> PlaySoundButtons(string option)
        {
            return Record("button " + option);
        }

        public Task<bool> PlaySoundMenu(string option, string action, int volume)
        {
            Volume = volume;
            return Record(option + " " + action);
        }

        private Task<bool> Record(string sound)
        {
            lock (played)
            {
                played.Add(sound);
            }

            Console.WriteLine("[sound] " + sound);
            return Task.FromResult(true);
        }
    }
}
