/*
 * Checks code that defers work to the main thread, filters paint messages, filters COM messages,
 * and caches bitmap painting. Each body runs through MainThread.Run on the single STA thread that
 * first used ThreadController. Work that is posted back to that thread only happens when PumpUntil
 * or Pump processes messages. PumpUntil waits at most five seconds, so a deferred action that
 * never runs fails the assertion rather than hanging the test.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ClassLib;
using ggx.DataTypes;
using Xunit;

public class ThreadingTests
{
    class Disposable : IDisposable
    {
        /// <summary>
        /// Records which thread called Dispose, so the tests can tell where disposal ran.
        /// </summary>
        public Thread DisposedOn;
        public void Dispose() { DisposedOn = Thread.CurrentThread; }
    }

    /// <summary>
    /// Counts renders and fills the client area red, so a repaint from the cache can be told apart
    /// from a fresh render.
    /// </summary>
    class Painter : IBitmapCachePaintable
    {
        public Control Client { get; set; }
        public bool NeedsRender { get; set; }
        public int Renders;
        public void RenderBitmapCache(Graphics g, Rectangle clientRectangle, Rectangle clipRectangle)
        {
            Renders++;
            g.FillRectangle(Brushes.Red, clientRectangle);
        }
    }

    [Fact]
    public void MainThreadDisposal_RegisteredOffTheMainThread_IsDisposedOnTheMainThread()
    {
        MainThread.Run(() =>
        {
            var onMain = new Disposable();
            GarbageManager.Register(onMain);
            // Registering on the main thread disposes the object at once, before Register returns.
            Assert.Same(Thread.CurrentThread, onMain.DisposedOn);

            var offMain = new Disposable();
            var worker = new Thread(() => GarbageManager.Register(offMain));
            worker.Start();
            worker.Join();

            // After the worker has finished, the object registered from it is still undisposed.
            // Disposal was posted to the main thread rather than run on the worker.
            Assert.Null(offMain.DisposedOn);
            // Pumping messages lets the posted disposal run, and it must run on this main thread.
            Assert.True(MainThread.PumpUntil(() => offMain.DisposedOn != null));
            Assert.Same(Thread.CurrentThread, offMain.DisposedOn);
        });
    }

    [Fact]
    public void PaintFiltering_FilterAllPaint_HoldsUntilTheDispatcherGoesIdle()
    {
        MainThread.Run(() =>
        {
            PaintFilterManager.FilterAllPaint = true;
            Assert.True(PaintFilterManager.ShouldFilterPaint());
            // Setting FilterAllPaint turns itself off again once queued messages have been
            // processed.
            Assert.True(MainThread.PumpUntil(() => !PaintFilterManager.FilterAllPaint));
            Assert.False(PaintFilterManager.ShouldFilterPaint());

            using (new PaintFilterManager.AllPaintFilter())
            {
                Assert.True(PaintFilterManager.ShouldFilterPaint());
                // Disposing an inner scope must leave filtering on while the outer scope is still
                // open, as the next assertion checks.
                using (new PaintFilterManager.AllPaintFilter())
                {
                }
                Assert.True(PaintFilterManager.FilterAllPaint);
            }
            Assert.False(PaintFilterManager.FilterAllPaint);
            // A short pump processes anything queued during the test before the body returns.
            MainThread.Pump(50);
        });
    }

    [Fact]
    public void PaintFiltering_QueueInvalidate_InvalidatesOnceLater()
    {
        MainThread.Run(() =>
        {
            using (var control = new Control { Size = new Size(10, 10) })
            {
                // Reading Handle creates the window. Without a handle, Control.Invalidate does
                // nothing and Invalidated would never be raised.
                IntPtr handle = control.Handle;
                int invalidated = 0;
                control.Invalidated += delegate { invalidated++; };

                PaintFilterManager.QueueInvalidate(control);
                PaintFilterManager.QueueInvalidate(control);
                // Three queued requests for the same control must merge into a single
                // invalidation, and it must happen later rather than during these calls.
                PaintFilterManager.QueueInvalidate(control);

                Assert.Equal(0, invalidated);
                Assert.True(MainThread.PumpUntil(() => invalidated > 0));
                // The extra pump confirms that no second invalidation arrives after the first.
                MainThread.Pump(50);
                Assert.Equal(1, invalidated);
            }
        });
    }

    [Fact]
    public void PaintFiltering_AllPaintMessageFilter_InstallsThroughOle32()
    {
        MainThread.Run(() =>
        {
            OleMessageFilter filter;
            // The out overload returns null and hands back the installed filter; the parameterless
            // overload then returns that same filter.
            Assert.Null(PaintFilterManager.InstallFilterAllPaintFilter(out filter));
            Assert.Same(filter, PaintFilterManager.InstallFilterAllPaintFilter());

            PaintFilterManager.ShouldCheckMessageFilter = true;
            try
            {
                Assert.False(PaintFilterManager.ShouldFilterPaint());
                // Register returns the previously registered filter, which here is the one
                // installed above. Registering null in finally removes it again.
                Assert.Same(filter, OleMessageFilterManager.Register(filter));
            }
            finally
            {
                PaintFilterManager.ShouldCheckMessageFilter = false;
                OleMessageFilterManager.Register(null);
            }

            IOleMessageFilter com = filter;
            // MessagePending returns 1 and switches FilterAllPaint on, and that setting is cleared
            // when the dispatcher goes idle.
            Assert.Equal(1, com.MessagePending(IntPtr.Zero, 0, 0));
            Assert.True(PaintFilterManager.FilterAllPaint);
            Assert.True(MainThread.PumpUntil(() => !PaintFilterManager.FilterAllPaint));
            // RetryRejectedCall answers 99 for reject type 2 and -1 for type 1.
            Assert.Equal(99, com.RetryRejectedCall(IntPtr.Zero, 0, 2));
            Assert.Equal(-1, com.RetryRejectedCall(IntPtr.Zero, 0, 1));
        });
    }

    [Fact]
    public void BitmapPaintCache_RendersOnceAndRepaintsFromTheCache()
    {
        MainThread.Run(() =>
        {
            // A borderless form at a fixed location makes its client area easy to find on screen
            // for the capture below.
            using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(40, 40), ClientSize = new Size(60, 60), FormBorderStyle = FormBorderStyle.None })
            using (var bitmap = new Bitmap(60, 60))
            using (var g = Graphics.FromImage(bitmap))
            {
                form.Show();
                MainThread.Pump(200);
                var painter = new Painter { Client = form, NeedsRender = true };
                var cache = new PaintBitmapCache(painter);
                var all = new Rectangle(0, 0, 60, 60);

                // The first paint renders because NeedsRender is set. After the target is cleared
                // to white, the second paint must copy the cached red image with no further
                // render.
                cache.PaintFromCache(g, all, all);
                painter.NeedsRender = false;
                g.Clear(Color.White);
                cache.PaintFromCache(g, all, all);
                Assert.Equal(1, painter.Renders);
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(30, 30).ToArgb());

                // Drawing through the cache's Graphics must reach the form on screen. The screen
                // capture, taken after pumping, expects blue at the centre.
                using (var drawing = cache.CreateGraphics())
                    drawing.FillRectangle(Brushes.Blue, 0, 0, 60, 60);
                MainThread.Pump(300);
                using (var screen = new Bitmap(60, 60))
                {
                    using (var sg = Graphics.FromImage(screen))
                        sg.CopyFromScreen(form.PointToScreen(Point.Empty), Point.Empty, new Size(60, 60));
                    Assert.Equal(Color.Blue.ToArgb(), screen.GetPixel(30, 30).ToArgb());
                }
            }
        });
    }
}
