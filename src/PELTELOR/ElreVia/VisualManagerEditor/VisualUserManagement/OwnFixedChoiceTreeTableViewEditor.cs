/*
 * Edits a cell whose value is an index into a fixed list of choices, using a read-only drop-down
 * list, and can apply the chosen index to several selected users at once. OneClickEdit records the
 * page's currently selected user model nodes and table nodes. BeginEdit re-selects those table
 * nodes and builds the list. When more than one user is recorded, AcceptEdit writes the chosen
 * index to each of them inside one compound undo action; it also returns the index as the edited
 * cell's value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
    public class OwnFixedChoiceTreeTableViewEditor :  ITreeTableViewEditor
    {
        VisuUserManagementPage _parent;
        /// <summary>
        /// Holds the choices in construction order; a position in this list is the value stored in
        /// the cell.
        /// </summary>
        private LList<object> _items = new LList<object>();
        /// <summary>
        /// Both lists start empty and are replaced only in OneClickEdit, so they hold the selection
        /// seen at its last call.
        /// </summary>
        List<VisuUserNode> lstUserNodes = new List<VisuUserNode>();
        List<TreeTableViewNode> lstViewNodes = new List<TreeTableViewNode>();

        #region Constructors
             /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="items">The items list that the combobox will show when editing starts.</param>
             /// <param name="parent">set VisuUserManagementPage of this edit</param>
        public OwnFixedChoiceTreeTableViewEditor(System.Collections.ICollection items, VisuUserManagementPage parent)
        {
            // Capacity is preset to the source count so the copy loop does not have to grow the
            // list.
            _items.Capacity = items.Count;
            foreach (object item in items)
            {
                _items.Add(item);                
            }
            _parent = parent;

        }
        #endregion

        #region Interface


        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // Selects the table nodes recorded by OneClickEdit again when editing starts.
            foreach (TreeTableViewNode item in lstViewNodes)
            {
               
                item.Selected = true;
            }
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // The cell value must be a boxed int index into _items, since it is unboxed for
            // SelectedIndex. Example: choices [None, Admin, Operator] and value 2 select
            // "Operator".
            object val = node.CellValues[nColumnIndex];

            ComboBox _comboBox = new ComboBox();
            _comboBox.BackColor = view.BackColor;
            _comboBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellOnly);
            // droplist with predefined choices should be read-only
            _comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _comboBox.Font = view.Font;
            _comboBox.ForeColor = view.ForeColor;
            _comboBox.IntegralHeight = true;

            // the strings will not be sorted
            _comboBox.Sorted = false;

            // add items
            foreach (object item in _items)
            {
                // Items are added as strings in _items order, keeping combo index and list
                // position equal.
                string list_item = ConvertToString(item);
                _comboBox.Items.Add(list_item);
            }
            
            // select the item that correspond to the value of the cell
            _comboBox.SelectedIndex = (int)val;

            return _comboBox;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
           
            // With one or no recorded user, only the returned index updates the edited cell; with
            // several, each recorded user is set directly.
            if (lstUserNodes.Count > 1)          
            {
                try
                {
                    _parent.TTVUser.BeginUpdate();
                    // One compound action groups all per-user changes so a single undo reverts the
                    // whole multi-selection change; BeginUpdate and EndUpdate bracket the batch on
                    // the user table.
                    _parent.UndoMgrUser.BeginCompoundAction("MultiselectChangeGroup");
                    foreach (VisuUserNode node_user in lstUserNodes)
                    {
                        node_user.MySetValueForGroupColumn(((ComboBox)control).SelectedIndex);
                    }

                }
                finally
                {


                    // The finally block closes the compound action and the update bracket even if
                    // one of the per-user updates throws.
                    _parent.UndoMgrUser.EndCompoundAction();
                    _parent.TTVUser.EndUpdate();
                }
            }

            // The same index is returned for the edited cell, matching the int that BeginEdit
            // unboxes.
            return ((ComboBox)control).SelectedIndex;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // Refreshes the recorded selection on every call; BeginEdit and AcceptEdit use
            // whatever was recorded last.
            lstUserNodes = _parent.SelectedUserNodes();
            lstViewNodes = _parent.SelectedUserTreeTableNodes();
            return false;
        }


        #endregion

        #region Utilities
        /// <summary>
        /// Converts a value to a string.
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>The string representation of the value.</returns>
        protected virtual string ConvertToString(object value)
        {
            // Returns null for a null value or for one whose TypeDescriptor converter cannot
            // produce a string; otherwise the converter's text, for example an enum member's name.
            if (value == null)
            {
                return null;
            }

            TypeConverter conv = TypeDescriptor.GetConverter(value);
            if ((conv == null) || (!conv.CanConvertTo(typeof(string))))
            {
                return null;
            }
            return conv.ConvertToString(value);
        }
        #endregion
    }
}
