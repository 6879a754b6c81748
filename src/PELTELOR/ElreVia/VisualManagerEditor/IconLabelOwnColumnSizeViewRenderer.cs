/*
 * Draws column 2 of a row in its own way when the row's model node is in flattened view: an
 * optional icon, centered vertically at the left, then the variable name with search highlighting
 * behind it and an ellipsis at the end. Every other column, and every row that is not flattened,
 * goes to the base renderer.
 */
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    public class IconLabelOwnColumnSizeViewRenderer : IconLabelTreeTableViewRenderer
    {
        public IconLabelOwnColumnSizeViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }

        // Draw the node cell.
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            Debug.Assert(node != null, "node != null");
            Debug.Assert(g != null, "g != null");
            Debug.Assert(node.View != null, "The node is not associated with a view.");

            // A direct cast, so a model node of another type throws here, while a null model node
            // stays null and falls through to the base renderer.
            var model = (VariableListNodeBase)node.View.GetModelNode(node);

            if (nColumnIndex == 2 &&
                model != null 
                && model.FlattenView)
            {
                // Column 2 of VariableListNodeBase always yields icon-label cell data, so this
                // cast holds for the nodes this view shows.
                var value = (IconLabelTreeTableViewCellData)model.GetValue(nColumnIndex);
                var rcCell = node.GetBounds(nColumnIndex, CellBoundsPortion.ExcludeImages);

                if (value.Image != null)
                {
                    // Draw the image centered vertically.
                    var rcImage = new Rectangle(rcCell.Left, rcCell.Top + (rcCell.Height - value.Image.Height) / 2,
                        value.Image.Width, value.Image.Height);
                    g.DrawImage(value.Image, rcImage);

                    // The text starts after the icon plus a 6-pixel gap, so a 16-pixel icon moves
                    // it 22 pixels right and shrinks its width by the same amount.
                    rcCell.X += value.Image.Width + 6;
                    rcCell.Width -= value.Image.Width + 6;
                }

                var format = System.Windows.Forms.TextFormatFlags.EndEllipsis |
                                System.Windows.Forms.TextFormatFlags.VerticalCenter |
                                System.Windows.Forms.TextFormatFlags.NoPadding;

                var fullText = model.VisualizationVariableInfo.VariableName;
                var toHighlight = model.FindWhat;
                // The highlight is painted before the text so the name is drawn on top of it.
                VariableListViewUtilities.HighlightText(fullText, toHighlight, rcCell, node.View.Font, g);

                System.Windows.Forms.TextRenderer.DrawText(g, fullText, node.View.Font, rcCell, Color.Black, format);
            }
            else
            {
                base.DrawCell(node, nColumnIndex, g);
            }
        }
    }
}
