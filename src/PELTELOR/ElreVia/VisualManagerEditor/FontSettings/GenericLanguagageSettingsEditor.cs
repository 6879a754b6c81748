using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    /// <summary>
    /// Picks the actual editor per row: a float editor for the size-factor row, a font choice list
    /// for font rows, and a text box otherwise.
    /// </summary>
    public class GenericLanguagageSettingsEditor : ITreeTableViewEditor2
    {

        /// <summary>
        /// Static, so the editor chosen by the last call is shared by all instances and all
        /// columns.
        /// </summary>
        private static ITreeTableViewEditor _editor = TextBoxTreeTableViewEditor.TextBox;
        /// <summary>
        /// The font list passed to this editor's constructor, the model's shared _Fontnames.
        /// </summary>
        private FontNameList _items = new FontNameList();   
     

        public GenericLanguagageSettingsEditor(FontNameList targetFonts)
        {
            _items = targetFonts;
        }

        #region ITreeTableViewEditor2 Members

        /// <summary>
        /// Start editing
        /// </summary>
        /// <param name="node">Der Knoten der Spalte</param>
        /// <param name="nColumnIndex">Der Spaltenindex wo editiert werden soll</param>
        /// <param name="cImmediate"></param>
        /// <param name="bEditComplete"></param>
        /// <returns></returns>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, Char cImmediate, ref bool bEditComplete)
        {
            // Get the node
            ITreeTableNode ttn = GetTreeTableNodeFromNode(node);
            // Find proper editor for node
            _editor = GetEditorFromTreeTableNode(ttn);

            if (_editor == null)
            {
                _editor = TextBoxTreeTableViewEditor.TextBox;
            }
            
            // Execute the delegation
            return _editor.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
        }

        /// <summary>
        /// Accepts the changed value
        /// </summary>
        /// <param name="node">Der zugehörige Knoten</param>
        /// <param name="control">Das Editiercontrol</param>
        /// <returns></returns>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // Get the node
            ITreeTableNode ttn = GetTreeTableNodeFromNode(node);
            // Find proper editor for node
            _editor = GetEditorFromTreeTableNode(ttn);

            if (_editor == null)
            {
                _editor = TextBoxTreeTableViewEditor.TextBox;
            }
            
            // Execute the delegation
            return _editor.AcceptEdit(node, control);
        }

        /// <summary>
        /// Checks if a cell can be edited in one mouse click.
        /// </summary>
        /// <param name="node">Desired node</param>
        /// <param name="nColumnIndex">Desired column</param>
        /// <returns></returns>
        public virtual Boolean OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // Get the node of the selected TreeTableViewNode
            ITreeTableNode ttn = GetTreeTableNodeFromNode(node);
            // Find a proper editor for the node
            _editor = GetEditorFromTreeTableNode(ttn);

            return _editor != null && _editor.OneClickEdit(node, nColumnIndex);
        }

        private ITreeTableNode GetTreeTableNodeFromNode(TreeTableViewNode node)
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

            ITreeTableNode ttn = view.GetModelNode(node);
            if (ttn == null)
            {
                throw new ArgumentException("The node is not associated with a model node.");
            }
            return ttn;
        }
     
        private ITreeTableViewEditor GetEditorFromTreeTableNode(ITreeTableNode node)
        {
            ITreeTableViewEditor editor = null;

            if(node is FontsEditorNodeSizeFaktor)
            {
                editor = new FloatValueViewEditor();
            }
            else if (node is FontsEditorNodeFontname)
            {
                // A new choice editor is built on every call, over the shared font list, so it
                // always sees the list's current contents.
                editor = new EditableFixedChoiceTreeTableViewEditor(_items);

            }
            else
            {
                editor =  TextBoxTreeTableViewEditor.TextBox;
            }

            return editor;
        }

        /// <summary>
        /// Reads position offset of cucurrent cell value to calculate caret position in editing mode.
        /// Only used to duplicate value of comboboxControl
        /// </summary>
        /// <param name="control">Current ControlOwn in editing mode</param>
        /// <returns></returns>
        public long GetPositionOffset(Control control)
        {
            if (control is ComboBox)
            {
                ComboBox cb = ((ComboBox)control);
                // Get current start of caretposition
                int nPosition = cb.SelectionStart;
                // Get total length of string value
                int nTotalLength = cb.Text.Length;

                // Combine both value to one long value
                return ControlPositionHelper.CombinePosition(nPosition, nTotalLength);
            }
            return 0;
        }

        /// <summary>
        /// Handle position offset and value to set as the first char is visible.
        /// </summary>
        /// <param name="lPositionOffset">Offset calculated from GetPositionOffset</param>
        /// <param name="control">Current controlOwn in editing mode</param>
        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            int nLength, nPosition;
            // Split combined value in two individual values
            ControlPositionHelper.SplitPosition(lPositionOffset, out nPosition, out nLength);

            if (control is ComboBox)
            {
                ComboBox cb = (ComboBox)control;
                cb.Select(0, cb.Text.Length);
            }
        }


        #endregion
    }
}
