/*
 * Checks nested user messages on exceptions, the message box wrapper, the custom message dialog
 * and cursor scopes. Modal dialogs block the caller, so AnswerDialog starts a Windows Forms timer
 * before showing one. Its ticks are delivered by the dialog's modal loop on the same thread; the
 * first tick that finds a visible modal form stops the timer, records the title and runs the
 * answer. Tests that open windows run through MainThread.Run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ClassLib;
using Xunit;

public class UiTests
{
    /// <summary>
    /// Walks the control tree depth first, yielding each parent before its children.
    /// </summary>
    static IEnumerable<Control> Descendants(Control control)
    {
        foreach (Control child in control.Controls)
        {
            yield return child;
            foreach (var grandChild in Descendants(child))
                yield return grandChild;
        }
    }

    /// <summary>Runs show, and answers the first modal dialog it opens with answer; returns the dialog's title.</summary>
    static string AnswerDialog(Action show, Action<Form> answer)
    {
        string title = null;
        // A Windows Forms timer ticks on the creating thread through the message loop, including
        // the modal loop that show enters.
        using (var timer = new Timer { Interval = 50 })
        {
            timer.Tick += delegate
            {
                // Ticks come every 50 ms and return early until a visible modal form exists.
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                if (dialog == null)
                    return;
                // The timer stops before answering, so no later tick can answer another dialog.
                timer.Stop();
                title = dialog.Text;
                answer(dialog);
            };
            timer.Start();
            // This call blocks until the dialog closes. If no dialog ever opens, the title stays
            // null.
            show();
        }
        return title;
    }

    static Button[] VisibleButtons(Form form)
    {
        // Buttons are sorted by TabIndex, so the order checks follow tab order.
        return Descendants(form).OfType<Button>().Where(b => b.Visible).OrderBy(b => b.TabIndex).ToArray();
    }

    [Fact]
    public void UserMessageExceptions_NestedMessagesIndentedByLevel()
    {
        var nested = new CALLERELException("outer", new Exception("plain", new CALLERELException("inner", new CALLERELException("deepest"))));
        // Indentation counts only CALLERELException messages. The plain Exception in the chain
        // adds no line and no level, so "inner" gets one tab and "deepest" gets two.
        Assert.Equal("outer\n\tinner\n\t\tdeepest\n", nested.GetUserMessage());
        Assert.Equal("An Unknown Error Has Occurred", new CALLERELException().GetUserMessage());
        // An empty outer message adds no line and no level, so the child appears with no tab.
        Assert.Equal("child\n", new CALLERELException("", new CALLERELException("child")).GetUserMessage());

        var list = new CALLERELExceptionList { UserMessage = "Some items failed", OperationsAttempted = 3 };
        list.AddFailedOperation(new CALLERELException("first"));
        // For the two-argument constructor, the second argument is the text shown, one tab deep
        // under the list's message.
        list.AddFailedOperation(new CALLERELException("system", "second"));
        Assert.Equal(2, list.OperationsFailed);
        Assert.Equal("Some items failed\n\tfirst\n\tsecond\n", list.GetUserMessage());

        MainThread.Run(() =>
        {
            var title = AnswerDialog(() => nested.ShowUserMessage("Loading failed"), dialog => dialog.Close());
            Assert.NotNull(title);
            // ShowUserMessage opens a modal dialog whose title differs from the wrapper's standard
            // caption.
            Assert.NotEqual(CALLERELMessageBox.Caption, title);
        });
    }

    [Fact]
    public void MessageBoxes_ShowTheBoxOrGiveTheFixedAnswerWithNoFormOpen()
    {
        MainThread.Run(() =>
        {
            var title = AnswerDialog(() => CALLERELMessageBox.Error("went wrong"), dialog => dialog.Close());
            Assert.Equal(CALLERELMessageBox.Caption, title);

            // With this flag off and no form open, no box is shown and each call returns a fixed
            // answer. OK, Yes, Abort and Cancel are returned for these button sets, and an
            // undefined button value throws.
            CALLERELMessageBox.ShowMessagesIfNoForms = false;
            try
            {
                Assert.Equal(DialogResult.OK, CALLERELMessageBox.Information("x"));
                Assert.Equal(DialogResult.Yes, CALLERELMessageBox.QuestionYesNoCancel(null, "x"));
                Assert.Equal(DialogResult.Abort, CALLERELMessageBox.Show("x", "c", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.None));
                Assert.Equal(DialogResult.Cancel, CALLERELMessageBox.Show("x", "c", MessageBoxButtons.RetryCancel, MessageBoxIcon.None));
                Assert.Throws<ArgumentOutOfRangeException>(() => CALLERELMessageBox.Show("x", "c", (MessageBoxButtons)99, MessageBoxIcon.None));

                using (var open = new Form())
                {
                    open.Show();
                    // Once a form is open, the box is shown even with the flag off.
                    title = AnswerDialog(() => CALLERELMessageBox.Warning(open, "x"), dialog => dialog.Close());
                    Assert.Equal(CALLERELMessageBox.Caption, title);
                }
            }
            finally
            {
                CALLERELMessageBox.ShowMessagesIfNoForms = true;
            }
        });
    }

    [Fact]
    public void MessageDialog_ShowsTextButtonsAndCheckboxSizedToTheText()
    {
        MainThread.Run(() =>
        {
            using (var form = new MessageForm("Short", "Title", MessageBoxButtons.OK))
            {
                form.Show();
                var ok = Assert.Single(VisibleButtons(form));
                Assert.Equal("Ok", ok.Text);
                Assert.Equal(DialogResult.OK, ok.DialogResult);
                Assert.DoesNotContain(Descendants(form).OfType<CheckBox>(), c => c.Visible);
                Assert.Equal("Title", form.Title);
                Assert.Equal("Short", form.Message);

                // A 120-character message and a checkbox must make the dialog both wider and
                // taller than the short one.
                using (var wide = new MessageForm(new string('W', 120), "Title", MessageBoxButtons.YesNo, "Don't ask again"))
                {
                    wide.Show();
                    Assert.Equal(new[] { "Yes", "No" }, VisibleButtons(wide).Select(b => b.Text));
                    Assert.Equal(new[] { DialogResult.Yes, DialogResult.No }, VisibleButtons(wide).Select(b => b.DialogResult).ToArray());
                    var box = Assert.Single(Descendants(wide).OfType<CheckBox>(), c => c.Visible);
                    Assert.Equal("Don't ask again", box.Text);
                    Assert.True(wide.Width > form.Width);
                    Assert.True(wide.Height > form.Height);
                }
                using (var choice = new MessageForm("Go on?", "Title", MessageBoxButtons.OKCancel))
                {
                    choice.Show();
                    Assert.Equal(new[] { DialogResult.OK, DialogResult.Cancel }, VisibleButtons(choice).Select(b => b.DialogResult).ToArray());
                }
                using (var choice = new MessageForm("Failed", "Title", MessageBoxButtons.AbortRetryIgnore))
                {
                    choice.Show();
                    Assert.Equal(new[] { "Abort", "Retry", "Ignore" }, VisibleButtons(choice).Select(b => b.Text));
                    Assert.Equal(new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }, VisibleButtons(choice).Select(b => b.DialogResult).ToArray());
                }
            }

            DialogResult result = DialogResult.None;
            AnswerDialog(() => result = MessageForm.Show("Save?", "Title", MessageBoxButtons.YesNoCancel), dialog =>
            {
                Assert.Equal(new[] { "Yes", "No", "Cancel" }, VisibleButtons(dialog).Select(b => b.Text));
                // Clicks the second button, No, which MessageForm.Show must return.
                VisibleButtons(dialog)[1].PerformClick();
            });
            Assert.Equal(DialogResult.No, result);
        });
    }

    [Fact]
    public void CursorScope_SetsTheCursorAndRestoresItOnDispose()
    {
        MainThread.Run(() =>
        {
            using (var control = new Control())
            {
                control.Cursor = Cursors.Hand;
                var scope = new CursorManager(control, Cursors.WaitCursor);
                Assert.Equal(Cursors.WaitCursor, control.Cursor);
                // Disposing restores the cursor that was set before the scope.
                scope.Dispose();
                Assert.Equal(Cursors.Hand, control.Cursor);
                control.Cursor = Cursors.Cross;
                // A second Dispose does nothing, so a cursor set after the first Dispose stays.
                scope.Dispose();
                Assert.Equal(Cursors.Cross, control.Cursor);
            }

            Cursor.Current = Cursors.Default;
            // Without a control, the scope sets Cursor.Current and restores the previous cursor on
            // dispose.
            using (new CursorManager(Cursors.IBeam))
                Assert.Equal(Cursors.IBeam, Cursor.Current);
            Assert.Equal(Cursors.Default, Cursor.Current);
        });
    }
}
