/*
 * Takes the main thread to be whichever thread first reads Instance, and builds the
 * MainThreadDispatcher on that same thread so the dispatcher's control gets its window there.
 * Every later read returns that one instance, and the thread checks compare the caller against the
 * stored thread.
 */
using System;
using System.Threading;

namespace callerel.Infrastructure.Shared
{
    /// <summary>
    /// Knows the application's main thread, the one that first asks for the instance, and hands
    /// out the dispatcher that runs work on it.
    /// </summary>
    public class ThreadController
    {
        private static readonly object _lock = new object();
        private static ThreadController _instance;

        private readonly Thread _mainThread;
        private readonly MainThreadDispatcher _mainThreadDispatcher;

        private ThreadController()
        {
            _mainThread = Thread.CurrentThread;
            _mainThreadDispatcher = new MainThreadDispatcher();
        }

        public static ThreadController Instance
        {
            get
            {
                // Locked so that two threads reading Instance for the first time at once cannot
                // each build a controller and each claim to be the main thread.
                lock (_lock)
                {
                    if (_instance == null)
                        _instance = new ThreadController();
                    return _instance;
                }
            }
        }

        public bool IsCurrentThreadMain
        {
            get { return Thread.CurrentThread == _mainThread; }
        }

        public MainThreadDispatcher MainThreadDispatcher
        {
            get { return _mainThreadDispatcher; }
        }

        public void VerifyMainThread()
        {
            if (!IsCurrentThreadMain)
                throw new InvalidOperationException("This must run on the main thread.");
        }
    }
}
