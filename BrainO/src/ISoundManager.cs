using System.Threading.Tasks;

namespace BrainO
{
    /// <summary>
    /// The phone's sounds: the menu music and the button sounds.
    /// </summary>
    public interface ISoundManager
    {
        Task<bool> VolumeSounds(int volume);

        Task<bool> PlaySoundButtons(string option);

        /// <summary>
        /// action is a Strings.SongStatus name: "play", "pause" or "stop".
        /// </summary>
        Task<bool> PlaySoundMenu(string option, string action, int volume);
    }
}
