using System;

namespace ClassLib
{
    /// <summary>
    /// A start point and a compass bearing, where 0 is north and the angle grows clockwise toward
    /// east.
    /// </summary>
    public class LineBearing
    {
        private double xs, ys; // start of LineBearing
        private double azimuth; // azimuth degrees east of north
        private LineSegment lineSegment;
        /// <summary>
        /// Built again on each construction or SetStartAndBearing call, so changing the fields any
        /// other way leaves it stale.
        /// </summary>
        public LineSegment LineSegment
        {
            get { return lineSegment; }
        }

        /// <summary>
        /// Initialize to (xs,ys)=(0,0), azimuth = 0 (i.e. a northward bearing).
        /// </summary>
        public LineBearing()
        {
            xs = 0.0;
            ys = 0.0;
            azimuth = 0.0;
            lineSegment = CreateUnitRadiusLineSegment();
        }

        public LineBearing(double xs, double ys, double azimuth)
        {
            this.xs = xs;
            this.ys = ys;
            this.azimuth = azimuth;
            lineSegment = CreateUnitRadiusLineSegment();
        }
        public void SetStartAndBearing(double xs, double ys, double azimuth)
        {
            this.xs = xs;
            this.ys = ys;
            this.azimuth = azimuth;
            lineSegment = CreateUnitRadiusLineSegment();
        }

        /// <summary>
        /// Create a unit radius line segment representing this LineBearing
        /// </summary>
        public LineSegment CreateUnitRadiusLineSegment()
        {
            // Sin gives x and Cos gives y because the angle is measured from north. For example,
            // an azimuth of 90 from (0,0) ends at (1,0).
            double angleRad = Math.PI * this.azimuth / 180.0;
            double xe = this.xs + Math.Sin(angleRad);
            double ye = this.ys + Math.Cos(angleRad);
            LineSegment unitLineSegment = new LineSegment(this.xs, this.ys, xe, ye);
            return unitLineSegment;
        }
    }
}
