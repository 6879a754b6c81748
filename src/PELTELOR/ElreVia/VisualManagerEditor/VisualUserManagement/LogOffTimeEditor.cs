/*
 * Edits a group's log-off time inline with a LogOffTimeInput control placed over the cell.
 * BeginEdit seeds the control with the group's current value and unit. AcceptEdit turns the
 * control's time and unit back into a single "time unit" string, or returns null when the input
 * cannot be read.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
    class LogOffTimeEditor : ITreeTableViewEditor
    {
        VisuUserManagementPage _parent;

        internal LogOffTimeEditor(VisuUserManagementPage parent)
        {
            _parent = parent;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            if (control != null)
            {
                LogOffTimeInput loti = control as LogOffTimeInput;
                if (loti != null)
                {                    
                    try
                    {
                        // Example: if Time() yields 15 and Unit() yields "min", the cell receives
                        // "15 min"; a FormatException while reading either part returns null
                        // instead.
                        return String.Format("{0} {1}", loti.Time(), loti.Unit());
                    }
                    catch (FormatException)
                    {
                        // cancel edit
                        return null;
                    }
                }
            }
            // cancel edit
            return null;
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }
            // A model node of another type makes this cast throw InvalidCastException; only a null
            // model reaches the check below.
            VisuGroupNode model = (VisuGroupNode)view.GetModelNode(node);
            if (model == null)
            {
                throw new ArgumentException("The node is not associated to a model node.");
            }

            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellOnly);

            // The control is sized to the cell alone, without borders, and starts with the group's
            // stored value and unit.
            return new LogOffTimeInput(model.Group.LogOffTimeValue, model.Group.LogOffTimeUnit)
            {   
                Bounds = bounds
            };
        }
		
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }
    }
}
