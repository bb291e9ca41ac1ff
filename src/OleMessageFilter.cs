using System;
using System.Windows.Forms;
using ggx.DataTypes;

namespace ClassLib
{
    /// <summary>
    /// Class containing the IOleMessageFilter
    /// thread error-handling functions.
    /// </summary>

    public class OleMessageFilter : IOleMessageFilter
    {
        private Action _messagePendingAction;

        public int HandleInComingCallReturns;
        // Implement the IOleMessageFilter interface.

        public OleMessageFilter()
        {
        }

        public OleMessageFilter(Action messagePendingAction)
        {
            _messagePendingAction = messagePendingAction;
        }

        /// <summary>
        /// Returns whatever the caller put into the public field, and zero by default.
        /// </summary>
        int IOleMessageFilter.HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo)
        {
            return HandleInComingCallReturns;
        }

        public int RetryRejectedCallReturns = -1;
        /// <summary>
        /// Under COM rules a negative return cancels the call, and any value from 0 to 99 means
        /// retry after that many milliseconds; 99 is the longest wait that still retries.
        /// </summary>
        int IOleMessageFilter.RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType)
        {
            // A reject type of 2 (SERVERCALL_RETRYLATER) is retried; every other type returns
            // RetryRejectedCallReturns, which is -1 and so cancels the call unless the caller sets
            // it otherwise.
            if (dwRejectType == 2)
            {
                // flag = SERVERCALL_RETRYLATER.
                // return immediately, we want the resend to be as fast as possible
                // as where we perform ui checking no need to place a delay.
                return 99;
            }
            else
            {
                // Cancel the outgoing call.
                return RetryRejectedCallReturns;
            }
        }

        public int MessagePendingReturns = 1;
        /// <summary>
        /// The callback runs on every pending-message notice, before the fixed return value is
        /// handed back.
        /// </summary>
        int IOleMessageFilter.MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
        {
            if (_messagePendingAction != null)
                _messagePendingAction();

            // Return the flag value that allows the call to be processed.
            // the call has been delayed long enough, 
            // return that we should continue.
            return MessagePendingReturns;
        }
    }
}
