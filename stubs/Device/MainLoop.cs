// Stands in for the phone's part: the Android main (UI) thread's looper, its Handler timers and
// the synchronization context Xamarin.Forms' Android platform puts on it.

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace BrainO.Device
{
    /// <summary>
    /// The main thread: a queue of work, timers and a SynchronizationContext that posts to the
    /// queue. With a fake clock (tests) the thread that started the phone is the main thread and
    /// runs the queue in <see cref="RunUntilIdle"/> and <see cref="Advance"/>; with the real clock
    /// the loop has a thread of its own.
    /// </summary>
    public class MainLoop
    {
        private static readonly TimeSpan QuietPeriod = TimeSpan.FromMilliseconds(100);

        private readonly object gate = new object();
        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly List<Timer> timers = new List<Timer>();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly bool realTime;
        private Thread thread;
        private TimeSpan fakeNow;
        private long timerCount;
        private bool stopped;

        internal MainLoop(bool realTime)
        {
            this.realTime = realTime;
            Context = new LoopContext(this);

            // Background work the app starts (Task.Run, some of it sleeping) must start at once,
            // as on a phone, so the quiet period can tell when it is done.
            int workers;
            int ports;
            ThreadPool.GetMinThreads(out workers, out ports);
            ThreadPool.SetMinThreads(Math.Max(workers, 16), ports);
            if (realTime)
            {
                thread = new Thread(Run) { IsBackground = true, Name = "main" };
                thread.Start();
            }
            else
            {
                thread = Thread.CurrentThread;
            }
        }

        /// <summary>
        /// The loop of the phone started last; Xamarin.Forms' platform services post to it.
        /// </summary>
        internal static MainLoop Current { get; set; }

        public SynchronizationContext Context { get; }

        public bool IsMainThread
        {
            get { return Thread.CurrentThread == thread; }
        }

        /// <summary>
        /// Time on the loop's clock since it started.
        /// </summary>
        public TimeSpan Now
        {
            get { return realTime ? clock.Elapsed : fakeNow; }
        }

        public void Post(Action work)
        {
            lock (gate)
            {
                queue.Enqueue(work);
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// Device.StartTimer: calls back on the main thread every interval while it returns true.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            if (interval < TimeSpan.FromMilliseconds(1))
            {
                interval = TimeSpan.FromMilliseconds(1);
            }

            lock (gate)
            {
                timers.Add(new Timer { Due = Now + interval, Interval = interval, Callback = callback, Order = timerCount++ });
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// Runs the queued work until the queue stays empty for a short quiet period, so that
        /// background work posting back is waited for. With the real clock, waits for that.
        /// </summary>
        public void RunUntilIdle()
        {
            if (realTime)
            {
                Settle();
                return;
            }

            do
            {
                Drain();
            }
            while (WaitForWork());
        }

        /// <summary>
        /// Moves the fake clock forward, firing the timers due on the way in order, each followed
        /// by the work it queued. With the real clock, waits that long.
        /// </summary>
        public void Advance(TimeSpan time)
        {
            if (realTime)
            {
                Thread.Sleep(time);
                Settle();
                return;
            }

            TimeSpan end = fakeNow + time;
            Drain();
            Timer next;
            while ((next = TakeDueTimer(end)) != null)
            {
                if (next.Due > fakeNow)
                {
                    fakeNow = next.Due;
                }

                Fire(next);
                Drain();
            }

            fakeNow = end;
            RunUntilIdle();
        }

        /// <summary>
        /// Runs the function on the main thread and returns its result.
        /// </summary>
        internal T Invoke<T>(Func<T> function)
        {
            if (IsMainThread)
            {
                return Execute(function);
            }

            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        result = function();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }

                    done.Set();
                });
                done.Wait();
            }

            if (error != null)
            {
                throw error;
            }

            return result;
        }

        internal void Invoke(Action action)
        {
            Invoke(() =>
            {
                action();
                return true;
            });
        }

        internal void Stop()
        {
            lock (gate)
            {
                stopped = true;
                queue.Clear();
                timers.Clear();
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// Runs on the main thread with the loop's context, and gives the thread its own context
        /// back afterwards (with a fake clock it is the test's thread).
        /// </summary>
        private T Execute<T>(Func<T> function)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(Context);
            try
            {
                return function();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private void Drain()
        {
            while (true)
            {
                Action work;
                lock (gate)
                {
                    if (queue.Count == 0)
                    {
                        return;
                    }

                    work = queue.Dequeue();
                }

                Execute(() =>
                {
                    work();
                    return true;
                });
            }
        }

        private bool WaitForWork()
        {
            lock (gate)
            {
                if (queue.Count == 0)
                {
                    Monitor.Wait(gate, QuietPeriod);
                }

                return queue.Count > 0;
            }
        }

        private void Settle()
        {
            Thread.Sleep(QuietPeriod);
            for (int i = 0; i < 50; i++)
            {
                lock (gate)
                {
                    if (queue.Count == 0)
                    {
                        return;
                    }
                }

                Thread.Sleep(QuietPeriod);
            }
        }

        private Timer TakeDueTimer(TimeSpan end)
        {
            lock (gate)
            {
                Timer next = null;
                foreach (Timer timer in timers)
                {
                    if (timer.Due <= end && (next == null || timer.Due < next.Due || (timer.Due == next.Due && timer.Order < next.Order)))
                    {
                        next = timer;
                    }
                }

                timers.Remove(next);
                return next;
            }
        }

        private void Fire(Timer timer)
        {
            if (Execute(timer.Callback))
            {
                lock (gate)
                {
                    timer.Due = realTime ? Now + timer.Interval : timer.Due + timer.Interval;
                    timer.Order = timerCount++;
                    timers.Add(timer);
                }
            }
        }

        private void Run()
        {
            while (true)
            {
                Action work = null;
                Timer due = null;
                lock (gate)
                {
                    if (stopped)
                    {
                        return;
                    }

                    if (queue.Count > 0)
                    {
                        work = queue.Dequeue();
                    }
                    else
                    {
                        due = TakeDueTimer(Now);
                        if (due == null)
                        {
                            TimeSpan wait = Timeout.InfiniteTimeSpan;
                            foreach (Timer timer in timers)
                            {
                                TimeSpan left = timer.Due - Now;
                                if (wait == Timeout.InfiniteTimeSpan || left < wait)
                                {
                                    wait = left < TimeSpan.FromMilliseconds(1) ? TimeSpan.FromMilliseconds(1) : left;
                                }
                            }

                            Monitor.Wait(gate, wait);
                            continue;
                        }
                    }
                }

                try
                {
                    if (work != null)
                    {
                        Execute(() =>
                        {
                            work();
                            return true;
                        });
                    }
                    else
                    {
                        Fire(due);
                    }
                }
                catch (Exception e)
                {
                    // On a phone this would end the app; here the error is printed and the loop
                    // goes on.
                    Console.WriteLine("[crash] " + e);
                }
            }
        }

        private sealed class Timer
        {
            public TimeSpan Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
            public long Order;
        }

        private sealed class LoopContext : SynchronizationContext
        {
            private readonly MainLoop loop;

            public LoopContext(MainLoop loop)
            {
                this.loop = loop;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                loop.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                loop.Invoke(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
