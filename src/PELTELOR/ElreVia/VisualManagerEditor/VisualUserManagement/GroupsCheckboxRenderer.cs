/*
 * Draws the checkbox cells of the group table, but blanks them out for the group named "None".
 * Every other row, and any row without a group model node, falls through to normal checkbox
 * drawing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
    class GroupsCheckboxRenderer: CheckBoxTreeTableViewRenderer
    {
        internal GroupsCheckboxRenderer() { }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (node.View == null)
            {
                throw new ArgumentNullException("node is not associated with a view");
            }

            

            VisuGroupNode groupNode = node.View.GetModelNode(node) as VisuGroupNode;
            // The name test is a case-sensitive exact match on "None".
            if ((groupNode == null) || (!groupNode.Group.Name.Equals("None")))
            {
                base.DrawCell(node, nColumnIndex, g);
                return;
            }

            // Fills cell and borders with light grey (240, 240, 240), the same background
            // GroupsLabelRenderer gives the "None" row, so that row shows as one uniform strip
            // with no checkbox.
            Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.CellAndBorders);
            // render empty cell with same color as "None" group entry
            using (Brush backColorBrush = new SolidBrush(Color.FromArgb(240, 240, 240)))
            {
                g.FillRectangle(backColorBrush, rect);
            }
        }
    }
}
