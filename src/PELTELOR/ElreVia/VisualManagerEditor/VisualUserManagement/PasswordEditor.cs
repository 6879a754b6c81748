/*
 * Changes a user's password through a modal PasswordInputWindow instead of an in-cell control.
 * BeginEdit ends the cell edit and shows the dialog over the view. When the dialog is confirmed
 * with a changed password, it writes the string returned by the user management's GetMD5Hash
 * straight to the user model. It returns no control, and AcceptEdit returns null to match.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualManagerEditor;
using System.Windows.Forms;
namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
    class PasswordEditor : ITreeTableViewEditor
    {
        VisuUserManagementPage _parent;

        internal PasswordEditor(VisuUserManagementPage parent)
        {
            _parent = parent;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // no control is used; the value is set within BeginEdit
            return null;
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
            VisuUserNode model = (VisuUserNode)view.GetModelNode(node);
            if (model == null)
            {
                throw new ArgumentException("The node is not associated to a model node.");
            }
            // The dialog is given the user's currently stored password value.
            PasswordInputWindow pInput = new PasswordInputWindow( model.User.Password );

            NodeIndexCellData cellData = new NodeIndexCellData(node, nColumnIndex);
            if (cellData != null)
            {
                // The inline edit is ended before the dialog opens, whatever the dialog's outcome.
                cellData.Node.EndEdit(cellData.ColumnIndex, true);
                if (pInput.ShowDialog(view) == System.Windows.Forms.DialogResult.OK)
                {
                    // Nothing is written when the dialog is cancelled or the password was left
                    // unchanged, so the stored value stays as it was.
                    if ( pInput.PwHasChanged() )
                    {                                           
                            string result = _parent.GetUserMgmt(false).GetMD5Hash(pInput.Password);
                            // The value goes onto the model node directly, without passing through
                            // AcceptEdit.
                            model.SetValue(nColumnIndex, result);
                    }
                }
            }

            return null;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }		
    }
}
