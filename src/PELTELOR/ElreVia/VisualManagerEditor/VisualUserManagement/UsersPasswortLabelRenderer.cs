/*
 * Draws password cells of the user table as a fixed mask, so the stored value is never shown. A
 * cell whose model value is the empty string stays blank, and any other value shows five asterisks
 * regardless of its length. Background and text colours come from the base label renderer.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
    class UsersPasswortLabelRenderer : LabelTreeTableViewRenderer
    {
        internal UsersPasswortLabelRenderer()
            : base(true)
        {

        }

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

            VisuUserNode visuUserNode = node.View.GetModelNode(node) as VisuUserNode;

            StringFormat format = GetStringFormat(node.View, nColumnIndex);

            Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.CellAndBorders);

            //now the second variant as in TreeTableViewRenderer has to be used:              
            using (Brush backColorBrush = base.GetBackColorBrush(node, nColumnIndex))
            {
                using (Brush foreColorBrush = base.GetForeColorBrush(node, nColumnIndex))
                {
                    using (Font font = new Font(node.View.Font, GetFontStyle(node, nColumnIndex)))
                    {
                        string password;
                        // Only a value equal to string.Empty counts as no password; a value of any
                        // length shows the same "*****".
                        if (visuUserNode.GetValue(nColumnIndex).Equals(string.Empty))
                        {
                            password = string.Empty;
                        }
                        else
                        {
                            password = "*****";
                        }

                        // The fill covers cell and borders before the mask is written with the
                        // view's font.
                        g.FillRectangle(backColorBrush, rect);
                        g.DrawString(password, node.View.Font, foreColorBrush, rect, format);

                    }
                }
            }
        }   
    }
}
