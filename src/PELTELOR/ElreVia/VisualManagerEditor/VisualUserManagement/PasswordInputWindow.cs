/*
 * Dialog that asks for a password twice and reports whether it changed. The constructor stores the
 * given password and shows a placeholder in both boxes when a password exists. It suppresses the
 * text handlers while doing so, so the tracked box values start as the given password. The
 * handlers then copy each edit into _box1 and _box2. The OK handler checks them, keeps the dialog
 * open on failure, and otherwise updates Password and the changed flag that callers read
 * afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
	/// <summary>
	/// The <see cref="PasswordInputWindow"/> is a dialog for inputting the password of the user.
	/// </summary>
	public class PasswordInputWindow : Form
	{
		IContainer components;
		Button button_ok;
		Button button_Cancel;
		Label label1;
		Label label2;
		TextBox textBox_pw1;
		TextBox textBox_pw2;

		string _box1;
		string _box2;
		// while Loading only the variable changes are allowed because _Password is initialized with an
		// empty string which can not stored in one of the boxes.
		bool _bDuringLoad;
		bool _bPwChanged;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer Methods
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PasswordInputWindow));

			this.button_ok = new Button();
			this.button_Cancel = new Button();
			this.label1 = new Label();
			this.label2 = new Label();
			this.textBox_pw1 = new TextBox();
			this.textBox_pw2 = new TextBox();
			this.SuspendLayout();
			// button_ok
			this.button_ok.DialogResult = DialogResult.OK;
			resources.ApplyResources(this.button_ok, "button_ok");
			this.button_ok.Name = "button_ok";
			this.button_ok.UseVisualStyleBackColor = true;
			this.button_ok.Click += new EventHandler(this.Ok_Click);
			// button_Cancel
			this.button_Cancel.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(this.button_Cancel, "button_Cancel");
			this.button_Cancel.Name = "button_Cancel";
			this.button_Cancel.UseVisualStyleBackColor = true;
			// label1
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// label2
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// textBox_pw1
			this.textBox_pw1.AcceptsTab = true;
			resources.ApplyResources(this.textBox_pw1, "textBox_pw1");
			this.textBox_pw1.Name = "textBox_pw1";
			this.textBox_pw1.TextChanged += new EventHandler(this.textBox_pw1_TextChanged);
			// textBox_pw2
			this.textBox_pw2.AcceptsTab = true;
			resources.ApplyResources(this.textBox_pw2, "textBox_pw2");
			this.textBox_pw2.Name = "textBox_pw2";
			this.textBox_pw2.TextChanged += new EventHandler(this.textBox_pw2_TextChanged);
			// PasswordInputWindow
			this.AcceptButton = this.button_ok;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.button_Cancel;
			this.Controls.Add(this.textBox_pw2);
			this.Controls.Add(this.textBox_pw1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.button_Cancel);
			this.Controls.Add(this.button_ok);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PasswordInputWindow";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private string _Password { get; set;}

		public PasswordInputWindow(string password)
		{
			_bDuringLoad = true;
			InitializeComponent();
			// Set before InsertValues so that it sees the password. A null argument leaves
			// _Password at null, because the setter ignores null.
			Password = password;
			_box1 = password;
			_box2 = password;
			InsertValues();
			_bDuringLoad = false;
		}

		public string Password
		{
			get
			{
				return _Password;
			}
			set
			{
				if (value != null)
					_Password = value;
			}
		}

		void InsertValues()
		{
			if (_Password != string.Empty)
			{
				// Only fixed placeholder text is shown, never the stored password. Since the
				// handlers return early during load, _box1 and _box2 still hold the real password.
				textBox_pw1.Text = "12345";
				textBox_pw2.Text = "12345";
			}
		}

		public bool PwHasChanged()
		{
			return _bPwChanged;
		}

		void Ok_Click(object sender, EventArgs e)
		{
			if (_box1 != _box2) // "Passwords do not match."
			{
				APEnvironment.MessageService.Error(Strings.Visu_UserMgmt_Passwordmismatch, "VisualManagerEditor_Visu_UserMgmt_Passwordmismatch");
				// Setting None cancels the OK result, so the dialog stays open for another try.
				DialogResult = DialogResult.None;
				return;
			}
			if (_box1 == string.Empty) // "No empty password is allowed - please enter a non empty password."
			{
				APEnvironment.MessageService.Error(Strings.Visu_UserMgmt_NoEmptyPW, "VisualManagerEditor_Visu_UserMgmt_NoEmptyPW");
				DialogResult = DialogResult.None;
				return;
			}
			// If the user never edits either box, _box1 still equals the original password, so no
			// change is reported.
			if (_box1 == _Password)
				_bPwChanged = false;
			else
				_bPwChanged = true;

			_Password = _box1;
		}
		void textBox_pw1_TextChanged(object sender, EventArgs e)
		{
			if (_bDuringLoad)
				return;
			_box1 = textBox_pw1.Text;
		}

		void textBox_pw2_TextChanged(object sender, EventArgs e)
		{
			if (_bDuringLoad)
				return;
			_box2 = textBox_pw2.Text;
		}
	}
}
