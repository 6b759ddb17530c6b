using System.Threading.Tasks;

namespace BrainO
{
    /// <summary>
    /// Sizes and states that differ between platforms.
    /// </summary>
    public interface IHelperPlataform
    {
        Task<int> GetFontSize(string page);

        Task<int> GetCornerRadius();

        Task<bool> GetIsConnectedToGameCenter();

        Task<int> GetSpacing();

        Task<bool> GetIsGestureEvent();
    }
}
