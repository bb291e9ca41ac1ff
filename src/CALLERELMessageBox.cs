/*
 * Static wrappers around MessageBox.Show that pick a caption and icon for each kind of message,
 * and send every call through one Show method. That method can hold dialogs back. When
 * ShowMessagesIfNoForms is false and the application has no open forms, it returns a fixed answer
 * and shows nothing. The Error, Question, Information and Warning helpers use the shared Caption,
 * unless it is empty. In that case they use a word naming the kind of message.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace ClassLib
{
    public class CALLERELMessageBox
    {
        /// <summary>
        /// Shared caption for the helper methods. An empty string makes each helper use its own
        /// word, such as "Error" or "Warning".
        /// </summary>
        public static string Caption = @"smartSECTION";
        /// <summary>
        /// When false, calls made while no form is open return a fixed answer without showing a
        /// dialog.
        /// </summary>
        public static bool ShowMessagesIfNoForms = true;
        public static DialogResult Show(IWin32Window owner, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (!ShowMessagesIfNoForms)
            {
                var forms = Application.OpenForms;
                // A null collection and an empty one are treated the same.
                if (forms == null || !forms.Cast<Form>().Any())
                {
                    // Each button set maps to one fixed answer: OK for OK and OKCancel, Abort for
                    // AbortRetryIgnore, Yes for YesNo and YesNoCancel, and Cancel for RetryCancel.
                    // Any other value throws.
                    switch (buttons)
                    {
                        case MessageBoxButtons.OK:
                            return DialogResult.OK;
                        case MessageBoxButtons.OKCancel:
                            return DialogResult.OK;
                        case MessageBoxButtons.AbortRetryIgnore:
                            return DialogResult.Abort;
                        case MessageBoxButtons.YesNoCancel:
                            return DialogResult.Yes;
                        case MessageBoxButtons.YesNo:
                            return DialogResult.Yes;
                        case MessageBoxButtons.RetryCancel:
                            return DialogResult.Cancel;
                        default:
                            throw new ArgumentOutOfRangeException(@"buttons");
                    }
                }
            }
            // A null owner shows an unowned dialog. The overloads that take no owner pass null
            // here.
            if (owner == null)
                return MessageBox.Show(message, caption, buttons, icon);
            else
                return MessageBox.Show(owner, message, caption, buttons, icon);
        }

        public static DialogResult Show(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(null, message, caption, buttons, icon);
        }

        public static DialogResult Error(IWin32Window owner, string message)
        {
            // Only an empty Caption is replaced by the kind's word. Any other value, including the
            // default, is used as it is.
            string caption = (Caption == "" ? "Error" : Caption);
            return Show(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogResult Error(string message)
        {
            return Error(null, message);
        }

        public static DialogResult QuestionYesNo(IWin32Window owner, string question)
        {
            string caption = (Caption == "" ? "Question" : Caption);
            return Show(owner, question, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static DialogResult QuestionYesNoCancel(IWin32Window owner, string question)
        {
            string caption = (Caption == "" ? "Question" : Caption);
            return Show(owner, question, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }

        public static DialogResult QuestionYesNo(string message)
        {
            return QuestionYesNo(null, message);
        }

        public static DialogResult Information(IWin32Window owner, string message)
        {
            string caption = (Caption == "" ? "Information" : Caption);
            return Show(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult Information(string message)
        {
            return Information(null, message);
        }

        public static DialogResult Warning(IWin32Window owner, string message)
        {
            string caption = (Caption == "" ? "Warning" : Caption);
            return Show(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static DialogResult Warning(string message)
        {
            return Warning(null, message);
        }

    }
}
