using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
    /// <summary>
    /// Editor that maps a group to a name. The model's own groups are listed first without an icon,
    /// then its RTS groups with the parent's group icon.
    /// </summary>
    public class ComboBoxMappingTreeTableViewEditor : ITreeTableViewEditor
    {
        #region Fields
        private IconComboBox _comboBox;
        private readonly VisuUserManagementPage _parent;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Reference to management that created this editor.</param>
        public ComboBoxMappingTreeTableViewEditor(VisuUserManagementPage parent)
        {
            _parent = parent;
        }
        #endregion

        #region Interface ITreeTableViewEditor
        /// <summary>
        /// Begins cell editing, creating the required control.
        /// </summary>
        /// <param name="node">The node for which editing should begin.</param>
        /// <param name="nColumnIndex">The column for which editing should begin.</param>
        /// <param name="cImmediate">In case the user pressed a letter key to start editing, this letter will be passed in this argument.</param>            
        /// <returns>The created control</returns>        
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // A null node ends up in the same ArgumentException as a node that has no view.
            TreeTableView view = node?.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }
            // The cast throws InvalidCastException for a model node that is not a VisuGroupNode,
            // before the null check is reached.
            VisuGroupNode model = (VisuGroupNode)view.GetModelNode(node);
            if (model == null)
            {
                throw new ArgumentException("The node is not associated to a model node.");
            }

            _comboBox = new IconComboBox();
            _comboBox.BackColor = view.BackColor;
            _comboBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellOnly);
            // DropDown style lets the user type a name that is not in the list; AcceptEdit returns
            // that text unchecked.
            _comboBox.DropDownStyle = ComboBoxStyle.DropDown;
            _comboBox.Font = view.Font;
            _comboBox.ForeColor = view.ForeColor;
            _comboBox.IntegralHeight = true;
            // Left unsorted so own groups stay ahead of RTS groups.
            _comboBox.Sorted = false;

            foreach (String s in model.OwnGroups)
            {
                IconComboBoxItem list_item = new IconComboBoxItem(s);
                _comboBox.Items.Add(list_item);
            }
            Icon group_icon = _parent.RtsGroupIcon;
            foreach (String s in model.RtsGroups)
            {
                IconComboBoxItem list_item = new IconComboBoxItem(s, group_icon, 0);
                _comboBox.Items.Add(list_item);
            }

            String val = string.Empty;
            IconLabelTreeTableViewCellData cellData = node.CellValues[nColumnIndex] as IconLabelTreeTableViewCellData;
            if (cellData != null)
            {
                val = cellData.Label.ToString();
            }
            // FindStringExact yields -1 for an empty or unknown label, which leaves nothing
            // selected.
            _comboBox.SelectedIndex = _comboBox.FindStringExact(val);            
            return _comboBox;
        }

        /// <summary>
        /// Ends cell editing, but accepts the new value, if it's valid.
        /// Can be called only if there's a control created for the given cell.
        /// </summary>
        /// <param name="node">The node which is currently edited.</param>
        /// <param name="control">The control instance that is used to edit the value.</param>
        /// <returns>The value associated with the cell or NULL if an invalid value/values has/have been entered.</returns>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            return (control as IconComboBox).Text;            
        }

        /// <summary>
        /// Called when the user has clicked an already selected cell.
        /// </summary>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // Always false for this editor, unlike the dialog-based editors, which return true.
            return false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Access for combobox
        /// </summary>
        public IconComboBox Combo {
            // Control from the most recent BeginEdit; null until the first edit starts.
            get { return _comboBox; }
        }

        #endregion
    }
}
