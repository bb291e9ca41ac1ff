using System;
using System.Threading;

namespace callerel.Infrastructure.Shared
{
    /// <summary>
    /// Runs an action later on the main thread. Triggers that come before it has run fold into
    /// that one run.
    /// </summary>
    public class ThreadAsyncActionOneTime
    {
        private readonly Action _action;
        private int _queued;

        public ThreadAsyncActionOneTime(Action action)
        {
            _action = action;
        }

        public void Trigger()
        {
            if (Interlocked.Exchange(ref _queued, 1) == 1)
                return;
            ThreadController.Instance.MainThreadDispatcher.BeginInvoke(Run);
        }

        private void Run()
        {
            // Cleared before the action runs, so a trigger from inside it queues another run.
            Interlocked.Exchange(ref _queued, 0);
            _action();
        }
    }
}
