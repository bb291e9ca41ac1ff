using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ClassLib
{
    /// <summary>
    /// The base class for exceptions in the SmartSECTION program. It is aware of the notion
    /// of exceptions that are created internally, and those that have a description suitable for
    /// users. All exceptions should have a user message which is what we display to the user.
    /// DO NOT THROW AN EXCEPTION WITHOUT A USER MESSAGE, AS IT WILL DISPLAY IN ENGLISH TO THE GUY
    /// NOW DRINKING A COCONUT MARGARITA IN KAUAI
    /// </summary>
    public class CALLERELException : Exception
    {
        /// <summary>
        /// Gets or sets a generic error message suitable for a status bar that explains what is happening when the exception was thrown.
        /// </summary>
        public string UserMessage
        {
            get { return userMessage; }
            set { userMessage = value; }
        }
        private string userMessage = "";

        public CALLERELException()
        {}

        /// <summary>
        /// Initializes a new instance of CALLERELException. 
        /// </summary>
        /// <param name="userMessage"></param>
        public CALLERELException(string userMessage)
            : base(userMessage)
        {
            this.userMessage = userMessage;
        }

        /// <summary>
        /// Initializes a new instance of CALLERELException.
        /// </summary>
        /// <param name="message">An error message that explains the exception for the system, generally stuff like sql errors or .net exceptions</param>
        /// <param name="userMessage">An error message that explains the exception in language that our users speak like English</param>
        public CALLERELException(string message, string userMessage)
            : base(message)
        {
            this.userMessage = userMessage;
        }

        /// <summary>
        /// Initializes a new instance of CALLERELException.
        /// </summary>
        /// <param name="userMessage">An error message that explains the exception in language that our users speak like English</param>
        /// <param name="innerException">An inner exception</param>
        public CALLERELException(string userMessage, Exception innerException)
            : base(userMessage, innerException)
        {
            this.userMessage = userMessage;
        }

        /// <summary>
        /// Get a user message that includes messages for inner exceptions none of our messages are empty.
        /// The messages are indented by their nesting level.
        /// </summary>
        /// <returns>A user friendly for very expanded message describing the exception</returns>
        public string GetUserMessage()
        {
            string msg = GetUserMessageRecurse(0);
            if (string.IsNullOrEmpty(msg))
                msg = "An Unknown Error Has Occurred";
            return msg;
        }

        /// <summary>
        /// Shows the user message in a dialog with the CALLERELBaseApplication title and an exclamation icon
        /// </summary>
        public void ShowUserMessage()
        {
            ShowUserMessage(MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Show the user message in a dialog with the CALLERELBaseApplicatin title and an exclamation icon along with the supplied text
        /// </summary>
        /// <param name="text">The user message shows the users message which is displayed above the exception</param>
        public void ShowUserMessage(string text)
        {
            ShowUserMessage(text, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Shows the user message in a dialog with the CALLERELBaseApplication title and the icon specified
        /// </summary>
        public virtual void ShowUserMessage(string text, MessageBoxIcon icon)
        {
            ShowUserMessageInternal(text + "\n\n" + GetUserMessage(), icon);
        }

        /// <summary>
        /// Shows the user message in a dialog with the CALLERELBaseApplication title and the icon specified
        /// </summary>
        public virtual void ShowUserMessage(MessageBoxIcon icon)
        {
            ShowUserMessageInternal(GetUserMessage(), icon);

        }

        protected void ShowUserMessageInternal(string message, MessageBoxIcon icon)
        {
            // The title comes from Application.ProductName, not from CALLERELMessageBox.Caption.
            MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, icon);
        }

        #region Recursive Calculation of User Message
        internal virtual string GetUserMessageRecurse(int level)
        {

            string msg = "";
            msg = msg + GetUserMessage(level);
            // The indent grows only when this level added a line, so an empty message does not
            // push children further right.
            if (!string.IsNullOrEmpty(userMessage))
            {
                level++;
            }

            msg += GetInnerUserMessageRecurse(level);

            return msg;
        }

        protected string GetUserMessage(int level)
        {
            string msg = "";
            if (!string.IsNullOrEmpty(userMessage))
            {
                msg += GetIndent(level);
                msg += userMessage;
                msg += "\n";
            }

            return msg;
        }

        protected string GetInnerUserMessageRecurse(int level)
        {
            string msg = "";

            // Non-CALLEREL inner exceptions are skipped on the way down; only the first
            // CALLERELException found is walked, and it continues the chain itself.
            for (Exception ex = InnerException; ex != null; ex = ex.InnerException)
            {
                if (ex is CALLERELException)
                {
                    CALLERELException callerelException = ex as CALLERELException;
                    msg += callerelException.GetUserMessageRecurse(level);
                    break;
                }
            }
            return msg;
        }

        /// <summary>
        /// One tab per level; for example, level 2 gives "\t\t".
        /// </summary>
        protected string GetIndent(int level)
        {
            string indent = "";
            for (int i = 0; i < level; i++)
            {
                indent += "\t";
            }
            return indent;
        }
        #endregion
    }

    /// <summary>
    /// An exception to be thrown when multiple CALLERELExceptions were thrown while processing a list of
    /// items.
    /// </summary>
    public class CALLERELExceptionList : CALLERELException
    {
        int operationsAttempted;

        /// <summary>
        /// Gets or sets a list of the exceptions that caused this exception
        /// </summary>
        public List<CALLERELException> InnerExceptions
        {
            get { return innerExceptions; }
            set { innerExceptions = value; }
        }

        private List<CALLERELException> innerExceptions = new List<CALLERELException>();

        /// <summary>
        /// Gets or sets the number of operations that were attempted before the exception was
        /// thrown.
        /// </summary>
        public int OperationsAttempted
        {
            get { return operationsAttempted; }
            set { operationsAttempted = value; }
        }

        /// <summary>
        /// Gets the number of operations that resulted in exceptions
        /// </summary>
        public int OperationsFailed
        {
            // The count comes from the collected list, so it is only as right as the
            // AddFailedOperation calls.
            get { return innerExceptions.Count; }
        }

        /// <summary>
        /// Adds a failed operation to the list of errors
        /// </summary>
        /// <param name="error"></param>
        public void AddFailedOperation(CALLERELException error)
        {
            innerExceptions.Add(error);
        }

        /// <summary>
        /// Shows the user message in a dialog with the CALLERELBaseApplication title and the icon specified
        /// </summary>
        public override void ShowUserMessage(MessageBoxIcon icon)
        {
            base.ShowUserMessage(icon);
        }

        #region Recursive Calculate User Message
        internal override string GetUserMessageRecurse(int level)
        {
            string msg = "";
            msg += GetUserMessage(level);
            if (!string.IsNullOrEmpty(UserMessage))
            {
                level++;
            }


            msg += GetInnerUserMessageRecurse(level);
            msg += GetListUserMessageRecurse(level);

            return msg;
        }

        private string GetListUserMessageRecurse(int level)
        {
            string msg = "";
            foreach (CALLERELException ex in innerExceptions)
            {
                msg += ex.GetUserMessageRecurse(level);
            }
            return msg;

        }
        #endregion
    }
}
