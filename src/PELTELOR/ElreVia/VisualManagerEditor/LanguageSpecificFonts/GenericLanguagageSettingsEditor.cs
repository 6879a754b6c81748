/*
 * Supplies per-language cell editing for the fonts table by handing each call to an editor chosen
 * by the model node's type. The size factor row gets a FloatValueViewEditor, the font row gets a
 * fixed-choice editor over the font names, and any other node gets the shared text box editor.
 * BeginEdit, AcceptEdit and OneClickEdit each look up the model node and create a fresh editor.
 * The same node therefore yields the same editor type, which reads back the control made by
 * BeginEdit.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualManagerEditor.LanguageSpecificFonts
{
  public class GenericLanguagageSettingsEditor : ITreeTableViewEditor
  {
    /// <summary>
    /// Static and overwritten on each call, so it holds only the editor chosen by the most recent
    /// call from any instance.
    /// </summary>
    private static ITreeTableViewEditor _editor = TextBoxTreeTableViewEditor.TextBox;

    /// <summary>
    /// Each instance keeps its own font list.
    /// </summary>
    private LList<string> _items = new LList<string>();

    public GenericLanguagageSettingsEditor(LList<string> targetFonts)
    {
      _items = targetFonts;
    }

    public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
    {
      ITreeTableNode modelNode = GetTreeTableNodeFromNode(node);
      _editor = GetEditorFromTreeTableNode(modelNode);
      if (_editor == null)
      {
        _editor = TextBoxTreeTableViewEditor.TextBox;
      }
      return _editor.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
    }

    public object AcceptEdit(TreeTableViewNode node, Control control)
    {
      ITreeTableNode modelNode = GetTreeTableNodeFromNode(node);
      _editor = GetEditorFromTreeTableNode(modelNode);
      if (_editor == null)
      {
        _editor = TextBoxTreeTableViewEditor.TextBox;
      }

      return _editor.AcceptEdit(node, control);
    }

    public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
    {
      ITreeTableNode modelNode = GetTreeTableNodeFromNode(node);
      _editor = GetEditorFromTreeTableNode(modelNode);
      return (_editor != null) && _editor.OneClickEdit(node, nColumnIndex);
    }

    private ITreeTableNode GetTreeTableNodeFromNode(TreeTableViewNode node)
    {
      if (node == null)
      {
        throw new ArgumentNullException("node");
      }

      TreeTableView view = node.View;
      ITreeTableNode modelNode = view.GetModelNode(node);

      if (view == null)
      {
        throw new ArgumentException("The node is not associated with a view.");
      }
      if (modelNode == null)
      {
        throw new ArgumentException("The node is not associated with a model node.");
      }
      return modelNode;
    }

    private ITreeTableViewEditor GetEditorFromTreeTableNode(ITreeTableNode node)
    {
      ITreeTableViewEditor editor = null;
      if (node is FontsEditorNodeSizeFaktor)
      {
        editor = new FloatValueViewEditor();
      }
      else if (node is FontsEditorNodeFontname)
      {
        // The font node casts the accepted value to int and looks up the font name at that index.
        editor = new FixedChoiceTreeTableViewEditor(_items);
      }
      else
      {
        editor = TextBoxTreeTableViewEditor.TextBox;
      }
      return editor;
    }
  }
}
