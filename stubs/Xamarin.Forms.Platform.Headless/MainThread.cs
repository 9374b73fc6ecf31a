// Stand-in for the phone's main thread: a message loop on the host's thread. It runs what is posted
// to it and counts the async-void operations (every command of the app is one), so that a tap can
// return once the app has nothing left to do.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace Xamarin.Forms.Platform.Headless
{
    public sealed class MainThread : SynchronizationContext
    {
        static readonly TimeSpan QuietTime = TimeSpan.FromMilliseconds(100);

        readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue =
            new BlockingCollection<(SendOrPostCallback, object)>();
        int _operations;
        Thread _thread;

        public bool IsCurrent => _thread == Thread.CurrentThread;

        public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
        }

        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

        /// <summary>Runs the action on this thread, then what it set going, until the app is idle.</summary>
        public void Run(Action action)
        {
            Enter(() =>
            {
                action();
                Pump(() => false, Timeout.InfiniteTimeSpan);
            });
        }

        /// <summary>Runs posted work until the condition holds; false when the time-out comes first.</summary>
        public bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            var reached = false;
            Enter(() => reached = Pump(condition, timeout));
            return reached;
        }

        void Enter(Action action)
        {
            var previousContext = Current;
            var previousThread = _thread;
            _thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            try
            {
                action();
            }
            finally
            {
                SetSynchronizationContext(previousContext);
                _thread = previousThread;
            }
        }

        bool Pump(Func<bool> condition, TimeSpan timeout)
        {
            var clock = Stopwatch.StartNew();
            var idleSince = clock.Elapsed;
            while (true)
            {
                if (condition())
                    return true;
                if (timeout != Timeout.InfiniteTimeSpan && clock.Elapsed > timeout)
                    return false;
                if (_queue.TryTake(out var item, QuietTime))
                {
                    item.Callback(item.State);
                    idleSince = clock.Elapsed;
                }
                else if (timeout == Timeout.InfiniteTimeSpan && Volatile.Read(ref _operations) == 0
                    && clock.Elapsed - idleSince >= QuietTime)
                {
                    return true;
                }
            }
        }
    }
}
