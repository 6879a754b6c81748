/*
 * Makes a check cell change state in one click: BeginEdit asks the model node for its next checked
 * state for the column, stores it in the Tag of an invisible text box and reports the edit as
 * complete, and AcceptEdit returns that Tag as the new cell value.
 */
using PELTELOR.ElreVia.Controls.Controls;

using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
    public class LocalSeveralCheckStatesEditor : ITreeTableViewEditor
    {
		/// <summary>
		/// The editor holds no state, so one shared instance serves every cell.
		/// </summary>
		public static readonly LocalSeveralCheckStatesEditor Singleton = new LocalSeveralCheckStatesEditor();

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			// Any control without a SeveralCheckedStates tag yields null.
			if ((control.Tag != null) && (control.Tag is SeveralCheckedStates))
			{
				return (SeveralCheckedStates)control.Tag;
			}

			return null;
		}

		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			TextBox textBox = new TextBox();
			// Empty bounds keep the helper text box from showing; it only carries the computed
			// state.
			textBox.Bounds = System.Drawing.Rectangle.Empty;

			if (node.View == null)
			{
				throw new InvalidOperationException("node must belong to a TreeTableView");
			}

			var modelNode = ((InstantiationEditorNodeBase)node.View.GetModelNode(node));
			System.Diagnostics.Debug.Assert(modelNode.SupportsCheckingClients);
			textBox.Tag = modelNode.GetNextCheckedState(nColumnIndex);

			// Reporting the edit as complete lets the view accept the value at once, without
			// waiting for input.
			bEditComplete = true;
			return textBox;
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return true;
		}
	}
}
