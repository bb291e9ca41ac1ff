/*
 * Writes error, warning, information and trace entries through EventLogger to the EventLoggerTests
 * log. After each write it reads back the newest entry to check its type, instance id and text.
 */
using System;
using System.Diagnostics;
using System.Linq;
using ClassLib;
using Xunit;

public class EventLoggerTests
{
    static EventLogEntry Last(string log)
    {
        using (var eventLog = new EventLog(log))
            return eventLog.Entries.Cast<EventLogEntry>().Last();
    }

    [Fact]
    public void EventLog_EntriesOfTheRightTypeIdAndText()
    {
        var logger = new EventLogger("EventLoggerTests", "EventLoggerTests");

        // Counting entries before and after shows that the error call adds exactly one entry.
        int before;
        using (var eventLog = new EventLog("EventLoggerTests"))
            before = eventLog.Entries.Count;
        // The error text names the place and holds a Type: message line for both the exception and
        // its inner one.
        logger.LogErrorEvent("Loading", new InvalidOperationException("outer", new ArgumentException("inner")));
        using (var eventLog = new EventLog("EventLoggerTests"))
            Assert.Equal(before + 1, eventLog.Entries.Count);
        var error = Last("EventLoggerTests");
        Assert.Equal(EventLogEntryType.Error, error.EntryType);
        Assert.Contains("Error in: Loading", error.Message);
        Assert.Contains("System.InvalidOperationException: outer", error.Message);
        Assert.Contains("System.ArgumentException: inner", error.Message);

        logger.LogWarningEvent("Saving", "disk nearly full");
        var warning = Last("EventLoggerTests");
        Assert.Equal(EventLogEntryType.Warning, warning.EntryType);
        Assert.Contains("disk nearly full", warning.Message);

        logger.LogInformationEvent("Opening", "done", 7);
        var information = Last("EventLoggerTests");
        Assert.Equal(EventLogEntryType.Information, information.EntryType);
        Assert.Equal(7, information.InstanceId);
        // The message is the place and the text joined by one space, and the id passed in becomes
        // the instance id.
        Assert.Equal("Opening done", information.Message);

        // With Debug off, a trace writes nothing, so the newest entry is still the information
        // one. Once Debug is on, a trace writes with instance id 2.
        logger.TraceEvent("Tracing", "hidden");
        Assert.Equal("Opening done", Last("EventLoggerTests").Message);
        logger.Debug = true;
        logger.TraceEvent("Tracing", "shown");
        var trace = Last("EventLoggerTests");
        Assert.Equal(2, trace.InstanceId);
        Assert.Contains("shown", trace.Message);
    }
}
