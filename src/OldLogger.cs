namespace ClassLib
{
    using System;
    using System.Configuration;		// for config support;
    using System.Threading;         // Thread Local Data
    using System.Reflection;
	using System.IO;
    using System.Data.SqlClient;
	using System.Diagnostics;
	
	/// <summary>
	/// Logs event, error and sql errors - will log error message and proper sql text.
	/// </summary>
	public class OldLogger
	{
		#region Private Fields

		#region Logger Switch
		/// <summary>
		/// The switch level comes from the "LoggerSwitch" entry in configuration; the log file is
		/// only opened at Verbose.
		/// </summary>
		private static TraceSwitch mLoggerSwitch = null;
		private static TextWriterTraceListener mSafeListener = null;

		#endregion

		#region Logging Format

		private static int mIndentBy = 2;
		private static int mIndentCount = 0;
		private static readonly object mIndentLock = new object();
		#endregion

		#endregion

		static OldLogger()
		{
				mLoggerSwitch = new TraceSwitch("LoggerSwitch", "Entire application");

				if (mLoggerSwitch.TraceVerbose )
				{
					string safeLoggerName = ConfigurationManager.AppSettings["AppLog"];

					if (safeLoggerName != null && safeLoggerName.Length > 0)
					{
						string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);

						path += Path.DirectorySeparatorChar + safeLoggerName;

						// Create unique identifier on each machine by instance.

						DateTime currentDateTime = DateTime.Now;
			
						// Date parts are not zero-padded and the name has one-second resolution,
						// so two processes started by the same user in the same second get the
						// same file name.
						path += "." + System.Environment.UserName + "." +
							currentDateTime.Year + "-" + currentDateTime.Month + "-" + currentDateTime.Day + 
							"  " + currentDateTime.Hour + "-" + currentDateTime.Minute + "-" + currentDateTime.Second + ".Log";


						// Added to the shared Trace listeners, so any other Trace output in the
						// process also goes to this file.
						mSafeListener = new TextWriterTraceListener(path);
						Trace.Listeners.Add(mSafeListener);

					}
				}
		}

		/// <summary>
		/// Instance LogErrorEvent so configuration settings are picked up if set.
		/// </summary>
		/// <param name="aProcess"></param>
		/// <param name="aException"></param>
		public void LogErrorEvent(string aProcess, Exception aException)
		{
			// Passes false, so the entry is preceded by the "not re-thrown" marker line.
			RecordException(aException, null, false, aProcess);
		}

		/// <summary>
		/// Instance LogErrorEvent so configuration settings are picked up if set.
		/// </summary>
		/// <param name="aProcess"></param>
		/// <param name="aSQLStatement"></param>
		/// <param name="aException"></param>
		public void LogSQLErrorEvent(string aProcess, string aSQLStatement, Exception aException)
		{
			RecordException(aException, aSQLStatement, false, aProcess);
		}

		/// <summary>
		/// Formats each frame of the stack trace with its method, parameters,
		/// source location and assembly information.
		/// </summary>
		/// <param name="stackTrace"></param>
		public static string GetStackTrace(StackTrace stackTrace)
		{
			string stackTraceText = "";
			
			for (int i = 0; i < stackTrace.FrameCount; i++)
			{
				StackFrame sf = stackTrace.GetFrame(i);

				MethodBase mi = sf.GetMethod();
				// Global and dynamic methods have no declaring type; their module gives the assembly.
				Type declaringType = mi.DeclaringType;
				Assembly assembly = declaringType != null ? declaringType.Assembly : mi.Module.Assembly;

				// Break out bindings for itemized assembly name elements.
				string assemblyTextVersionInformation = assembly.FullName;	// Complete assembl information
				// FullName is "Name, Version=..., Culture=..., PublicKeyToken=...", so element 0
				// is the name and element 1 holds the version after the "Version=" prefix.
				string[] asmSplitInformation = assemblyTextVersionInformation.Split(',') ;

				string asmVersion = asmSplitInformation[1].Trim().Substring("Version=".Length);
				string asmName = asmSplitInformation[0];
				bool asmInGac = (assembly.GlobalAssemblyCache == true);

				string methodDeclaringType = declaringType != null ? declaringType.ToString() : mi.Module.Name;
				string methodName = mi.Name;
				string methodLoc =	sf.GetFileName();

        // Only record offset when no line no. is available
        int methodLineNo;

        // Line number is 0 when no symbol information is available; the native offset is then
        // printed after ":line" instead.
        if (sf.GetFileLineNumber() != 0)
        {
          methodLineNo = sf.GetFileLineNumber();
        }
        else
        {
          methodLineNo = sf.GetNativeOffset();
        }
        string mParamInfo = "";

				int paramCount = mi.GetParameters().Length;
				if(paramCount > 0)
				{
					// Filled by Position, so the text lists parameters in declaration order.
					string[,] mParams = new string[paramCount, 2];

					foreach (ParameterInfo parameterInfo in mi.GetParameters())
					{
						int i1 = parameterInfo.Position;
						mParams[i1, 0] = parameterInfo.ParameterType.ToString();
						// Shortens top-level framework types, e.g. "System.String" becomes
						// "String" and "System.IO.Stream" becomes "IO.Stream".
						if(mParams[i1, 0].StartsWith("System."))
							mParams[i1, 0] = mParams[i1, 0].Substring("System.".Length);
						mParams[i1, 1] = parameterInfo.Name;
					}

					for(int i1 = 0; i1 < paramCount; i1++)
						mParamInfo += mParams[i1, 0] + "  " + mParams[i1, 1] + (i1 == (paramCount - 1) ? "" : ", ");
				}

				string stackRecord = "  at " + methodDeclaringType + "." + methodName + "(" +  mParamInfo + ") in " + methodLoc + ":line " + methodLineNo +
					" Assembly Ver " + asmVersion + " Assembly Name " + asmName + (asmInGac ? " in Global Assembly Cache" : "");

				stackTraceText = stackTraceText + stackRecord + "\n";
			}

			return stackTraceText;
		}

		public static void RecordException(Exception aException)
		{
			RecordException(aException, null, false, null);
		}
		/// <summary>
		/// Accepts the options to record a SQL statement on exception events.
		/// </summary>
		/// <param name="aException"></param>
		/// <param name="aSQLStatement"></param>
		public static void RecordException(Exception aException, string aSQLStatement)
		{
			RecordException(aException, aSQLStatement, false, null);
		}
		/// <summary>
		/// This is the definitive record exception routine.  All other sub routines should wind up within this
		/// code. Writes the exception text and the current stack to the trace output.
		/// </summary>
		/// <param name="aException"></param>
		/// <param name="aSQLStatement"></param>
		/// <param name="aThrowRequested"></param>
		/// <param name="aContext"></param>
		public static void RecordException(Exception aException, string aSQLStatement, bool aThrowRequested, string aContext)
		{
			// Entries not followed by a throw are marked so the log shows the exception was
			// swallowed.
			if (!aThrowRequested)
				WriteLine("               *** Exception caught but not re-thrown! *** ");

			string mText = DateTime.Now.ToString() + (aContext != null ? aContext : "") + BuildExeceptionText(aException, aSQLStatement);

			// Skips two frames, this method and its immediate caller; true captures file and line
			// information.
			StackTrace stackTrace = new StackTrace(2, true);
			
			mText += "\n AppStackTrace: [" + aException.Source + "]\n";

			string stackTraceText = GetStackTrace(stackTrace);

			mText += stackTraceText;

			WriteLine(mText);

		}

		/// <summary>
		/// When a exception is thrown, in addition to the remarks provided in RecordException,
		/// the curent stack of methods is recorded.  This allows the current methods/routine context to be carried outside the
		/// context of where an exception occurs.
		///
		/// An exception is informational by nature - they contain a large amount of built up information (stack context)
		/// that is valuable when reviewing what happened at time of throw.
		/// </summary>
		/// <param name="aException"></param>
		public static void Throw(Exception aException)
		{
			RecordException(aException, null, true, null);
			// Recorded before throwing, so the log holds the exception's stack as it was when
			// passed in.
			throw aException;
		}

		/// <summary>
		/// Override to Throw/RecordException with the ability to include the SQL Statement causing the error.
		/// </summary>
		/// <param name="aException"></param>
		public static void Throw(Exception aException, string aSQLStatement)
		{
			RecordException(aException, aSQLStatement, true, null);
			throw aException;
		}

		/// <summary>
		/// Builds the text describing the exception, its inner exception and the SQL statement.
		/// </summary>
		/// <param name="aException"></param>
		/// <returns></returns>
		private static string BuildExeceptionText(Exception aException, string aSQLStatement)
		{
			// With an inner exception the outer message is left out and only the inner message,
			// type and stack are written; without one the outer message follows "* " on a new
			// line.
			string mText = " *** " + (aException.InnerException != null ? "  " : "* \n" + aException.Message);

			if (aSQLStatement != null)
				mText += " SQL: " + aSQLStatement;

			if (aException.InnerException != null)
			{
				mText += " InnerExeception( " + aException.InnerException.Message + "[" +  aException.InnerException.Source + "])";
				mText += "\n Type: " + aException.InnerException.GetType().Name;
				mText += "\n InnerExeception StackTrace: [" + aException.InnerException.Source + "])\n";
                mText += aException.InnerException.StackTrace + "\n";
            }

			mText += "\n Type: " + aException.GetType().Name;
			mText += "\n StackTrace: [" + aException.Source + "])\n" + aException.StackTrace;

			return mText;
		}

		/// <summary>
		/// Provides trace in the outputted trace with appropriate indent descriptions.
		/// Use these to provide finely structured stack trace information.
		/// Use Unindent or use aIndent = true (once to move in and once to
		/// move back out - indention is a count).
		/// </summary>
		public static void Indent()
		{
			lock (mIndentLock)
				mIndentCount++;
		}
		public static void Unindent()
		{
			// Never goes below zero, so an extra Unindent has no effect.
			lock (mIndentLock)
				if (mIndentCount > 0)
					mIndentCount--;
		}

		/// <summary>
		/// Output trace with the following formatting options:
		/// </summary>
		public static void WriteLine(string aContext)
		{
			WriteLine(aContext, null, false);
		}
		public static void WriteLine(string aContext, bool aIndent)
		{
			WriteLine(aContext, null, aIndent);
		}
		public static void WriteLine(string aContext, string aAdditionalContent)
		{
			WriteLine(aContext, aAdditionalContent, false);
		}
		public static void WriteLine(string aContext, string aAdditionalContent, bool aIndent)
		{
			string mText="";

			try
			{
				// Get ThreadId from the current thread
				int mThreadId = System.Threading.Thread.CurrentThread.GetHashCode();
				DateTime currentDateTime = DateTime.Now;

				if(aIndent)
					lock (mIndentLock) mIndentCount++;

				// Indent width is mIndentCount * mIndentBy spaces, with no upper limit; a count of 3
				// gives 6 spaces.
				mText =
					currentDateTime +  "  Id:" +
					(mThreadId.ToString("D").PadRight(8, ' ')) + " " +
					new string(' ', mIndentCount * mIndentBy) + aContext;

        // aIndent indents only this line; the count is restored right after.
        if (aIndent)
					lock (mIndentLock) mIndentCount--;
				if (aAdditionalContent != null)
					mText += "(" + aAdditionalContent +  ")";

				// The text is always built, but only written at Verbose.
				if( mLoggerSwitch.TraceVerbose )
					Trace.WriteLine(mText);

			}
			catch(Exception mException)
			{
				// Formatting failures are recorded only at Verbose.
				if( mLoggerSwitch.TraceVerbose )
					RecordException(mException);
			}
		}

		/// <summary>
		/// Override with the ability to specifically (in addition to the log switch) turn off the log entry for a single message.
		/// </summary>
		public static void WriteLine(string aContext, string aAdditionalContent, bool aIndent, bool aLogError)
		{
			// Checks the switch and aLogError first, so nothing is formatted when the entry is off.
			if( mLoggerSwitch.TraceVerbose && aLogError )
			{
				try
				{
					// Get ThreadId from the current thread
					int mThreadId = System.Threading.Thread.CurrentThread.GetHashCode();
					DateTime currentDateTime = DateTime.Now;

					if(aIndent)
						lock (mIndentLock) mIndentCount++;

					string mText = currentDateTime +  "  Id:" +
						(mThreadId.ToString("D").PadRight(8, ' ')) + " " +
						new string(' ', mIndentCount * mIndentBy) + aContext;
					if (aIndent)
						lock (mIndentLock) mIndentCount--;
					if (aAdditionalContent != null)
						mText += "(" + aAdditionalContent +  ")";

					Trace.WriteLine(mText);
				}
				catch(Exception mException)
				{
					RecordException(mException);
				}
			}
		}

	}
}
