/*
 * Draws the variable list's columns 0, 3 and 4 in their own way. In flattened view, column 0 shows
 * the instance name in black, followed by the qualified path in parentheses in a much lighter
 * color, with search highlighting across both. Columns 3 and 4 show the tag counts right-aligned;
 * for a variable with children they are drawn dark gray and marked with a Σ at the left. Tooltips
 * are turned on only for these two count columns, which matches the only columns for which the
 * node returns tooltip text. Everything else falls back to the base renderer.
 */
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    public class LabelOwnColumnSizeViewRenderer : LabelTreeTableViewRenderer, ITreeTableViewRenderer2
    {
        public LabelOwnColumnSizeViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }

        /// <summary>
        /// Gives count columns of variables with children a new dark gray brush; DrawCell disposes
        /// whatever brush this returns through its using block.
        /// </summary>
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            var model = (VariableListNodeBase) node.View.GetModelNode(node);
            if (nColumnIndex == 3 || nColumnIndex == 4)
            {
                // If the model or its info is null, the lifted comparison of a null count with 0
                // is false, so the base brush is used.
                if (model?.VisualizationVariableInfo?.Children.Count() > 0)
                {
                    return new SolidBrush(Color.DarkGray);
                }
            }

            return base.GetForeColorBrush(node, nColumnIndex);
        }

        // Draw the node cell.
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            System.Diagnostics.Debug.Assert(node != null, "node != null");
            System.Diagnostics.Debug.Assert(g != null, "g != null");
            System.Diagnostics.Debug.Assert(node.View != null, "The node is not associated with a view.");

            var model = (VariableListNodeBase)node.View.GetModelNode(node);

            if (nColumnIndex == 0 &&
                model != null &&
                model.FlattenView)
            {
                var rcCell = node.GetBounds(nColumnIndex, CellBoundsPortion.ExcludeImages);
                var textFlags = System.Windows.Forms.TextFormatFlags.EndEllipsis |
                                System.Windows.Forms.TextFormatFlags.VerticalCenter |
                                System.Windows.Forms.TextFormatFlags.NoPadding;

                var instanceName = model.VisualizationVariableInfo.InstanceName;
                // The two leading spaces set the path apart from the name; highlighting works on
                // the combined string, while the name and the path are drawn separately below.
                var path = $"  ({model.VisualizationVariableInfo.VisualizationQualifiedPath})";
                var fullText = instanceName + path;
                var toHighlight = model.FindWhat;
                VariableListViewUtilities.HighlightText(fullText, toHighlight, rcCell, node.View.Font, g);

                // Draw instance name
                {
                    System.Windows.Forms.TextRenderer.DrawText(g, instanceName, node.View.Font, rcCell, Color.Black, textFlags);
                    // Measured with the same flags as the drawing, so the path starts exactly
                    // where the drawn name ends, and the rectangle narrows by the same width.
                    var instanceNameWidth = System.Windows.Forms.TextRenderer.MeasureText(g, instanceName, node.View.Font,
                        rcCell.Size, textFlags).Width;
                    rcCell.X += instanceNameWidth;
                    rcCell.Width -= instanceNameWidth;
                }

                // Draw path
                System.Windows.Forms.TextRenderer.DrawText(g, path, node.View.Font, rcCell, System.Windows.Forms.ControlPaint.LightLight(Color.Black), textFlags);
            }
            else if (nColumnIndex == 3 || nColumnIndex == 4)
            {
                // A row without a model node in a count column is left to the base renderer.
                if (model != null)
                {
                    var rcCell = node.GetBounds(nColumnIndex, CellBoundsPortion.ExcludeImages);
                    using (var foreColorBrush = GetForeColorBrush(node, nColumnIndex))
                    {
                        using (var font = new Font(node.View.Font, GetFontStyle(node, nColumnIndex)))
                        {
                            using (var format = new StringFormat
                            {
                                Alignment = StringAlignment.Far,
                                LineAlignment = StringAlignment.Center,
                            })
                            {
                                // The count is right-aligned and the Σ below is left-aligned in
                                // the same rectangle, so both can share one cell.
                                g.DrawString((string)model.GetValue(nColumnIndex), font, foreColorBrush, rcCell, format);
                            }

                            if (model.VisualizationVariableInfo?.Children.Count() > 0)
                            {
                                using (var format = new StringFormat
                                {
                                    Alignment = StringAlignment.Near,
                                    LineAlignment = StringAlignment.Center,
                                })
                                {
                                    g.DrawString(" Σ", font, foreColorBrush, rcCell, format);
                                }
                            }
                        }
                    }
                }
                else
                {
                    base.DrawCell(node, nColumnIndex, g);
                }
            }
            else
            {
                base.DrawCell(node, nColumnIndex, g);
            }
        }

        /// <summary>
        /// Tooltips only for the two count columns; the text comes from the node's GetToolTipText.
        /// </summary>
        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            return nColumnIndex == 3 || nColumnIndex == 4;
        }
    }
}
