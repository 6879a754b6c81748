/*
 * Right-aligns the text of every column and, for unselected rows, fills the cell's text area
 * before the base label drawing: grouping-only rows get the override color, and visualization rows
 * that do not support multiple instances get the inactive color. Selected rows are drawn by the
 * base renderer alone.
 */
using PELTELOR.ElreVia.Controls.Controls;

using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
	public class OptionallyColoredLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		public OptionallyColoredLabelTreeTableViewRenderer(Color overrideBackgroundColor, Color inactiveColor)
			: base(false) // do not use default edit, use editor
		{
			_overrideBackgroundColor = overrideBackgroundColor;
			_inactiveColor = inactiveColor;
		}

		protected override StringFormat GetStringFormat(TreeTableView view, int nModelColumnIndex)
		{
			// The same format is returned whatever the view or column index.
			return _rightFormat; // align everything right
		}


		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			if (node.Selected)
			{
				base.DrawCell(node, nColumnIndex, g);
				return;
			}

			if (node.View == null)
			{
				throw new ArgumentNullException("node must belong to a TreeTableView");
			}

			var modelNode = ((InstantiationEditorNodeBase)node.View.GetModelNode(node));

			// The grouping check comes first, so a grouping-only node always gets the override
			// color and never the inactive one.
			if (modelNode.GroupingNodeOnly)
			{
				Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.TextIndentedBounds);

				using (Brush br = new SolidBrush(_overrideBackgroundColor))
				{
					g.FillRectangle(br, rect);
				}
			}
			else if (modelNode is InstantiationEditorNodeVisualization nodeVis && !nodeVis.SupportsMultipleInstances)
			{
				// Only visualization nodes reporting no support for multiple instances get the
				// inactive color; all other rows keep the default background.
				Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.TextIndentedBounds);

				using (Brush br = new SolidBrush(_inactiveColor))
				{
					g.FillRectangle(br, rect);
				}
			}

			base.DrawCell(node, nColumnIndex, g);
		}

		Color _overrideBackgroundColor;
		Color _inactiveColor;
	}
}
