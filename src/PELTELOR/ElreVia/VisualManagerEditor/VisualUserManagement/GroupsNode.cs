namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement {
	using System;
	using System.Drawing;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core;


	/// <summary>
	/// One group row. It has no parent and no children, so the tree stays a flat list of root
	/// nodes.
	/// </summary>
	public class GroupsNode : ITreeTableNode
	{
		#region Members

		private readonly GroupsModel			_model;
		private readonly string					_groupname;
		private bool							_bSelected;
		private static readonly Image			IMAGE_GROUP;

		// value columns
		public const int						COLIDX_GROUP			= 0;
		public const int						COLIDX_SELECTED			= 1;

		#endregion Members


		#region Constructor
		/// <summary>
		/// The icon is loaded once and shared by all group rows.
		/// </summary>
		static GroupsNode() {
			IMAGE_GROUP = Bitmap.FromHicon(((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(
													typeof(GroupsNode), "PELTELOR.ElreVia.VisualManagerEditor.Resources.UsersAndGroupsSmall.ico").Handle);
		}
		/// <summary> Initializes a new instance of the GroupsNode class. </summary>
		public GroupsNode(string group, bool bSelected, GroupsModel model) {
			_groupname = group;
			_bSelected =bSelected;
			_model = model;
		}
		#endregion Constructor



		#region Public Properties

		#region ITreeTableNode Members
		/// <summary> Get the Value for the specified column in the table view. </summary>
		public object GetValue(int nColumnIndex) {
			switch (nColumnIndex) {
				case COLIDX_GROUP:
					return new IconLabelTreeTableViewCellData(IMAGE_GROUP, _groupname);
				case COLIDX_SELECTED:
					return _bSelected;
				default:
					return null;
			}
		}


		/// <summary> Set the value of the specified column in the table view.  </summary>
		public void SetValue(int nColumnIndex, object value) {
			// Only the checkbox column can be written, matching IsEditable. value must be a bool,
			// or the cast throws InvalidCastException. The model is notified so the row redraws.
			if (nColumnIndex == COLIDX_SELECTED) {
				_bSelected = (bool) value;
				_model.UpdateNode(this);
			} else {
				throw new System.ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		/// <summary> Check, if node has child nodes </summary>
		public bool HasChildren {
			get {
				return false;
			}
		}


		/// <summary> Get the number of child nodes </summary>
		public int ChildCount {
			get {
				return 0;
			}
		}


		/// <summary> get index of the specified node in list. </summary>
		public int GetIndex(ITreeTableNode node) {
			// All nodes are roots, so the index is looked up on the model's sentinel.
			return _model.Sentinel.GetIndex(node);
		}


		/// <summary> Swap two child nodes </summary>
		public void SwapChildren(int nIndex1, int nIndex2) {
		}


		/// <summary> Get  node child node. </summary>
		public ITreeTableNode GetChild(int nIndex) {
			throw new System.ArgumentNullException("NoChild");
		}


		/// <summary> Specify, weather specified column is editable </summary>
		public bool IsEditable(int nColumnIndex) {
			// The group name is read-only. Every other column index reports editable.
			if (nColumnIndex == COLIDX_GROUP) {
				return false;
			}
			return true;
		}


		/// <summary> Root nodes have no parent </summary>
		public ITreeTableNode Parent {
			get {
				return null;
			}
		}

		public bool IsSelected() {
			return _bSelected;
		}

		public string GetNodeGroupname() {
			return _groupname;
		}
		#endregion
		#endregion Public Properties

	}
}
