using System;
using System.Drawing;

namespace ClassLib
{
	/// <summary>
	/// Represents a double precision interval
	/// </summary>
	[Serializable()]
	public class IntervalD : System.ICloneable
	{
		/// <summary>
		/// Size of the interval
		/// </summary>
		public double Size
		{
			// Negative when Min is above Max, and NaN while either end is NaN.
			get { return Max - Min; }
		}
		/// <summary>
		/// Center of the interval
		/// </summary>
		public double Center
		{
			get { return (Min + Max) / 2; }
		}

		/// <summary>
		/// Maximum value of the interval
		/// </summary>
		public double Max
		{
			get { return max; }
			set { max = value; }
		}

		/// <summary>
		/// Minimum value of the interval
		/// </summary>
		public double Min
		{
			get { return min; }
			set { min = value; }
		}

		/// <summary>
		/// Indicates whether min or max is NaN
		/// </summary>
		public bool IsNaN
		{
			get
			{
				return double.IsNaN(min) || double.IsNaN(max);
			}
		}

		/*****
		 * Public Method : IntervalD Constructors
		 *
		 * Description : Defines a new Interval (interval)
		 *****
		 */

		double max = double.NaN;
		/// <summary>
		/// Both ends start as NaN, so an interval from the parameterless constructor counts as
		/// empty until Expand or a setter gives it values.
		/// </summary>
		double min = double.NaN;
		public IntervalD(double min, double max)
		{
			this.min = min;
			this.max = max;
		}

		public IntervalD(IntervalD other)
		{
			min = other.min;
			max = other.max;
		}

		public IntervalD()
		{
		}

		public override bool Equals(object o)
		{
			IntervalD interval = o as IntervalD;
			if (interval == null)
				return false;

			// NaN never compares equal, so an interval holding NaN is not equal even to itself.
			if (Min == interval.Min && Max == interval.Max)
				return true;

			return false;
		}

		public override int GetHashCode()
		{
			// Intervals with swapped ends, such as {1, 2} and {2, 1}, get the same hash.
			return Min.GetHashCode() ^ Max.GetHashCode();
		}

		public override string ToString()
		{
			return "{" + min + ", " + max + "}";
		}

		/*
		******
		* Public Method : System.Object ICloneable.Clone()
		* Description : Clone interface for creating a distinct copy of this object.
		*****
		*/
		public object Clone()
		{
			IntervalD interval = new IntervalD(this);
			return interval;
		}

		/*****
		 * Public Method : SetNaN ()
		 * Description : Sets interval to be IsNaN
		 *****
		 */
		public void SetNaN()
		{
			min = double.NaN;
			max = double.NaN;
		}

		/*****
		 * Public Method : Add (double x)
		 * Description : Add a value to the interval
		 *****
		 */
		public void Add(double x)
		{
			min += x;
			max += x;
		}

		/*
		  Method : Multiply (scale)
		 * Scales both min and max by the scale factor.
		 * NaN is scaled as itself.
		*/
		public bool Multiply(double scale) // scale > 0 assumed
		{
			min *= scale;
			max *= scale;

			return true;
		}

		/*
		  Method : bool ZeroToMin (ref double x)
		 * Performs x - min
		 * NaN is mapped to NaN.
		*/
		public bool ZeroToMin(ref double x)
		{
			x -= min;
			return true;
		}

		/*****
		 * Public Method : Expand (double x)
		 * Description : Expands interval to encompass x if necessary.
		 *****
		 */
		public void Expand(double x)
		{
			// A NaN end takes x directly, so the first point expanded into an empty interval sets
			// both ends to it.
			if (double.IsNaN(min) || x < min)
				min = x;

			if (double.IsNaN(max) || x > max)
				max = x;
		}



		/*
		******
		* Public Method : ExpandSize(size)
		* Description : Expands the interval by the given size
		*****
		*/
		public void ExpandSize(double x)
		{
			// An interval with a NaN end is left unchanged instead of being padded.
			if (IsNaN)
				return;

			// Half the amount goes on each side, so the centre stays put; a negative amount
			// shrinks the interval.
			min -= x / 2;
			max += x / 2;
		}

		/*****
		 * Public Method : SetSizeCentered (double size)
		 * Description : Changes min and max to be "size" in width and centered
		 * about the interval center.
		 *****
		 */
		public bool SetSizeCentered(double size)
		{
			// The centre is read before SetSizeAndCenter overwrites Min and Max.
			double center = Center;
			return SetSizeAndCenter(center, size);
		}

		/*****
		 * Public Method : SetCenter (double x)
		 * Description : Changes min and max to the center at x.  Size unchanged.
		 *****
		 */
		public bool SetCenter(double x)
		{
			double xSize = Size;
			return SetSizeAndCenter(x, xSize);
		}

		/*****
		 * Public Method : SetSizeAndCenter (double x, double size)
		 * Description : Changes min and max to the center at x
		 * and the width equal to size
		 *****
		 */
		public bool SetSizeAndCenter(double x, double size)
		{
			// Example: centre 10 and size 4 give Min 8 and Max 12.
			Min = x - size / 2;
			Max = x + size / 2;
			return true;
		}
	}
}
