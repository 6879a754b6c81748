/*
 * Edits a cell that holds a comma-separated list of group names through a modal checkbox dialog
 * instead of an in-cell control. The constructor fixes the list of known group names. BeginEdit
 * reads the cell string and marks each known group as checked or not. It then ends the cell edit,
 * shows the dialog, and stores the chosen groups in the Tag of an otherwise empty Panel.
 * AcceptEdit hands that Tag back to the table as the new cell value.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
    public class AssignGroupsToUserTreeTableViewEditor : ITreeTableViewEditor
    {
        #region Fields
        VisuUserManagementPage _parent;
        private List<string> _groups = new List<string>();
        List<VisuUserNode> lstUserNodes = new List<VisuUserNode>();
        #endregion
        /// <summary>
        /// Keeps the string form of each item whose ToString is not empty, in the given order; this
        /// order decides which dialog row each check state belongs to.
        /// </summary>
        public AssignGroupsToUserTreeTableViewEditor(System.Collections.ICollection items, VisuUserManagementPage parent)
        {
            _groups.Clear();
            foreach (object item in items)
            {
                if (!string.IsNullOrEmpty(item.ToString()))
                {
                    _groups.Add(item.ToString());
                }
            }
            _parent = parent;
        }
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }
            Panel parentControl = new Panel();
            parentControl.Tag = null;
            object val = node.CellValues[nColumnIndex];

            if (val != null)
            {
                if (val is string)
                {
                    List<bool> stat = new List<bool>();
                    // Tokens are compared exactly as split, so a space after a comma stays part of
                    // the next name. Example: cell "Admin,Service" with groups [Admin, Operator,
                    // Service] gives check states [true, false, true], one per group in _groups
                    // order.
                    string[] tok = ((string)val).Split(new char[] { ',' });
                    for (int i = 0; i < _groups.Count; i++)
                    {
                        if (((IList<string>)tok).Contains(_groups[i]))
                            stat.Add(true);
                        else
                            stat.Add(false);
                    }
                    AssignGroupsToUserDialog dbox = new AssignGroupsToUserDialog(_groups, stat);
                    object model = view.GetModelNode(node);
                    // Throws before the edit is ended or the dialog opened when the view has no
                    // model node for this row.
                    if (model == null)
                    {
                        throw new ArgumentException("The node is not associated to a model node.");
                    }
                    // Called before ShowDialog, so the cell edit is ended even when the dialog is
                    // later cancelled and null is returned.
                    node.EndEdit(nColumnIndex, true);

                    if (dbox.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        parentControl.Tag = dbox.SelectedGroups;
                    }
                    else
                    {
                        // Cancelling returns no control at all and leaves bEditComplete unchanged.
                        return null;
                    }
                }
            }
            // Also reached when the cell value is null or not a string; the Panel then carries a
            // null Tag, so AcceptEdit yields null.
            bEditComplete = true;
            return parentControl;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // The new value is whatever BeginEdit stored in the Tag, that is the dialog's
            // SelectedGroups; a missing control or an empty Tag gives null.
            if (control != null && control.Tag != null)
            {
                return control.Tag;
            }
            return null;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }
    }
}
