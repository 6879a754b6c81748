// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Controls.Controls that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class TreeTableView : System.Windows.Forms.UserControl
    {
    }

    public class TreeTableViewNode
    {
    }

    public interface ITreeTableNode
    {
    }

    public interface ITreeTableNode2 : ITreeTableNode
    {
    }

    public interface ITreeTableModel
    {
    }

    public interface ITreeTableViewEditor
    {
    }

    public interface ITreeTableViewEditor2 : ITreeTableViewEditor
    {
    }

    public interface ITreeTableViewRenderer
    {
    }

    public interface ITreeTableViewRenderer2 : ITreeTableViewRenderer
    {
    }

    public class AbstractTreeTableModel
    {
    }

    public class DefaultTreeTableModel : AbstractTreeTableModel
    {
    }

    public class TreeTableModelEventArgs : EventArgs
    {
    }

    public class TreeTableViewEditEventArgs : EventArgs
    {
    }

    public class TreeTableViewMouseEventArgs : System.Windows.Forms.MouseEventArgs
    {
        public TreeTableViewMouseEventArgs(System.Windows.Forms.MouseButtons button, int clicks, int x, int y, int delta)
            : base(button, clicks, x, y, delta)
        {
        }
    }

    public class LabelTreeTableViewRenderer
    {
    }

    public class IconLabelTreeTableViewRenderer
    {
    }

    public class IconLabelTreeTableViewCellData
    {
    }

    public class CheckBoxTreeTableViewRenderer
    {
    }

    public class SeveralCheckedStatesTreeTableViewRenderer
    {
    }

    public enum SeveralCheckedStates
    {
    }

    public class TextBoxTreeTableViewEditor
    {
    }

    public class TextBoxCue : System.Windows.Forms.TextBox
    {
    }

    public class IconComboBox : System.Windows.Forms.ComboBox
    {
    }

}
