// Stands in for Android's main looper: one UI thread that runs posted work and timers in order.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
    public static class UiThread
    {
        private static readonly object _lock = new object();
        private static readonly Queue<Action> _queue = new Queue<Action>();
        private static readonly List<(TimeSpan Due, TimeSpan Interval, Func<bool> Callback)> _timers = new List<(TimeSpan, TimeSpan, Func<bool>)>();
        private static readonly Stopwatch _clock = Stopwatch.StartNew();
        private static Thread _thread;
        private static bool _running;
        private static int _pendingOperations;
        private static TimeSpan _lastActivity;

        // Runs after every piece of work, so the screen can send Appearing/Disappearing.
        internal static Action AfterWork;

        public static bool IsUiThread => Thread.CurrentThread == _thread;

        internal static void Start()
        {
            if (_thread != null)
            {
                return;
            }
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public static void Post(Action action)
        {
            lock (_lock)
            {
                _queue.Enqueue(action);
                _lastActivity = _clock.Elapsed;
                Monitor.PulseAll(_lock);
            }
        }

        internal static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (_lock)
            {
                _timers.Add((_clock.Elapsed + interval, interval, callback));
                Monitor.PulseAll(_lock);
            }
        }

        // Runs the action on the UI thread and waits for it.
        public static void Invoke(Action action)
        {
            if (IsUiThread)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        // Waits until nothing is queued or due and nothing has happened for a short while.
        // Work still awaited by an async handler gets longer to come back, unless the app waits for the user.
        public static void WaitForIdle(TimeSpan limit, Func<bool> waitingForUser)
        {
            var end = _clock.Elapsed + limit;
            while (_clock.Elapsed < end)
            {
                Thread.Sleep(20);
                lock (_lock)
                {
                    if (_running || _queue.Count > 0 || HasDueTimer())
                    {
                        continue;
                    }
                    var quiet = _pendingOperations > 0 && !waitingForUser() ? TimeSpan.FromSeconds(2) : TimeSpan.FromMilliseconds(250);
                    if (_clock.Elapsed - _lastActivity >= quiet && System.Threading.ThreadPool.PendingWorkItemCount == 0)
                    {
                        return;
                    }
                }
            }
        }

        // Lets the UI thread run for the given time (timers come due meanwhile).
        public static void Wait(TimeSpan time)
        {
            Thread.Sleep(time);
        }

        internal static void Reset()
        {
            lock (_lock)
            {
                _queue.Clear();
                _timers.Clear();
                _pendingOperations = 0;
            }
        }

        private static bool HasDueTimer()
        {
            foreach (var timer in _timers)
            {
                if (timer.Due <= _clock.Elapsed)
                {
                    return true;
                }
            }
            return false;
        }

        private static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext());
            while (true)
            {
                Action next = null;
                lock (_lock)
                {
                    while (next == null)
                    {
                        if (_queue.Count > 0)
                        {
                            next = _queue.Dequeue();
                            break;
                        }
                        var wait = TimeSpan.FromMilliseconds(200);
                        for (var i = 0; i < _timers.Count; i++)
                        {
                            var timer = _timers[i];
                            if (timer.Due <= _clock.Elapsed)
                            {
                                _timers.RemoveAt(i);
                                next = () =>
                                {
                                    if (timer.Callback())
                                    {
                                        StartTimer(timer.Interval, timer.Callback);
                                    }
                                };
                                break;
                            }
                            if (timer.Due - _clock.Elapsed < wait)
                            {
                                wait = timer.Due - _clock.Elapsed;
                            }
                        }
                        if (next == null)
                        {
                            Monitor.Wait(_lock, wait);
                        }
                    }
                    _running = true;
                }
                // Unlike Android, where an unhandled exception on the main thread ends the
                // process, the loop logs it and goes on to the next queued item, so later work
                // still runs; AfterWork is skipped for the item that threw.
                try
                {
                    next();
                    AfterWork?.Invoke();
                }
                catch (Exception ex)
                {
                    // An unhandled exception on the main thread ends an Android app; the device shows it.
                    AndroidDevice.Log("app crashed: " + ex);
                }
                lock (_lock)
                {
                    _running = false;
                    _lastActivity = _clock.Elapsed;
                }
            }
        }

        private class UiSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                UiThread.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                Invoke(() => d(state));
            }

            public override void OperationStarted()
            {
                Interlocked.Increment(ref _pendingOperations);
            }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref _pendingOperations);
                lock (_lock)
                {
                    _lastActivity = _clock.Elapsed;
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
