using System.Threading.Tasks;
using Android.Gms.Wearable;
using BrainO.Droid;

namespace BrainO.Droid
{
    public class WearableNotification_Droid : IWearableNotification
    {
        /// <summary>
        /// Triggers MainActivity.SendData on a newly constructed MainActivity, then returns a
        /// completed task.
        /// </summary>
        public Task<int> ShowData()
        {
            var taskCompleteSource = new TaskCompletionSource<int>();
            new MainActivity().SendData();
            taskCompleteSource.TrySetResult(0);
            return taskCompleteSource.Task;
        }
    }
}
