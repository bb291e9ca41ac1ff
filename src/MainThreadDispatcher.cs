using System;
using System.Threading;
using System.Windows.Forms;

namespace callerel.Infrastructure.Shared
{
    /// <summary>
    /// Queues actions onto the main thread's message loop through a control whose handle was made
    /// on that thread, and raises Hooks.DispatcherInactive there once the queue has run dry.
    /// </summary>
    public class MainThreadDispatcher
    {
        private readonly Control _control = new Control();
        private readonly DispatcherHooks _hooks = new DispatcherHooks();
        private int _pending;

        /// <summary>
        /// Made by ThreadController on the main thread; reading Handle makes the window there.
        /// </summary>
        internal MainThreadDispatcher()
        {
            IntPtr handle = _control.Handle;
        }

        public DispatcherHooks Hooks
        {
            get { return _hooks; }
        }

        public void BeginInvoke(Action action)
        {
            Interlocked.Increment(ref _pending);
            _control.BeginInvoke((MethodInvoker)delegate
            {
                try
                {
                    action();
                }
                finally
                {
                    if (Interlocked.Decrement(ref _pending) == 0)
                        _hooks.RaiseDispatcherInactive(this);
                }
            });
        }
    }

    public class DispatcherHooks
    {
        public event EventHandler DispatcherInactive;

        internal void RaiseDispatcherInactive(object sender)
        {
            EventHandler handler = DispatcherInactive;
            if (handler != null)
                handler(sender, EventArgs.Empty);
        }
    }
}
