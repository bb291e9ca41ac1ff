using System;

namespace ClassLib
{
    /// <summary>
    /// Contains calculations related to geographic/surveying calculations
    /// </summary>
    public class GeoCalculations
    {
        /// <summary>
        /// Initializes a new instance of the GeoCalculations class.
        /// </summary>
        public GeoCalculations()
        {
        }

       /// <summary>
        /// Calculates the spherical distance. 
        /// </summary>
        /// <param name="lat1">The latitude for the start location. This can be any angular unit.</param>
        /// <param name="lon1">The longitude for the start location. This can be any angular unit.</param>
        /// <param name="lat2">The latitude for the end location. This can be any angular unit.</param>
        /// <param name="lon2">The longitude for the end location. This can be any angular unit.</param>
        /// <returns>Returns the distance in miles.</returns>
        public static double SphericalDistance(double lat1, double lon1, double lat2, double lon2)
        {
            double lat1_, lat2_;
            double gama = 0.0;	// angle subtended at the center of the earth.
            double cvt = Math.PI / 180.0;

            // convert to radians
            lat1_ = lat1 * cvt;
            lat2_ = lat2 * cvt;

			// If both longitudes are the same, do not
			// attempt any fancy math.
			if (lon1 == lon2)
			{
				gama = Math.Abs(lat2_ - lat1_) * Radius_Earth;
				return gama;
			}

			double abs_lon_diff_ = Math.Abs(lon1 - lon2) * cvt;
            double cos_gama_ = Math.Sin(lat1_) * Math.Sin(lat2_) + Math.Cos(lat1_) * Math.Cos(lat2_) * Math.Cos(abs_lon_diff_);

            // Clamping stops rounding from pushing the value just past ±1, which would make Acos
            // return NaN.
            cos_gama_ = Math.Max(-1.0, Math.Min(cos_gama_, 1.0));

            // According to a reference, the cos formula is accurate between 0.0-45.0 degrees.
			// Refs:
			// - Sec 16, p. 262, http://www.movable-type.co.uk/scripts/latlong.html
			// - http://www.census.gov/geo/www/gen_distance.html
            if (Math.Abs(cos_gama_) >= 1 / Math.Sqrt(2.0))
            {
                gama = Radius_Earth * Math.Acos(cos_gama_);  // this formula accurate for 0.0 -45.0 degries & lat > 0.0
            }
            else
            {
                double aa = Math.Cos(lat2_) * Math.Sin(abs_lon_diff_);
                double bb = Math.Cos(lat1_) * Math.Sin(lat2_) - Math.Sin(lat1_) * Math.Cos(lat2_) * Math.Cos(abs_lon_diff_);
                double sin_gama_ = Math.Sqrt((aa * aa) + (bb * bb));
                // Asin alone covers only 0 to 90 degrees; Atan2 with the cosine keeps the quadrant,
                // so the angles between 45 and 135 degrees that reach this branch come out right.
                gama = Radius_Earth * Math.Atan2(sin_gama_, cos_gama_);
            }

            return gama;
        }//function SphericalDistance

        /// <summary>
        /// Calculates the non-spherical distance. 
        /// </summary>
        /// <param name="x1">The x-coordinate for the start location.</param>
        /// <param name="y1">The y-coordinate for the start location.</param>
        /// <param name="x2">The x-coordinate for the end location.</param>
        /// <param name="y2">The y-coordinate for the end location.</param>
        /// <remarks>
        /// The units for the distance are the same as the units for the coordinate system.
        /// For example, if the coordinate system is in feet then the resultant distance will
        /// be in feet.
        /// </remarks>
        public static double CartesianDistance(double x1, double y1, double x2, double y2)
        {
            double dist = Math.Sqrt( (x2-x1)*(x2-x1) + (y2-y1)*(y2-y1) );
            return dist;
        }//function CartesianDistance

        /// <summary>
        /// Calculates the lattitude and longitude coordinates of a midpoint along
        /// an arc.
        /// </summary>
        /// <param name="lat1">The latitude of the beginning of the arc</param>
        /// <param name="lng1">The longitude of the beginning of the arc.</param>
        /// <param name="lat2">The latitude of the end point of the arc.</param>
        /// <param name="lng2">The longitude of the end point of the arc.</param>
        /// <param name="x1">The fractional distance from lat1,lon1 to the midpoint.</param>
        /// <param name="x2">The fractional distance from lat2,lon2 to the midpoint.</param>
        /// <param name="Lat">The latitude of the midpoint of the arc.</param>
        /// <param name="Lng">The longitude of the midpoint of the arc.</param>
        public static void InterpolateLatLng(double lat1, double lng1, double lat2, double lng2, double x1, double x2, out double Lat, out double Lng)
        {
            double d1, d2, rCosVal, sine_psi, psi;
            double RadianToDegree = 180.0 / Math.PI;
            double DegreeToRadian = Math.PI / 180.0;
            double dist = SphericalDistance(lat1, lng1, lat2, lng2);

			// Special case, where longitudes are the same, no need to do all the special math.
			if (lng1 == lng2)
			{
				Lng = lng1;
				dist = dist * x1 / (x1 + x2);
				// Miles are turned back into degrees of arc. Example: 69.17 miles is about 1
				// degree.
				double deg = 180.0 * dist / (Radius_Earth * Math.PI);
				Lat = lat1 < lat2 ? lat1 + deg : lat1 - deg;
				return;
			}

            psi = dist / Radius_Earth;
            d1 = dist * x1 / ((x1 + x2) * Radius_Earth);
            d2 = DegreeToRadian * lat2;
            double d3 = DegreeToRadian * lat1;


			// Keep the ratio within limits.
            sine_psi = (Math.Sin(d1) * Math.Sin(d2) + Math.Sin(d3) * Math.Sin(psi * (x2 / (x1 + x2)))) / Math.Sin(psi);
            // The ratio is clamped to ±1, so rounding cannot make Asin return NaN.
            Lat = Math.Asin(Math.Min(1.0, Math.Max(-1.0, sine_psi)));

			// Keep the ratio within limits.
			rCosVal = (Math.Cos(d1) - Math.Sin(d3) * Math.Sin(Lat)) / (Math.Cos(d3) * Math.Cos(Lat));
			Lng = RadianToDegree * Math.Acos(Math.Min(1.0, Math.Max(-1.0, rCosVal)));

            // Acos gives only a size from 0 to 180 degrees, so the sign is taken from which side
            // lng2 is on.
            Lng = lng1 <= lng2 ? lng1 + Lng : lng1 - Lng;

            if (Lng > 180.0) Lng -= 360.0;
            if (Lng < -180.0) Lng += 360.0;
            Lat = RadianToDegree * Lat;
        }//function InterpolateLatLng

        /// <summary>
        /// ratio 0 returns the start point and ratio 1 the end point; values outside 0 to 1
        /// extrapolate along the line.
        /// </summary>
        public static void InterpolateXY(double x1, double y1, double x2, double y2, double ratio, out double xPos, out double yPos)
        {
            xPos = x1 + ratio * (x2 - x1);
            yPos = y1 + ratio * (y2 - y1);
        }

        /// <summary>
        /// Getting the azimuth of a point.
        /// </summary>
        /// <param name="startPt"></param>
        /// <param name="endPt"></param>
        /// <returns></returns>
        public static double GetAzimuth(double[] startPt, double[] endPt)
        {
            return GetAzimuth(startPt[0], startPt[1], endPt[0], endPt[1]);
        }

        /// <summary>
        /// Getting the azimuth of a point.
        /// </summary>
        /// <param name="startPt"></param>
        /// <param name="endPt"></param>
        /// <returns></returns>
        public static double GetAzimuth(PointD startPt, PointD endPt)
        {
            return GetAzimuth(startPt.X, startPt.Y, endPt.X, endPt.Y);
        }

        /// <summary>
        /// Getting the azimuth of a point.
        /// </summary>
        /// <param name="xs"></param>
        /// <param name="ys"></param>
        /// <param name="xe"></param>
        /// <param name="ye"></param>
        /// <returns></returns>
        public static double GetAzimuth(double xs, double ys, double xe, double ye)
        {
            double d,e;
            double Azi = double.NaN;
            d = xe - xs;
            e = ye - ys; 

            // Due to rounding, it is possible that points that are very close (difference
            // is less than machine epsilon for direction or azimuth) are producing NaN azimuth or Direction.
            // For instance, when adding wall lines which have the same Y value and also
            // have numbers that are very similiar. This will cause NaN Azimuth, which is
            // bad for later corrections. If this occurs, force the segment to be either degenerate
            // or vertical.
            // It is also possible that the X value is degenerate, between the two points.
            // In this case, the azimuth is either 0.0 or 180.0, depending on whether the Y
            // values are increasing or not.
            // The REAL fix is to do rounding to twice the machine epsilon precision for
            // translated values.
            if (d==0.0)
            {
                // Equal X gives exactly 0 or 180, and two equal points give 0, so the result is
                // never NaN for finite input.
                Azi = e >= 0.0 ? 0.0 : 180.0;
            }
            else
            {
                Azi = Math.Atan2(d,e) * 180.0 / Math.PI; //degree
            }
                
            return Azi;
        }//function GetAzimuth
        /// <summary>
        /// A NaN start or end means that neighbour is missing, so the azimuth of the one segment
        /// that exists is used. With both present, the two segment azimuths are averaged.
        /// </summary>
        public static double GetMiddlePointAzimuthByBisection(
            double startX, double startY, double X, double Y, double endX, double endY)
        {
            double Azi = double.NaN;
            try
            {
                if (double.IsNaN(startX) || double.IsNaN(startY))
                {
                    // Start points are nan, meaning the XY point provided is the first point on the string.
                    // Use the middle point between X,Y and EndX,EndY for determining the azimuth.
                    double[] startPt = new double[2] { X, Y };
                    double[] endPt = new double[2] { endX, endY };
                    Azi = GetAzimuth(startPt, endPt);

                    // GetAzimuth never returns 360 or more, so these wrap checks never change the
                    // value.
                    if (Azi >= 360.0) Azi = Azi - 360.0;
                }
                else if (double.IsNaN(endX) || double.IsNaN(endY))
                {
                    // End points are nan, meaning the XY point provided is the last point on the string.
                    // Use the middle point between StartX,StartY AndX,Y for determining the azimuth.
                    double[] startPt = new double[2] { startX, startY };
                    double[] endPt = new double[2] { X, Y };
                    Azi = GetAzimuth(startPt, endPt);

                    if (Azi >= 360.0) Azi = Azi - 360.0;
                }
                else
                {
                    double[] sPt = { startX, startY };
                    double[] x1Pt = { X, Y };
                    double[] mPt = { X, Y };
                    double[] x2Pt = { endX, endY };


                    double AziStartToX = GetAzimuth(sPt, x1Pt);
                    double AziXtoEnd = GetAzimuth(mPt, x2Pt);

                    // Across the ±180 jump the plain average points the opposite way, so it is
                    // turned round: for example, 170 and -170 give 180 and not 0.
                    Azi = (AziStartToX + AziXtoEnd) / 2.0;
                    if (Math.Abs(AziStartToX - AziXtoEnd) > 180.0) Azi += 180.0;
                    if (Azi >= 360.0) Azi = Azi - 360.0;
                }
            }
            catch
            {
                Azi = double.NaN;
            }


            return Azi;
        }

        // Semi-major axes. (From GPSML.Net).
        public const double Radius_Earth = 3963.188123085;
    }
}
