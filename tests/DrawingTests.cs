/*
 * Checks three things. DrawingAttributes must come back whole from XML, both with and without an
 * element name, and from Clone. XmlFont must fall back to Times New Roman at size 10 and convert
 * back to an equal Font. Each RubberBand drawing call must run on a bitmap's Graphics without
 * throwing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using ClassLib;
using Xunit;

public class DrawingTests
{
    static DrawingAttributes Sample()
    {
        return new DrawingAttributes
        {
            FontFamilyName = "Courier New",
            FontEMSize = 12.5f,
            FontColor = Color.FromArgb(10, 20, 30),
            FontStyleA = FontStyle.Bold | FontStyle.Italic,
            TextAlignment = StringAlignment.Far,
            BackgroundColor = Color.FromArgb(128, 1, 2, 3),
            LineColor = Color.Red,
            LineWidth = 2.25f,
            LineStyle = DashStyle.DashDot,
            SymbolColor = Color.Blue,
        };
    }

    static void AssertSame(DrawingAttributes expected, DrawingAttributes actual)
    {
        foreach (var property in typeof(DrawingAttributes).GetProperties())
        {
            var a = property.GetValue(expected);
            var b = property.GetValue(actual);
            // Colours are compared by ARGB because Color equality also weighs whether a colour is
            // a named one, so Color.Red and the same colour built with FromArgb would differ.
            Assert.Equal(a is Color ? ((Color)a).ToArgb() : a, b is Color ? ((Color)b).ToArgb() : b);
        }
    }

    [Fact]
    public void DrawingAttributes_XmlRoundTripAndCloneGiveEveryFieldBack()
    {
        var original = Sample();
        var text = new StringWriter();
        var culture = Thread.CurrentThread.CurrentCulture;
        // Colours such as Color.Red have a negative Int32 ARGB value, so any number written with
        // the current culture would carry U+2212 and would not read back. The finally restores the
        // thread's culture for later tests.
        var unicodeMinus = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        unicodeMinus.NumberFormat.NegativeSign = "\u2212";
        Thread.CurrentThread.CurrentCulture = unicodeMinus;
        try
        {
            using (var writer = new XmlTextWriter(text))
            {
                writer.WriteStartElement("Root");
                Assert.True(original.WriteXML(writer));
                Assert.True(original.WriteXML(writer, "Named"));
                writer.WriteEndElement();
            }
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }

        using (var reader = new XmlTextReader(new StringReader(text.ToString())))
        {
            // The first Read lands on Root, and the second lands on the element that the unnamed
            // WriteXML call wrote.
            reader.Read();
            reader.Read();
            var read = new DrawingAttributes();
            Assert.True(read.ReadXML(reader));
            AssertSame(original, read);
            reader.Read();
            var named = new DrawingAttributes();
            // Without a name, ReadXML refuses the Named element and leaves the reader on it, since
            // the named call that follows still succeeds.
            Assert.False(named.ReadXML(reader));
            Assert.True(named.ReadXML(reader, "Named"));
            AssertSame(original, named);
        }

        var broken = new DrawingAttributes();
        // An unparsable FontSize leaves the default of 10, LineWidth 3 is still read, the unknown
        // Other element is passed over, and the read still reports success.
        using (var reader = new XmlTextReader(new StringReader("<DrawingAttributes><FontSize>big</FontSize><LineWidth>3</LineWidth><Other>x</Other></DrawingAttributes>")))
        {
            reader.Read();
            Assert.True(broken.ReadXML(reader));
        }
        Assert.Equal(10, broken.FontEMSize);
        Assert.Equal(3, broken.LineWidth);
        // A null writer gives false rather than an exception.
        Assert.False(broken.WriteXML(null));

        var clone = (DrawingAttributes)original.Clone();
        AssertSame(original, clone);
        // Changing the clone leaves the original's width alone.
        clone.LineWidth = 9;
        Assert.Equal(2.25f, original.LineWidth);
    }

    [Fact]
    public void XmlFont_DefaultsToTimesNewRomanAndRoundTrips()
    {
        using (var times = new Font("Times New Roman", 10f))
        using (var sans = new Font(FontFamily.GenericSansSerif, 10f))
        {
            // The expected names come from real Font objects because GDI+ swaps a missing family
            // for another. The fallback must match Times New Roman as installed and must differ
            // from the generic sans family.
            var fallback = new XmlFont(null);
            Assert.Equal(times.FontFamily.Name, fallback.FontFamily);
            Assert.NotEqual(sans.FontFamily.Name, fallback.FontFamily);
            Assert.Equal(10f, fallback.Size);
        }
        // Family, size, style and unit all survive the round trip through XmlFont.
        using (var font = new Font(FontFamily.GenericMonospace, 14f, FontStyle.Bold, GraphicsUnit.Pixel))
        using (var back = new XmlFont(font).ToFont())
        {
            Assert.Equal(font.FontFamily.Name, back.FontFamily.Name);
            Assert.Equal(14f, back.Size);
            Assert.Equal(FontStyle.Bold, back.Style);
            Assert.Equal(GraphicsUnit.Pixel, back.Unit);
        }
    }

    [Fact]
    public void RubberBand_EachShapeRunsItsGdiCalls()
    {
        using (var bitmap = new Bitmap(50, 50))
        using (var g = Graphics.FromImage(bitmap))
        {
            var clip = new Rectangle(0, 0, 49, 49);
            var points = new[] { new Point(1, 1), new Point(20, 5), new Point(10, 30) };
            RubberBand.DrawEllipse(g, new Rectangle(5, 5, 20, 10), clip);
            RubberBand.DrawLine(g, new Point(0, 0), new Point(40, 40), Color.Red, 2, RubberBand.RubberBandLineStyle.SOLID, clip);
            RubberBand.DrawPolyline(g, points, clip);
            RubberBand.DrawPolyline(g, points, 1, 2, clip);
            RubberBand.DrawRectangle(g, new Rectangle(2, 2, 10, 10), clip);
            RubberBand.DrawRectangle(g, 1, RubberBand.RubberBandLineStyle.DASH, Color.Black, Color.Yellow, new Rectangle(2, 2, 10, 10), clip, (int)RubberBand.BinaryRasterOperations.R2_XORPEN);
            RubberBand.FillPolygon(g, 1, RubberBand.RubberBandLineStyle.SOLID, Color.Black, Color.Green, points, clip, (int)RubberBand.BinaryRasterOperations.R2_COPYPEN);
            // The device context taken from g must go back through ReleaseHdc before g is used
            // again or disposed, hence the finally.
            IntPtr hdc = g.GetHdc();
            try
            {
                RubberBand.SetClipRegion(hdc, clip);
                RubberBand.SetROP2(hdc, RubberBand.BinaryRasterOperations.R2_NOTXORPEN);
            }
            finally
            {
                g.ReleaseHdc(hdc);
            }
        }
    }
}
