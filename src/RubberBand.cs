/*
 * Draws shape outlines and filled shapes through GDI onto the device context behind a
 * System.Drawing Graphics, clipped to a rectangle the caller gives. Every drawing method runs the
 * same sequence. It takes the HDC, packs the Color into a GDI color value, creates and selects a
 * pen (plus a solid brush for filled shapes), sets the raster mode and selects a clip region.
 * After drawing, it lifts the clip, restores the previous pen and brush, deletes what it created
 * and releases the HDC. Outline methods fix the raster mode to R2_NOTXORPEN, while the filled
 * rectangle and polygon take it from the caller; overloads without pen arguments use a one-pixel
 * black dotted pen.
 */
namespace ClassLib
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Only static members; each drawing method takes the HDC from the Graphics and releases it
    /// before returning.
    /// </summary>
    public class RubberBand
    {
        /// <summary>
        /// The private constructor keeps the class from being instantiated.
        /// </summary>
        private RubberBand()
        {
        }

        /// <summary>
        /// style is a RubberBandLineStyle value and color a packed 0x00BBGGRR value; GDI honours
        /// dashed and dotted styles only for pens one pixel wide.
        /// </summary>
        [DllImport("gdi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern IntPtr CreatePen(int style, int width, int color);
        [DllImport("gdi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern IntPtr CreateRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);
        [DllImport("gdi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern IntPtr CreateSolidBrush(int color);
        [DllImport("gdi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern int DeleteObject(IntPtr hgdiobj);
        /// <summary>
        /// Callers pass left, top, right and bottom, in that order, which is the order GDI's
        /// Ellipse reads them; DrawRectangleGDI below is called the same way.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint="Ellipse", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern int DrawEllipseGDI(IntPtr hdc, int top, int left, int bottom, int right);
        [DllImport("gdi32.dll", EntryPoint="Rectangle", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern int DrawRectangleGDI(IntPtr hdc, int top, int left, int bottom, int right);
        [DllImport("gdi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern int GetROP2(IntPtr hdc);
        [DllImport("gdi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern int LineTo(IntPtr hdc, int x, int y);
        [DllImport("gdi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern int MoveToEx(IntPtr hdc, int x, int y, IntPtr lpPoint);
        [DllImport("gdi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern IntPtr Polygon(IntPtr hdc, GDIPoint[] lpPoints, int nCount);
        [DllImport("gdi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern int SelectClipRgn(IntPtr hdc, IntPtr hrgn);
        [DllImport("gdi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
        [DllImport("gdi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern int SetROP2(IntPtr hdc, int fnDrawMode);

        public static void DrawEllipse(Graphics g, Rectangle r, Rectangle clip)
        {
            DrawEllipse(g, 1, RubberBandLineStyle.DOT, Color.Black, r, clip);
        }

        public static void DrawEllipse(Graphics g, int width, RubberBandLineStyle style, Color c, Rectangle r, Rectangle clip)
        {
            IntPtr hdc = g.GetHdc();
            // Packs the color as 0x00BBGGRR (16 * 16 is 256) and drops alpha: Color.Orange (255,
            // 165, 0) gives 255 + 165 * 256 = 42495, plus 0 * 65536, which is 0x00A5FF.
            int color = c.R + c.G * 16 * 16;
            color += c.B * 16 * 16 * 16 * 16;
            IntPtr pen = CreatePen((int) style, width, color);
            // The previous pen is kept so it can be put back before the new one is deleted.
            IntPtr oldPen = SelectObject(hdc, pen);
            // Under R2_NOTXORPEN, drawing the same shape twice restores the pixels underneath;
            // that is how a rubber band is erased while the user drags.
            SetROP2(hdc, BinaryRasterOperations.R2_NOTXORPEN);
            // GDI regions leave out their right and bottom edges, while Rectangle.Right and Bottom
            // are X + Width and Y + Height, so adding 1 keeps those edge pixels: a clip of (0, 0,
            // 100, 50) becomes a region of 0..101 by 0..51, covering pixels 0 to 100 and 0 to 50.
            IntPtr clipRegion = CreateRectRgn(clip.Left, clip.Top, clip.Right + 1, clip.Bottom + 1);
            SelectClipRgn(hdc, clipRegion);
            // GDI's Ellipse also stops short of the right and bottom of its box, so the +1 lets
            // the outline reach r.Right and r.Bottom; r = (10, 10, 20, 20) is passed as 10, 10,
            // 31, 31.
            DrawEllipseGDI(hdc, r.Left, r.Top, r.Right + 1, r.Bottom + 1);
            // Clipping is lifted before the region is deleted, so the HDC goes back to the
            // Graphics without this clip.
            SelectClipRgn(hdc, IntPtr.Zero);
            DeleteObject(clipRegion);
            // The pen must be deselected before DeleteObject can free it, so the old pen goes back
            // first.
            SelectObject(hdc, oldPen);
            DeleteObject(pen);
            // GDI+ calls on g fail while the HDC is held, so the release comes last.
            g.ReleaseHdc(hdc);
        }

        /// <summary>
        /// Draws from start to end under R2_NOTXORPEN and the clip; as with any GDI LineTo, the end
        /// point pixel itself is not painted.
        /// </summary>
        public static void DrawLine(Graphics g, Point start, Point end, Color c, int width, RubberBandLineStyle style, Rectangle clip)
        {
            IntPtr hdc = g.GetHdc();
            int color = c.R + c.G * 16 * 16;
            color += c.B * 16 * 16 * 16 * 16;
            IntPtr pen = CreatePen((int) style, width, color);
            IntPtr oldPen = SelectObject(hdc, pen);
            SetROP2(hdc, BinaryRasterOperations.R2_NOTXORPEN);
            IntPtr clipRegion = CreateRectRgn(clip.Left, clip.Top, clip.Right + 1, clip.Bottom + 1);
            SelectClipRgn(hdc, clipRegion);
            MoveToEx(hdc, start.X, start.Y, IntPtr.Zero);
            LineTo(hdc, end.X, end.Y);
            SelectClipRgn(hdc, IntPtr.Zero);
            DeleteObject(clipRegion);
            SelectObject(hdc, oldPen);
            DeleteObject(pen);
            g.ReleaseHdc(hdc);
        }

        public static void DrawPolyline(Graphics g, Point[] points, Rectangle clip)
        {
            // Uses every point; an empty array makes points[0] throw IndexOutOfRangeException in
            // the full overload, so at least one point is needed.
            DrawPolyline(g, points, 0, points.Length - 1, Color.Black, 1, RubberBandLineStyle.DOT, clip);
        }

        public static void DrawPolyline(Graphics g, Point[] points, int start, int end, Rectangle clip)
        {
            DrawPolyline(g, points, start, end, Color.Black, 1, RubberBandLineStyle.DOT, clip);
        }

        public static void DrawPolyline(Graphics g, Point[] points, Color c, int width, RubberBandLineStyle style, Rectangle clip)
        {
            DrawPolyline(g, points, 0, points.Length - 1, c, width, style, clip);
        }

        /// <summary>
        /// start and end are inclusive indices into points: with points p0 to p3, start = 1 and end
        /// = 3 draw p1 to p2 and p2 to p3, and start == end draws nothing.
        /// </summary>
        public static void DrawPolyline(Graphics g, Point[] points, int start, int end, Color c, int width, RubberBandLineStyle style, Rectangle clip)
        {
            IntPtr hdc = g.GetHdc();
            int color = c.R + c.G * 16 * 16;
            color += c.B * 16 * 16 * 16 * 16;
            IntPtr pen = CreatePen((int) style, width, color);
            IntPtr oldPen = SelectObject(hdc, pen);
            SetROP2(hdc, BinaryRasterOperations.R2_NOTXORPEN);
            IntPtr clipRegion = CreateRectRgn(clip.Left, clip.Top, clip.Right + 1, clip.Bottom + 1);
            SelectClipRgn(hdc, clipRegion);
            MoveToEx(hdc, points[start].X, points[start].Y, IntPtr.Zero);
            // Because LineTo stops before its end point, each interior vertex is painted once, by
            // the following segment, so joints are not inverted twice under R2_NOTXORPEN.
            for (int i = start + 1; i <= end; i++)
            {
                LineTo(hdc, points[i].X, points[i].Y);
                MoveToEx(hdc, points[i].X, points[i].Y, IntPtr.Zero);
            }
            SelectClipRgn(hdc, IntPtr.Zero);
            DeleteObject(clipRegion);
            SelectObject(hdc, oldPen);
            DeleteObject(pen);
            g.ReleaseHdc(hdc);
        }

        public static void DrawRectangle(Graphics g, Rectangle r, Rectangle clip)
        {
            DrawRectangle(g, 1, RubberBandLineStyle.DOT, Color.Black, r, clip);
        }

        /// <summary>
        /// Outline of r with a caller-chosen pen under R2_NOTXORPEN; edges are made inclusive the
        /// same way as in DrawEllipse.
        /// </summary>
        public static void DrawRectangle(Graphics g, int width, RubberBandLineStyle style, Color c, Rectangle r, Rectangle clip)
        {
            IntPtr hdc = g.GetHdc();
            int color = c.R + c.G * 16 * 16;
            color += c.B * 16 * 16 * 16 * 16;
            IntPtr pen = CreatePen((int) style, width, color);
            IntPtr oldPen = SelectObject(hdc, pen);
            SetROP2(hdc, BinaryRasterOperations.R2_NOTXORPEN);
            IntPtr clipRegion = CreateRectRgn(clip.Left, clip.Top, clip.Right + 1, clip.Bottom + 1);
            SelectClipRgn(hdc, clipRegion);
            DrawRectangleGDI(hdc, r.Left, r.Top, r.Right + 1, r.Bottom + 1);
            SelectClipRgn(hdc, IntPtr.Zero);
            DeleteObject(clipRegion);
            SelectObject(hdc, oldPen);
            DeleteObject(pen);
            g.ReleaseHdc(hdc);
        }

        /// <summary>
        /// Outlined and filled rectangle with a caller-chosen raster mode in ropCode, a
        /// BinaryRasterOperations value, in place of the fixed R2_NOTXORPEN.
        /// </summary>
        public static void DrawRectangle(Graphics g, int width, RubberBandLineStyle style, Color c, Color fill, Rectangle r, Rectangle clip, int ropCode)
        {
            IntPtr hdc = g.GetHdc();
            int color = c.R + c.G * 16 * 16;
            color += c.B * 16 * 16 * 16 * 16;
            IntPtr pen = CreatePen((int) style, width, color);
            IntPtr oldPen = SelectObject(hdc, pen);
            // color is reused for the brush, packed the same way, since the pen has already been
            // created from it.
            color = fill.R + fill.G * 16 * 16;
            color += fill.B * 16 * 16 * 16 * 16;
            // GDI's Rectangle outlines with the selected pen and fills the inside with the
            // selected brush.
            IntPtr brush = CreateSolidBrush(color);
            IntPtr oldBrush = SelectObject(hdc, brush);
            // ropCode goes to GDI unchanged; a BinaryRasterOperations value cast to int is
            // expected.
            SetROP2(hdc, ropCode);
            IntPtr clipRegion = CreateRectRgn(clip.Left, clip.Top, clip.Right + 1, clip.Bottom + 1);
            SelectClipRgn(hdc, clipRegion);
            DrawRectangleGDI(hdc, r.Left, r.Top, r.Right + 1, r.Bottom + 1);
            SelectClipRgn(hdc, IntPtr.Zero);
            DeleteObject(clipRegion);
            SelectObject(hdc, oldPen);
            DeleteObject(pen);
            // The brush follows the same rule as the pen: it is deselected before it is deleted.
            SelectObject(hdc, oldBrush);
            DeleteObject(brush);
            g.ReleaseHdc(hdc);
        }

        /// <summary>
        /// Fills with fill and outlines with the pen under ropCode; GDI's Polygon closes the shape
        /// from the last point back to the first.
        /// </summary>
        public static void FillPolygon(Graphics g, int width, RubberBandLineStyle style, Color c, Color fill, Point[] points, Rectangle clip, int ropCode)
        {
            IntPtr hdc = g.GetHdc();
            int color = c.R + c.G * 16 * 16;
            color += c.B * 16 * 16 * 16 * 16;
            IntPtr pen = CreatePen((int) style, width, color);
            IntPtr oldPen = SelectObject(hdc, pen);
            color = fill.R + fill.G * 16 * 16;
            color += fill.B * 16 * 16 * 16 * 16;
            IntPtr brush = CreateSolidBrush(color);
            IntPtr oldBrush = SelectObject(hdc, brush);
            SetROP2(hdc, ropCode);
            IntPtr clipRegion = CreateRectRgn(clip.Left, clip.Top, clip.Right + 1, clip.Bottom + 1);
            SelectClipRgn(hdc, clipRegion);
            // Each Point is copied into a GDIPoint so the array marshals as the pairs of 32-bit
            // integers GDI expects; the count passed is points.Length.
            GDIPoint[] lpPoints = new GDIPoint[points.Length];
            for (int i = 0; i < lpPoints.Length; i++)
            {
                lpPoints[i].x = points[i].X;
                lpPoints[i].y = points[i].Y;
            }
            Polygon(hdc, lpPoints, points.Length);
            SelectClipRgn(hdc, IntPtr.Zero);
            DeleteObject(clipRegion);
            SelectObject(hdc, oldPen);
            DeleteObject(pen);
            SelectObject(hdc, oldBrush);
            DeleteObject(brush);
            g.ReleaseHdc(hdc);
        }

        /// <summary>
        /// Selects a clip region built from r with inclusive edges. The device context keeps its
        /// own copy, so the created region is deleted here.
        /// </summary>
        public static void SetClipRegion(IntPtr hdc, Rectangle r)
        {
            // r = (10, 10, 20, 20) has Right 30, so the region spans 10 to 31 exclusive and clips
            // to pixels 10 through 30; the clip stays selected on hdc after return.
            IntPtr clipRegion = CreateRectRgn(r.Left, r.Top, r.Right + 1, r.Bottom + 1);
            SelectClipRgn(hdc, clipRegion);
            DeleteObject(clipRegion);
        }

        /// <summary>
        /// Public overload taking the enum; the int cast routes the call to the gdi32 import.
        /// </summary>
        public static void SetROP2(IntPtr hdc, BinaryRasterOperations op)
        {
            SetROP2(hdc, (int) op);
        }

        /// <summary>
        /// Two ints in sequential layout match GDI's POINT, so a GDIPoint[] can be passed straight
        /// to Polygon.
        /// </summary>
        public struct GDIPoint
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// The values are GDI's R2 mix-mode codes, 1 to 16, passed straight to SetROP2, so they
        /// must not be renumbered.
        /// </summary>
        public enum BinaryRasterOperations
        {
            R2_BLACK = 1,
            R2_COPYPEN = 13,
            R2_MASKNOTPEN = 3,
            R2_MASKPEN = 9,
            R2_MASKPENNOT = 5,
            R2_MERGENOTPEN = 12,
            R2_MERGEPEN = 15,
            R2_MERGEPENNOT = 14,
            R2_NOP = 11,
            R2_NOT = 6,
            R2_NOTCOPYPEN = 4,
            R2_NOTMASKPEN = 8,
            R2_NOTMERGEPEN = 2,
            R2_NOTXORPEN = 10,
            R2_WHITE = 0x10,
            R2_XORPEN = 7
        }

        /// <summary>
        /// The implicit values 0, 1 and 2 are GDI's PS_SOLID, PS_DASH and PS_DOT and are cast to
        /// int for CreatePen, so the member order matters.
        /// </summary>
        public enum RubberBandLineStyle
        {
            SOLID,
            DASH,
            DOT
        }
    }
}
