using System;
using System.IO;
using System.Linq;
using ClassLib;
using Xunit;

public class LoggingTests
{
    static string ReadLog(string folder, string name)
    {
        var file = Directory.GetFiles(folder, name + ".*").OrderBy(File.GetLastWriteTimeUtc).Last();
        using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            return new StreamReader(stream).ReadToEnd();
    }

    static string AppLog()
    {
        return ReadLog(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ClassLibTests.AppLog");
    }

    [Fact]
    public void TraceLog_LinesAndExceptionsGoToTheAppLogFile()
    {
        var marker = Guid.NewGuid().ToString("N");
        OldLogger.WriteLine("plain " + marker);
        OldLogger.WriteLine("indented " + marker, true);
        OldLogger.WriteLine("hidden " + marker, "add", false, false);
        OldLogger.WriteLine("shown " + marker, "add", false, true);
        OldLogger.RecordException(new InvalidOperationException("swallowed " + marker), "SELECT 1");
        Assert.Throws<ArgumentException>(() => OldLogger.Throw(new ArgumentException("thrown " + marker)));
        new OldLogger().LogErrorEvent("Loading" + marker, new Exception("outer", new Exception("inner " + marker)));

        var log = AppLog();
        Assert.Matches(" {1}plain " + marker, log);
        Assert.Contains("  indented " + marker, log);
        Assert.DoesNotContain("hidden " + marker, log);
        Assert.Contains("shown " + marker + "(add)", log);
        Assert.Contains("swallowed " + marker + " SQL: SELECT 1", log);
        Assert.Contains("*** Exception caught but not re-thrown! ***", log);
        Assert.Contains("thrown " + marker, log);
        Assert.Contains("Loading" + marker, log);
        Assert.Contains("InnerExeception( inner " + marker, log);
        Assert.Contains("AppStackTrace:", log);
    }

    [Fact]
    public void TimingTrace_StartAndFinishLinesWithDurations()
    {
        var marker = Guid.NewGuid().ToString("N");
        var capturer = new TimeCapturer(this, "Work" + marker);
        capturer.Info("halfway");
        var elapsed = capturer.Finish(" done");
        Assert.True(elapsed >= TimeSpan.Zero);
        new TimeCapturer().Finish();

        var log = ReadLog(Environment.CurrentDirectory, "ClassLibTests.TimerLog");
        Assert.Contains("--> LoggingTests.Work" + marker, log);
        Assert.Contains("LoggingTests.Work" + marker + "    halfway", log);
        Assert.Matches(@"\d\d:\d\d:\d\d\.\d+ *<-- LoggingTests\.Work" + marker + " done", log);
    }

    [Fact]
    public void TimeLog_IntervalTotalAndCumulativeLinesGoToLogStream()
    {
        var stream = new MemoryStream();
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
            using (var cumulative = TimeLog.GetLog("Sum"))
            {
                cumulative.CumEnabled = true;
                cumulative.LogTime("step");
                cumulative.LogTime("step");
                Assert.Same(cumulative, TimeLog.GetLog("Sum"));
            }
            using (var disabled = new TimeLog("Off") { Enabled = false })
                disabled.LogTime("never");

            var lines = System.Text.Encoding.UTF8.GetString(stream.ToArray()).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                .Select(l => string.Join("\t", l.Split('\t').Take(3))).ToArray();
            Assert.Equal(new[]
            {
                "1\tLoad\tTimeLog Started",
                "1\tLoad\tread",
                "1\tLoad\tTotal",
                "1\tLoad\thidden",
                "1\tLoad\tTotal",
                "1\tSum\tTotals;(2 calls) step",
                "1\tSum\tTotal",
            }, lines);
        }
        finally
        {
            TimeLog.LogStream = null;
        }
    }
}
