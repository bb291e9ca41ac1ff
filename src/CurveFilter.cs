using System;
using System.Collections.Generic;
using System.Linq;

namespace ClassLib
{
	/// <summary>
	/// Base for curve smoothing filters; overrideInputData selects whether the input list is
	/// replaced with the result.
	/// </summary>
	public abstract class CurveFilter
	{
		public enum CURVE_FILTER_TYPE
		{
			NONE,
			MOVING_AVERAGE
		}

		//
		//private members
		//
		protected CURVE_FILTER_TYPE m_type;

		
		//
		// public abstract methods
		//
		public abstract List<double> ApplyFilter(List<double> curveData, bool overrideInputData);

		public abstract List<PointD> ApplyFilter(List<PointD> curveData, bool overrideInputData);

		// Constructor
		public CurveFilter()
		{

		}

		//
		// public properties
		//
		public CURVE_FILTER_TYPE FilterType
		{
			set
			{ m_type = value; }
			get
			{ return m_type; }
		}
	};

	public class MovingAverageFilter : CurveFilter
	{
		/// <summary>
		/// Samples equal to this value are skipped: they are not summed or counted in the window.
		/// </summary>
		private const double NO_DATA = -999.25;

		//
		//private members
		//
		private int m_sampleSize = 1;

		//
		// constructor
		//
		public MovingAverageFilter(int sampleSize)
		{
			m_sampleSize = sampleSize;
			m_type = CURVE_FILTER_TYPE.MOVING_AVERAGE;
		}

		//
		// public Properties
		//
		public int SampleSize
		{
			set
			{ m_sampleSize = value; }
			get
			{ return m_sampleSize; }
		}

		//
		// public methods
		//
		public override List<PointD> ApplyFilter(List<PointD> curveData, bool overrideInputData)
		{
			// With a sample size of 1 or less, or an empty list, no smoothing is done.
			if (m_sampleSize > 1 && curveData.Count > 0)
			{

				List<PointD> output = new List<PointD>();

				// initialize sliding window calculation by getting the sum of
				// half sample size plus one data points
				double sum = 0;
				int numPoints = 0;

				// Window is centred: sampleSize 5 gives half-width 2, so the first output averages
				// samples 0 to 2 that have data.
				for (int i = 0; i < Math.Min(curveData.Count, m_sampleSize / 2 + 1); i++)
				{
					var point = curveData[i];
				    if (point.Y == NO_DATA)
				    {
				        continue;
				    }
                    sum = sum + point.Y;
					numPoints++;
				}

				// If every sample in the window is missing, the output is marked missing rather
				// than dividing by zero.
				if (numPoints == 0)
					output.Add(new PointD(curveData[0].X, NO_DATA));
				else
					output.Add(new PointD(curveData[0].X, sum / numPoints));


				// now proceed with sliding window
				for (int i = 1; i < curveData.Count; i++)
				{
					// find the point where the window will no longer apply
					// and subtract it off
					int prevPoint = i - m_sampleSize/2;
					// find the current point and add it on
					int currPoint = i + m_sampleSize / 2;

                    // Drops the sample leaving the window before adding the one entering; the sum
                    // and count must stay in step with the window contents.
                    if (prevPoint - 1 >= 0 && curveData[prevPoint - 1].Y != NO_DATA)
					{
						sum = sum - curveData[prevPoint - 1].Y;
						numPoints--;
					}

                    // Near the end the window shrinks, because indexes past the last sample are
                    // not added.
                    if (currPoint <= curveData.Count - 1 && curveData[currPoint].Y != NO_DATA)
					{
						numPoints++;
						sum = sum + curveData[currPoint].Y;
					}

					if (numPoints == 0)
						output.Add(new PointD(curveData[i].X, NO_DATA));
					else
						output.Add(new PointD(curveData[i].X, sum / numPoints));


				}

				// When overriding, the input list instance is refilled and returned, so callers
				// holding it see the smoothed values.
				if (overrideInputData)
				{

					curveData.Clear();
					curveData.AddRange(output);
					output.Clear();

					return curveData;
				}
				else
				{
					return output;
				}
			}
			else
			{
				// The unsmoothed path returns the same list when overriding and a copy otherwise.
				if (!overrideInputData)
					return curveData.ToList();
				else
					return curveData;
			}
		}

		
		//
		// public methods
		//
		public override List<double> ApplyFilter(List<double> curveData, bool overrideInputData)
		{
			// With a sample size of 1 or less, or an empty list, no smoothing is done.
			if (m_sampleSize > 1 && curveData.Count > 0)
			{

				List<double> output = new List<double>();

				// initialize sliding window calculation by getting the sum of
				// half sample size plus one data points
				double sum = 0;
				int numPoints = 0;

				for (int i = 0; i < Math.Min(curveData.Count, m_sampleSize / 2 + 1); i++)
				{
				    // Same windowing rules as the point overload, applied to bare values.
				    if (curveData[i] == NO_DATA)
				    {
				        continue;
				    }
                    sum = sum + curveData[i];
					numPoints++;
				}

				if (numPoints == 0)
					output.Add(NO_DATA);
				else
					output.Add(sum / numPoints);


				// now proceed with sliding window
				for (int i = 1; i < curveData.Count; i++)
				{
					// find the point where the window will no longer apply
					// and subtract it off
					int prevPoint = i - m_sampleSize/2;
					// find the current point and add it on
					int currPoint = i + m_sampleSize / 2;

                    if (prevPoint - 1 >= 0 && curveData[prevPoint - 1] != NO_DATA)
					{
						sum = sum - curveData[prevPoint - 1];
						numPoints--;
					}

                    if (currPoint <= curveData.Count - 1 && curveData[currPoint] != NO_DATA)
					{
						numPoints++;
						sum = sum + curveData[currPoint];
					}

					if (numPoints == 0)
						output.Add(NO_DATA);
					else
						output.Add(sum / numPoints);


				}

				if (overrideInputData)
				{

					curveData.Clear();
					curveData.AddRange(output);
					output.Clear();

					return curveData;
				}
				else
				{
					return output;
				}
			}
			else
			{
				if (!overrideInputData)
					return curveData.ToList();  // default operator performs a deep copy
				else
					return curveData;
			}
		}

	}
}
