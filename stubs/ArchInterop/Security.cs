// Stand-in for the product's licence library (ArchInterop.Security), which can't be had here.
// Like a licence server that can't be reached, it refuses every logon, checkout and checkin, and
// knows no feature; nothing passed to it gets past that.
using System.Text;

namespace ArchInterop
{
    public static class Security
    {
        private const int LicenceServerUnavailable = -1;
        private const string Refusal = "Licence server unavailable";

        public static int Logon()
        {
            return LicenceServerUnavailable;
        }

        public static int Logoff()
        {
            return LicenceServerUnavailable;
        }

        public static void OnIdle(int handle)
        {
        }

        public static void ReportLastError(int handle)
        {
        }

        public static int FeatureExists(int handle, string feature, short flags)
        {
            return 0;
        }

        public static int Checkout(int handle, string feature, string version, bool allowWizard, bool allowDemo, short showMessage)
        {
            return LicenceServerUnavailable;
        }

        public static int Checkin(int handle, string feature, short flags)
        {
            return LicenceServerUnavailable;
        }

        public static void GetLastError(StringBuilder source, ref int code, StringBuilder message)
        {
            code = LicenceServerUnavailable;
            source.Append("ArchInterop.Security");
            message.Append(Refusal);
        }
    }
}
