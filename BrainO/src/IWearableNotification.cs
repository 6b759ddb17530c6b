using System.Threading.Tasks;

namespace BrainO
{
    /// <summary>
    /// Sends the player's data to a connected watch.
    /// </summary>
    public interface IWearableNotification
    {
        Task<int> ShowData();
    }
}
