using System;

namespace ClassLib
{
	public class GeometryCalculations
	{
		public enum CurvedLineOutlineAlignment
		{
			Center,
			Left,
			Right
		}

		/// <summary>
		/// The constructor is private because every public member is static, so the class is never
		/// instantiated.
		/// </summary>
		private GeometryCalculations()
		{
		}

		public static double TriangleArea(double x1, double y1, double x2, double y2, double x3, double y3)
		{
			// This is the shoelace formula for the signed area. The sign follows vertex order.
			// Example: (0,0), (1,0), (0,1) gives +0.5, and the reverse order gives -0.5.
			return .5 * ((x1 - x2) * (y1 + y2) + (x2 - x3) * (y2 + y3) + (x3 - x1) * (y3 + y1));
		}

		public static double Distance(double x1, double y1, double x2, double y2)
		{
			return Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
		}

		public static double SquaredDistance(double x1, double y1, double x2, double y2)
		{
			return ((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
		}

		public static double Distance(PointD p1, PointD p2)
		{
			return Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
		}

		public static double SquaredDistance(PointD p1, PointD p2)
		{
			return (p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y);
		}

		public static double Distance(System.Drawing.PointF p1, System.Drawing.PointF p2)
		{
			return Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
		}

		public static double SquaredDistance(System.Drawing.PointF p1, System.Drawing.PointF p2)
		{
			return ((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
		}

		private double LineValueInX(double x1, double y1, double x2, double y2, double x)
		{
			// A vertical line has no single Y at x, so the lower endpoint's Y is returned.
			if (x1 != x2)
				return y1 + (((y2 - y1) * (x-x1)) / (x2-x1));
			else
				return Math.Min(y1, y2);
		}

		/// <summary>
		/// Returns whether a point is within delta units of a line.  If it is returns distance (dist), where point would have to move to intersect line,
		/// and intercept point(ix, iy).
		/// </summary>
		/// <param name="LP1x">X of line segment point 1</param>
		/// <param name="LP1y">Y of line segment point 1</param>
		/// <param name="LP2x">X of line segment point 2</param>
		/// <param name="LP2y">Y of line segment point 2</param>
		/// <param name="Px">X of point P</param>
		/// <param name="Py">Y of point P</param>
		/// <param name="delta">Distance tolerance</param>
		/// <param name="dist">Out distance P would have to move to insersect with line</param>
		/// <param name="ix">Intersect X</param>
		/// <param name="iy">Intersect Y</param>
		/// <returns>True if point is within delta units of the line, delta>=0</returns>
		public static bool PointOnLine(double LP1x, double LP1y, double LP2x, double LP2y, double Px, double Py, double delta, ref double dist, ref double ix, ref double iy)
		{
			ix = 0;
			iy = 0;
			dist = 0;

			// check data validity
			if (delta < 0)
				return false;
			if (Double.IsNaN(LP1x) || Double.IsNaN(LP1y) || Double.IsNaN(LP2x) || Double.IsNaN(LP2y) || Double.IsNaN(Px) || Double.IsNaN(Py))
				return false;
			if (LP1x == LP2x && LP1y == LP2y)
			{
				// single point line
				dist = (LP1x - Px) * (LP1x - Px) + (LP1y - Py) * (LP1y - Py);
				if (dist <= delta * delta)	
				{
					dist = Math.Sqrt(dist);
					ix = LP1x;
					iy = LP1y;
					return true;
				}
				else
					return false;
			}

			double a;
			double b;
			double c;

			if (LP2x != LP1x)
			{	//y = mx + c
				// Intersection of this line and a perpendicular through P:
				//  Rearrange the two line equations TO GIVE
				//   rearranged about y1 = x and y2 = x and rearranged about c1 and rearranged about c2
				// Solving to find X:
				b = (LP2y - LP1y) / (LP2x - LP1x);
				c = -b * LP1x + LP1y;
				// a is the X of the perpendicular foot from P onto y = b*x + c. Example: segment
				// (0,0)-(2,2) and P (0,2) give b=1, c=0, a=1, foot (1,1), dist = sqrt(2).
				a = (Px - b * (c - Py)) / (b * b + 1);
				// recalc actual distance from point to this calculated point
				dist = Math.Sqrt((b * Px + c - Py) * (b * Px + c - Py) / (b * b + 1));

				ix = a;
				iy = b * a + c;

				// Only X is range-checked, which is enough for a non-vertical line. dist, ix and
				// iy are set even when this returns false.
				if ((Math.Min(LP1x, LP2x) <= a && Math.Max(LP1x, LP2x) >= a) && ((b * Px + c - Py) * (b * Px + c - Py) / (b * b + 1) <= delta * delta))
					return true;
				else
					return false;
			}
			else
			{
				// vertical line
				if (Math.Min(LP1y, LP2y) <= Py && Math.Max(LP1y, LP2y) >= Py)
				{
					dist = Math.Abs(Px - LP1x);
					 if (dist <= delta)
					{
						ix = LP2x;
						iy = Py;
						return true;
					}
					else
						return false;
				}
				else
					return false;
			}
		}

		public static bool PointNearLineSegment(double LP1x, double LP1y, double LP2x, double LP2y, double Px, double Py, ref double dist, ref double ix, ref double iy)
		{
			LineSegment ls = new LineSegment(LP1x, LP1y, LP2x, LP2y);
			double parm = ls.GetParmAtMinDist(Px, Py);
			if (parm >= 0 && parm <= 1)
			{
				ls.GetPointFromParm(out ix, out iy, parm);
				dist = Distance(Px, Py, ix, iy);
				return true;
			}
			return false;
		}

		public static bool PointWithBearingCrossesLine(double LP1x, double LP1y, double LP2x, double LP2y, double Px, double Py, double azimuth, out double dist, out double ix, out double iy)
		{
			ix = 0;
			iy = 0;
			dist = 0;

			// check data validity
			if (Double.IsNaN(azimuth))
				return false;

			LineBearing bearingLine = new LineBearing(Px, Py, azimuth);

			if (LP1x == LP2x && LP1y == LP2y)
			{
				// single point line
				double parm = bearingLine.LineSegment.GetParmAtMinDist(LP1x, LP1y);
				double x, y;
				bearingLine.LineSegment.GetPointFromParm(out x, out y, parm);
				dist = (LP1x - x) * (LP1x - x) + (LP1y - y) * (LP1y - y);
				dist = Math.Sqrt(dist);
				ix = LP1x;
				iy = LP1y;
			
				// DoubleHelper's zero is about the smallest positive double, so this returns true
				// only when the bearing passes exactly through the single point.
				if (DoubleHelper.IsZero(dist))
				{
					return true;
				}
				else
					return false;
			}

			// bearing line sgment intersection
			LineSegment thisLine = new LineSegment(LP1x, LP1y, LP2x, LP2y);
			// Both parameters are needed: thisLineParm keeps the hit within the segment (0 to 1),
			// and bearingLineParm >= 0 keeps it on the forward side of P, so a segment behind P
			// along the bearing is not counted.
			double thisLineParm = thisLine.GetParmAtIntersection(bearingLine.LineSegment);
			double bearingLineParm = bearingLine.LineSegment.GetParmAtIntersection(thisLine);

			if (bearingLineParm >= 0 && thisLineParm >= 0 && thisLineParm <= 1)
			{
				thisLine.GetPointFromParm(out ix, out iy, thisLineParm);
				// A crossing reports its distance from P, so FindClosestPointOnBearing keeps the
				// nearest segment hit.
				dist = Distance(Px, Py, ix, iy);
				return true;
			}
			else
				return false;
		}

		public static bool PointOnLine(double LP1x, double LP1y, double LP2x, double LP2y, double Px, double Py, double delta)
		{
			double ix = 0.0;
			double iy = 0.0;
			double dist = 0.0;
			return GeometryCalculations.PointOnLine(LP1x, LP1y, LP2x, LP2y, Px, Py, delta, ref dist, ref ix, ref iy);
		}

		/// <summary>
		/// LineIntersection - returns the point of intersection for two lines.
		/// </summary>
		/// <param name="LP1x">Line 1 P1 x</param>
		/// <param name="LP1y">Line 1 P1 Y</param>
		/// <param name="LP2x">Line 1 P2 x</param>
		/// <param name="LP2y">Line 1 P2 Y</param>
		/// <param name="segment1">Whether line 1 is a segment, and therefore intersections off the ends of the segment are not allowed.</param>
		/// <param name="L2P1x">Line 2 P1 x</param>
		/// <param name="L2P1y">Line 2 P1 Y</param>
		/// <param name="L2P2x">Line 2 P2 x</param>
		/// <param name="L2P2y">Line 2 P2 Y</param>
		/// <param name="segment2">Whether line 2 is a segment, and therefore intersections off the ends of the segment are not allowed.</param>
		/// <param name="IPx">Intersection Point x - returned</param>
		/// <param name="IPy">Intersection Point y - returned</param>
		/// <returns>The intersection point for 2 lines.  If the lines are parallel there is no intersection point and false is returned.</returns>
		public static bool LineIntersection(double L1P1x, double L1P1y, double L1P2x, double L1P2y, bool segment1,
			double L2P1x, double L2P1y, double L2P2x, double L2P2y, bool segment2, 
			ref double IPx, ref double IPy)
		{
			double a1, b1, a2, b2;
			double c1, c2;
			double delta = 0.00000001;
			// On every false return, IPx and IPy are left as NaN.
			IPx = IPy = Double.NaN;

			 // A zero-length line counts as a point. It intersects only when it lies exactly on
			 // the other line, because the tolerance is 0.
			 if (L1P1x == L1P2x && L1P1y == L1P2y)
			{
				if (GeometryCalculations.PointOnLine(L2P1x, L2P1y, L2P2x, L2P2y, L1P1x, L1P1y, 0.0))
				{
					IPx = L1P1x;
					IPy = L1P1y;
					return true;
				}
				return false;
			}

			
			if (L2P1x == L2P2x && L2P1y == L2P2y)
			{
				if (GeometryCalculations.PointOnLine(L1P1x, L1P1y, L1P2x, L1P2y, L2P1x, L2P1y, 0.0))
				{
					IPx = L2P1x;
					IPy = L2P1y;
					return true;
				}
				return false;
			}

			// solve for two line equations
			a1 = L1P2y - L1P1y;
			b1 = L1P2x - L1P1x;
			c1 = L1P1y*L1P2x - L1P1x*L1P2y;

			a2 = L2P2y - L2P1y;
			b2 = L2P2x - L2P1x;
			c2 = L2P1y*L2P2x - L2P1x*L2P2y;

			// check if lines are parallel or overlapping
			if (a1*b2 == a2*b1)
			{	// Lines have same slope
				if (a1*L2P1x - b1*L2P1y + c1 == 0)
				{	// Overlapping
					// Only X ranges are compared, so collinear vertical segments are always
					// treated as overlapping.
					if ((segment1 && Math.Max(L1P1x, L1P2x) < Math.Min(L2P1x, L2P2x))
						|| (segment2 && Math.Min(L1P1x, L1P2x) > Math.Max(L2P1x, L2P2x))) {
						return false;
					}

					// On overlap, the reported point is the smaller of the two right-hand X
					// extents, and its Y is taken from whichever endpoint has that X.
					IPx = Math.Min(Math.Max(L1P1x, L1P2x), Math.Max(L2P2x, L2P1x));
					if(IPx == L1P1x)
						IPy = L1P1y;
					else if(IPx == L1P2x)
						IPy = L1P2y;
					else if(IPx == L2P1x)
						IPy = L2P1y;
					else if(IPx == L2P2x)
						IPy = L2P2y;

					return true;
				}
				else
				{	// Parallel
					return false;
				}
			}

			// solve the simultaneous equations for x
			double ix = -(c1 * b2 - c2 * b1) / (a1 * b2 - b1 * a2);
			double iy;

			// rearrange about y to find the y of the intersection
			if (b1 != 0) 
			{
				iy = (a1 * ix + c1) / b1;
			}
			else
			{
				iy = (a2 * ix + c2) / b2;
			}

			// check if point is only on both lines as segments
			if((segment1 &&
				(ix < Math.Min(L1P1x, L1P2x) - delta || ix > Math.Max(L1P1x, L1P2x) + delta ||
				iy < Math.Min(L1P1y, L1P2y) - delta || iy > Math.Max(L1P1y, L1P2y) + delta))
				||
				((segment2 &&
				(ix < Math.Min(L2P1x, L2P2x) - delta || ix > Math.Max(L2P1x, L2P2x) + delta ||
				iy < Math.Min(L2P1y, L2P2y) - delta || iy > Math.Max(L2P1y, L2P2y) + delta)))
				)
			{
				return false;
			}
			else
			{
				IPx = ix;
				IPy = iy;
				return true;
			}
 		}

		/// <summary>
		/// This offsets vertex P sideways by distance, using its neighbours A and B to set the side
		/// and the corner direction. The sign of direction picks the side. It returns false only
		/// when A, P and B coincide.
		/// </summary>
		public static bool TranslateIntersection(double Ax, double Ay, double Px, double Py, double Bx, double By, double distance, double direction, ref double x, ref double y)
		{
			x = y = double.NaN;

			if (Ax == Px && Ax == Bx && Ay == Py && Ay == By)
			{
				// no direction to follow
				return false;
			}

			double ma;					// gradient between A and P
			double mb;					// gradient between P and B

			// Vertical segments are given an infinite slope so that they can be routed to
			// dedicated branches rather than divided by zero.
			if (Ax == Px)	// slope is infinity
				ma = double.PositiveInfinity;
			else
				ma = (Ay - Py) / (Ax - Px);

			if(Px == Bx)	// slope is infinity
				mb = double.PositiveInfinity;
			else
				mb = (By - Py) / (Bx - Px);
			
			// When both sides are vertical, the perpendicular offset is purely in X.
			if (ma == double.PositiveInfinity && mb == double.PositiveInfinity)
			{
				// vertical straight line
				if (direction < 0)
				{
					x = Px - distance;
					y = Py;
					return true;
				}
				else
				{
					x = Px + distance;
					y = Py;
					return true;
				}
			}
			else if (ma == double.PositiveInfinity)
			{
				// vertical left line
				// y = mbx + c; x = Px (intersection of x = Px)
				// c = (Px.By - Py.Bx) / Px - Bx
				double c = (Px * By - Py * Bx) / (Px - Bx);

				if (direction < 0)
				{
					x = Px - distance;

					if (Bx > Px)
						y = mb * x + c + distance * Math.Sqrt(1 + mb * mb);
					else
						y = mb * x + c - distance * Math.Sqrt(1 + mb * mb);

					return true;
				}
				else
				{
					x = Px + distance;
					
					if (Bx > Px)
						y = mb * x + c - distance * Math.Sqrt(1 + mb * mb);
					else
						y = mb * x + c + distance * Math.Sqrt(1 + mb * mb);

					return true;
				}
			}
			else if (mb == double.PositiveInfinity)
			{
				// vertical right line
				// y = max + c; x = Px, 
				// c = (Px.Ay - Py.Ax) / Px - Ax
				double c = (Px * Ay - Py * Ax) / (Px - Ax);

				if (direction < 0)
				{
					x = Px - distance;
					if (Ax < Px)
						y = ma * x + c + distance * Math.Sqrt(1 + ma * ma);
					else
						y = ma * x + c - distance * Math.Sqrt(1 + ma * ma);

					return true;
				}
				else
				{
					x = Px + distance;
					if (Ax < Px)
						y = ma * x + c - distance * Math.Sqrt(1 + ma * ma);
					else
						y = ma * x + c + distance * Math.Sqrt(1 + ma * ma);

					return true;
				}
			}
			else if(ma == -mb && ma != 0)
			{
				// opposite slopes: the corner moves along the bisector, upright when A and B lie
				// either side of P and horizontal otherwise, by distance / sin(half the corner)
				double side = (direction > 0 ? distance : -distance) * Math.Sqrt(1 + ma * ma);
				if ((Ax - Px) * (Bx - Px) < 0)
				{
					x = Px;
					y = Py - Math.Sign(Bx - Ax) * side;
					return true;
				}
				else
				{
					y = Py;
					x = Px + Math.Sign(By - Ay) * side / Math.Abs(ma);
					return true;
				}
			}
			else if (ma == mb)
			{
				// many cases - about same gradient

				// y = max + c
				// derivation of equation from solving PointA(Ax, Ay), and PointP(Px, Py) in PointP = mPointA
				// c = (Px*Ay-Py*Ax) / (Px-Ax)
				double c = (Px * Ay - Py * Ax) / (Px - Ax);
				// amount of unit distance in x direction for distance (solved from pythagoras: distance^2 = x^2 + y^2);
				double x_unit_distance = Math.Sqrt(1 + ma * ma);

				if (direction < 0)
				{
					// leftwards - move x only (move distance) and calculate y
					if (Ay < By)
					{
						// From A to P to B top to bottom
						if (Ax > Bx)
						{
							// From A to P to B is left to right
							x = Px - Math.Abs(distance * ma / x_unit_distance);
							y = ma * x + c - distance * x_unit_distance;
						}
						else
						{
							// From A to P to B is right to left
							x = Px - Math.Abs(distance * ma / x_unit_distance);
							y = ma * x + c + distance * x_unit_distance;
						}
					}
					else
					{
						// From A to P to B top to bottom is bottom to top
						if (Ax > Bx)
						{
							// From A to P to B is left to right
							x = Px + Math.Abs(distance * ma / x_unit_distance);
							y = ma * x + c - distance * x_unit_distance;
						}
						else
						{
							// From A to P to B is right to left
							x = Px + Math.Abs(distance * ma / x_unit_distance);
							y = ma * x + c + distance * x_unit_distance;
						}
					}
					return true;
				}
				else
				{
					// rightwards - move x only (move distance) and calculate y
					if (Ay < By)
					{
						// From A to P to B top to bottom
						if (Ax > Bx)
						{
							// From A to P to B is left to right
							x = Px + Math.Abs(distance * ma / x_unit_distance);
							y = ma * x + c + distance * x_unit_distance;
						}
						else
						{
							// From A to P to B is right to left
							x = Px + Math.Abs(distance * ma / x_unit_distance);
							y = ma * x + c - distance * x_unit_distance;
						}
					}
					else
					{
						// From A to P to B top to bottom is bottom to top
						if (Ax > Bx)
						{
							// From A to P to B is right to left
							x = Px - Math.Abs(distance * ma / x_unit_distance);
							y = ma * x + c + distance * x_unit_distance;
						}
						else
						{
							// From A to P to B is left to right
							x = Px - Math.Abs(distance * ma / x_unit_distance);
							y = ma * x + c - distance * x_unit_distance;
						}
					}
					return true;
				}
			}
			else
			{
				// angled lines
				double ma_umd = Math.Sqrt(1 + ma * ma);
				double mb_umd = Math.Sqrt(1 + mb * mb);
				double c;

				if (direction > 0)
				{
					// rightwards

					// y = max + c
					// derivation of equation from solving PointA(Ax, Ay), and PointP(Px, Py) in PointP = mPointA
					// c = (Px*Ay-Py*Ax) / (Px-Ax)
					c = (Px * Ay - Py * Ax) / (Px - Ax);

					if (Ax < Px && Px < Bx)
					{
						// from A to P to B is left to right
						if (Ay < Py && Py < By)
						{
							// from A to P to B is top to bottom
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c - distance * ma_umd;
						}
						else if (Ay < Py && Py > By)
						{
							// from A to P is top to bottom, from P to B is bottom to top
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c - distance * ma_umd;
						}
						else if (Ay > Py && Py > By)
						{
							// from A to P to B is bottom to top
							x = Px - Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c - distance * ma_umd;
						}
						else if (Ay > Py && Py < By)
						{
							// from A to P is bottom to top, from P to B is top to bottom
							x = Px - Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c - distance * ma_umd;
						}
						else if (Py == By && Ay < Py)
						{
							// from A to P to B is bottom to top 
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c - distance * ma_umd;
						}
						else if (Py > By && Ay == Py)
						{
							// from A to P to B is top to bottom
							x = Px - Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c - distance * ma_umd;
						}
						else if (Py < By && Ay == Py)
						{
							// from A to P to B is bottom to top
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c - distance * ma_umd;
						}
						else
						{
							x = Px - Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c - distance * ma_umd;
						}
					}
					else if (Ax < Px && Px > Bx)
					{
						// from A to P to B is right to left
						if (ma == -mb)
						{
							// horizontal line              
							x = Px + Math.Abs(distance * mb_umd / mb);              
							y = ma * x + c - distance * ma;
						}
						else if (ma != mb)
						{
							// not horizontal line
							if (Ay <= Py && Py > By)
							{
								// left to right top to middle to bottom
								x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));                    
								y = ma * x + c - distance * ma_umd;
							}
							else if (Ay < Py && Py > By)
							{
								// left to right top to middle to bottom, different angle
								x = Px + Math.Abs(distance * (ma + mb) / (ma_umd - mb_umd));                    
								y = ma * x + c + distance * ma_umd;
							}
							else if (Ay > Py && By > Py)
							{
								//left to right bottom to middle to top
								x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));                    
								y = ma * x + c + distance * ma_umd;
							}
							else
							{
								// left to right top to middle to bottom, different angle
								x = Px + Math.Abs(distance * (ma + mb) / (ma_umd - mb_umd));                    
								y = ma * x + c - distance * ma_umd;
							}
						}
					}
					else if (Ax > Px && Px > Bx)
					{
						// from A to P to B is left to right
						if (Ay > Py && Py >= By)
						{
							// right to left bottom to middle to top
							x = Px - Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));                
							y = ma * x + c + distance * ma_umd;
						}
						else if (Ay < Py && Py > By)
						{
							// horizontal to middle to bottom
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));                    
							y = ma * x + c + distance * ma_umd;
						}
						else if (Ay > Py && Py < By)
						{
							// bottom to middle to horizontal                   
							x = Px - Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));                    
							y = ma * x + c + distance * ma_umd;
						}
						else if (Ay >= Py && Py <= By)
						{
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));                    
							y = ma * x + c + distance * ma_umd;
						}
						else if (Ay < Py && Py == By)
						{
							// horizontal to middle to bottom
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));                    
							y = ma * x + c + distance * ma_umd;
						}
						else if (Ay == Py && Py > By)
						{
							// bottom to middle to horizontal                   
							x = Px - Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));                    
							y = ma * x + c + distance * ma_umd;
						}
						else
						{
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));                    
							y = ma * x + c + distance * ma_umd;
						}
					}
					else if (Ax > Px && Px < Bx)
					{
						// from A to P to B is left to right
						if (Ay > Py && Py <= By)                
						{
							// right to left top to middle to bottom
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));                    
							y = ma * x + c - distance * ma_umd;
						}
						else if (Ay < Py && By <= Py)                
						{
							// right to left bottom to middle to top
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c + distance * ma_umd;
						}
						else if (ma_umd == mb_umd)
						{
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));                    
							y = ma * x + c + distance * ma_umd;
						}
						else
						{
							// not right to left bottom to middle to top or vice versa
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd - mb_umd));                    
							y = ma * x + c + distance * ma_umd;
						}
					}
				}
				else
				{
					// direction < 0
					c = (Px * Ay - Py * Ax) / (Px - Ax);               

					if (Ax < Px && Px < Bx)
					{
						// left to right
						if (Ay < Py && Py < By)
						{
							// left to right and top to bottom
							x = Px - Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c + distance * ma_umd;
						}
						else if (Ay > Py && Py > By)
						{
							// left to right, bottom to top to bottom
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c + distance * ma_umd;
						}
						else if (Ay < Py && Py > By)
						{
							// left to right, top to bottom to top
							x = Px - Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));                    
							y = ma * x + c + distance * ma_umd;
						}
						else if (Ay > Py && Py < By)
						{
							// left to right, bottom to top to bottom
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd - mb_umd));
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c + distance * ma_umd;
						}
						else if (Ay < Py && Py == By)
						{
							// left to right, bottom to top to bottom
							x = Px - Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c + distance * ma_umd;
						}
						else if (Ay == Py && Py > By)
						{
							// left to right, bottom to top to bottom
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c + distance * ma_umd;
						}
						else if (Ay == Py && Py < By)
						{
							// left to right, bottom to top to bottom
							x = Px - Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c + distance * ma_umd;
						}
						else
						{
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c + distance * ma_umd;
						}
					}
					else if (Ax < Px && Px > Bx)
					{
						// right to left
						if (ma == -mb)
						{
							// horizontal line              
							x = Px - Math.Abs(distance * mb_umd / mb);              
							y = ma * x + c + distance * ma_umd;
						}
						else if (ma != mb)
						{
							// not horizontal line
							if (Ay <= Py && Py > By)
							{
								// right to left top to middle to bottom
								x = Px - Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));                    
								y = ma * x + c + distance * ma_umd;
							}
							else if (Ay > Py && Py >= By)
							{
								// right to left bottom to middle to top
								// different angle
								x = Px - Math.Abs(distance * (ma + mb) / (ma_umd - mb_umd));                    
								y = ma * x + c + distance * ma_umd;
							}
							else if (Ay > Py && Py < By)
							{
								// right to left top to middle to bottom                   
								x = Px - Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));                    
								y = ma * x + c - distance * ma_umd;
							}
							else
							{
								// right to left top to middle to bottom                   
								// different angle
								x = Px - Math.Abs(distance * (ma + mb) / (ma_umd - mb_umd));                    
								y = ma * x + c + distance * ma_umd;
							}
						}
					}
					else if (Ax > Px && Px > Bx)
					{
						// left to right
						x = Px - Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));

						if (Ay > Py && Py >= By)
						{
							// right to left bottom to middle to top
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c - distance * ma_umd;
						}
						else if (Ay < Py && Py >= By)
						{
							// right to left bottom to middle to top
							x = Px - Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c - distance * ma_umd;
						}
						else if (Ay > Py && Py < By)
						{
							// right to left bottom to middle to top
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c - distance * ma_umd;
						}
						else if (Ay == Py && Py >= By)
						{
							// right to left bottom to middle to top
							x = Px + Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));
							y = ma * x + c - distance * ma_umd;
						}
						else 
						{
							// right to left bottom to middle to top
							x = Px - Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));                
							y = ma * x + c - distance * ma_umd;
						}
					}
					else if (Ax > Px && Px < Bx)
					{
						// left to right
						if (Ay > Py && Py <= By)
						{
							// left to right top to middle to bottom
							x = Px - Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));                    
							y = ma * x + c + distance * ma_umd;
						}
						else if (Ay < Py && By <= Py)
						{
							// left to right top to middle to bottom
							x = Px - Math.Abs(distance * (ma + mb) / (ma_umd + mb_umd));                    
							y = ma * x + c - distance * ma_umd;
						}
						else if (ma_umd != mb_umd)
						{
							// left to right top to middle to bottom
							x = Px - Math.Abs(distance * (ma + mb) / (ma_umd - mb_umd));
							y = ma * x + c - distance * ma_umd;
						}
					}

					
				}
			}

			// all cases covered, even parallel lines(I think)
			return true;
		}

		/// <summary>
		/// Translates a line sideways, retaining direction
		/// </summary>
		/// <param name="points">Shape points</param>
		/// <param name="distance">Distance to move sideways, positive right, looking from the first to the last point.</param>
		/// <returns>Translated points.</returns>
		public static System.Drawing.PointF[] TranslateLine(System.Collections.Generic.List<System.Drawing.PointF> points, double distance)
		{
			// A null or empty list yields an empty array rather than null.
			if (points == null || points.Count == 0)
			{
				return new System.Drawing.PointF[0];
			}

			System.Drawing.PointF[] translatedPoints = new System.Drawing.PointF[points.Count];
			// A zero distance returns a copy, so the caller's list is never aliased.
			if (distance == 0)
			{
				points.CopyTo(translatedPoints, 0);
			}
			else
			{
				// TranslateIntersection takes an unsigned distance and a side sign, so the two are
				// split here.
				double d = Math.Abs(distance);
				int s = Math.Sign(distance);

				// A lone point has no direction, so it is shifted in X only.
				if (points.Count == 1)
				{
					// single point
					System.Drawing.PointF pt = points[0];
					translatedPoints[0].X = (float)(pt.X + distance);
					translatedPoints[0].Y = pt.Y;
				}
				else
				{
					System.Drawing.PointF a = new System.Drawing.PointF(0, 0);
					System.Drawing.PointF p = new System.Drawing.PointF(0, 0);
					System.Drawing.PointF b = new System.Drawing.PointF(0, 0);

					// for each point on line shape, calculate translated point
					for (int i = 0; i < points.Count; i++)
					{
						// Just for clarity, make some variables: A, P and B, where we are translating P towards A x B:
						if (i == 0)
						{	// first point - treat the node first and second as if there is a node coordinate beyond the first that is a reflection in the first of the second (coordinate beyond image)
							p = points[0];
							b = points[1];
							// The phantom neighbour is the mirror of the second point through the
							// first. Example: (0,0),(2,0) gives A=(-2,0), so the end offset is
							// perpendicular to the first segment.
							a.X = p.X + p.X - b.X;
							a.Y = points[0].Y + p.Y - b.Y;
						}
						else if (i == points.Count - 1)
						{	// as the other way around for the last point
							a = points[points.Count - 2];
							p = points[points.Count - 1];
							// The last point uses the same mirroring, reflecting the second-last
							// point through it.
							b.X = p.X + p.X - a.X;
							b.Y = p.Y + p.Y - a.Y;
						}
						else
						{
							a = points[i - 1];
							p = points[i];
							b = points[i + 1];
						}

						// Now get point and store it
						double translatedX = 0;
						double translatedY = 0;
						GeometryCalculations.TranslateIntersection(a.X, a.Y, p.X, p.Y, b.X, b.Y, d, s, ref translatedX, ref translatedY);
						// The results are narrowed to float, so precision is limited to that of
						// PointF.
						translatedPoints[i].X = (float)translatedX;
						translatedPoints[i].Y = (float)translatedY;
					}
				}
			}

			return translatedPoints;
		}

		/// <summary>
		/// Creates two line shapes, one either side of the given line orientated parallel
		/// </summary>
		/// <param name="imagePoints">Actual line shape</param>
		/// <param name="width">Width of line to create either side of line (or entirely to one side</param>
		/// <param name="alignment">Whether the line width should be distibuted either side of a central line (Center), to the Right of the line 
		/// if looking from the first point to the last or to the Left of the line if looking from the first point to the last point.</param>
		/// <param name="lowPoints">Out - Low width line shape</param>
		/// <param name="highPoints">Out - High width line shape: High and low are synthetic to aid presentation and have no other intrinsic value.</param>
		/// <returns></returns>
		public static bool GetCurvedLineOutline(System.Collections.Generic.List<System.Drawing.PointF> imagePoints, double width, CurvedLineOutlineAlignment alignment, 
			ref System.Drawing.PointF[] lowPoints, ref System.Drawing.PointF[] highPoints)
		{
			// This always returns true. The outputs are replaced in every case.
			lowPoints = null;
			highPoints = null;

			switch (alignment)
			{
				case CurvedLineOutlineAlignment.Left:
				{
					// For Left, the low edge is the original line and the high edge is offset by
					// the full width.
					lowPoints = TranslateLine(imagePoints, 0);						
					highPoints = TranslateLine(imagePoints, width);
				}
				break;

				case CurvedLineOutlineAlignment.Right:
				{
					// create 2 points for this line
					lowPoints = TranslateLine(imagePoints, -width);
					highPoints = TranslateLine(imagePoints, 0);					
				}
				break;

				// An enum value outside the named ones falls through to Center.
				default:
				case CurvedLineOutlineAlignment.Center:
				{
					// Center splits the width evenly. Example: width 10 gives offsets of -5 and
					// +5.
					lowPoints = TranslateLine(imagePoints, -width / 2d);
					highPoints = TranslateLine(imagePoints, width / 2d);
				}
				break;
			}
			return true;
		}

		private System.Drawing.PointF InterpolatePointPosition(System.Collections.Generic.List<System.Drawing.PointF> points, double distance, System.Drawing.PointF point, int upperIndex, int lowerIndex)
		{
			System.Drawing.PointF[] newPoints = TranslateLine(points, distance);
			return InterpolatePointPosition(points, newPoints, point, upperIndex, lowerIndex);
		}

		public static System.Drawing.PointF InterpolatePointPosition(System.Collections.Generic.List<System.Drawing.PointF> points, System.Drawing.PointF[] translatedPoints, System.Drawing.PointF point, int upperIndex, int lowerIndex)
		{
			// special handling for first calculation to calculate the feature offset
			if (upperIndex == lowerIndex)
			{
				return new System.Drawing.PointF(translatedPoints[lowerIndex].X, translatedPoints[lowerIndex].Y);
			}

			// need to interpolate final point
			System.Drawing.PointF P1 = points[lowerIndex];			// point on curved line (lower)
			System.Drawing.PointF P2 = points[upperIndex];			// point on curved line (upper)
			// The result is a linear blend weighted by the distance of point from P1. Example: P1
			// (0,0), P2 (10,0) and point (4,0) give 0.6 of the lower and 0.4 of the upper
			// translated vertex. point is assumed to lie between P1 and P2.
			double segmentDist = Distance(P1, P2);
			double featureDist = Distance(P1, point);
			// If P1 equals P2, segmentDist is 0 and the division yields NaN or infinity.
			double interpolatedx = ((segmentDist - featureDist) * translatedPoints[lowerIndex].X + featureDist * translatedPoints[upperIndex].X) / segmentDist;
			double interpolatedy = ((segmentDist - featureDist) * translatedPoints[lowerIndex].Y + featureDist * translatedPoints[upperIndex].Y) / segmentDist;

			// return result
			return new System.Drawing.PointF((float)interpolatedx, (float)interpolatedy);
		}

		// transform a point from one quad to another quad
		// P1,2,3,4 is order in anti-clockwise from top left corner
		// Q1,2,3,4 is corresponding Image tile corner PointS ordered from TL corner
		public static System.Drawing.PointF TransformPoint(System.Drawing.PointF point,
			System.Drawing.PointF P1, System.Drawing.PointF P2, System.Drawing.PointF P3, System.Drawing.PointF P4, 
			System.Drawing.PointF Q1, System.Drawing.PointF Q2, System.Drawing.PointF Q3, System.Drawing.PointF Q4)
		{
			double saxsf;
			double saxsv;

			// Barycentric weights
			if (P3.X == P1.X)
				saxsf = 1;
			else
				saxsf = ((double)(point.X - P1.X) / (double)(P3.X - P1.X));

			if (P3.X == P1.X)
				saxsv = 0;
			else
				saxsv = ((double)(P3.X - point.X) / (double)(P3.X - P1.X));

			// Barycentric weights
			double saysf = ((double)(point.Y - P1.Y) / (double)(P2.Y - P1.Y)); 
			double saysv = ((double)(P2.Y - point.Y) / (double)(P2.Y - P1.Y));

			// Interpolation of vertex Y values according to X
			double saywf = Q2.Y * saysf + Q1.Y * saysv;
			double saxwf = Q2.X * saysf + Q1.X * saysv;
			double saywv = Q4.Y * saysf + Q3.Y * saysv;
			double saxwv = Q4.X * saysf + Q3.X * saysv;

			// Interpolation of edge values according to X
			double sayF = saywf * saxsv + saywv * saxsf;
			double saxF = saxwf * saxsv + saxwv * saxsf;
			return new System.Drawing.PointF((float)saxF, (float)sayF);
		}

		// Finds the closest point on a path (and the path segment), likely to equidistant points, otherwise any one could be found
		public static bool FindClosestPoint(System.Drawing.PointF p, System.Drawing.PointF[] pointArray, ref System.Drawing.PointF closestPoint, ref int segment)
		{
			// If the array is empty, nothing is found and the method returns false with segment
			// -1.
			double mindist = Double.MaxValue;
			double dist = 0, ix = 0, iy = 0;
			System.Drawing.PointF closestPointOnLine = new System.Drawing.PointF(0, 0);
			// The returned segment is the index of the start of the matching segment, or the index
			// of the matching vertex.
			int closestSegment = segment = -1;

			if (pointArray == null)
				return false;

			int index = 0;
			// GIS  - check for closest point on line
			for (index = 0; index < pointArray.Length; index++)
			{
				// The tolerance of 100000000 makes PointOnLine act as a projection test: any point
				// whose perpendicular foot falls within the segment's X range qualifies, and dist
				// is the perpendicular distance.
				if (index < pointArray.Length - 1
					&& PointOnLine(pointArray[index].X, pointArray[index].Y, pointArray[index + 1].X, pointArray[index + 1].Y, p.X, p.Y, 100000000, ref dist, ref ix, ref iy)
					&& dist < mindist)
				{	// point not on path directly but on path when projected to closest line segment
					closestPointOnLine.X = (float)ix;
					closestPointOnLine.Y = (float)iy;
					mindist = dist;
					closestSegment = index;
				}

				// Vertices are checked separately because a point beyond a segment's end has no
				// foot on it. Without this check, points off the ends of the path, or a one-point
				// path, would never match.
				dist = Distance(p, pointArray[index]);
				// A strict "<" keeps the earlier candidate on ties. A vertex that equals a
				// projected foot therefore does not replace it, and segment stays at the earlier
				// index.
				if (dist < mindist)
				{
					closestPointOnLine = pointArray[index];
					mindist = dist;
					closestSegment = index;
				}
			}

			if (mindist < Double.MaxValue)
			{
				closestPoint = closestPointOnLine;
				segment = closestSegment;
				return true;
			}

			return false;
		}

		// Finds the closest point on a path (and the path segment), likely to equidistant points, otherwise any one could be found
		public static bool FindClosestPoint(PointD p, PointD[] pointArray, out PointD closestPoint, out int segment, out double dist)
		{
			closestPoint = new PointD();
			dist = Double.MaxValue;
			double dist2 = 0, ix = 0, iy = 0;
			PointD closestPointOnLine = new PointD();
			int closestSegment = segment = -1;

			if (pointArray == null)
				return false;

			int index = 0;
			// GIS  - check for closest point on line
			for (index = 0; index < pointArray.Length; index++)
			{
				// PointNearLineSegment accepts only feet whose parameter lies in 0..1. Points
				// beyond a segment's end are left to the vertex check below.
				if (index < pointArray.Length - 1
					&& PointNearLineSegment(pointArray[index].X, pointArray[index].Y, pointArray[index + 1].X, pointArray[index + 1].Y, p.X, p.Y, ref dist2, ref ix, ref iy)
					&& dist2 < dist)
				{	// point not on path directly but on path when projected to closest line segment
					closestPointOnLine.X = ix;
					closestPointOnLine.Y = iy;
					dist = dist2;
					closestSegment = index;
				}

				dist2 = Distance(p, pointArray[index]);
				if (dist2 < dist)
				{
					closestPointOnLine = new PointD(pointArray[index].X, pointArray[index].Y);
					dist = dist2;
					closestSegment = index;
				}
			}

			if (dist < Double.MaxValue)
			{
				closestPoint = closestPointOnLine;
				segment = closestSegment;
				return true;
			}

			return false;
		}

		// Finds the closest point on a path (and the path segment), likely to equidistant points, otherwise any one could be found
		public static bool FindClosestPoint(System.Drawing.PointF p, System.Drawing.PointF[] pointArray, ref System.Drawing.PointF closestPoint, ref int segment, ref double dist)
		{
			dist = Double.MaxValue;
			double dist2 = 0, ix = 0, iy = 0;
			System.Drawing.PointF closestPointOnLine = new System.Drawing.PointF(0, 0);
			int closestSegment = segment = -1;

			if (pointArray == null)
				return false;

			int index = 0;
			// GIS  - check for closest point on line
			for (index = 0; index < pointArray.Length; index++)
			{
				if (index < pointArray.Length - 1
					&& PointOnLine(pointArray[index].X, pointArray[index].Y, pointArray[index + 1].X, pointArray[index + 1].Y, p.X, p.Y, 100000000, ref dist2, ref ix, ref iy)
					&& dist2 < dist)
				{	// point not on path directly but on path when projected to closest line segment
					closestPointOnLine.X = (float)ix;
					closestPointOnLine.Y = (float)iy;
					dist = dist2;
					closestSegment = index;
				}

				dist2 = Distance(p, pointArray[index]);
				if (dist2 < dist)
				{
					closestPointOnLine = pointArray[index];
					dist = dist2;
					closestSegment = index;
				}
			}

			if (dist < Double.MaxValue)
			{
				closestPoint = closestPointOnLine;
				segment = closestSegment;
				return true;
			}

			return false;
		}

		public static bool FindClosestPointOnBearing(PointD p, double azimuth, PointD[] pointArray, out PointD closestPoint, out int segment, out double dist)
		{
			closestPoint = new PointD();
			dist = Double.MaxValue;
			double dist2 = 0, ix = 0, iy = 0;
			PointD closestPointOnLine = new PointD();
			int closestSegment = segment = -1;

			if (pointArray == null)
				return false;

			int index = 0;
			// GIS ERS feature - check for closest geometryPoint on line
			for (index = 0; index < pointArray.Length; index++)
			{
				// This overload has no vertex fallback. If the bearing crosses no segment, dist
				// stays at MaxValue and the method returns false.
				if (index < pointArray.Length - 1
					&& PointWithBearingCrossesLine(pointArray[index].X, pointArray[index].Y, pointArray[index + 1].X, pointArray[index + 1].Y, p.X, p.Y, azimuth, out dist2, out ix, out iy)
					&& dist2 < dist)
				{	// geometryPoint not on path directly but on path when projected to closest line segment
					closestPointOnLine.X = ix;
					closestPointOnLine.Y = iy;
					dist = dist2;
					closestSegment = index;
				}
			}

			if (dist < Double.MaxValue)
			{
				closestPoint = closestPointOnLine;
				segment = closestSegment;
				return true;
			}

			return false;
		}

		public static bool FindClosestPoint(System.Drawing.PointF p, System.Drawing.PointF[] pointArray, ref System.Drawing.PointF closestPoint)
		{
			// The segment index is discarded, and only the point and the result are returned.
			int segment = -1;
			return FindClosestPoint(p, pointArray, ref closestPoint, ref segment);
		}

		// Finds the closest point from different paths
		public static bool FindClosestPoint(System.Drawing.PointF p, System.Collections.Generic.List<System.Drawing.PointF[]> pointArrays, ref System.Drawing.PointF closestPoint)
		{
			double mindist = Double.MaxValue;
			bool pointFound = false;
			double dist = 0.0;
			int seg;
			System.Drawing.PointF cp;

			// Paths that yield nothing are skipped. On ties, the earlier path wins because of the
			// strict "<".
			foreach (System.Drawing.PointF[] pointArray in pointArrays)
			{	// find closest  point on each path
				dist = 0.0;
				seg = -1;
				cp = new System.Drawing.PointF();

				// is it closest to this path?  If so, make it the closest
				if (GeometryCalculations.FindClosestPoint(p, pointArray, ref cp, ref seg, ref dist) && dist < mindist)
				{
					closestPoint = cp;
					mindist = dist;
					pointFound = true;
				}
			}
			return pointFound;
		}

		// Finds the closest point from different paths
		public static bool FindClosestPoint(System.Drawing.PointF p, System.Collections.Generic.List<System.Drawing.PointF[]> pointArrays, ref System.Drawing.PointF closestPoint, ref int curveIndex, ref int seg)
		{
			// start with worst case
			double mindist = Double.MaxValue;
			bool pointFound = false;
			// curveIndex counts every path, including those that matched nothing, so it always
			// matches the position in pointArrays.
			int index = -1;

			foreach (System.Drawing.PointF[] pointArray in pointArrays)
			{	// find closest  point on each path
				// The counter advances before the test so that the first path gets index 0.
				index++;
				double dist = 0.0;
				int segment = -1;
				System.Drawing.PointF cp = new System.Drawing.PointF();

				// is it closest to this path?  If so, make it the closest
				if (GeometryCalculations.FindClosestPoint(p, pointArray, ref cp, ref segment, ref dist) && dist < mindist)
				{
					closestPoint = cp;
					mindist = dist;
					pointFound = true;
					seg = segment;
					curveIndex = index;
				}
			}
			// When nothing is found, closestPoint, curveIndex and seg keep the caller's values.
			return pointFound;
		}
	}
}
