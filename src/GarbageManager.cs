using callerel.Infrastructure.Shared;
using System.Collections.Generic;
using System;


namespace ClassLib
{
    /// <summary>
    /// Queues disposables registered off the main thread and disposes them together on the main
    /// thread.
    /// </summary>
    public class GarbageManager
    {
        private static readonly GarbageManager _garbageManager = new GarbageManager();

        private readonly ThreadAsyncActionOneTime _action;
        private readonly List<IDisposable> _objects = new List<IDisposable>();

        private GarbageManager()
        {
            _action = new ThreadAsyncActionOneTime (DoCollect);
        }

        public static void Register(IDisposable o)
        {
            _garbageManager.DoRegister(o);
        }

        private void DoRegister(IDisposable o)
        {
            // Calls from the main thread dispose the object at once instead of queueing it.
            if (ThreadController.Instance.IsCurrentThreadMain)
            {
                o.Dispose();
                return;
            }

            GC.ReRegisterForFinalize(o);
            lock (_objects)
            {
                _objects.Add(o);
            }
            _action.Trigger();
        }

        private void DoCollect()
        {
            ThreadController.Instance.VerifyMainThread();
            lock (_objects)
            {
                // Disposal runs under the lock, so a Register from another thread waits until the
                // whole batch is done.
                foreach (var o in _objects)
                {
                    o.Dispose();

                    // Without this the garbage collector will not collect
                    // the objects that refer to the IDisposable object.
                    GC.SuppressFinalize(o);
                }
                _objects.Clear();
            }
        }
    }
}
