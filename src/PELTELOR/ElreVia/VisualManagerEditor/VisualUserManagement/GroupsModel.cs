/*
 * Tree-table model with two columns: a group name and an "assigned" checkbox, with one root
 * GroupsNode per group. Initialize creates the nodes in input order and keeps them in an array
 * that GetAllNodes returns. A node calls UpdateNode after its checkbox changes, so the view
 * receives a changed notification. The model also holds an edited-row index that is set from
 * outside and starts at -1.
 */
namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement {
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core;


	public class GroupsModel : DefaultTreeTableModel
	{

		#region Public Methods

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="T:GroupsModel"/> class.
		/// </summary>
		public GroupsModel() {
			// Column order must match GroupsNode.COLIDX_GROUP (0) and COLIDX_SELECTED (1), because
			// GetValue and SetValue switch on those indices.
			AddColumn(Strings.Groups, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
			AddColumn(Strings.Assigned, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
		}
		#endregion Constructor

		public void Initialize(List<string> groups, List<bool> selections) {
			Debug.Assert(groups.Count == selections.Count);

			// nodes stays null until this runs, so GetAllNodes returns null before Initialize.
			this.nodes = new GroupsNode[groups.Count];
			for (int i = 0; i < groups.Count; i++) {
				GroupsNode node = new GroupsNode(groups[i], selections[i], this);
				this.AddRootNode(node);
				this.nodes[i] = node;
			}
		}
		/// <summary> Raise a changed notification. </summary>
		public void UpdateNode(GroupsNode node) {
			// The event carries the node's position among the root nodes, as reported by
			// Sentinel.GetIndex.
			this.RaiseChanged(new TreeTableModelEventArgs(this.Sentinel, this.Sentinel.GetIndex(node), node));
		}


		public GroupsNode[] GetAllNodes() {
			// Returns the internal array itself, so a caller sees the same node objects that the
			// view edits.
			return nodes;
		}

		#region Index Handling

		public void SetChangedNodeIndex(int index) {
			this._iIndex = index;
		}

		public int GetChangedNodeIndex() {
			return this._iIndex;
		}

		#endregion Index Handling
		#endregion Public Methods

		#region Implementation
		private GroupsNode[] nodes;
		private int _iIndex = -1;
		#endregion Implementation



	}
}
