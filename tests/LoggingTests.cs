/*
 * Checks that the logging calls write the expected text, and that timing output reaches either a
 * log file or TimeLog's stream. ReadLog takes the most recently written file in a folder whose
 * name begins with the given name and a dot. It opens that file with shared access, so the read
 * works while a logger still holds it. Each test tags its lines with a fresh GUID marker, so the
 * assertions can only match text written by that run, even when the file already holds older
 * output.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ClassLib;
using Xunit;

public class LoggingTests
{
    static string ReadLog(string folder, string name)
    {
        // Ordering by last write time and taking the last file picks the newest match. Last throws
        // if no file matches, so the test fails when nothing was logged.
        var file = Directory.GetFiles(folder, name + ".*").OrderBy(File.GetLastWriteTimeUtc).Last();
        // FileShare.ReadWrite lets this read succeed while the logger keeps the file open for
        // writing.
        using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            return new StreamReader(stream).ReadToEnd();
    }

    static string AppLog()
    {
        // The app log is looked up in the roaming ApplicationData folder, while the timer log is
        // read from the current directory.
        return ReadLog(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ClassLibTests.AppLog");
    }

    [Fact]
    public void TraceLog_LinesAndExceptionsGoToTheAppLogFile()
    {
        var marker = Guid.NewGuid().ToString("N");
        OldLogger.WriteLine("plain " + marker);
        OldLogger.WriteLine("indented " + marker, true);
        // This overload with a final false must leave no trace; the same call with true is logged
        // with the second argument in parentheses.
        OldLogger.WriteLine("hidden " + marker, "add", false, false);
        OldLogger.WriteLine("shown " + marker, "add", false, true);
        OldLogger.RecordException(new InvalidOperationException("swallowed " + marker), "SELECT 1");
        Assert.Throws<ArgumentException>(() => OldLogger.Throw(new ArgumentException("thrown " + marker)));
        new OldLogger().LogErrorEvent("Loading" + marker, new Exception("outer", new Exception("inner " + marker)));
        // Two hundred levels give 400 leading spaces, two per level. So indentation is not capped
        // at this depth, and the matching unindents restore the level for later tests.
        for (int i = 0; i < 200; i++)
            OldLogger.Indent();
        OldLogger.WriteLine("deep " + marker);
        for (int i = 0; i < 200; i++)
            OldLogger.Unindent();

        var log = AppLog();
        // The regex only requires one space somewhere before the text; the unindented line is not
        // required to start at column zero.
        Assert.Matches(" {1}plain " + marker, log);
        Assert.Contains("  indented " + marker, log);
        Assert.DoesNotContain("hidden " + marker, log);
        Assert.Contains("shown " + marker + "(add)", log);
        Assert.Contains("swallowed " + marker + " SQL: SELECT 1", log);
        Assert.Contains("*** Exception caught but not re-thrown! ***", log);
        Assert.Contains("thrown " + marker, log);
        Assert.Contains("Loading" + marker, log);
        // The inner exception is matched after this tag exactly as spelled, so changing the tag
        // text breaks the assertion.
        Assert.Contains("InnerExeception( inner " + marker, log);
        Assert.Contains("AppStackTrace:", log);
        Assert.Contains(new string(' ', 400) + "deep " + marker, log);
    }

    [Fact]
    public void TimingTrace_StartAndFinishLinesWithDurations()
    {
        var marker = Guid.NewGuid().ToString("N");
        // Lines carry the type name of the object passed in, here LoggingTests, followed by the
        // given name.
        var capturer = new TimeCapturer(this, "Work" + marker);
        capturer.Info("halfway");
        var elapsed = capturer.Finish(" done");
        Assert.True(elapsed >= TimeSpan.Zero);
        // A capturer with no owner and no name must still finish without throwing.
        new TimeCapturer().Finish();

        var log = ReadLog(Environment.CurrentDirectory, "ClassLibTests.TimerLog");
        Assert.Contains("--> LoggingTests.Work" + marker, log);
        Assert.Contains("LoggingTests.Work" + marker + "    halfway", log);
        // The finish line starts with a time of day with fractional seconds, then padding, then
        // the arrow and the suffix passed to Finish.
        Assert.Matches(@"\d\d:\d\d:\d\d\.\d+ *<-- LoggingTests\.Work" + marker + " done", log);
    }

    [Fact]
    public void TimeLog_IntervalTotalAndCumulativeLinesGoToLogStream()
    {
        var stream = new MemoryStream();
        // AutoFlush makes every line reach the MemoryStream at once, so the bytes can be read
        // without disposing the writer.
        TimeLog.LogStream = new StreamWriter(stream) { AutoFlush = true };
        try
        {
            using (var log = new TimeLog("Load"))
            {
                log.LogTime("read");
                log.LogTime("read");
                log.LogTime("parse");
                log.LogTotal();
                log.SuspendLog = true;
                log.LogTime("hidden");
                log.LogTotal();
            }
            var start = DateTime.Now;
            using (var cumulative = TimeLog.GetLog("Sum"))
            {
                cumulative.CumEnabled = true;
                for (int i = 0; i < 3; i++)
                {
                    Thread.Sleep(50);
                    cumulative.LogTime("step");
                }
                // While the log is open, GetLog returns the same instance for the same name.
                Assert.Same(cumulative, TimeLog.GetLog("Sum"));
            }
            var elapsed = DateTime.Now - start;
            // A disabled log writes nothing, so no "Off" line appears in the expected output.
            using (var disabled = new TimeLog("Off") { Enabled = false })
                disabled.LogTime("never");

            var fields = System.Text.Encoding.UTF8.GetString(stream.ToArray()).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                .Select(l => l.Split('\t')).ToArray();
            // Only the first three tab-separated fields are compared, because the fourth holds a
            // duration that changes from run to run.
            Assert.Equal(new[]
            {
                "0\tLoad\tTimeLog Started",
                "0\tLoad\tread",
                "0\tLoad\tTotal",
                "0\tLoad\thidden",
                "0\tLoad\tTotal",
                "0\tSum\tTotals;(3 calls) step",
                "0\tSum\tTotal",
            }, fields.Select(f => string.Join("\t", f.Take(3))));
            // The cumulative line's duration has to parse as a TimeSpan no larger than the wall
            // time measured around that block. For example, three 50 ms sleeps give about 150 ms,
            // which is below the elapsed time.
            Assert.InRange(TimeSpan.Parse(fields[5][3]), TimeSpan.Zero, elapsed);
        }
        finally
        {
            // The shared static stream is reset in finally, so later TimeLog use does not write
            // into this test's MemoryStream.
            TimeLog.LogStream = null;
        }
    }
}
