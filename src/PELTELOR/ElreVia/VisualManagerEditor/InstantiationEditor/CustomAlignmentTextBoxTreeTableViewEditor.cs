/*
 * Wraps the base text-box cell editor so that every text box it opens shows its text with the
 * horizontal alignment chosen at construction.
 */
using PELTELOR.ElreVia.Controls.Controls;

using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
	public class CustomAlignmentTextBoxTreeTableViewEditor : TextBoxTreeTableViewEditor
	{
		public CustomAlignmentTextBoxTreeTableViewEditor(HorizontalAlignment alignment)
		{
			_alignment = alignment;
		}

		public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			Control ctrl = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
			((TextBox)ctrl).TextAlign = _alignment;
			return ctrl;
		}

		HorizontalAlignment _alignment;
	}
}
