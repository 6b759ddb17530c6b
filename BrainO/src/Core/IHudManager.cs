namespace BrainO.Core
{
    /// <summary>
    /// The phone's loading overlay.
    /// </summary>
    public interface IHudManager
    {
        void ShowLoadingHud(string text);

        void HideHud();
    }
}
