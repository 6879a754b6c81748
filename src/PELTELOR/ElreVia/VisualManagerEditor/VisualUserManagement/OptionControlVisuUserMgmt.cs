/*
 * Options page for choosing how user management is set up. There are three modes: none, automatic
 * (pick one of the providers found in the primary project), and specify (a comma-separated group
 * list). OnLoad copies the stored mode from OptionsHelper into the radio buttons and fills the
 * combo box and text box, while _bDuringLoad makes the change handlers ignore the events this
 * raises. After loading, each radio, combo or text-box change writes straight back to
 * OptionsHelper. Hovering a control shows the resource string named by its Tag in the description
 * label.
 */
namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement {
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Text;
	using System.Windows;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Core.Utilities;
	using PELTELOR.ElreVia.Core.Projects;
	using PELTELOR.ElreVia.VisualObject;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.ObjectManager;


	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_dlg_options_user_management.htm")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_user_management_options.htm")]
	public class OptionControlVisuUserMgmt : UserControl
	{
		#region Members
		/// <summary> required designer variable </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Created lazily by ItalicFont and reused for the italic hover prompt.
		/// </summary>
		private Font						_italicFont;
		private bool						_bDuringLoad;
		/// <summary>
		/// Parallel to the _comboAuto items: item i's manager Guid sits at index i. It stays null
		/// when no provider is found.
		/// </summary>
		private System.Guid[]				VisuManagerGuids;

		/// <summary> to check, if input is correct </summary> 
		private bool						_bWrongInput;

		#endregion Members
		
		#region constructor
		public OptionControlVisuUserMgmt()
		{
			InitializeComponent();
		}
		#endregion constructor


		/// <summary> Form Load Event </summary>
		private void OnLoad(object sender, System.EventArgs e)
		{
			try {
				// Must be set before the radio Checked and combo SelectedIndex assignments below,
				// because those raise CheckedChanged and SelectedIndexChanged. Without the flag,
				// their handlers would write values back to OptionsHelper during load.
				_bDuringLoad = true;
				Cursor = Cursors.WaitCursor;

				// If the stored value matches none of the three cases, no radio button is checked.
				switch (OptionsHelper.POULibUserMgmtUsage) {
					case POULibUserMgmtUsage.None:
						_radioNoUserMgmt.Checked = true;
						break;
					case POULibUserMgmtUsage.Automatic:
						_radioAutoUserMgmt.Checked = true;
						break;
					case POULibUserMgmtUsage.Specify:
						_radioSpecifyUserMgmt.Checked = true;
						break;
				}

				// initialize controls
				LoadComboBoxAutomaticUserGroups();
				// Setting the text here does not run OnGroupListChanged, because that handler is
				// wired to Validated, not TextChanged.
				LoadTextBoxSpecifyGroupList();

				// enable controls
				UpdateControlStates();

				_descriptionLabel.Font = ItalicFont;
				_descriptionLabel.Text = Strings.Visu_UserMgmt_OptionEditor_Hover;

			} finally {
				Cursor = Cursors.Default;
				// Reset in finally, so the handlers work again even if loading throws.
				_bDuringLoad = false;
			}
		}

		/// <summary> italicfont </summary>
		private Font ItalicFont {
			get {
				if (_italicFont == null) {
					_italicFont = new Font(this.Font, FontStyle.Italic);
				}
				return _italicFont;
			}
		}

		/// <summary> mouse hover over control </summary>
		private void OnMouseEnter(object sender, System.EventArgs e) {
			Control control = sender as Control;
			// Controls without a string Tag leave the label unchanged. The radio button, label and
			// combo box of one mode share a Tag such as "_AutoUserMgmt", so all three show the
			// same text.
			string controlDescription = control != null ? control.Tag as string : null;
			if (controlDescription != null) {
				_descriptionLabel.Font = this.Font;
				// The Tag is used as a resource key into the Strings resources.
				_descriptionLabel.Text = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.VisualManagerEditor.Strings), controlDescription);
			}
		}

		/// <summary> mouse leave control </summary>
		private void OnMouseLeave(object sender, System.EventArgs e) {
			_descriptionLabel.Font = ItalicFont;
			_descriptionLabel.Text = Strings.Visu_UserMgmt_OptionEditor_Hover;
		}

		/// <summary> Handler for radiobutton clicked event </summary>
		private void RadioStateChanged(object sender, EventArgs e) {
			if(_bDuringLoad)
				return;
			
			// A radio button raises CheckedChanged both when it becomes checked and when it
			// becomes unchecked. The Checked tests write only for the newly checked one, so
			// switching from Auto to Specify runs the handler twice but writes once.
			if(sender == (object)_radioAutoUserMgmt) {
				if(_radioAutoUserMgmt.Checked)
					OptionsHelper.POULibUserMgmtUsage = POULibUserMgmtUsage.Automatic;

			} else if (sender == (object)_radioSpecifyUserMgmt) {
				if(_radioSpecifyUserMgmt.Checked)
					OptionsHelper.POULibUserMgmtUsage = POULibUserMgmtUsage.Specify;

			} else if (sender == (object)_radioNoUserMgmt) {
				if(_radioNoUserMgmt.Checked)
					OptionsHelper.POULibUserMgmtUsage = POULibUserMgmtUsage.None;
			} // if-else
			// alle Textboxen freischalten je nach Option
			UpdateControlStates();

		} // RadioStateChangedventHandler

		/// <summary>
		/// Enable/Disable
		/// </summary>
		private void UpdateControlStates() {

			// Reads the stored mode rather than the radio buttons, so the enabled state follows
			// what was actually saved.
			_comboAuto.Enabled = OptionsHelper.POULibUserMgmtUsage == POULibUserMgmtUsage.Automatic;
			_tboxSpecifyGroups.Enabled = OptionsHelper.POULibUserMgmtUsage == POULibUserMgmtUsage.Specify;
		}

		private void OnAutoSelectionChanged(object sender, System.EventArgs e)
		{
			if (_bDuringLoad) return;

			ComboBox combo = sender as ComboBox;
			if (combo == null) return;
			string selectedItem = combo.SelectedItem as string;
			int selectedIndex = combo.SelectedIndex;
			OptionsHelper.POULibUserMgmtUsageAuto = selectedItem;
			// selectedIndex indexes VisuManagerGuids, because combo items and Guid entries are
			// added together in the same order.
			OptionsHelper.POULibUserMgmtManagerGuid = VisuManagerGuids[selectedIndex];

		}

		/// <summary> handles changed grouplist event </summary>
		private void OnGroupListChanged(object sender, System.EventArgs e) {
			if(_bDuringLoad)
				return;
			// Clears the previous error first, so a corrected list shows no error after
			// validation.
			_errorProviderTextbox.SetError(this._tboxSpecifyGroups, string.Empty);

			TextBox textbox = sender as TextBox;
			if(textbox == null)
				return;
			// This local variable hides the control's Text property. Any '#' replacement below is
			// applied to this copy.
			string Text = textbox.Text;
			if (Text == null) {
				return;
			}
			string [] strSplitted = Text.Split(',');
			List<string> ListSepGroups = new List<string>();
			// Reset on every validation, so InputIsCorrect reflects only the latest text.
			_bWrongInput = false;

			// for each grouppath
			for (int i = 0; i < strSplitted.Length; i++) {
				// Tokens are trimmed and empty ones skipped, so "A, ,B" yields A and B.
				string token = strSplitted[i].Trim();
				if (token.Length > 0) {

					// check duplicate
					foreach (string item in ListSepGroups) {
						// The comparison ignores case, so in "Admin, admin" the second token
						// counts as a duplicate. Once set, the flag stays true for the rest of the
						// loop, so later tokens are neither added nor checked again.
						if (item.Equals(token,StringComparison.OrdinalIgnoreCase)) {
							_bWrongInput = true;
							break;
						}
					}

					if(!_bWrongInput) {
						ListSepGroups.Add(token);
					} else {
						_errorProviderTextbox.SetError(this._tboxSpecifyGroups, Strings.Visu_UserMgmt_groupname_Error);
					}
					//cannot begins with #
					if (token[0] == '#') {
						// Replaces every '#' in the whole text, not only the leading one: "#a,b#c"
						// becomes "_a,b_c".
						Text = Text.Replace('#', '_');
						_tboxSpecifyGroups.Text = Text;
						_errorProviderTextbox.SetError(this._tboxSpecifyGroups, Strings.Visu_UserMgmt_NotValidSign);
					}
				}
			}
			// The text is stored whether or not a duplicate was found. InputIsCorrect reports the
			// result of the check.
			OptionsHelper.POULibUserMgmtUsageSpecify = Text;

		}

		/// <summary> initialize ComboBoxItems </summary>
		private void LoadComboBoxAutomaticUserGroups () {
			// -1 means there is no primary project. In that case no searcher is created and
			// Guid.Empty is stored below.
			int prjHandle = -1;
			if(APEnvironment.Engine.Projects.PrimaryProject!= null)
				prjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			AvailableUserManagementSearcher userMgmtSearcher = null;
			IVisuGroupList[] visuGroupList = null;
			if (prjHandle != -1) {
				userMgmtSearcher = new AvailableUserManagementSearcher(prjHandle);
				visuGroupList = userMgmtSearcher.GetCurrentUserMgmtProviders();
			}

			// If the first provider entry is null, the whole list is treated as empty.
			if(visuGroupList != null && visuGroupList[0]!=null) {
				string[] groupPaths = userMgmtSearcher.getGroupPaths();
				Guid[] visuManagerGuids = userMgmtSearcher.getVisuManagerGuids();
				this.VisuManagerGuids = new Guid[visuManagerGuids.Length];
				// check which visu group is active
				string currentActiveTargetVisuUserManagerPath = OptionsHelper.POULibUserMgmtUsageAuto;

				int selectedIndex = -1;

				//add items
				if(visuGroupList != null) {
					// counter advances only for non-null providers. That count indexes groupPaths,
					// visuManagerGuids and the combo items, so combo item i pairs with
					// VisuManagerGuids[i].
					int counter = 0;
					foreach(IVisuGroupList visuGroup in visuGroupList) {
						if(visuGroup!= null) {
							_comboAuto.Items.Add(groupPaths[counter]);
							
							// The match is exact and case-sensitive. If several paths match, the
							// last one wins.
							if(groupPaths[counter].Equals(currentActiveTargetVisuUserManagerPath))
								selectedIndex = counter;
							
							this.VisuManagerGuids[counter] = visuManagerGuids[counter];
							counter++;
						}
					}
				}
				
				// set index
				 if(selectedIndex > -1) {
				 	// This runs while _bDuringLoad is true, so OnAutoSelectionChanged writes
				 	// nothing and the stored Guid is kept. For the same reason, the default branch
				 	// stores item 0's Guid explicitly.
				 	_comboAuto.SelectedIndex = selectedIndex;
				 } else {
					// set default index
					_comboAuto.SelectedIndex = 0;
					OptionsHelper.POULibUserMgmtManagerGuid = VisuManagerGuids[0];
				}

			
			} else {
				// No provider was found, so no manager is stored.
				OptionsHelper.POULibUserMgmtManagerGuid = Guid.Empty;
			}

		}
		/// <summary> initialize grouplist in textbox</summary>
		private void LoadTextBoxSpecifyGroupList () {
			// If the stored list is null, the text box keeps its designer default.
			if(OptionsHelper.POULibUserMgmtUsageSpecify != null) {
				this._tboxSpecifyGroups.Text = OptionsHelper.POULibUserMgmtUsageSpecify;
			}
		}

		/// <summary>
		/// _bWrongInput starts false, so this returns true before any validation has run.
		/// </summary>
		public bool InputIsCorrect() {
			return !_bWrongInput;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Forms Designer generated methods

		private System.Windows.Forms.Label _descriptionLabel;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton _radioAutoUserMgmt;
		private System.Windows.Forms.RadioButton _radioSpecifyUserMgmt;
		private System.Windows.Forms.RadioButton _radioNoUserMgmt;
		private System.Windows.Forms.Label labelAuto;
		private System.Windows.Forms.Label labelSpecify;
		private System.Windows.Forms.ComboBox _comboAuto;
		private System.Windows.Forms.TextBox _tboxSpecifyGroups;
		private System.Windows.Forms.ErrorProvider _errorProviderTextbox;

		#region InitializeComponent
		/// <summary>
		/// This method is required for a Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionControlVisuUserMgmt));
			this._descriptionLabel = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._tboxSpecifyGroups = new System.Windows.Forms.TextBox();
			this._comboAuto = new System.Windows.Forms.ComboBox();
			this.labelSpecify = new System.Windows.Forms.Label();
			this.labelAuto = new System.Windows.Forms.Label();
			this._radioAutoUserMgmt = new System.Windows.Forms.RadioButton();
			this._radioSpecifyUserMgmt = new System.Windows.Forms.RadioButton();
			this._radioNoUserMgmt = new System.Windows.Forms.RadioButton();
			this._errorProviderTextbox = new System.Windows.Forms.ErrorProvider(this.components);
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProviderTextbox)).BeginInit();
			this.SuspendLayout();
			// 
			// _descriptionLabel
			// 
			resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
			this._descriptionLabel.BackColor = System.Drawing.SystemColors.Info;
			this._descriptionLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._descriptionLabel.ForeColor = System.Drawing.SystemColors.InfoText;
			this._descriptionLabel.Name = "_descriptionLabel";
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this._tboxSpecifyGroups);
			this.groupBox1.Controls.Add(this._comboAuto);
			this.groupBox1.Controls.Add(this.labelSpecify);
			this.groupBox1.Controls.Add(this.labelAuto);
			this.groupBox1.Controls.Add(this._radioAutoUserMgmt);
			this.groupBox1.Controls.Add(this._radioSpecifyUserMgmt);
			this.groupBox1.Controls.Add(this._radioNoUserMgmt);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// _tboxSpecifyGroups
			// 
			resources.ApplyResources(this._tboxSpecifyGroups, "_tboxSpecifyGroups");
			this._tboxSpecifyGroups.Name = "_tboxSpecifyGroups";
			this._tboxSpecifyGroups.Tag = "_SpecifyUserMgmt";
			this._tboxSpecifyGroups.MouseEnter += new System.EventHandler(this.OnMouseEnter);
			this._tboxSpecifyGroups.MouseLeave += new System.EventHandler(this.OnMouseLeave);
			this._tboxSpecifyGroups.Validated += new System.EventHandler(this.OnGroupListChanged);
			// 
			// _comboAuto
			// 
			resources.ApplyResources(this._comboAuto, "_comboAuto");
			this._comboAuto.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboAuto.FormattingEnabled = true;
			this._comboAuto.Name = "_comboAuto";
			this._comboAuto.Tag = "_AutoUserMgmt";
			this._comboAuto.SelectedIndexChanged += new System.EventHandler(this.OnAutoSelectionChanged);
			this._comboAuto.MouseEnter += new System.EventHandler(this.OnMouseEnter);
			this._comboAuto.MouseLeave += new System.EventHandler(this.OnMouseLeave);
			// 
			// labelSpecify
			// 
			resources.ApplyResources(this.labelSpecify, "labelSpecify");
			this.labelSpecify.Name = "labelSpecify";
			this.labelSpecify.Tag = "_SpecifyUserMgmt";
			this.labelSpecify.MouseEnter += new System.EventHandler(this.OnMouseEnter);
			this.labelSpecify.MouseLeave += new System.EventHandler(this.OnMouseLeave);
			// 
			// labelAuto
			// 
			resources.ApplyResources(this.labelAuto, "labelAuto");
			this.labelAuto.Name = "labelAuto";
			this.labelAuto.Tag = "_AutoUserMgmt";
			this.labelAuto.MouseEnter += new System.EventHandler(this.OnMouseEnter);
			this.labelAuto.MouseLeave += new System.EventHandler(this.OnMouseLeave);
			// 
			// _radioAutoUserMgmt
			// 
			resources.ApplyResources(this._radioAutoUserMgmt, "_radioAutoUserMgmt");
			this._radioAutoUserMgmt.Name = "_radioAutoUserMgmt";
			this._radioAutoUserMgmt.TabStop = true;
			this._radioAutoUserMgmt.Tag = "_AutoUserMgmt";
			this._radioAutoUserMgmt.UseVisualStyleBackColor = true;
			this._radioAutoUserMgmt.CheckedChanged += new System.EventHandler(this.RadioStateChanged);
			this._radioAutoUserMgmt.MouseEnter += new System.EventHandler(this.OnMouseEnter);
			this._radioAutoUserMgmt.MouseLeave += new System.EventHandler(this.OnMouseLeave);
			// 
			// _radioSpecifyUserMgmt
			// 
			resources.ApplyResources(this._radioSpecifyUserMgmt, "_radioSpecifyUserMgmt");
			this._radioSpecifyUserMgmt.Name = "_radioSpecifyUserMgmt";
			this._radioSpecifyUserMgmt.TabStop = true;
			this._radioSpecifyUserMgmt.Tag = "_SpecifyUserMgmt";
			this._radioSpecifyUserMgmt.UseVisualStyleBackColor = true;
			this._radioSpecifyUserMgmt.CheckedChanged += new System.EventHandler(this.RadioStateChanged);
			this._radioSpecifyUserMgmt.MouseEnter += new System.EventHandler(this.OnMouseEnter);
			this._radioSpecifyUserMgmt.MouseLeave += new System.EventHandler(this.OnMouseLeave);
			// 
			// _radioNoUserMgmt
			// 
			resources.ApplyResources(this._radioNoUserMgmt, "_radioNoUserMgmt");
			this._radioNoUserMgmt.Name = "_radioNoUserMgmt";
			this._radioNoUserMgmt.TabStop = true;
			this._radioNoUserMgmt.Tag = "_NoUserMgmt";
			this._radioNoUserMgmt.UseVisualStyleBackColor = true;
			this._radioNoUserMgmt.CheckedChanged += new System.EventHandler(this.RadioStateChanged);
			this._radioNoUserMgmt.MouseEnter += new System.EventHandler(this.OnMouseEnter);
			this._radioNoUserMgmt.MouseLeave += new System.EventHandler(this.OnMouseLeave);
			// 
			// _errorProviderTextbox
			// 
			this._errorProviderTextbox.ContainerControl = this;
			// 
			// OptionControlVisuUserMgmt
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this._descriptionLabel);
			resources.ApplyResources(this, "$this");
			this.Name = "OptionControlVisuUserMgmt";
			this.Load += new System.EventHandler(this.OnLoad);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProviderTextbox)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#endregion		
	}
}
