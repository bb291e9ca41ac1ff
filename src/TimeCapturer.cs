/*
 * Writes timestamped trace lines that mark the start, optional midpoints and end of a timed
 * section, indented by a nesting count shared by all instances. The context constructor writes the
 * start line and raises the count; Finish writes the end line with the elapsed time and lowers the
 * count. Lines reach Trace only when the TimerSwitch trace switch is at Verbose. The static
 * constructor can also add a log file listener whose name comes from the TimerLog app setting.
 */
using System;
using System.Configuration;
using ClassLib;
using System.Diagnostics;
using System.Threading;

namespace ClassLib
{
	/// <summary>
	/// Helper class for capturing timing info.
	/// </summary>
	public class TimeCapturer
	{
		/// <summary>
		/// Leaves mContext null, so Info and Finish write nothing, though Finish still returns the
		/// time since construction.
		/// </summary>
		public TimeCapturer()
		{
		}

		/// <summary>
		/// When an object is given, its runtime type name goes in front of the context, giving
		/// "TypeName.aContext".
		/// </summary>
		public TimeCapturer(object aObject, string aContext)
		{
			mIndentCount++;
			if (aObject == null)
				mContext = aContext;
			else
				mContext = aObject.GetType().Name + "." + aContext;
			WriteLine(Action.Start, mStart, TimeSpan.Zero, "--> " + mContext, "");
		}

		#region Statics

        /// <summary>
        /// Its level is read from application configuration under the name TimerSwitch; below
        /// Verbose, WriteLine writes nothing.
        /// </summary>
        private static TraceSwitch mTimerSwitch = new TraceSwitch("TimerSwitch", "Entire application");
		
		private static int mIndentCount = 0;
		private static TextWriterTraceListener safeListener = null;

		#endregion

		static TimeCapturer()
		{
            if (mTimerSwitch.TraceVerbose)
            {
                // Create listener to safe info to a log file
                string TimeName = ConfigurationManager.AppSettings["TimerLog"];
                if ((TimeName != null) && (TimeName.Length > 0))
                {
                    DateTime now = DateTime.Now;
                    // The file name joins the base name, the user name, the year-month-day, two
                    // spaces, the hour-minute-second (none of them zero-padded) and ".Log", so
                    // each user and each run gets its own file.
                    TimeName = TimeName + "." + Environment.UserName + "." + now.Year + "-" + now.Month + "-" + now.Day + "  " + now.Hour + "-" + now.Minute + "-" + now.Second + ".Log";
                    safeListener = new TextWriterTraceListener(TimeName);
                    Trace.Listeners.Add(safeListener);
                }
            }
		}

		//*************************************************************************************
		//get stuff ready to record the time
		//*************************************************************************************
		private int mIndentBy = 2;
		private string mContext;
		private DateTime mStart = DateTime.Now; // default
		enum Action
		{
			Start,
			Info,
			Finish
		};

        public void Info(string aAdditionalInfo)
        {
            DateTime aTimeStamp = DateTime.Now;
            TimeSpan aDuration = aTimeStamp.Subtract(mStart); 
            if(mContext != null)
            {
                WriteLine(Action.Info, DateTime.Now, aDuration, "    " + mContext + "    ", aAdditionalInfo);
                mIndentCount--;
            }
        }

        //*************************************************************************************
        //finish recording the time it took to get to where ever
        //*************************************************************************************
		public TimeSpan Finish()
		{
			return Finish(null);
		}
		/// <summary>
		/// Elapsed time is measured from mStart, which is set when the instance is created.
		/// </summary>
		public TimeSpan Finish(string aAdditionalContext)
		{
            DateTime timestamp = DateTime.Now;
            TimeSpan duration = timestamp.Subtract(mStart);
			if(mContext != null)
			{
                WriteLine(Action.Finish, timestamp, duration, "<-- " + mContext, aAdditionalContext);
                mIndentCount--;
			}
            return duration;
		}

		//*************************************************************************************
		//private function for to actually write the timing info
		//*************************************************************************************
		private void WriteLine(Action aAction, DateTime aDt, TimeSpan aDuration, string aContext, string aAdditionContent)
		{
            // Clamps the shared count so that extra Finish calls cannot give Substring a negative
            // length.
            if (mIndentCount < 0)
                mIndentCount = 0;

            if (mTimerSwitch.TraceVerbose)
            {
                try
                {
                    string duration = aDuration.ToString();

                    // The indent is mIndentBy spaces per nesting level, cut from a long blank
                    // string; any failure while building the line, such as a depth that needs more
                    // spaces than that string holds, goes to OldLogger instead of escaping.
                    Trace.WriteLine(aDt + "  Id:" + Thread.CurrentThread.GetHashCode().ToString("D").PadRight(8, ' ') + " " + duration +
                        "                                                                                                                                                                                                                                                                          ".Substring(0, mIndentCount * mIndentBy) + aContext + aAdditionContent);
                }
                catch (Exception ex)
                {
                    OldLogger.RecordException(ex);
                }
            }
		}
	}
}
