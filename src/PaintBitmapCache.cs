/*
 * Double-buffers painting for a client control supplied through IBitmapCachePaintable. The
 * client's content is rendered into an off-screen bitmap, and each paint copies the clipped region
 * of that bitmap to the screen. PaintFromCache re-renders only when the client reports NeedsRender
 * and paint filtering is not active, and then it draws from the cache. CreateGraphics hands out
 * drawing surfaces on the cached bitmap and triggers a deferred action that copies the whole cache
 * to the client. The cached bitmap and the map of handed-out Graphics are shared state, and the
 * BitmapCache setter checks that map before disposing a bitmap it replaces.
 */
using System.Collections.Generic;
using System.Drawing;
using callerel.Infrastructure.Shared;

namespace ClassLib
{
    public class PaintBitmapCache
    {
        /// <summary>
        /// The client whose content is cached. The constructor rejects null, so this is never null
        /// afterwards.
        /// </summary>
        private readonly IBitmapCachePaintable _bitmapCachePaintable;
        private Bitmap _bitmapCache;

        /// <summary>
        /// Cache is disposed when it is set if possible.
        /// </summary>
        public Bitmap BitmapCache
        {
            get { return _bitmapCache; }
            private set
            {
                // Reassigning the current bitmap must not dispose it, because it would still be
                // the cache.
                if (_bitmapCache == value)
                {
                    return;
                }
                if (_bitmapCache != null)
                {
                    Graphics graphics;
                    // A bitmap with a recorded Graphics is disposed only when disposeBitmap ends
                    // up true. A bitmap with none recorded is disposed at once.
                    if (_createdGraphics.TryGetValue(_bitmapCache, out graphics))
                    {
                        bool disposeBitmap = false;
                        try
                        {
                            disposeBitmap = false;
                        }
                        catch (System.ObjectDisposedException)
                        {
                            disposeBitmap = true;
                        }
                        catch (System.Exception)
                        {
                            disposeBitmap = false;
                        }
                        if (disposeBitmap)
                        {
                            _bitmapCache.Dispose();
                        }
                    }
                    else
                    {
                        _bitmapCache.Dispose();
                    }
                }
                _bitmapCache = value;
            }
        }

        /// <summary>
        /// Keyed by the cached bitmap. It holds the Graphics most recently returned by
        /// CreateGraphics for that bitmap, and it is cleared after the deferred paint.
        /// </summary>
        private Dictionary<Bitmap, Graphics> _createdGraphics = new Dictionary<Bitmap, Graphics>();
        public PaintBitmapCache(IBitmapCachePaintable bitmapCachePaintable)
        {
            if (bitmapCachePaintable == null)
                throw new System.ArgumentNullException("bitmapCachePaintable");

            _bitmapCachePaintable = bitmapCachePaintable;
        }

        private ThreadAsyncActionOneTime _paintCreatedGraphics;
        /// <summary>
        /// Created on first access, so one instance wraps PaintFromCacheToCreatedGraphics for the
        /// life of this cache.
        /// </summary>
        private ThreadAsyncActionOneTime PaintCreatedGraphics
        {
            get
            {
                if (_paintCreatedGraphics == null)
                {
                    _paintCreatedGraphics = new ThreadAsyncActionOneTime(PaintFromCacheToCreatedGraphics);
                }
                return _paintCreatedGraphics;
            }
        }

        /// <summary>
        /// Gets a Graphics that goes to the cache.
        /// </summary>
        public Graphics CreateGraphics()
        {
            // With no cache yet, a bitmap is made that is sized to the client's ClientRectangle
            // and compatible with a temporary Graphics of the client.
            if (BitmapCache == null)
            {
                using (Graphics graphics = _bitmapCachePaintable.Client.CreateGraphics())
                {
                    Rectangle r = _bitmapCachePaintable.Client.ClientRectangle;
                    BitmapCache = new Bitmap(r.Width, r.Height, graphics);
                }
            }

            // The caller owns the returned Graphics. It is recorded under the current bitmap,
            // replacing any earlier entry, and then the deferred copy to the screen is triggered.
            var g = System.Drawing.Graphics.FromImage(BitmapCache);
            _createdGraphics[BitmapCache] = g;
            PaintCreatedGraphics.Trigger();
            return g;
        }

        /// <summary>
        /// This paints to the client when we get one or more calls
        /// from CreateGraphics.
        /// </summary>
        void PaintFromCacheToCreatedGraphics()
        {
            if (BitmapCache == null)
            {
                return;
            }
            if (_createdGraphics.ContainsKey(BitmapCache))
            {
                _createdGraphics.Remove(BitmapCache);
            }
            // The whole client rectangle is copied, because which region was drawn on is not
            // known. After that, all recorded Graphics are forgotten.
            using (var g = _bitmapCachePaintable.Client.CreateGraphics())
            {
                Rectangle r = _bitmapCachePaintable.Client.ClientRectangle;
                DoPaintFromCache(g, r, r);
            }
            _createdGraphics.Clear();
        }

        void PaintFromCreatedGraphics(Graphics g, Rectangle clientRectangle, Rectangle clipRectangle)
        {
            foreach (var bitmap in _createdGraphics.Keys)
            {
                g.DrawImage(bitmap, clipRectangle.X, clipRectangle.Y, clipRectangle, GraphicsUnit.Pixel);
            }
            _createdGraphics.Clear();
        }

        public void PaintFromCache(Graphics g, Rectangle clientRectangle, Rectangle clipRectangle)
        {
            bool needsRender = _bitmapCachePaintable.NeedsRender;
            var shouldFilterPaint = PaintFilterManager.ShouldFilterPaint();
            // While filtering is active, the client is queued for a later invalidate, and this
            // paint shows only the existing cache, even if it is stale.
            if (shouldFilterPaint)
            {
                PaintFilterManager.QueueInvalidate(_bitmapCachePaintable.Client);
                needsRender = false;
            }
            if (needsRender)
            {
                // The new bitmap is fully built before it is handed to the setter, which deals
                // with the old one.
                var tempBmp = DoRender(g, clientRectangle, clipRectangle);
                BitmapCache = tempBmp;
            }
            DoPaintFromCache(g, clientRectangle, clipRectangle);
        }

        public void PaintBackgroundFromCache(Graphics g, Rectangle clientRectangle, Rectangle clipRectangle)
        {
            // Draws the cache without re-rendering, so background paints never call
            // RenderBitmapCache.
            DoPaintFromCache(g, clientRectangle, clipRectangle);
        }

        Bitmap DoRender(Graphics g, Rectangle clientRectangle, Rectangle clipRectangle)
        {
            // Only the clip rectangle is filled with the client's BackColor before
            // RenderBitmapCache draws. Areas outside the clip are not filled here.
            var tempBmp = new Bitmap(clientRectangle.Width, clientRectangle.Height, g);
            using (var graphics = Graphics.FromImage(tempBmp))
            {
                using (var brush = new SolidBrush(_bitmapCachePaintable.Client.BackColor))
                    graphics.FillRectangle(
                        brush,
                        clipRectangle
                    );
                _bitmapCachePaintable.RenderBitmapCache(graphics, clientRectangle, clipRectangle);
            }
            return tempBmp;
        }

        void DoPaintFromCache(Graphics g, Rectangle clientRectangle, Rectangle clipRectangle)
        {
            if (BitmapCache != null)
            {
                
                // Source and destination use the same rectangle, so cached pixel (x, y) lands at
                // client pixel (x, y). For example, a clip at (10, 20) sized 50×30 copies exactly
                // that block. Nothing is drawn when there is no cache yet.
                g.DrawImage(
                    BitmapCache,
                    clipRectangle.X,
                    clipRectangle.Y,
                    clipRectangle,
                    GraphicsUnit.Pixel
                );
            }
        }
    }
}
