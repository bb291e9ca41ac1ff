using System;
using System.Drawing;

namespace ClassLib
{
	/// <summary>
	/// Object representing a 2-dimensional rectangular area
	/// in double precision
	/// </summary>
	[Serializable()]
	public class RectangleD : System.ICloneable
	{
		/// <summary>
		/// Y coordinate where top of rectangle is
		/// </summary>
		public double Top
		{
			// Top is the high Y end, so Y grows upward here, unlike screen coordinates.
			get { return y.Max; }
			set { y.Max = value; }
		}

		/// <summary>
		/// Y coordinate where bottom of rectangle is
		/// </summary>
		public double Bottom
		{
			get { return y.Min; }
			set { y.Min = value; }
		}

		/// <summary>
		/// X coordinate where the left of rectangle is
		/// </summary>
		public double Left
		{
			get { return x.Min; }
			set { x.Min = value; }
		}

		/// <summary>
		/// X coordinate where the right of rectangle is
		/// </summary>
		public double Right
		{
			get { return x.Max; }
			set { x.Max = value; }
		}


		/// <summary>
		/// Interval in X
		/// </summary>
		public IntervalD X
		{
			get { return x; }
			// The interval is held by reference, so changes made through the caller's object also
			// change this rectangle.
			set { x = value; }
		}

		/// <summary>
		/// Interval in Y
		/// </summary>
		public IntervalD Y
		{
			get { return y; }
			set { y = value; }
		}

		public override string ToString()
		{
			return "{X:" + x.ToString() + ", Y:" + y.ToString() + "}";
		}

		/// <summary>
		/// Width, size of X
		/// </summary>
		public double Width
		{
			get { return x.Size; }
		}

		/// <summary>
		/// Height, size of Y
		/// </summary>
		public double Height
		{
			get { return y.Size; }
		}

		public bool Null
		{
			get
			{
				return x.IsNaN || y.IsNaN;
			}
		}

		private IntervalD x = new IntervalD();
		private IntervalD y = new IntervalD();

		/*****
		 * Public Method : RectangleD ()
		 * Description : Constructs a rectangle from its edges.
		 *****
		 */
		public RectangleD(double top, double bottom, double left, double right)
		{
			y.Max = top;
			y.Min = bottom;
			x.Min = left;
			x.Max = right;
		}

		public RectangleD(Rectangle other)
		{
			// A System.Drawing Rectangle grows downward, so its Bottom is the larger Y value and
			// becomes Max here, keeping the Height positive.
			y.Max = other.Bottom;
			y.Min = other.Top;
			x.Min = other.Left;
			x.Max = other.Right;
		}

		public RectangleD(RectangleD other)
		{
			// This copies the values into this rectangle's own intervals instead of sharing the
			// other rectangle's intervals.
			other.AssignToClone(this);
		}

		public RectangleD() { }

		public override bool Equals(object o)
		{
			RectangleD rect = o as RectangleD;
			if (rect == null)
				return false;

			// Comparison goes through IntervalD.Equals, so a rectangle with any NaN end never
			// equals another rectangle.
			if ((X.Equals(rect.X) && Y.Equals(rect.Y)))
				return true;

			return false;
		}

		public override int GetHashCode()
		{
			return X.GetHashCode() ^ Y.GetHashCode();
		}

		/*****
		 * Public Method : object ICloneable Clone ()
		 * Description : Return a deep copy.
		 *****
		 */
		public virtual object Clone()
		{
			RectangleD clone = new RectangleD();
			AssignToClone(clone);
			return clone;
		}

		/*****
		 * Protected Method : protected void AssignToClone(RectangleD clone)
		 * Description : Copies the bounds into the given rectangle.
		 *****
		 */
		protected void AssignToClone(RectangleD clone)
		{
			// Only the bounds are copied. The clone keeps its own interval objects, which keeps
			// the copy deep.
			clone.y.Max = y.Max;
			clone.y.Min = y.Min;
			clone.x.Min = x.Min;
			clone.x.Max = x.Max;
		}

		/*****
		 * Public Method : void SetNaN ()
		 * Description : Sets X and Y to be NaN
		 *****
		 */
		public void SetNaN()
		{
			x.SetNaN();
			y.SetNaN();
		}

		/*
		******
		* Public Method : GetCenter(out double x, out double y)
		* Description : Sets the x and y to be the mean value of each interval
		*****
		*/
		public void GetCenter(out double x, out double y)
		{
			x = this.x.Center;
			y = this.y.Center;
		}

		/*****
		 * Public Method : void Add (double x, double y)
		 * Description : Adds x and y quantities
		 *****
		 */
		public void Add(double x, double y)
		{
			this.x.Add(x);
			this.y.Add(y);
		}

		/*****
		 * Public Method : Intersects (RectangleD rectangle)
		 * Description : Test for intersection.
		 *****
		 */
		public bool Intersects(RectangleD rectangle)
		{
			// Edges that only touch still count as intersecting. A comparison with NaN is false,
			// so an empty rectangle is not rejected here.
			if (rectangle.X.Min > X.Max)
				return false;
			if (rectangle.Y.Min > Y.Max)
				return false;
			if (rectangle.X.Max < X.Min)
				return false;
			if (rectangle.Y.Max < Y.Min)
				return false;

			return true;
		}

		/*
		******
		* Public Method : bool PointIn(double x, double y)
		* Description : Return true if the given x,y is in the rectangle
		*****
		*/
		public bool PointIn(double x, double y)
		{
			// Both edges are inclusive. Any NaN end makes the test false.
			if (x >= X.Min && x <= X.Max && y >= Y.Min && y <= Y.Max)
				return true;

			return false;
		}

		/*****
		 * Public Method : Expand (RectangleD rectangle)
		 * Description : Expands to encompass the given rectangle
		 *****
		 */
		public void Expand(RectangleD rectangle)
		{
			// Expanding by both opposite corners is enough, because each axis is expanded on its
			// own.
			Expand(rectangle.x.Min, rectangle.y.Min);
			Expand(rectangle.x.Max, rectangle.y.Max);
		}

		/*****
		 * Public Method : Expand (double x, double y)
		 * Description : Expands if (x,y) is outside current interval
		 *****
		 */
		public void Expand(double x, double y)
		{
			this.x.Expand(x);
			this.y.Expand(y);
		}

		/*
		******
		* Public Method : ExpandWidthAndHeight(size)
		* Description : Expands width and height by the given size
		*****
		*/
		public void ExpandWidthAndHeight(double size)
		{
			x.ExpandSize(size);
			y.ExpandSize(size);
		}

		/*****
		 * Public Method : ZoomAboutCenter()
		 * Description : Zooms about the rectangle's center.
		 *****
		 */
		public RectangleD ZoomAboutCenter(double dZoomFactor)
		{
			// The zoom uses the current bounds and leaves this rectangle unchanged.
			GetCenter(out double centerX, out double centerY);

			return ZoomAboutPoint(centerX, centerY, dZoomFactor);
		}

		/*****
		 * Public Method : ZoomAboutPoint(double x, double y, double dZoomFactor)
		 * Description : Zooms by dZoomFactor about the point (x,y).
		 *****
		 */
		public RectangleD ZoomAboutPoint(double x, double y, double dZoomFactor)
		{
			// Zero width gives division by zero, leaving NaN or infinity in the result.
			double fracx = (x - Left) / Width; // fractional value of x "inside" the intervals
			double fracy = (y - Bottom) / Height; // fractional value of y "inside" the intervals

			// A factor of 0 keeps the size and a factor of 0.5 halves it. A factor above 1 gives a
			// negative size. Example: width 10 and factor 0.5 give a new width of 5.
			double newWidth = Width * (1 - dZoomFactor);
			double newHeight = Height * (1 - dZoomFactor);

			// The point keeps the same fractional place in the new rectangle. Example: left 0,
			// width 10, x 2 gives fracx 0.2, so with a new width of 5 the result spans 1 to 6.
			var rectangle = new RectangleD(
				y + newHeight * (1 - fracy),
				y - newHeight * fracy,
				x - newWidth * fracx,
				x + newWidth * (1 - fracx));

			return rectangle;
		}
	}
}
