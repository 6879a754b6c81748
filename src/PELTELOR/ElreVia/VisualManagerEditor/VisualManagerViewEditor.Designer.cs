namespace PELTELOR.ElreVia.VisualManagerEditor
{
    partial class VisualManagerViewEditor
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
            this._cbUseCurrentVisuGlobally = new System.Windows.Forms.CheckBox();
            this._lbStyle = new System.Windows.Forms.Label();
            this._cbStyle = new System.Windows.Forms.ComboBox();
            this._cbDisplayAllStyleVersions = new System.Windows.Forms.CheckBox();
            this._lbLanguage = new System.Windows.Forms.Label();
            this._tbLanguage = new System.Windows.Forms.TextBox();
            this._cbUseInputWithLimits = new System.Windows.Forms.CheckBox();
            this._cbTouchHandling = new System.Windows.Forms.CheckBox();
            this._cbSemiTransparency = new System.Windows.Forms.CheckBox();
            this._lbInitializationCode = new System.Windows.Forms.Label();
            this._iecInitializationCode = new SingleLineIECTextEditorControl();
            this._cbExtendedSettings = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _cbUseCurrentVisuGlobally
            // 
            this._cbUseCurrentVisuGlobally.Location = new System.Drawing.Point(12, 12);
            this._cbUseCurrentVisuGlobally.Size = new System.Drawing.Size(400, 24);
            this._cbUseCurrentVisuGlobally.Name = "_cbUseCurrentVisuGlobally";
            this._cbUseCurrentVisuGlobally.Text = Strings.CurrentVisu;
            this._cbUseCurrentVisuGlobally.UseVisualStyleBackColor = true;
            this._cbUseCurrentVisuGlobally.CheckedChanged += new System.EventHandler(this._cbUseCurrentVisuGlobally_CheckedChanged);
            // 
            // _lbStyle
            // 
            this._lbStyle.Location = new System.Drawing.Point(12, 45);
            this._lbStyle.Size = new System.Drawing.Size(250, 20);
            this._lbStyle.Name = "_lbStyle";
            this._lbStyle.Text = Strings.SelectedStyle;
            // 
            // _cbStyle
            // 
            this._cbStyle.Location = new System.Drawing.Point(272, 42);
            this._cbStyle.Size = new System.Drawing.Size(300, 22);
            this._cbStyle.Name = "_cbStyle";
            this._cbStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbStyle.SelectedIndexChanged += new System.EventHandler(this._cbStyle_SelectedIndexChanged);
            // 
            // _cbDisplayAllStyleVersions
            // 
            this._cbDisplayAllStyleVersions.Location = new System.Drawing.Point(12, 72);
            this._cbDisplayAllStyleVersions.Size = new System.Drawing.Size(400, 24);
            this._cbDisplayAllStyleVersions.Name = "_cbDisplayAllStyleVersions";
            this._cbDisplayAllStyleVersions.Text = Strings.DisplayAllStyleVersions;
            this._cbDisplayAllStyleVersions.UseVisualStyleBackColor = true;
            this._cbDisplayAllStyleVersions.CheckedChanged += new System.EventHandler(this._cbDisplayAllStyleVersions_CheckedChanged);
            // 
            // _lbLanguage
            // 
            this._lbLanguage.Location = new System.Drawing.Point(12, 105);
            this._lbLanguage.Size = new System.Drawing.Size(250, 20);
            this._lbLanguage.Name = "_lbLanguage";
            this._lbLanguage.Text = Strings.SelectedLanguage;
            // 
            // _tbLanguage
            // 
            this._tbLanguage.Location = new System.Drawing.Point(272, 102);
            this._tbLanguage.Size = new System.Drawing.Size(300, 22);
            this._tbLanguage.Name = "_tbLanguage";
            this._tbLanguage.TextChanged += new System.EventHandler(this._tbLanguage_TextChanged);
            // 
            // _cbUseInputWithLimits
            // 
            this._cbUseInputWithLimits.Location = new System.Drawing.Point(12, 132);
            this._cbUseInputWithLimits.Size = new System.Drawing.Size(400, 24);
            this._cbUseInputWithLimits.Name = "_cbUseInputWithLimits";
            this._cbUseInputWithLimits.Text = Strings.UseTextInputWithLimits;
            this._cbUseInputWithLimits.UseVisualStyleBackColor = true;
            this._cbUseInputWithLimits.CheckedChanged += new System.EventHandler(this._cbUseInputWithLimits_CheckedChanged);
            // 
            // _cbTouchHandling
            // 
            this._cbTouchHandling.Location = new System.Drawing.Point(12, 162);
            this._cbTouchHandling.Size = new System.Drawing.Size(400, 24);
            this._cbTouchHandling.Name = "_cbTouchHandling";
            this._cbTouchHandling.Text = Strings.SupportTouchInput;
            this._cbTouchHandling.UseVisualStyleBackColor = true;
            this._cbTouchHandling.CheckedChanged += new System.EventHandler(this._cbTouchHandling_CheckedChanged);
            // 
            // _cbSemiTransparency
            // 
            this._cbSemiTransparency.Location = new System.Drawing.Point(12, 192);
            this._cbSemiTransparency.Size = new System.Drawing.Size(400, 24);
            this._cbSemiTransparency.Name = "_cbSemiTransparency";
            this._cbSemiTransparency.Text = Strings.SupportSemiTransparency;
            this._cbSemiTransparency.UseVisualStyleBackColor = true;
            this._cbSemiTransparency.CheckedChanged += new System.EventHandler(this._cbSemiTransparency_CheckedChanged);
            // 
            // _lbInitializationCode
            // 
            this._lbInitializationCode.Location = new System.Drawing.Point(12, 225);
            this._lbInitializationCode.Size = new System.Drawing.Size(250, 20);
            this._lbInitializationCode.Name = "_lbInitializationCode";
            this._lbInitializationCode.Text = Strings.NotificationAfterVisuInitialization;
            // 
            // _iecInitializationCode
            // 
            this._iecInitializationCode.Location = new System.Drawing.Point(272, 222);
            this._iecInitializationCode.Size = new System.Drawing.Size(300, 22);
            this._iecInitializationCode.Name = "_iecInitializationCode";
            // 
            // _cbExtendedSettings
            // 
            this._cbExtendedSettings.Location = new System.Drawing.Point(12, 252);
            this._cbExtendedSettings.Size = new System.Drawing.Size(400, 24);
            this._cbExtendedSettings.Name = "_cbExtendedSettings";
            this._cbExtendedSettings.Text = Strings.AdvancedSettings;
            this._cbExtendedSettings.UseVisualStyleBackColor = true;
            this._cbExtendedSettings.CheckedChanged += new System.EventHandler(this._cbExtendedSettings_CheckedChanged);
            // 
            // VisualManagerViewEditor
            // 
            this.Controls.Add(this._cbUseCurrentVisuGlobally);
            this.Controls.Add(this._lbStyle);
            this.Controls.Add(this._cbStyle);
            this.Controls.Add(this._cbDisplayAllStyleVersions);
            this.Controls.Add(this._lbLanguage);
            this.Controls.Add(this._tbLanguage);
            this.Controls.Add(this._cbUseInputWithLimits);
            this.Controls.Add(this._cbTouchHandling);
            this.Controls.Add(this._cbSemiTransparency);
            this.Controls.Add(this._lbInitializationCode);
            this.Controls.Add(this._iecInitializationCode);
            this.Controls.Add(this._cbExtendedSettings);
            this.AutoScroll = true;
            this.Name = "VisualManagerViewEditor";
            this.Size = new System.Drawing.Size(700, 294);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox _cbUseCurrentVisuGlobally;
        private System.Windows.Forms.Label _lbStyle;
        private System.Windows.Forms.ComboBox _cbStyle;
        private System.Windows.Forms.CheckBox _cbDisplayAllStyleVersions;
        private System.Windows.Forms.Label _lbLanguage;
        private System.Windows.Forms.TextBox _tbLanguage;
        private System.Windows.Forms.CheckBox _cbUseInputWithLimits;
        private System.Windows.Forms.CheckBox _cbTouchHandling;
        private System.Windows.Forms.CheckBox _cbSemiTransparency;
        private System.Windows.Forms.Label _lbInitializationCode;
        private SingleLineIECTextEditorControl _iecInitializationCode;
        private System.Windows.Forms.CheckBox _cbExtendedSettings;
    }
}
