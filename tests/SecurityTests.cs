/*
 * Checks that, with no licence server reachable, every licence check refuses. Failures either
 * return false or throw exceptions whose messages name the unavailable server. The first test uses
 * the controller held by the main application controller and then reads the "ClassLibTests" event
 * log to confirm that a refusal was recorded. The second test builds a fresh controller, so its
 * cached check state starts unset.
 */
using System;
using System.Diagnostics;
using System.Linq;
using ClassLib;
using Xunit;

public class SecurityTests
{
    static string[] LogMessages()
    {
        // Reads the message of every entry in the event log, including entries from earlier runs.
        using (var log = new EventLog("ClassLibTests"))
            return log.Entries.Cast<EventLogEntry>().Select(e => e.Message).ToArray();
    }

    [Fact]
    public void LicenceChecks_AreRefusedLoggedAndNothingIsLicensed()
    {
        var security = MVCCore.MainAppController.SecurityController;

        Assert.False(security.InitializeSecurity(IntPtr.Zero));
        var logon = Assert.Throws<Exception>(() => security.InitializeSecurityWithExceptions(IntPtr.Zero));
        Assert.Equal("Security Logon Error: Licence server unavailable in ArchInterop.Security", logon.Message);

        Assert.False(security.CheckOutSmartSECTION(IntPtr.Zero));
        Assert.False(security.OpenWorksLicensed());
        Assert.False(security.CheckOutSDE(IntPtr.Zero));
        Assert.False(security.CheckOutFramework());
        // Every LicenseOption value is tried through both CheckOut overloads and through
        // IsLicensed.
        foreach (SecurityController.LicenseOption option in Enum.GetValues(typeof(SecurityController.LicenseOption)))
        {
            Assert.False(security.CheckOut(option));
            Assert.False(security.CheckOut(option, IntPtr.Zero));
            Assert.False(security.IsLicensed(option));
        }
        Assert.False(security.SmartSECTIONLicensed());
        Assert.False(security.FrameworkLicensed(true));
        var framework = Assert.Throws<CALLERELException>(() => security.CheckOutFrameworkWithException(false));
        Assert.Equal("FrameBuilder license unavailable.", framework.UserMessage);
        Assert.False(security.AreThereAnyFrameworkLicenses(false));
        Assert.False(security.CheckInSDE(IntPtr.Zero));

        // The failed SDE checkout must have written its error text to the event log.
        Assert.Contains(LogMessages(), m => m.Contains("Security Checkout (CALLEREL_DSC_SDE) Error: Licence server unavailable in ArchInterop.Security"));
    }

    [Fact]
    public void LicenceChecks_CachedCheckOutAsksOnceUntilRecheck()
    {
        var security = new SecurityController();
        Assert.False(security.FrameworkLicenseChecked(false));
        Assert.False(security.CheckOutFramework());
        // The framework check is marked as done even though the checkout failed, so later calls
        // can rely on the cached answer. ReCheckLicenseIfNecessary clears that mark.
        Assert.True(security.FrameworkLicenseChecked(false));
        security.ReCheckLicenseIfNecessary(false);
        Assert.False(security.FrameworkLicenseChecked(false));
    }
}
