/*
 * Prints what a handful of ClassLib calls return when made as the application makes them: list
 * quoting, an SQL filter, a unit conversion, a spherical distance, a bearing line's end point, a
 * moving average, a rubber-band rectangle on an offscreen bitmap, and the security controller's
 * two results.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ClassLib;

/// <summary>
/// A few of ClassLib's calls, made the way the application makes them, with what they return.
/// </summary>
static class Program
{
    [STAThread]
    static void Main()
    {
        Console.WriteLine("QuoteDelimList(\" a, b ,,c \") = " + Utility.QuoteDelimList(" a, b ,,c "));
        Console.WriteLine("SQL filter = " + SQLGenerator.ConstructFilterString("name", FilterOperation.NotEqual, "O'Hara", true));
        Console.WriteLine("1 mile = " + UnitOfMeasure.ConvertUnits(1, UnitOfMeasure.UnitType.Mile, UnitOfMeasure.UnitType.Kilometer) + " km");
        Console.WriteLine("(0,0)-(0,100) = " + GeoCalculations.SphericalDistance(0, 0, 0, 100).ToString("F2") + " miles");

        double x, y;
        // Parameter 1 is the segment's far end, and azimuth 90 runs along +x, so this prints
        // (1,0).
        new LineBearing(0, 0, 90).LineSegment.GetPointFromParm(out x, out y, 1);
        Console.WriteLine("azimuth 90 from (0,0) ends at (" + x.ToString("F0") + "," + y.ToString("F0") + ")");

        // The centred window of 3 is cut at the list's ends, so this prints 1.5, 2, 3, 4, 5, 6,
        // 6.5.
        var smoothed = new MovingAverageFilter(3).ApplyFilter(new List<double> { 1, 2, 3, 4, 5, 6, 7 }, false);
        Console.WriteLine("moving average = " + string.Join(", ", smoothed));

        using (var bitmap = new Bitmap(40, 40))
        using (var g = Graphics.FromImage(bitmap))
        {
            RubberBand.DrawRectangle(g, new Rectangle(5, 5, 20, 20), new Rectangle(0, 0, 39, 39));
            Console.WriteLine("rubber band rectangle drawn");
        }

        var security = MVCCore.MainAppController.SecurityController;
        Console.WriteLine("security initialised: " + security.InitializeSecurity(IntPtr.Zero));
        Console.WriteLine("FrameBuilder licensed: " + security.CheckOutFramework());
    }
}
