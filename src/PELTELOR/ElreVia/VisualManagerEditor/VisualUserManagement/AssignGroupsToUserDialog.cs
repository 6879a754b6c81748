/*
 * Shows one row per group, each with a checkbox, in a tree-table view, and reports which groups
 * are checked. The constructor builds a GroupsModel from two parallel lists, where name i pairs
 * with flag i, and attaches it to the view. Checkbox edits reach the nodes through
 * GroupsNode.SetValue. SelectedGroups reads the nodes' current state each time it is read. The OK
 * and Cancel buttons set DialogResult, so a caller can read SelectedGroups after ShowDialog
 * returns OK.
 */
namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core;


	public class AssignGroupsToUserDialog : System.Windows.Forms.Form
	{
		#region Members
		// required designer variable
		private System.ComponentModel.Container components = null;

		private TreeTableView _ttvGroups;
		private System.Windows.Forms.Button button_cancel;
		private System.Windows.Forms.Button button_ok;
		/// <summary>
		/// Owns the GroupsNode instances that SelectedGroups and the AfterEdit handler both read.
		/// </summary>
		private GroupsModel _assignModel;
		#endregion Members

		#region Constructor

		/// <summary>
		/// groups and selections must have the same length. Initialize only Debug.Asserts this, so
		/// in a release build a shorter selections list throws ArgumentOutOfRangeException and
		/// extra selections are ignored.
		/// </summary>
		public AssignGroupsToUserDialog(List<string> groups, List<bool> selections) {
			InitializeComponent();
			_assignModel = new GroupsModel();
			_assignModel.Initialize(groups, selections);
			// InitializeComponent left Model null, so the view stays empty until this assignment.
			_ttvGroups.Model = _assignModel;
		}
		#endregion Constructor

		#region Public Properties
		/// <summary>
		/// Gets the selected groups.
		/// </summary>
		/// <value>The selected groups.</value>
		public List<string> SelectedGroups {
			get {
				// The same list instance is cleared and refilled on every read, so a list returned
				// earlier changes when the property is read again.
				this._groups.Clear();
				GroupsNode[] gnodes = _assignModel.GetAllNodes();
				foreach (GroupsNode node in gnodes) {
					if (node.IsSelected()) {
						this._groups.Add(node.GetNodeGroupname());
					}
				}
				return _groups;
			}
		}
		#endregion Public Properties


		#region Implementation

		#region Eventhandler

		private readonly List<string> _groups = new List<string>();
		/// <summary>
		/// Expects the arguments raised by AfterEdit to be TreeTableViewEditEventArgs. It stores
		/// the edited row's index in the model, where GetChangedNodeIndex returns it.
		/// </summary>
		public void _ttvGroups_AfterEdit(object sender, EventArgs e) {
			int index = (e as TreeTableViewEditEventArgs).Node.Index;
			((GroupsModel)_ttvGroups.Model).SetChangedNodeIndex(index);
		}

		#endregion Eventhandler
		#endregion Implementation


		#region WindowsFormsDesigner generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AssignGroupsToUserDialog));
			this._ttvGroups = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.button_cancel = new System.Windows.Forms.Button();
			this.button_ok = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _ttvGroups
			// 
			this._ttvGroups.AllowColumnReorder = false;
			this._ttvGroups.AutoRestoreSelection = false;
			this._ttvGroups.BackColor = System.Drawing.SystemColors.Window;
			this._ttvGroups.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvGroups.DoNotShrinkColumnsAutomatically = true;
			this._ttvGroups.ForceFocusOnClick = true;
			this._ttvGroups.GridLines = false;
			this._ttvGroups.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._ttvGroups.ImmediateEdit = true;
			this._ttvGroups.Indent = 20;
			this._ttvGroups.KeepColumnWidthsAdjusted = true;
			resources.ApplyResources(this._ttvGroups, "_ttvGroups");
			this._ttvGroups.Model = null;
			this._ttvGroups.MultiSelect = false;
			this._ttvGroups.Name = "_ttvGroups";
			this._ttvGroups.NoSearchStrings = false;
			this._ttvGroups.OnlyWhenFocused = false;
			this._ttvGroups.OpenEditOnDblClk = false;
			this._ttvGroups.ReadOnly = false;
			this._ttvGroups.Scrollable = true;
			this._ttvGroups.ShowLines = true;
			this._ttvGroups.ShowPlusMinus = true;
			this._ttvGroups.ShowRootLines = true;
			this._ttvGroups.ToggleOnDblClk = false;
			this._ttvGroups.AfterEdit += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._ttvGroups_AfterEdit);
			// 
			// button_cancel
			// 
			resources.ApplyResources(this.button_cancel, "button_cancel");
			this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button_cancel.Name = "button_cancel";
			this.button_cancel.UseVisualStyleBackColor = true;
			// 
			// button_ok
			// 
			resources.ApplyResources(this.button_ok, "button_ok");
			this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button_ok.Name = "button_ok";
			this.button_ok.UseVisualStyleBackColor = true;
			// 
			// AssignGroupsToUserDialog
			// 
			this.AcceptButton = this.button_ok;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button_cancel;
			this.Controls.Add(this.button_ok);
			this.Controls.Add(this.button_cancel);
			this.Controls.Add(this._ttvGroups);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AssignGroupsToUserDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}
		#endregion
		#endregion WindowsFormsDesigner generated code
	}
}
