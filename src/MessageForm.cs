/*
 * Shows a modal message dialog whose buttons, optional checkbox and size adapt to its settings.
 * The constructors chain down to the parameterless one, which runs InitializeComponent and sets
 * defaults before each longer overload overwrites its own value. The Load event turns the Buttons
 * value into labelled buttons with dialog results, hides an empty checkbox, then sizes the form to
 * the measured message. The static Show overloads build the form, show it modally and dispose it,
 * returning the clicked button's DialogResult.
 */
namespace ClassLib
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for MessageForm.
	/// </summary>
	public class MessageForm : System.Windows.Forms.Form
	{
		private enum ButtonType {Ok, Yes, No, Cancel, Abort, Retry, Ignore, None };
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label labelText;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelCheckBoxes;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelButtons;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;

		/// <summary>
		/// This is read only at Load; its default enum value is OK, which gives a single Ok button.
		/// </summary>
		private MessageBoxButtons buttons;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelText = new System.Windows.Forms.Label();
			this.flowLayoutPanelButtons = new System.Windows.Forms.FlowLayoutPanel();
			this.button3 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.flowLayoutPanelCheckBoxes = new System.Windows.Forms.FlowLayoutPanel();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.flowLayoutPanelButtons.SuspendLayout();
			this.flowLayoutPanelCheckBoxes.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelText
			// 
			this.labelText.Location = new System.Drawing.Point(13, 10);
			this.labelText.Name = "labelText";
			this.labelText.Size = new System.Drawing.Size(246, 13);
			this.labelText.TabIndex = 3;
			this.labelText.Text = "Message";
			this.labelText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// flowLayoutPanelButtons
			// 
			this.flowLayoutPanelButtons.Controls.Add(this.button3);
			this.flowLayoutPanelButtons.Controls.Add(this.button2);
			this.flowLayoutPanelButtons.Controls.Add(this.button1);
			this.flowLayoutPanelButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flowLayoutPanelButtons.Location = new System.Drawing.Point(13, 36);
			this.flowLayoutPanelButtons.Name = "flowLayoutPanelButtons";
			this.flowLayoutPanelButtons.Size = new System.Drawing.Size(246, 34);
			this.flowLayoutPanelButtons.TabIndex = 4;
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(168, 3);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(75, 23);
			this.button3.TabIndex = 2;
			this.button3.Text = "button3";
			this.button3.UseVisualStyleBackColor = true;
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(87, 3);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 1;
			this.button2.Text = "button2";
			this.button2.UseVisualStyleBackColor = true;
			// 
			// button1
			// 
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(6, 3);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 0;
			this.button1.Text = "button1";
			this.button1.UseVisualStyleBackColor = true;
			// 
			// flowLayoutPanelCheckBoxes
			// 
			this.flowLayoutPanelCheckBoxes.Controls.Add(this.checkBox1);
			this.flowLayoutPanelCheckBoxes.Location = new System.Drawing.Point(13, 76);
			this.flowLayoutPanelCheckBoxes.Name = "flowLayoutPanelCheckBoxes";
			this.flowLayoutPanelCheckBoxes.Size = new System.Drawing.Size(246, 29);
			this.flowLayoutPanelCheckBoxes.TabIndex = 5;
			// 
			// checkBox1
			// 
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new System.Drawing.Point(3, 3);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(80, 17);
			this.checkBox1.TabIndex = 0;
			this.checkBox1.Text = "checkBox1";
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// MessageForm
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(271, 118);
			this.ControlBox = false;
			this.Controls.Add(this.labelText);
			this.Controls.Add(this.flowLayoutPanelCheckBoxes);
			this.Controls.Add(this.flowLayoutPanelButtons);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MessageForm";
			this.Padding = new System.Windows.Forms.Padding(10);
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "MessageForm";
			this.Load += new System.EventHandler(this.MessageForm_Load);
			this.flowLayoutPanelButtons.ResumeLayout(false);
			this.flowLayoutPanelCheckBoxes.ResumeLayout(false);
			this.flowLayoutPanelCheckBoxes.PerformLayout();
			this.ResumeLayout(false);

		}

		public string Title
		{
			get { return Text; }
			set { Text = value; }
		}

		public string Message
		{
			get { return labelText.Text; }
			set { labelText.Text = value; }
		}

		/// <summary>
		/// Changing this after the form has loaded has no effect, because SetupButtons reads it
		/// only once in the Load handler.
		/// </summary>
		public MessageBoxButtons Buttons
		{
			get { return buttons; }
			set { buttons = value; }
		}

		public string CheckBoxText
		{
			get { return checkBox1.Text; }
			set { checkBox1.Text = value; }
		}

		/// <summary>
		/// After ShowDialog returns, the form is hidden but not yet disposed, so a caller holding
		/// the instance can still read this.
		/// </summary>
		public bool Checked
		{
			get { return checkBox1.Checked; }
			set { checkBox1.Checked = value; }
		}
	
		/// <summary>
		/// Sets the checkbox text last; a non-empty value here is what keeps the checkbox visible
		/// at Load.
		/// </summary>
		public MessageForm(string message, string title, MessageBoxButtons buttons, string checkBoxText) : this(message, title, buttons)
		{
			checkBox1.Text = checkBoxText;
		}
		
		public MessageForm(string message, string title, MessageBoxButtons buttons) : this(message, title)
		{
			this.buttons = buttons;
		}

		public MessageForm(string message, string title) : this(message)
		{
			Title = title;
		}

		public MessageForm(string message) : this()
		{
			Message = message;
		}

		/// <summary>
		/// The empty checkbox text set here makes SetupCheckBox hide the box unless a constructor
		/// or CheckBoxText supplies one.
		/// </summary>
		public MessageForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Message = "";
			Title = "Message";
			checkBox1.Text = "";
		}

		public static DialogResult Show(string message, string title, MessageBoxButtons buttons)
		{
			using (MessageForm mBox = new MessageForm(message, title, buttons))
				return mBox.ShowDialog();
		}

		public static DialogResult Show(string message, string title)
		{
			using (MessageForm mBox = new MessageForm(message, title))
				return mBox.ShowDialog();
		}

		public static DialogResult Show(string message)
		{
			using (MessageForm mBox = new MessageForm(message))
				return mBox.ShowDialog();
		}

		private void MessageForm_Load(object sender, System.EventArgs e)
		{
			// SetupCheckBox must run before SizeToContent, which adds the checkbox panel's height
			// only when the box is still visible.
			SetupButtons();
			SetupCheckBox();
			SizeToContent();
		}

		/// <summary>
		/// The width is the text width plus a 7-pixel margin on each side, never below the current
		/// width and never above 5/8 of the primary screen. For example, a 500-pixel line on a
		/// 1600-pixel screen gives 7+501+7 = 515, under the 1000 cap.
		/// </summary>
		private void SizeToContent()
		{
			Graphics graphics = labelText.CreateGraphics();
			SizeF  sizef = graphics.MeasureString(labelText.Text, labelText.Font);
			int textWidth = (int)sizef.Width + 1;
			int margin = 7;
			if(textWidth < labelText.Size.Width)
				textWidth = labelText.Size.Width;

			int maximumWidth = 5 * Screen.PrimaryScreen.Bounds.Size.Width / 8;
			Size newSize = new Size();
			newSize.Width =  margin + textWidth + margin;
			if(newSize.Width < Size.Width)
				newSize.Width = Size.Width;

			if(newSize.Width > maximumWidth)
				newSize.Width = maximumWidth;

			int buttonPanelHeight = flowLayoutPanelButtons.Size.Height;
			int checkBoxPanelHeight = flowLayoutPanelCheckBoxes.Size.Height;

			// Measures again at the final width minus both margins, so long messages wrap and the
			// height covers every line.
			sizef = graphics.MeasureString(labelText.Text, labelText.Font, newSize.Width - 2 * margin);
			int textHeight = (int)sizef.Height + 1;
			graphics.Dispose();
			int desiredHeight = margin + textHeight + margin + margin + buttonPanelHeight;
			if(CheckBoxVisible())
				desiredHeight += checkBoxPanelHeight;			
			desiredHeight += margin;
			newSize.Height = desiredHeight;

			// Adds the border and caption thickness, the gap between Size and ClientSize, since
			// the sums above are client-area sizes.
			newSize.Height = newSize.Height + Size.Height - ClientSize.Height;
			newSize.Width = newSize.Width + Size.Width - ClientSize.Width;

			Size = newSize;
			labelText.Size = new Size((int)sizef.Width + 1, textHeight);
			labelText.Location = new Point(margin, margin); 

			// The buttons sit two margins below the label, and the checkbox panel sits directly
			// under the buttons.
			flowLayoutPanelButtons.Location = new Point(flowLayoutPanelButtons.Location.X, labelText.Location.Y + labelText.Size.Height + margin + margin);
			flowLayoutPanelCheckBoxes.Location = new Point(flowLayoutPanelCheckBoxes.Location.X, flowLayoutPanelButtons.Location.Y + flowLayoutPanelButtons.Size.Height);

		}

		private bool CheckBoxVisible()
		{
			return checkBox1.Visible;
		}

		private void SetupCheckBox()
		{
			if(checkBox1.Text == "")
				checkBox1.Hide();
		}

		private void SetupButtons()
		{
			// Any Buttons value that no case below names keeps these defaults, a single Ok button.
			ButtonType button1Type = ButtonType.Ok;
			ButtonType button2Type = ButtonType.None;
			ButtonType button3Type = ButtonType.None;
			// Each MessageBoxButtons value shows its own buttons, left to right.
			switch(buttons)
			{
			case MessageBoxButtons.YesNoCancel:
				button1Type = ButtonType.Yes;
				button2Type = ButtonType.No;
				button3Type = ButtonType.Cancel;
				break;

			case MessageBoxButtons.YesNo:
				button1Type = ButtonType.Yes;
				button2Type = ButtonType.No;
				button3Type = ButtonType.None;
				break;

			case MessageBoxButtons.OK:
				button1Type = ButtonType.Ok;
				button2Type = ButtonType.None;
				button3Type = ButtonType.None;
				break;

			case MessageBoxButtons.OKCancel:
				button1Type = ButtonType.Ok;
				button2Type = ButtonType.Cancel;
				break;

			case MessageBoxButtons.RetryCancel:
				button1Type = ButtonType.Retry;
				button2Type = ButtonType.Cancel;
				break;

			case MessageBoxButtons.AbortRetryIgnore:
				button1Type = ButtonType.Abort;
				button2Type = ButtonType.Retry;
				button3Type = ButtonType.Ignore;
				break;
			}

			// button1 is the form's AcceptButton, so Enter picks the first button type chosen
			// above.
			SetButtonFromType(button1, button1Type);
			SetButtonFromType(button2, button2Type);
			SetButtonFromType(button3, button3Type);

		}

		/// <summary>
		/// Assigning DialogResult makes a click close the modal dialog with that result, which
		/// ShowDialog then returns.
		/// </summary>
		private static void SetButtonFromType(Button button, ButtonType type)
		{
			switch(type)
			{
			case ButtonType.Ok:
				button.Text = "Ok";
				button.DialogResult = DialogResult.OK;
				break;

			case ButtonType.Yes:
				button.Text = "Yes";
				button.DialogResult = DialogResult.Yes;
				break;

			case ButtonType.No:
				button.Text = "No";
				button.DialogResult = DialogResult.No;
				break;

			case ButtonType.Cancel:
				button.Text = "Cancel";
				button.DialogResult = DialogResult.Cancel;
				break;

			case ButtonType.Abort:
				button.Text = "Abort";
				button.DialogResult = DialogResult.Abort;
				break;

			case ButtonType.Retry:
				button.Text = "Retry";
				button.DialogResult = DialogResult.Retry;
				break;

			case ButtonType.Ignore:
				button.Text = "Ignore";
				button.DialogResult = DialogResult.Ignore;
				break;


			case ButtonType.None:
				button.Hide();
				break;
			}
		}
	}
}
