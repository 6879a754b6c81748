/*
 * Supplies the text and the tooltip decision for icon-and-label cells of the group table. For the
 * group named "None", every column shows the localised Visu_UserMgmt_GroupNone text, and only the
 * name column asks for a tooltip. For other groups, the cell value is converted to text, and a
 * tooltip is requested only when that text spans several lines.
 */
using System;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
    class GroupsIconLabelRenderer : IconLabelTreeTableViewRenderer, ITreeTableViewRenderer2
    {
        /// <summary>
        /// Only the full carriage-return/line-feed pair counts: text "a\nb" gets no tooltip, while
        /// "a\r\nb" does.
        /// </summary>
        const string LINEFEED = "\r\n";
        internal GroupsIconLabelRenderer()
            : base(false)
        {

        }

        public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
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
            if ((groupNode == null) || (!groupNode.Group.Name.Equals("None")))
            {
                return ConvertToString((node.CellValues[nColumnIndex]));
            }
            return Strings.Visu_UserMgmt_GroupNone;
        }

        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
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
            if ((groupNode == null) || (!groupNode.Group.Name.Equals("None")))
            {
                // Goes through GetStringRepresentation, so the tooltip test sees the same text the
                // cell shows.
                return GetStringRepresentation(node, nColumnIndex).Contains(LINEFEED);
            }
            else
            {
                if (nColumnIndex != groupNode.ColId_Name)
                {
                    return false;
                }
                return true;
            }
        }
    }
}
