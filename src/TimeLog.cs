using System;
using System.Collections.Generic;

namespace ClassLib
{
	/// <summary>
	/// Used to create timing information for profiling TimeLog. Can be used in a using statement. Call LogTotal() at the end.
	/// </summary>
	public class TimeLog : IDisposable
	{
		/// <summary>
		/// Shared nesting depth for all TimeLog instances. It goes up in the constructor and down
		/// only in Dispose, so a log that is never disposed leaves every later log indented.
		/// </summary>
		static int depth = 0;
		/// <summary>
		/// One stream is shared by all logs; when it is null nothing is written.
		/// </summary>
		private static System.IO.StreamWriter streamWriter = null;
		private int myDepth;
		private bool suspendLog = false;
		private bool cumEnabled = false;
		private readonly Dictionary<string, TimeSpan> cumulativeTimes = new Dictionary<string, TimeSpan>();
		private readonly Dictionary<string, int> cumulativeCalls = new Dictionary<string, int>();
		private readonly List<string> cumKeysOrdered = new List<string>();
		private string indent = "";
		private string constructedIn = "";
		private string logName = "TimeLog";
		private bool enabled = true;
		/// <summary>
		/// When the TimeLog is created.
		/// </summary>
		private DateTime constructionTime = DateTime.Now;
		private DateTime lastTime = DateTime.Now;
		/// <summary>
		/// Used in calls to register and retrieve TimeLog
		/// </summary>
		private static readonly Dictionary<string, TimeLog> registeredLogs = new Dictionary<string, TimeLog>();
		private bool disposed = false;
		private string lastText = "TimeLog Started";

		public static void RegisterLog(TimeLog timeLog)
		{
			registeredLogs[timeLog.LogName] = timeLog;
		}
		/// <summary>
		/// Gets the stopwatch associated with a named TimeLog, and sets the last time to now.
		/// </summary>
		public static TimeLog GetLog(string logName)
		{
			TimeLog timeLog;

			// A disposed log is replaced with a new one instead of being reused, because its depth
			// has already been given back.
			if (!registeredLogs.TryGetValue(logName, out timeLog) || timeLog.disposed)
			{
				timeLog = new TimeLog(logName);
				RegisterLog(timeLog);
			}

			timeLog.lastTime = DateTime.Now;

			return timeLog;
		}
		/// <summary>
		/// includeContext is not used; constructedIn stays empty, so the total line never carries
		/// context.
		/// </summary>
		private TimeLog(bool includeContext)
		{
			myDepth = depth;
			depth++;
			indent = "";
			for (int i = 0; i < myDepth; i++)
				indent += "\t";
			// Both fields start at about the same moment; this makes the total and the first
			// interval share one start time.
			constructionTime = lastTime;
		}
		public string LogName { get { return logName; } set { logName = value; } }
		public bool SuspendLog { get { return suspendLog; } set { suspendLog = value; } }
		public bool CumEnabled { get { return cumEnabled; } set { cumEnabled = value; } }
		public bool Enabled { get { return enabled; } set { enabled = value; } }
		public static System.IO.StreamWriter LogStream { get { return streamWriter; } set { streamWriter = value; } }
		public TimeLog(string logName)
			: this(false)
		{
			this.logName = logName;
		}

		public TimeLog(string logName, bool includeContext) : this(includeContext)
		{
			this.logName = logName;
		}
		/// <summary>
		/// Suspend is cleared first; LogTime here also writes out the interval for the last label.
		/// </summary>
		public void Dispose()
		{
			suspendLog = false;
			if (cumEnabled)
				LogCums();
			else
				LogTime("Dispose");
			LogTotal();
			depth--;
			disposed = true;
		}
		public void LogTotal()
		{
			DateTime now = DateTime.Now;

			TimeSpan timeSpan = TimeSpan.Zero;
			{
				// In cumulative mode the total is the sum of the recorded intervals, not the wall
				// time, so gaps between calls are left out.
				if (cumEnabled)
				{
					foreach (string key in cumKeysOrdered)
					{
						timeSpan += cumulativeTimes[key];
					}
				}
				else
				{
					timeSpan = now - constructionTime;
				}
			}

			if (string.IsNullOrEmpty(constructedIn))
				WriteLine("Total", timeSpan);
			else
				WriteLine("Total (" + constructedIn + ")", timeSpan);
		}

		/// <summary>
		/// Record elapsed time since last call or construction, identified by text.
		/// </summary>
		public void LogTime(string text)
		{
			if (!enabled) return;
			DateTime now = DateTime.Now;

			// The interval is credited to the text of this call in cumulative mode, but in plain
			// mode it is written under the previous label.
			TimeSpan timeSpan = now - lastTime;
			if (cumEnabled)
			{
				TimeSpan cumTime;
				if (cumulativeTimes.TryGetValue(text, out cumTime))
					cumTime += timeSpan;
				else
				{
					cumKeysOrdered.Add(text);
					cumTime = timeSpan;
				}
				cumulativeTimes[text] = cumTime;
				int callCount;
				if (cumulativeCalls.TryGetValue(text, out callCount))
					callCount++;
				else callCount = 1;
				cumulativeCalls[text] = callCount;
			}
			else if (!string.IsNullOrEmpty(lastText) || timeSpan > TimeSpan.Zero)
			{
				// Repeating the same text writes nothing and does not move lastTime, so repeated
				// calls add up into one interval.
				if (!text.Equals(lastText))
					WriteLine(lastText, timeSpan);
			}

			// Cumulative mode moves lastTime on every call, so calling with the same key twice
			// adds two intervals that do not overlap.
			if (cumEnabled || !text.Equals(lastText))
			{
				lastTime = now;
				lastText = text;
			}
		}
		public void LogCums()
		{
			foreach (string key in cumKeysOrdered)
			{
				WriteLine("Totals;(" + cumulativeCalls[key].ToString() + " calls) " + key, cumulativeTimes[key]);
			}
		}
		private void WriteLine(string text, TimeSpan timeSpan)
		{
			// Tabs are stripped from the text because the output columns are separated by tabs.
			if (enabled && !suspendLog && streamWriter != null)
				streamWriter.WriteLine(myDepth + "\t" + logName + "\t" + text.Replace("\t", "") + "\t" + timeSpan);
		}
	}
}
