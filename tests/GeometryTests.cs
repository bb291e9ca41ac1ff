/*
 * Pins down ClassLib's geometry with worked numbers: angle folding, bearing rays, plane distances
 * and intersections, offset corners and lines, and nearest points on paths. It also covers earth
 * distances and azimuths, linear solves and inverses, intervals and rectangles, and unit
 * conversions. Bearings and azimuths count clockwise from +y, so 0 points along +y and 90 along
 * +x.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ClassLib;
using Xunit;

public class GeometryTests
{
    const int Places = 4;

    [Fact]
    public void Angles_FoldInto0To2PiAnd0ToPi()
    {
        // Clip360 folds radians into 0..2π: -π/2 + 2π = 3π/2 and 5π - 4π = π. NaN stays NaN, and
        // even ±1e20 lands in range.
        Assert.Equal(1.5 * Math.PI, Bearings.Clip360(-0.5 * Math.PI), 12);
        Assert.Equal(Math.PI, Bearings.Clip360(5 * Math.PI), 12);
        Assert.True(double.IsNaN(Bearings.Clip360(double.NaN)));
        Assert.InRange(Bearings.Clip360(1e20), 0, 2 * Math.PI);
        Assert.InRange(Bearings.Clip360(-1e20), 0, 2 * Math.PI);
        // ClipStrike folds into 0..π by whole multiples of π: 4 - π ≈ 0.858 and -π/2 + π = π/2.
        Assert.Equal(4 - Math.PI, Bearings.ClipStrike(4), 12);
        Assert.Equal(0.5 * Math.PI, Bearings.ClipStrike(-0.5 * Math.PI), 12);
    }

    [Fact]
    public void BearingLines_Azimuth90FromOriginEndsAt1_0()
    {
        double x, y;
        new LineBearing(0, 0, 90).LineSegment.GetPointFromParm(out x, out y, 1);
        Assert.Equal(1, x, 12);
        Assert.Equal(0, y, 12);

        double dist, ix, iy;
        // Bearing 0 from (0,0) runs up +y and meets the segment lying at y 10 at (0,10).
        Assert.True(GeometryCalculations.PointWithBearingCrossesLine(-5, 10, 5, 10, 0, 0, 0, out dist, out ix, out iy));
        Assert.Equal(0, ix, 12);
        Assert.Equal(10, iy, 12);
        // The ray does not run backwards, so the segment at y -10 is missed. At bearing 90 the ray
        // is y 0 with x ≥ 0, and the slanted segment's line meets y 0 at x -15, behind the point.
        Assert.False(GeometryCalculations.PointWithBearingCrossesLine(-5, -10, 5, -10, 0, 0, 0, out dist, out ix, out iy));
        Assert.False(GeometryCalculations.PointWithBearingCrossesLine(-5, 10, 5, 20, 0, 0, 90, out dist, out ix, out iy));
        Assert.True(GeometryCalculations.PointWithBearingCrossesLine(0, 3, 0, 3, 0, 0, 0, out dist, out ix, out iy));
    }

    [Fact]
    public void PlaneGeometry_DistancesAndPointOnLine()
    {
        Assert.Equal(5, GeometryCalculations.Distance(0, 0, 3, 4));
        Assert.Equal(25, GeometryCalculations.SquaredDistance(new PointD(0, 0), new PointD(3, 4)));
        Assert.Equal(0.5, GeometryCalculations.TriangleArea(0, 0, 1, 0, 0, 1));

        double dist = 0, ix = 0, iy = 0;
        // The foot of the perpendicular from (0,2) onto the line through (0,0) and (2,2) is (1,1),
        // √2 ≈ 1.414 away. That passes tolerance 2 and fails tolerance 1.
        Assert.True(GeometryCalculations.PointOnLine(0, 0, 2, 2, 0, 2, 2, ref dist, ref ix, ref iy));
        Assert.Equal(Math.Sqrt(2), dist, 12);
        Assert.Equal(1, ix, 12);
        Assert.Equal(1, iy, 12);
        Assert.False(GeometryCalculations.PointOnLine(0, 0, 2, 2, 0, 2, 1));
        Assert.True(GeometryCalculations.PointOnLine(1, 0, 1, 4, 1.5, 2, 1));
        // Past the segment's end (1,4), the point is √1.25 ≈ 1.118 from that end, more than 1,
        // though only 0.5 from the line's extension.
        Assert.False(GeometryCalculations.PointOnLine(1, 0, 1, 4, 1.5, 5, 1));

        Assert.True(GeometryCalculations.PointNearLineSegment(0, 0, 10, 0, 4, 3, ref dist, ref ix, ref iy));
        Assert.Equal(3, dist, 12);
        Assert.Equal(4, ix, 12);
        Assert.False(GeometryCalculations.PointNearLineSegment(0, 0, 10, 0, 12, 3, ref dist, ref ix, ref iy));
    }

    [Fact]
    public void PlaneGeometry_LineIntersection()
    {
        double x = 0, y = 0;
        Assert.True(GeometryCalculations.LineIntersection(0, 0, 2, 2, true, 0, 2, 2, 0, true, ref x, ref y));
        Assert.Equal(1, x, 12);
        Assert.Equal(1, y, 12);
        // The lines cross at (2,2), outside the first segment. With both flags true there is no
        // hit; with both false the lines are taken whole and meet there.
        Assert.False(GeometryCalculations.LineIntersection(0, 0, 1, 1, true, 0, 4, 4, 0, true, ref x, ref y));
        Assert.True(GeometryCalculations.LineIntersection(0, 0, 1, 1, false, 0, 4, 4, 0, false, ref x, ref y));
        Assert.Equal(2, x, 12);
        Assert.False(GeometryCalculations.LineIntersection(0, 0, 0, 4, false, 1, 0, 1, 4, false, ref x, ref y));
        Assert.True(double.IsNaN(x));
        Assert.False(GeometryCalculations.LineIntersection(0, 0, 4, 0, false, 0, 1, 4, 1, false, ref x, ref y));
        Assert.True(GeometryCalculations.LineIntersection(0, 0, 4, 0, true, 2, 0, 6, 0, true, ref x, ref y));
        Assert.Equal(4, x, 12);
    }

    static void AssertTranslated(double ax, double ay, double px, double py, double bx, double by, double direction, double ex, double ey)
    {
        double x = 0, y = 0;
        Assert.True(GeometryCalculations.TranslateIntersection(ax, ay, px, py, bx, by, 1, direction, ref x, ref y));
        Assert.Equal(ex, x, Places);
        Assert.Equal(ey, y, Places);
    }

    [Fact]
    public void PlaneGeometry_TranslateIntersectionOffsetsTheCornerByTheDistance()
    {
        // Direction 1 offsets to the right of travel, from the first point through the corner to
        // the last with y up, and -1 offsets to the left. Worked: the flat leg's offset is y = 1,
        // the first leg's is a parallel one unit below it, and they meet at x = 4 - √10 ≈ 0.8377.
        AssertTranslated(-2, 3, 1, 2, 2, 2, 1, 0.8377, 1.0);
        AssertTranslated(2, 2, 1, 2, -2, 3, 1, 1.1623, 3.0);
        AssertTranslated(-2, 2, 1, 2, 2, 3, -1, 0.5858, 3.0);
        AssertTranslated(0, 0, 0, 5, 0, 10, 1, 1, 5);
        AssertTranslated(0, 0, 0, 5, 0, 10, -1, -1, 5);
        // At a right-angle corner the offset lines meet on the bisector, 1 / sin 45° = √2 from the
        // corner.
        AssertTranslated(-1, 1, 0, 0, 1, 1, 1, 0, -Math.Sqrt(2));
        AssertTranslated(-1, -1, 0, 0, -1, 1, 1, Math.Sqrt(2), 0);
        AssertTranslated(-1, 1, 0, 0, -1, -1, 1, -Math.Sqrt(2), 0);
        double x = 0, y = 0;
        Assert.False(GeometryCalculations.TranslateIntersection(1, 1, 1, 1, 1, 1, 1, 1, ref x, ref y));
    }

    [Fact]
    public void PlaneGeometry_TranslatedLinesAndOutlines()
    {
        var line = new List<PointF> { new PointF(0, 0), new PointF(5, 0), new PointF(10, 0) };
        // Every point moves 2 off the horizontal line while x stays 0, 5 and 10. A null list gives
        // an empty array, and a single point moves to (3,1).
        var moved = GeometryCalculations.TranslateLine(line, 2);
        Assert.All(moved, p => Assert.Equal(2, Math.Abs(p.Y), Places));
        Assert.Equal(new[] { 0f, 5f, 10f }, Array.ConvertAll(moved, p => (float)Math.Round(p.X, 4)));
        Assert.Empty(GeometryCalculations.TranslateLine(null, 2));
        Assert.Equal(new PointF(3, 1), GeometryCalculations.TranslateLine(new List<PointF> { new PointF(1, 1) }, 2)[0]);

        PointF[] low = null, high = null;
        // Center splits the width 10 as 5 on either side. Left keeps the line itself as the low
        // edge and puts the high edge the full 10 away.
        Assert.True(GeometryCalculations.GetCurvedLineOutline(line, 10, GeometryCalculations.CurvedLineOutlineAlignment.Center, ref low, ref high));
        Assert.Equal(5, Math.Abs(low[1].Y), Places);
        Assert.Equal(-low[1].Y, high[1].Y, Places);
        Assert.True(GeometryCalculations.GetCurvedLineOutline(line, 10, GeometryCalculations.CurvedLineOutlineAlignment.Left, ref low, ref high));
        Assert.Equal(line.ToArray(), low);
        Assert.Equal(10, Math.Abs(high[1].Y), Places);

        var corners = new[] { new PointF(0, 0), new PointF(0, 10), new PointF(10, 0), new PointF(10, 10) };
        var mapped = GeometryCalculations.TransformPoint(new PointF(5, 5), corners[0], corners[1], corners[2], corners[3],
            new PointF(100, 100), new PointF(100, 120), new PointF(120, 100), new PointF(120, 120));
        // The centre of the 10 by 10 source square maps to the centre of the 20 by 20 target
        // square.
        Assert.Equal(new PointF(110, 110), mapped);
        var between = GeometryCalculations.InterpolatePointPosition(
            new List<PointF> { new PointF(0, 0), new PointF(10, 0) }, new[] { new PointF(1, 2), new PointF(3, 2) }, new PointF(4, 0), 1, 0);
        // (4,0) lies 0.4 of the way from (0,0) to (10,0), so the result lies 0.4 of the way from
        // (1,2) to (3,2): 1 + 0.4 x 2 = 1.8.
        Assert.Equal(1.8, between.X, Places);
        Assert.Equal(2, between.Y, Places);
    }

    [Fact]
    public void PlaneGeometry_ClosestPointsLeaveThePathAlone()
    {
        var path = new[] { new PointD(0, 0), new PointD(10, 0), new PointD(20, 5) };
        PointD closest;
        int segment;
        double dist;
        // Worked: on segment 1 from (10,0) to (20,5), t = (2·10 + (-1)·5) / (10² + 5²) = 0.12.
        // That gives (11.2,0.6), about 1.79 away, nearer than the corner (10,0) at √5 ≈ 2.24.
        Assert.True(GeometryCalculations.FindClosestPoint(new PointD(12, -1), path, out closest, out segment, out dist));
        Assert.Equal(1, segment);
        Assert.Equal(11.2, closest.X, 12);
        Assert.Equal(0.6, closest.Y, 12);
        Assert.Equal(0, path[0].X);
        Assert.Equal(0, path[0].Y);
        Assert.True(GeometryCalculations.FindClosestPoint(new PointD(-3, -4), path, out closest, out segment, out dist));
        Assert.Equal(0, segment);
        Assert.Equal(5, dist, 12);
        Assert.NotSame(path[0], closest);

        Assert.True(GeometryCalculations.FindClosestPointOnBearing(new PointD(5, -5), 0, path, out closest, out segment, out dist));
        Assert.Equal(0, segment);
        Assert.Equal(5, closest.X, 12);
        Assert.False(GeometryCalculations.FindClosestPointOnBearing(new PointD(5, -5), 180, path, out closest, out segment, out dist));
        var folded = new[] { new PointD(0, 10), new PointD(10, 10), new PointD(10, 5), new PointD(0, 5) };
        // The north ray from (5,-5) crosses segment 0 at (5,10), 15 away, and segment 2 at (5,5),
        // 10 away. The nearer crossing wins, not the first in path order.
        Assert.True(GeometryCalculations.FindClosestPointOnBearing(new PointD(5, -5), 0, folded, out closest, out segment, out dist));
        Assert.Equal(2, segment);
        Assert.Equal(5, closest.Y, 12);
        Assert.Equal(10, dist, 12);

        var pathF = new[] { new PointF(0, 0), new PointF(10, 0) };
        var closestF = PointF.Empty;
        int curve = -1, seg = -1;
        Assert.True(GeometryCalculations.FindClosestPoint(new PointF(4, 3), pathF, ref closestF));
        Assert.Equal(new PointF(4, 0), closestF);
        Assert.True(GeometryCalculations.FindClosestPoint(new PointF(4, 9), new List<PointF[]> { pathF, new[] { new PointF(0, 10), new PointF(10, 10) } }, ref closestF, ref curve, ref seg));
        Assert.Equal(1, curve);
        Assert.Equal(new PointF(4, 10), closestF);
    }

    [Fact]
    public void EarthGeometry_DistancesInterpolationAndAzimuths()
    {
        // The length of one degree of arc at Radius_Earth; each distance below is expressed as a
        // number of these.
        double mile = GeoCalculations.Radius_Earth * Math.PI / 180;
        Assert.Equal(100 * mile, GeoCalculations.SphericalDistance(0, 0, 0, 100), 6);
        // cos c = cos 30° x cos 100° ≈ -0.1504, a central angle of about 98.65°, and that many
        // degree lengths give 6823.63.
        Assert.Equal(6823.63, GeoCalculations.SphericalDistance(0, 0, 30, 100), 2);
        Assert.Equal(mile, GeoCalculations.SphericalDistance(0, 0, 0, 1), 6);
        Assert.Equal(10 * mile, GeoCalculations.SphericalDistance(0, 0, 10, 0), 6);
        Assert.Equal(5, GeoCalculations.CartesianDistance(0, 0, 3, 4));

        double lat, lng;
        GeoCalculations.InterpolateLatLng(0, 0, 0, 100, 1, 1, out lat, out lng);
        Assert.Equal(0, lat, 6);
        Assert.Equal(50, lng, 6);
        // Both pairs straddle the antimeridian, since -190 and 190 are 170 and -170, and the
        // answers come back inside -180..180.
        GeoCalculations.InterpolateLatLng(0, -170, 0, -190, 3, 1, out lat, out lng);
        Assert.Equal(175, lng, 6);
        GeoCalculations.InterpolateLatLng(0, 170, 0, 190, 3, 1, out lat, out lng);
        Assert.Equal(-175, lng, 6);
        GeoCalculations.InterpolateLatLng(10, 5, 20, 5, 1, 1, out lat, out lng);
        Assert.Equal(15, lat, 6);
        Assert.Equal(5, lng);

        Assert.Equal(45, GeoCalculations.GetAzimuth(0, 0, 1, 1), 12);
        Assert.Equal(180, GeoCalculations.GetAzimuth(new PointD(0, 0), new PointD(0, -1)));
        Assert.Equal(45, GeoCalculations.GetMiddlePointAzimuthByBisection(double.NaN, double.NaN, 0, 0, 1, 1), 12);
        // The incoming azimuth from (-1,-1) is 45 and the outgoing one to (1,0) is 90, so the
        // bisector is 67.5. Coming in from (-1,1) at 135 and going out at 225 gives 180.
        Assert.Equal(67.5, GeoCalculations.GetMiddlePointAzimuthByBisection(-1, -1, 0, 0, 1, 0), 12);
        Assert.Equal(180, GeoCalculations.GetMiddlePointAzimuthByBisection(-1, 1, 0, 0, -1, -1), 12);
    }

    [Fact]
    public void LinearSystems_SolveAndInverse()
    {
        // The 0.1 in the top left is far smaller than the 1 below it. b is built as a x (1,2,3),
        // so Solve, which writes its answer into x, must give those values back.
        var a = new double[,] { { 0.1, 4, 3 }, { 1, 4, 3 }, { 1, 4, 8.1 } };
        var expected = new[] { 1.0, 2.0, 3.0 };
        var b = new double[3];
        for (int i = 0; i < 3; i++)
            for (int j = 0; j < 3; j++)
                b[i] += a[i, j] * expected[j];

        var x = (double[])b.Clone();
        Assert.True(LinearSystem.Solve((double[,])a.Clone(), x));
        for (int i = 0; i < 3; i++)
            Assert.Equal(expected[i], x[i], 10);
        Assert.False(LinearSystem.Solve(new double[2, 3], new double[2]));

        var upper = new double[] { 5, 8 };
        // Back substitution on the upper-triangular [[2,1],[0,4]]: x2 = 8 / 4 = 2, then x1 = (5 -
        // 1 x 2) / 2 = 1.5, both written into upper.
        Assert.True(LinearSystem.Solve(new double[,] { { 2, 1 }, { 0, 4 } }, new[] { 0, 1 }, ref upper));
        Assert.Equal(new[] { 1.5, 2.0 }, upper);

        var inverse = LinearSystem.Inverse((double[,])a.Clone());
        for (int i = 0; i < 3; i++)
            for (int j = 0; j < 3; j++)
            {
                double sum = 0;
                for (int k = 0; k < 3; k++)
                    sum += a[i, k] * inverse[k, j];
                Assert.Equal(i == j ? 1 : 0, sum, 10);
            }
        Assert.Null(LinearSystem.Inverse(new double[,] { { 0, 0 }, { 0, 0 } }));
        Assert.Null(LinearSystem.Inverse(new double[,] { { 1, 2 }, { 2, 4 } }));
        Assert.False(LinearSystem.Solve(new double[,] { { 1, 2 }, { 2, 4 } }, new double[] { 1, 2 }));
    }

    [Fact]
    public void IntervalsAndRectangles_ExpandIntersectContainZoomEqualClone()
    {
        var interval = new IntervalD();
        Assert.True(interval.IsNaN);
        // An empty interval is NaN. Its first Expand sets both ends and later ones widen it, so 3
        // then -1 gives [-1,3].
        interval.Expand(3);
        interval.Expand(-1);
        Assert.Equal(new IntervalD(-1, 3), interval);
        // ExpandSize(2) widens by 2 in all, 1 per side, and SetCenter(10) keeps the width of 6,
        // giving [7,13].
        interval.ExpandSize(2);
        Assert.Equal(new IntervalD(-2, 4), interval);
        interval.SetCenter(10);
        Assert.Equal(new IntervalD(7, 13), interval);
        var copy = (IntervalD)interval.Clone();
        copy.Add(1);
        Assert.Equal(7, interval.Min);
        Assert.NotEqual(new IntervalD(double.NaN, 1), new IntervalD(double.NaN, 1));

        // The arguments read as top 10, bottom 0, left 0, right 20, as the Width 20 and Height 10
        // checks and the PointIn checks show. Edges count as inside.
        var rectangle = new RectangleD(10, 0, 0, 20);
        Assert.Equal(20, rectangle.Width);
        Assert.Equal(10, rectangle.Height);
        Assert.True(rectangle.PointIn(20, 10));
        Assert.False(rectangle.PointIn(21, 5));
        Assert.True(rectangle.Intersects(new RectangleD(15, 10, 20, 30)));
        Assert.False(rectangle.Intersects(new RectangleD(15, 11, 0, 5)));
        // Zooming by 0.5 about the centre (10,5) halves each side about that centre. Zooming about
        // (0,10) moves each edge halfway toward that point.
        Assert.Equal(new RectangleD(7.5, 2.5, 5, 15), rectangle.ZoomAboutCenter(0.5));
        Assert.Equal(new RectangleD(10, 5, 0, 10), rectangle.ZoomAboutPoint(0, 10, 0.5));

        var clone = (RectangleD)rectangle.Clone();
        Assert.Equal(rectangle, clone);
        clone.Expand(new RectangleD(12, -1, -2, 5));
        Assert.Equal(new RectangleD(12, -1, -2, 20), clone);
        Assert.Equal(new RectangleD(10, 0, 0, 20), rectangle);
        var drawn = new RectangleD(new Rectangle(1, 0, 3, 5));
        // A GDI Rectangle at x 1, y 0 with width 3 and height 5 becomes top 5, bottom 0, left 1,
        // right 4.
        Assert.Equal(new RectangleD(5, 0, 1, 4), drawn);
        Assert.True(drawn.PointIn(2, 3));
    }

    [Fact]
    public void Units_ConvertAndNamesRoundTrip()
    {
        Assert.Equal(1.609344, UnitOfMeasure.ConvertUnits(1, UnitOfMeasure.UnitType.Mile, UnitOfMeasure.UnitType.Kilometer), 12);
        Assert.Equal(1, UnitOfMeasure.ConvertUnits(1.609344, UnitOfMeasure.DistanceUnitType.Kilometer, UnitOfMeasure.DistanceUnitType.Mile), 12);
        Assert.Equal(0.3048, UnitOfMeasure.ConvertUnits(1, UnitOfMeasure.DepthUnitType.Feet, UnitOfMeasure.DepthUnitType.Meter), 12);
        Assert.Equal(2.54, UnitOfMeasure.ConvertUnits(1, UnitOfMeasure.PageUnitType.Inch, UnitOfMeasure.PageUnitType.Centimeter), 12);
        Assert.Throws<Exception>(() => UnitOfMeasure.ConvertUnits(1, UnitOfMeasure.UnitType.None, UnitOfMeasure.UnitType.None));

        var units = (UnitOfMeasure.UnitType[])Enum.GetValues(typeof(UnitOfMeasure.UnitType));
        foreach (var from in units)
        {
            Assert.Equal(from, UnitOfMeasure.UnitValue(UnitOfMeasure.Abbreviation(from)));
            if (from == UnitOfMeasure.UnitType.None)
                continue;
            foreach (var to in units)
                if (to != UnitOfMeasure.UnitType.None)
                    Assert.Equal(7, UnitOfMeasure.ConvertUnits(UnitOfMeasure.ConvertUnits(7, from, to), to, from), 9);
        }
        Assert.Equal(UnitOfMeasure.UnitType.Feet, UnitOfMeasure.UnitValue("FOOT"));
        Assert.Equal("m", UnitOfMeasure.Abbreviation(UnitOfMeasure.DepthUnitType.Meter));
    }
}
