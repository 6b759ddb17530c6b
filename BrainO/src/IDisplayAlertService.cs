using System;
using System.Threading.Tasks;

namespace BrainO
{
    /// <summary>
    /// Shows a two-button alert and hands the answer (true for accept) to the callback.
    /// </summary>
    public interface IDisplayAlertService
    {
        Task ShowAlert(string title, string message, string accept, string cancel, Action<bool> callback);
    }
}
