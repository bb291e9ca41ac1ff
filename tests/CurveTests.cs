/*
 * Checks curve smoothing, LAS curves drawn as GDI+ paths, the copying and cloning of curve
 * settings, and the curve list's index handling. Curve builds a GR curve scaled 0 to 100, with a
 * sample every 50 ft from 1000 ft. In a 100 by 600 box over 1000 to 1300 ft, each foot is
 * therefore 2 px and each value unit is 1 px.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using ClassLib;
using Xunit;

public class CurveTests
{
    static void AssertSeries(double[] expected, IEnumerable<double> actual)
    {
        var values = actual.ToArray();
        Assert.Equal(expected.Length, values.Length);
        for (int i = 0; i < expected.Length; i++)
            Assert.Equal(expected[i], values[i], 2);
    }

    [Fact]
    public void CurveSmoothing_CentredMovingAverageSkipsNoData()
    {
        var filter = new MovingAverageFilter(3);
        // The centred window is cut at the list's ends, so the first value averages 1 and 2 to 1.5
        // and the last averages 6 and 7 to 6.5.
        AssertSeries(new[] { 1.5, 2, 3, 4, 5, 6, 6.5 }, filter.ApplyFilter(new List<double> { 1, 2, 3, 4, 5, 6, 7 }, false));

        filter.SampleSize = 5;
        var points = new List<PointD>();
        double[] values = { 10, -999.25, 30, 40, -999.25, 60, 70, 80 };
        for (int i = 0; i < values.Length; i++)
            points.Add(new PointD(i, values[i]));
        // With true, the list passed in is changed and returned. The -999.25 entries are skipped
        // as no-data, yet their own slots still get an average.
        var smoothed = filter.ApplyFilter(points, true);
        Assert.Same(points, smoothed);
        // Worked: index 0 covers 10, no-data and 30, so 40 / 2 = 20; index 4 covers 30, 40,
        // no-data, 60 and 70, so 200 / 4 = 50.
        AssertSeries(new[] { 20, 26.67, 26.67, 43.33, 50, 62.5, 70, 70 }, smoothed.Select(p => p.Y));
        Assert.Equal(7, smoothed[7].X);

        AssertSeries(new[] { -999.25, -999.25 }, filter.ApplyFilter(new List<double> { -999.25, -999.25 }, false));
        var unsmoothed = new List<double> { 1, 2 };
        Assert.Same(unsmoothed, new MovingAverageFilter(1).ApplyFilter(unsmoothed, true));
    }

    static LASCurve Curve(params double[] values)
    {
        var curve = new LASCurve("GR") { MinValue = 0, MaxValue = 100, NullValue = -999.25, DepthUnit = UnitOfMeasure.DepthUnitType.Feet };
        for (int i = 0; i < values.Length; i++)
        {
            curve.Depths.Add(1000.0 + 50 * i);
            curve.Values.Add(values[i]);
        }
        return curve;
    }

    static PointF[] PathPoints(GraphicsPath path)
    {
        return path.PointCount == 0 ? new PointF[0] : path.PathPoints;
    }

    [Fact]
    public void LASCurves_PathsMapDepthToYAndValueToX()
    {
        using (var bitmap = new Bitmap(1, 1))
        using (var g = Graphics.FromImage(bitmap))
        {
            var curve = Curve(0, 20, 40, 60, 80, 100, 50);
            var feet = UnitOfMeasure.DepthUnitType.Feet;

            // Each later sample sits 100 px lower, so 40 at 1100 ft lands at (40,200) and the last
            // sample, 50 at 1300 ft, lands at (50,600).
            var points = PathPoints(curve.GetCurvePath(g, new Rectangle(0, 0, 100, 600), 0, Point.Empty, 100, 600, 1000, 1300, feet, false));
            Assert.Equal(new PointF(0, 0), points.First());
            Assert.Contains(new PointF(40, 200), points);
            Assert.Equal(new PointF(50, 600), points.Last());

            // Depths given from 1300 down to 1000 turn the scale over, with y = (1300 - depth) x
            // 2. So 100 at 1250 ft sits at (100,100), and the path ends at y 0.
            var reversed = PathPoints(curve.GetCurvePath(g, new Rectangle(0, 0, 100, 200), 0, Point.Empty, 100, 600, 1300, 1000, feet, false));
            Assert.Contains(new PointF(100, 100), reversed);
            Assert.Equal(new PointF(50, 0), reversed.Last());

            var log = Curve(1, 10, 100);
            log.MinValue = 1;
            log.DisplayCurveMode = LASCurve.DisplayMode.Logarithmic;
            Assert.True(log.LogarithmicDraw(false));
            var logPoints = PathPoints(log.GetCurvePath(g, new Rectangle(0, 0, 100, 100), 0, Point.Empty, 100, 100, 1000, 1100, feet, true));
            // log10 of 1, 10 and 100 is 0, 1 and 2 over a span of 2, giving x 0, 50 and 100. At 1
            // px per foot the depths give y 0, 50 and 100.
            Assert.Equal(new[] { new PointF(0, 0), new PointF(50, 50), new PointF(100, 100) }, logPoints.Distinct());

            log.MinValue = 0;
            // A minimum of 0 has no logarithm, so with true the curve counts as hidden and its
            // path is empty, while with false it still counts as shown.
            Assert.False(log.IsCurveDisplayed(true));
            Assert.Equal(0, log.GetCurvePath(g, new Rectangle(0, 0, 100, 100), 0, Point.Empty, 100, 100, 1000, 1100, feet, true).PointCount);
            Assert.True(log.IsCurveDisplayed(false));
            curve.DisplayCurveMode = LASCurve.DisplayMode.Linear;
            Assert.False(curve.LogarithmicDraw(true));

            var gap = Curve(10, 20, 0, 40, 0, 60);
            gap.NullValue = 0;
            // With 0 as the null value, the samples at 1100 and 1200 ft are dropped. The expected
            // points are (10,0), (20,100) and (40,300), in two marker-separated sections.
            var gapPath = gap.GetCurvePath(g, new Rectangle(0, 0, 100, 600), 0, Point.Empty, 100, 600, 1000, 1300, feet, false);
            Assert.Equal(new[] { new PointF(10, 0), new PointF(20, 100), new PointF(40, 300) }, PathPoints(gapPath).Distinct());
            using (var markers = new GraphicsPathIterator(gapPath))
            {
                int start, end, sections = 0;
                while (markers.NextMarker(out start, out end) > 0)
                    sections++;
                Assert.Equal(2, sections);
            }

            var along = new GraphicsPath();
            // The four corners span the same 100 by 600 box, so (40,200) stays where it was, and
            // the returned path holds the same points as the one filled through ref.
            var alongPath = curve.GetCurvePathAlongLine(g, PointF.Empty, 100, 600, 1000, 1300, feet, false,
                new PointF(0, 0), new PointF(0, 600), new PointF(100, 0), new PointF(100, 600), ref along);
            Assert.Equal(PathPoints(along), PathPoints(alongPath));
            Assert.Contains(new PointF(40, 200), PathPoints(along));
        }
    }

    [Fact]
    public void LASCurves_PensCopiesAndClones()
    {
        var curve = Curve(1, 2);
        curve.Unit = "API";
        curve.APICode = "07";
        curve.Well = "W-1";
        curve.CurveID = "9";
        curve.ValueCount = 2;
        curve.LineWidth = 2;
        curve.LineStyle = DashStyle.Dash;
        curve.DisplayCurveMode = LASCurve.DisplayMode.Logarithmic;
        curve.Fill = LASCurve.FillMode.Gradient;
        curve.FillPattern = HatchStyle.Cross;
        curve.GradEnd = 80;
        curve.ToCurveFill = "SP";

        using (var bitmap = new Bitmap(1, 1))
        using (var g = Graphics.FromImage(bitmap))
        using (var pen = curve.CurvePen(g, Color.Red))
        {
            // The width is scaled from 96 dpi to the device and then truncated: at 120 dpi, 2 x
            // 1.25 = 2.5 gives 2.
            Assert.Equal((int)(2 * g.DpiX / 96f), pen.Width);
            Assert.Equal(Color.Red.ToArgb(), pen.Color.ToArgb());
            Assert.Equal(DashStyle.Dash, pen.DashStyle);
        }
        Assert.Equal(Color.Green, curve.LineColor);
        Assert.Throws<Exception>(() => curve.LineWidth = 0);
        Assert.Throws<Exception>(() => curve.Mnemonic = "");

        var clone = curve.Clone();
        foreach (var property in typeof(LASCurve).GetProperties().Where(p => p.Name != "Depths" && p.Name != "Values"))
            Assert.Equal(property.GetValue(curve), property.GetValue(clone));
        Assert.Equal(curve.Depths.ToArray(), clone.Depths.ToArray());
        Assert.NotSame(curve.Values, clone.Values);

        var loaded = new LASCurve("SP");
        loaded.LoadData(curve);
        // LoadData takes the source's mnemonic, well and values, yet LineColor comes out Red
        // rather than the source's Green, and the source keeps its two values.
        Assert.Equal("GR", loaded.Mnemonic);
        Assert.Equal("W-1", loaded.Well);
        Assert.Equal(2, loaded.Values.Count);
        Assert.Equal(Color.Red, loaded.LineColor);
        Assert.Equal(2, curve.Values.Count);

        var mnemonic = new LASCurve();
        curve.CopyMnemonicData(mnemonic);
        Assert.Equal(LASCurve.DisplayMode.Logarithmic, mnemonic.DisplayCurveMode);
        Assert.Equal("Unknown", mnemonic.Well);
        Assert.Empty(mnemonic.Values);

        loaded.UnLoadData();
        Assert.Empty(loaded.Values);
        Assert.Equal("GR", loaded.Mnemonic);
    }

    [Fact]
    public void LASCurveList_AddInsertGetDelete()
    {
        var list = new LASCurveList(2);
        var first = list.Get(0);
        // An index below 0 inserts at the front and one past the end appends a new curve, so the
        // two starting curves become four.
        var inserted = list.Insert(-5, new LASCurve("SP"));
        var appended = list.Insert(99);
        Assert.Equal(4, list.Count);
        Assert.Same(inserted, list.Get(0));
        Assert.Same(first, list.Get(1));
        Assert.Same(appended, list.Get(3));
        // Get gives null past the end, deleting a curve that is not in the list changes nothing,
        // and deleting by an out-of-range index throws.
        Assert.Null(list.Get(4));
        list.Delete(first);
        list.Delete(new LASCurve());
        Assert.Equal(3, list.Count);
        Assert.Throws<ArgumentOutOfRangeException>(() => list.Delete(7));
        list.Clear();
        Assert.Equal(0, list.Count);
        Assert.Same(first, list.Add(first));
    }
}
