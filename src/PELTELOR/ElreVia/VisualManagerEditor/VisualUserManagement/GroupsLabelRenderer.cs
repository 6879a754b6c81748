/*
 * Draws plain label cells of the group table and greys out rows whose log-off time cannot be
 * edited. Both brush overrides and DrawCell first look up the row's group model node. Rows without
 * one, and rows whose log-off-time column is editable, use the base renderer unchanged. For the
 * remaining rows, DrawCell fills the cell itself with the overridden back brush and writes the
 * model's value with the overridden fore brush. As a result, the "None" group gets text in the
 * same colour as its background.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
    class GroupsLabelRenderer : LabelTreeTableViewRenderer
    {
        internal GroupsLabelRenderer()
           : base(true)
       {

       }

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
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
            if (groupNode == null)
            {
                return base.GetForeColorBrush(node, nColumnIndex);
            }

            // The test uses the log-off-time column's editability, not nColumnIndex, so one check
            // per row decides the colour of all its cells.
            if (groupNode.IsEditable(groupNode.ColId_LogoffTime))
            {
                return base.GetForeColorBrush(node, nColumnIndex);
            }
            else
            {
                // Fore and back colour are both (240, 240, 240) for the "None" group, which hides
                // its text against the fill.
                if (groupNode.Group.Name.Equals("None")) {
                    return new SolidBrush(Color.FromArgb(240, 240, 240));
                }
                else {
                    return new SolidBrush(Color.Gray);
                }
            }
        }

        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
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
           if (groupNode == null)
           {
               return base.GetBackColorBrush(node, nColumnIndex);
           }

           // The "None" group gets its own background whether or not the row is editable; every
           // other group keeps the base background.
           if (groupNode.Group.Name.Equals("None"))
           {
               return new SolidBrush(Color.FromArgb(240, 240, 240));
           }
           return base.GetBackColorBrush(node, nColumnIndex);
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
            VisuGroupNode groupNode = node.View.GetModelNode(node) as VisuGroupNode;
            if (groupNode == null)
            {
                base.DrawCell(node, nColumnIndex, g);
                return;
            }
            if (groupNode.IsEditable(groupNode.ColId_LogoffTime))
            {
                base.DrawCell(node, nColumnIndex, g);
                return;
            }

            // Reached only for a group row whose log-off time is not editable.
            StringFormat format = GetStringFormat(node.View, nColumnIndex);

            Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.CellAndBorders);

            //now the second variant as in TreeTableViewRenderer has to be used:              
            using (Brush backColorBrush = GetBackColorBrush(node, nColumnIndex) ) 
            {
                using (Brush foreColorBrush = GetForeColorBrush(node, nColumnIndex))
                {
                    using (Font font = new Font(node.View.Font, GetFontStyle(node, nColumnIndex)))
                    {
                       
                        // Each brush is created for this call and disposed at the end of its using
                        // block.
                        g.FillRectangle(backColorBrush, rect);                        
                        // The model value is cast to string, so this path needs GetValue to return
                        // a string or null for each column drawn here; any other type throws
                        // InvalidCastException.
                        g.DrawString((string)groupNode.GetValue(nColumnIndex), node.View.Font, foreColorBrush, rect, format);                        
                    }
                }
            }
        }

    }
}
