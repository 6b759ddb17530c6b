// Stands in for the phone's part: the Android loading overlay behind BrainO.Core.IHudManager.

using System;
using BrainO.Core;

namespace BrainO.Device
{
    /// <summary>
    /// The loading overlay: printed when shown, and whether it is showing.
    /// </summary>
    public class HudManager : IHudManager
    {
        public bool IsShowing { get; private set; }

        public void ShowLoadingHud(string text)
        {
            IsShowing = true;
            Console.WriteLine("[loading] " + text);
        }

        public void HideHud()
        {
            IsShowing = false;
        }
    }
}
