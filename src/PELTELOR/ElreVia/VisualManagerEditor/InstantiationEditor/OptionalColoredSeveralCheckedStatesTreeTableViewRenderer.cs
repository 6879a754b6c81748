/*
 * Draws check-state cells: unselected rows of grouping-only nodes get their text area filled with
 * the constructor's color, and check boxes are drawn by the base renderer only for nodes that
 * support checking clients, so other cells show at most the fill.
 */
using PELTELOR.ElreVia.Controls.Controls;

using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
	public class OptionalColoredSeveralCheckedStatesTreeTableViewRenderer : SeveralCheckedStatesTreeTableViewRenderer
	{
		public OptionalColoredSeveralCheckedStatesTreeTableViewRenderer(Color cBackgroundColor)
		{
			_cOverrideBackgroundColor = cBackgroundColor;
		}

		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			if (node.View == null)
			{
				throw new ArgumentNullException("node must belong to a TreeTableView");
			}

			InstantiationEditorNodeBase modelNode = ((InstantiationEditorNodeBase)node.View.GetModelNode(node));

			// Selected rows skip the fill; only grouping-only nodes receive the override color.
			if ((!node.Selected) && modelNode.GroupingNodeOnly)
			{
				Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.TextIndentedBounds);

				using (Brush br = new SolidBrush(_cOverrideBackgroundColor))
				{
					g.FillRectangle(br, rect);
				}
			}

			// Nodes that cannot check clients get no check-box drawing at all, leaving the cell
			// empty apart from any fill.
			if (modelNode.SupportsCheckingClients)
			{
				base.DrawCell(node, nColumnIndex, g);
			}
		}

		Color _cOverrideBackgroundColor;
	}
}
