using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using callerel.Infrastructure.Shared;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs test bodies on one thread that plays the application's main thread: it is the first to
/// use ThreadController, and it pumps Windows Forms messages.
/// </summary>
static class MainThread
{
    private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

    static MainThread()
    {
        var thread = new Thread(() =>
        {
            var controller = ThreadController.Instance;
            foreach (var action in work.GetConsumingEnumerable())
                action();
        });
        thread.IsBackground = true;
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
    }

    public static void Run(Action body)
    {
        Exception error = null;
        using (var done = new ManualResetEventSlim())
        {
            work.Add(() =>
            {
                try { body(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            done.Wait();
        }
        if (error != null)
            ExceptionDispatchInfo.Capture(error).Throw();
    }

    /// <summary>Pumps this thread's messages until the condition holds or five seconds pass.</summary>
    public static bool PumpUntil(Func<bool> condition)
    {
        var deadline = DateTime.UtcNow.AddSeconds(5);
        while (!condition() && DateTime.UtcNow < deadline)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        return condition();
    }

    public static void Pump(int milliseconds)
    {
        var deadline = DateTime.UtcNow.AddMilliseconds(milliseconds);
        PumpUntil(() => DateTime.UtcNow >= deadline);
    }
}
