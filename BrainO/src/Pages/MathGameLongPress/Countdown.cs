using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace BrainO.Pages.MathGameLongPress
{
    /// <summary>
    /// The math game's clock: counts RemainTime down on the main thread's timer and raises
    /// Completed when it reaches zero.
    /// </summary>
    public class Countdown : INotifyPropertyChanged
    {
        /// <summary>
        /// Each start, stop or pause ends the timer of the previous start.
        /// </summary>
        private int run;
        private double remainTime;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Time ran out.
        /// </summary>
        public event Action Completed;

        /// <summary>
        /// The seconds a full game lasts; RemainTimeDouble is measured against it.
        /// </summary>
        public double totalTime { get; set; }

        /// <summary>
        /// Seconds left.
        /// </summary>
        public double RemainTime
        {
            get { return remainTime; }
            set
            {
                remainTime = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(RemainTime)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(RemainTimeDouble)));
            }
        }

        /// <summary>
        /// The part of totalTime left, from 0 to 1.
        /// </summary>
        public double RemainTimeDouble
        {
            get { return totalTime > 0 ? Math.Max(0, Math.Min(1, RemainTime / totalTime)) : 0; }
        }

        /// <summary>
        /// Restarts the clock from the given seconds, taking intervalSeconds off at each tick.
        /// </summary>
        public void StartUpdating(double seconds, double intervalSeconds)
        {
            var current = ++run;
            RemainTime = seconds;
            Device.StartTimer(TimeSpan.FromSeconds(intervalSeconds), () =>
            {
                if (current != run)
                {
                    return false;
                }
                RemainTime = Math.Max(0, RemainTime - intervalSeconds);
                if (RemainTime > 0)
                {
                    return true;
                }
                run++;
                Completed?.Invoke();
                return false;
            });
        }

        public void StopUpdating()
        {
            run++;
        }

        /// <summary>
        /// Stops the clock and keeps RemainTime, so StartUpdating(RemainTime, ...) resumes it.
        /// </summary>
        public void Pause()
        {
            StopUpdating();
        }
    }
}
