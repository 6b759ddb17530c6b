/*
 * Supplies Android values for IHelperPlataform through the Xamarin.Forms DependencyService: font
 * sizes chosen from a page key and App.ScreenWidth, a fixed corner radius, a spacing value, a
 * gesture flag and the GameCenter login state. Every method creates a TaskCompletionSource, sets
 * its result synchronously and returns a task that is already complete, so an awaiting caller goes
 * on at once. GetFontSize is the only method with branching; the others return constants or one
 * property read.
 */
using System.Threading.Tasks;
using BrainO.Droid;
using Xamarin.Forms;
using Xamarinos.GameCenter.Forms;

[assembly: Dependency(typeof(HelperPlataform_Droid))]
namespace BrainO.Droid
{
    public class HelperPlataform_Droid : IHelperPlataform
    {
        /// <summary>
        /// Maps a page key and App.ScreenWidth to a font size. TrySetResult keeps only the first
        /// value set, so each later call in this method does nothing once a size is chosen.
        /// </summary>
        public Task<int> GetFontSize(string page)
        {
            // Every path ends in an if/else that sets a result, so the task is never left pending,
            // and the first TrySetResult reached decides the size.
            var taskCompleteSource = new TaskCompletionSource<int>();
            // Widths from 600 to 1023, or below 320, fall to the else and get 25.
            if (page == "MathGame")
            {
                // Ranges are half-open: 375 is outside this range and falls into the next one,
                // giving 27.
                if (App.ScreenWidth >= 320 && App.ScreenWidth < 375)
                {
                    taskCompleteSource.TrySetResult(25);
                }
                else if (App.ScreenWidth >= 375 && App.ScreenWidth < 414)
                {
                    taskCompleteSource.TrySetResult(27);
                }
                else if (App.ScreenWidth >= 414 && App.ScreenWidth < 600)
                {
                    taskCompleteSource.TrySetResult(32);
                }
                else if (App.ScreenWidth >= 1024)
                {
                    // A width of exactly 1024 or more gives 34.
                    taskCompleteSource.TrySetResult(34);
                }
                else
                {
                    taskCompleteSource.TrySetResult(25);
                }
            }
            // Plain if, so this block runs after the MathGame block. Its result is ignored when
            // MathGame already set one.
            if (page == "MainPage")
            {
                if (App.ScreenWidth >= 320 && App.ScreenWidth < 375)
                {
                    taskCompleteSource.TrySetResult(10);
                }
                if (App.ScreenWidth >= 375 && App.ScreenWidth < 414)
                {
                    taskCompleteSource.TrySetResult(13);
                }
                if (App.ScreenWidth >= 414 && App.ScreenWidth < 600)
                {
                    taskCompleteSource.TrySetResult(18);
                }
                // For widths below 1024 this else always calls TrySetResult(13), but it only takes
                // effect when no range above matched. Example: 350 keeps 10, 700 gets 13.
                if (App.ScreenWidth >= 1024)
                {
                    taskCompleteSource.TrySetResult(28);
                }
                else
                {
                    taskCompleteSource.TrySetResult(13);
                }
            }
            else if (page == "ScoresPagePaddingSize")
            {
                // This value does not depend on the screen width.
                taskCompleteSource.TrySetResult(46);
            }
            else if (page == "ScoresPage")
            {
                // Same shape as MainPage: the final else sets 10 for any width below 1024, but it
                // only counts when no range above matched. Example: 330 gives 7, 800 gives 10,
                // 1200 gives 25.
                if (App.ScreenWidth >= 320 && App.ScreenWidth < 375)
                {
                    taskCompleteSource.TrySetResult(7);
                }
                if (App.ScreenWidth >= 375 && App.ScreenWidth < 414)
                {
                    taskCompleteSource.TrySetResult(10);
                }
                if (App.ScreenWidth >= 414 && App.ScreenWidth < 600)
                {
                    taskCompleteSource.TrySetResult(15);
                }
                if (App.ScreenWidth >= 1024)
                {
                    taskCompleteSource.TrySetResult(25);
                }
                else
                {
                    taskCompleteSource.TrySetResult(10);
                }
            }

            // The else at the end of this chain runs for every page except ProfilePage and
            // PreGame. For a page already handled above, it changes nothing.
            if (page == "ProfilePage")
            {
                // Example: 500 gives 17, while 300 and 700 both reach the final else and get 13.
                if (App.ScreenWidth >= 320 && App.ScreenWidth < 375)
                {
                    taskCompleteSource.TrySetResult(9);
                }
                if (App.ScreenWidth >= 375 && App.ScreenWidth < 414)
                {
                    taskCompleteSource.TrySetResult(13);
                }
                if (App.ScreenWidth >= 414 && App.ScreenWidth < 600)
                {
                    taskCompleteSource.TrySetResult(17);
                }
                if (App.ScreenWidth >= 1024)
                {
                    taskCompleteSource.TrySetResult(27);
                }
                else
                {
                    taskCompleteSource.TrySetResult(13);
                }
            }
            else if (page == "PreGame")
            {
                // Widths below 320 or from 600 to 1023 get 20 here, which is smaller than the 23
                // given for 320 to 374.
                if (App.ScreenWidth >= 320 && App.ScreenWidth < 375)
                {
                    taskCompleteSource.TrySetResult(23);
                }
                if (App.ScreenWidth >= 375 && App.ScreenWidth < 414)
                {
                    taskCompleteSource.TrySetResult(26);
                }
                if (App.ScreenWidth >= 414 && App.ScreenWidth < 600)
                {
                    taskCompleteSource.TrySetResult(32);
                }
                if (App.ScreenWidth >= 1024)
                {
                    taskCompleteSource.TrySetResult(35);
                }
                else
                {
                    taskCompleteSource.TrySetResult(20);
                }
            }
            else
            {
                // Default sizes for any key not listed above, including null. Example: 390 gives
                // 15 and 1100 gives 30.
                if (App.ScreenWidth >= 320 && App.ScreenWidth < 375)
                {
                    taskCompleteSource.TrySetResult(12);
                }
                if (App.ScreenWidth >= 375 && App.ScreenWidth < 414)
                {
                    taskCompleteSource.TrySetResult(15);
                }
                if (App.ScreenWidth >= 414 && App.ScreenWidth < 600)
                {
                    taskCompleteSource.TrySetResult(20);
                }
                if (App.ScreenWidth >= 1024)
                {
                    taskCompleteSource.TrySetResult(30);
                }
                else
                {
                    taskCompleteSource.TrySetResult(15);
                }
            }
            return taskCompleteSource.Task;
        }

        /// <summary>
        /// Always completes with 40.
        /// </summary>
        public Task<int> GetCornerRadius()
        {
            var taskCompleteSource = new TaskCompletionSource<int>();
            taskCompleteSource.TrySetResult(40);

            return taskCompleteSource.Task;
        }

        /// <summary>
        /// Reads the login state once, at call time.
        /// </summary>
        public Task<bool> GetIsConnectedToGameCenter()
        {
            var taskCompleteSource = new TaskCompletionSource<bool>();

            // An exception thrown while reading CrossGameCenterManager.Current reaches the caller
            // directly and does not fault the returned task, because this runs synchronously.
            taskCompleteSource.TrySetResult(CrossGameCenterManager.Current.IsGameCenterLoggedIn);
            return taskCompleteSource.Task;
        }
        public Task<int> GetSpacing()
        {
            var taskCompleteSource = new TaskCompletionSource<int>();
            // Always completes with -1.
            taskCompleteSource.TrySetResult(-1);

            return taskCompleteSource.Task;
        }

        public Task<bool> GetIsGestureEvent()
        {
            var taskCompleteSource = new TaskCompletionSource<bool>();
            // Always completes with true.
            taskCompleteSource.TrySetResult(true);

            return taskCompleteSource.Task;
        }
    }
}
