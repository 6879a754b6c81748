/*
 * Draws icon-and-label cells, filling the text area of unselected grouping-only rows with the
 * constructor's color before the base renderer draws on top. The base is created with its default
 * editing off.
 */
using PELTELOR.ElreVia.Controls.Controls;

using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
	public class OptionallyColoredIconLabelTreeTableViewRenderer : IconLabelTreeTableViewRenderer
	{
		public OptionallyColoredIconLabelTreeTableViewRenderer(Color cBackgroundColor)
			: base(false) // do not use default edit, use editor
		{
			_cOverrideBackgroundColor = cBackgroundColor;
		}

		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			// Selected rows go straight to the base renderer, so the override color never covers
			// them.
			if (node.Selected)
			{
				base.DrawCell(node, nColumnIndex, g);
				return;
			}

			if (node.View == null)
			{
				throw new ArgumentNullException("node must belong to a TreeTableView");
			}

			// The cast requires every model node in the view to derive from
			// InstantiationEditorNodeBase.
			if (((InstantiationEditorNodeBase)node.View.GetModelNode(node)).GroupingNodeOnly)
			{
				Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.TextIndentedBounds);

				using (Brush br = new SolidBrush(_cOverrideBackgroundColor))
				{
					g.FillRectangle(br, rect);
				}
			}

			base.DrawCell(node, nColumnIndex, g);
		}

		Color _cOverrideBackgroundColor;
	}
}
