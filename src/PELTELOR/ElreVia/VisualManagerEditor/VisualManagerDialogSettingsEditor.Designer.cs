namespace PELTELOR.ElreVia.VisualManagerEditor
{
    partial class VisualManagerDialogSettingsEditor
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this._gbUserManagementDialogs = new System.Windows.Forms.GroupBox();
            this._lbLoginDialog = new System.Windows.Forms.Label();
            this._cbLoginDialog = new System.Windows.Forms.ComboBox();
            this._lbChangePasswordDialog = new System.Windows.Forms.Label();
            this._cbChangePasswordDialog = new System.Windows.Forms.ComboBox();
            this._lbChangeConfigDialog = new System.Windows.Forms.Label();
            this._cbChangeConfigDialog = new System.Windows.Forms.ComboBox();
            this._gbInputDialogs = new System.Windows.Forms.GroupBox();
            this._lbNumpadDialog = new System.Windows.Forms.Label();
            this._cbNumpadDialog = new System.Windows.Forms.ComboBox();
            this._lbKeypadDialog = new System.Windows.Forms.Label();
            this._cbKeypadDialog = new System.Windows.Forms.ComboBox();
            this._lbInputWithLimitsDialog = new System.Windows.Forms.Label();
            this._cbInputWithLimitsDialog = new System.Windows.Forms.ComboBox();
            this._gbNumpadKeypadPosition = new System.Windows.Forms.GroupBox();
            this._lbOpenType = new System.Windows.Forms.Label();
            this._cbOpenType = new System.Windows.Forms.ComboBox();
            this._lbPositionX = new System.Windows.Forms.Label();
            this._tbPositionX = new System.Windows.Forms.TextBox();
            this._lbPositionY = new System.Windows.Forms.Label();
            this._tbPositionY = new System.Windows.Forms.TextBox();
            this._gbUserManagementDialogs.SuspendLayout();
            this._gbInputDialogs.SuspendLayout();
            this._gbNumpadKeypadPosition.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gbUserManagementDialogs
            // 
            this._gbUserManagementDialogs.Location = new System.Drawing.Point(8, 8);
            this._gbUserManagementDialogs.Size = new System.Drawing.Size(590, 120);
            this._gbUserManagementDialogs.Name = "_gbUserManagementDialogs";
            this._gbUserManagementDialogs.Text = Strings.UserManagement;
            // 
            // _lbLoginDialog
            // 
            this._lbLoginDialog.Location = new System.Drawing.Point(12, 25);
            this._lbLoginDialog.Size = new System.Drawing.Size(250, 20);
            this._lbLoginDialog.Name = "_lbLoginDialog";
            this._lbLoginDialog.Text = Strings.LoginDialog;
            // 
            // _cbLoginDialog
            // 
            this._cbLoginDialog.Location = new System.Drawing.Point(270, 22);
            this._cbLoginDialog.Size = new System.Drawing.Size(300, 22);
            this._cbLoginDialog.Name = "_cbLoginDialog";
            this._cbLoginDialog.TextChanged += new System.EventHandler(this._cbLoginDialog_TextChanged);
            this._gbUserManagementDialogs.Controls.Add(this._lbLoginDialog);
            this._gbUserManagementDialogs.Controls.Add(this._cbLoginDialog);
            // 
            // _lbChangePasswordDialog
            // 
            this._lbChangePasswordDialog.Location = new System.Drawing.Point(12, 55);
            this._lbChangePasswordDialog.Size = new System.Drawing.Size(250, 20);
            this._lbChangePasswordDialog.Name = "_lbChangePasswordDialog";
            this._lbChangePasswordDialog.Text = Strings.ChangePasswordDialog;
            // 
            // _cbChangePasswordDialog
            // 
            this._cbChangePasswordDialog.Location = new System.Drawing.Point(270, 52);
            this._cbChangePasswordDialog.Size = new System.Drawing.Size(300, 22);
            this._cbChangePasswordDialog.Name = "_cbChangePasswordDialog";
            this._cbChangePasswordDialog.TextChanged += new System.EventHandler(this._cbChangePasswordDialog_TextChanged);
            this._gbUserManagementDialogs.Controls.Add(this._lbChangePasswordDialog);
            this._gbUserManagementDialogs.Controls.Add(this._cbChangePasswordDialog);
            // 
            // _lbChangeConfigDialog
            // 
            this._lbChangeConfigDialog.Location = new System.Drawing.Point(12, 85);
            this._lbChangeConfigDialog.Size = new System.Drawing.Size(250, 20);
            this._lbChangeConfigDialog.Name = "_lbChangeConfigDialog";
            this._lbChangeConfigDialog.Text = Strings.ChangeConfigDialog;
            // 
            // _cbChangeConfigDialog
            // 
            this._cbChangeConfigDialog.Location = new System.Drawing.Point(270, 82);
            this._cbChangeConfigDialog.Size = new System.Drawing.Size(300, 22);
            this._cbChangeConfigDialog.Name = "_cbChangeConfigDialog";
            this._cbChangeConfigDialog.TextChanged += new System.EventHandler(this._cbChangeConfigDialog_TextChanged);
            this._gbUserManagementDialogs.Controls.Add(this._lbChangeConfigDialog);
            this._gbUserManagementDialogs.Controls.Add(this._cbChangeConfigDialog);
            // 
            // _gbInputDialogs
            // 
            this._gbInputDialogs.Location = new System.Drawing.Point(8, 136);
            this._gbInputDialogs.Size = new System.Drawing.Size(590, 120);
            this._gbInputDialogs.Name = "_gbInputDialogs";
            this._gbInputDialogs.Text = Strings.Dialogs;
            // 
            // _lbNumpadDialog
            // 
            this._lbNumpadDialog.Location = new System.Drawing.Point(12, 25);
            this._lbNumpadDialog.Size = new System.Drawing.Size(250, 20);
            this._lbNumpadDialog.Name = "_lbNumpadDialog";
            this._lbNumpadDialog.Text = Strings.Numpad;
            // 
            // _cbNumpadDialog
            // 
            this._cbNumpadDialog.Location = new System.Drawing.Point(270, 22);
            this._cbNumpadDialog.Size = new System.Drawing.Size(300, 22);
            this._cbNumpadDialog.Name = "_cbNumpadDialog";
            this._cbNumpadDialog.TextChanged += new System.EventHandler(this._cbNumpadDialog_TextChanged);
            this._gbInputDialogs.Controls.Add(this._lbNumpadDialog);
            this._gbInputDialogs.Controls.Add(this._cbNumpadDialog);
            // 
            // _lbKeypadDialog
            // 
            this._lbKeypadDialog.Location = new System.Drawing.Point(12, 55);
            this._lbKeypadDialog.Size = new System.Drawing.Size(250, 20);
            this._lbKeypadDialog.Name = "_lbKeypadDialog";
            this._lbKeypadDialog.Text = Strings.Keypad;
            // 
            // _cbKeypadDialog
            // 
            this._cbKeypadDialog.Location = new System.Drawing.Point(270, 52);
            this._cbKeypadDialog.Size = new System.Drawing.Size(300, 22);
            this._cbKeypadDialog.Name = "_cbKeypadDialog";
            this._cbKeypadDialog.TextChanged += new System.EventHandler(this._cbKeypadDialog_TextChanged);
            this._gbInputDialogs.Controls.Add(this._lbKeypadDialog);
            this._gbInputDialogs.Controls.Add(this._cbKeypadDialog);
            // 
            // _lbInputWithLimitsDialog
            // 
            this._lbInputWithLimitsDialog.Location = new System.Drawing.Point(12, 85);
            this._lbInputWithLimitsDialog.Size = new System.Drawing.Size(250, 20);
            this._lbInputWithLimitsDialog.Name = "_lbInputWithLimitsDialog";
            this._lbInputWithLimitsDialog.Text = Strings.TextInputWithLimits;
            // 
            // _cbInputWithLimitsDialog
            // 
            this._cbInputWithLimitsDialog.Location = new System.Drawing.Point(270, 82);
            this._cbInputWithLimitsDialog.Size = new System.Drawing.Size(300, 22);
            this._cbInputWithLimitsDialog.Name = "_cbInputWithLimitsDialog";
            this._cbInputWithLimitsDialog.TextChanged += new System.EventHandler(this._cbInputWithLimitsDialog_TextChanged);
            this._gbInputDialogs.Controls.Add(this._lbInputWithLimitsDialog);
            this._gbInputDialogs.Controls.Add(this._cbInputWithLimitsDialog);
            // 
            // _gbNumpadKeypadPosition
            // 
            this._gbNumpadKeypadPosition.Location = new System.Drawing.Point(8, 264);
            this._gbNumpadKeypadPosition.Size = new System.Drawing.Size(590, 120);
            this._gbNumpadKeypadPosition.Name = "_gbNumpadKeypadPosition";
            this._gbNumpadKeypadPosition.Text = Strings.GlobalNumpadKeypadOpenType;
            // 
            // _lbOpenType
            // 
            this._lbOpenType.Location = new System.Drawing.Point(12, 25);
            this._lbOpenType.Size = new System.Drawing.Size(250, 20);
            this._lbOpenType.Name = "_lbOpenType";
            this._lbOpenType.Text = Strings.GlobalNumpadKeypadOpenType;
            // 
            // _cbOpenType
            // 
            this._cbOpenType.Location = new System.Drawing.Point(270, 22);
            this._cbOpenType.Size = new System.Drawing.Size(300, 22);
            this._cbOpenType.Name = "_cbOpenType";
            this._cbOpenType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbOpenType.SelectedIndexChanged += new System.EventHandler(this._cbOpenType_SelectedIndexChanged);
            this._gbNumpadKeypadPosition.Controls.Add(this._lbOpenType);
            this._gbNumpadKeypadPosition.Controls.Add(this._cbOpenType);
            // 
            // _lbPositionX
            // 
            this._lbPositionX.Location = new System.Drawing.Point(12, 55);
            this._lbPositionX.Size = new System.Drawing.Size(250, 20);
            this._lbPositionX.Name = "_lbPositionX";
            this._lbPositionX.Text = Strings.GlobalNumpadKeypadPositionX;
            // 
            // _tbPositionX
            // 
            this._tbPositionX.Location = new System.Drawing.Point(270, 52);
            this._tbPositionX.Size = new System.Drawing.Size(300, 22);
            this._tbPositionX.Name = "_tbPositionX";
            this._tbPositionX.TextChanged += new System.EventHandler(this._tbPositionX_TextChanged);
            this._gbNumpadKeypadPosition.Controls.Add(this._lbPositionX);
            this._gbNumpadKeypadPosition.Controls.Add(this._tbPositionX);
            // 
            // _lbPositionY
            // 
            this._lbPositionY.Location = new System.Drawing.Point(12, 85);
            this._lbPositionY.Size = new System.Drawing.Size(250, 20);
            this._lbPositionY.Name = "_lbPositionY";
            this._lbPositionY.Text = Strings.GlobalNumpadKeypadPositionY;
            // 
            // _tbPositionY
            // 
            this._tbPositionY.Location = new System.Drawing.Point(270, 82);
            this._tbPositionY.Size = new System.Drawing.Size(300, 22);
            this._tbPositionY.Name = "_tbPositionY";
            this._tbPositionY.TextChanged += new System.EventHandler(this._tbPositionY_TextChanged);
            this._gbNumpadKeypadPosition.Controls.Add(this._lbPositionY);
            this._gbNumpadKeypadPosition.Controls.Add(this._tbPositionY);
            // 
            // VisualManagerDialogSettingsEditor
            // 
            this.Controls.Add(this._gbUserManagementDialogs);
            this.Controls.Add(this._gbInputDialogs);
            this.Controls.Add(this._gbNumpadKeypadPosition);
            this.AutoScroll = true;
            this.Name = "VisualManagerDialogSettingsEditor";
            this.Size = new System.Drawing.Size(700, 400);
            this._gbUserManagementDialogs.ResumeLayout(false);
            this._gbInputDialogs.ResumeLayout(false);
            this._gbNumpadKeypadPosition.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox _gbUserManagementDialogs;
        private System.Windows.Forms.Label _lbLoginDialog;
        private System.Windows.Forms.ComboBox _cbLoginDialog;
        private System.Windows.Forms.Label _lbChangePasswordDialog;
        private System.Windows.Forms.ComboBox _cbChangePasswordDialog;
        private System.Windows.Forms.Label _lbChangeConfigDialog;
        private System.Windows.Forms.ComboBox _cbChangeConfigDialog;
        private System.Windows.Forms.GroupBox _gbInputDialogs;
        private System.Windows.Forms.Label _lbNumpadDialog;
        private System.Windows.Forms.ComboBox _cbNumpadDialog;
        private System.Windows.Forms.Label _lbKeypadDialog;
        private System.Windows.Forms.ComboBox _cbKeypadDialog;
        private System.Windows.Forms.Label _lbInputWithLimitsDialog;
        private System.Windows.Forms.ComboBox _cbInputWithLimitsDialog;
        private System.Windows.Forms.GroupBox _gbNumpadKeypadPosition;
        private System.Windows.Forms.Label _lbOpenType;
        private System.Windows.Forms.ComboBox _cbOpenType;
        private System.Windows.Forms.Label _lbPositionX;
        private System.Windows.Forms.TextBox _tbPositionX;
        private System.Windows.Forms.Label _lbPositionY;
        private System.Windows.Forms.TextBox _tbPositionY;
    }
}
