// Host stand-in: the host's tree-table controls (PELTELOR.ElreVia.Controls.Controls), a plain control
// that shows a model's nodes in rows and columns through the column renderers and edits cells
// through the column editors.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public enum CellBoundsPortion
    {
        EntireCell,
        CellOnly,
        CellAndBorders,
        Contents,
        ExcludeImages,
        TextIndentedBounds
    }

    public enum SeveralCheckedStates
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

    public interface ITreeTableViewRenderer
    {
        void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g);

        Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g);

        int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g);

        string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex);
    }

    public interface ITreeTableViewRenderer2 : ITreeTableViewRenderer
    {
        bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex);
    }

    public interface ITreeTableViewEditor
    {
        Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete);

        object AcceptEdit(TreeTableViewNode node, Control control);

        bool OneClickEdit(TreeTableViewNode node, int nColumnIndex);
    }

    public interface ITreeTableViewEditor2 : ITreeTableViewEditor
    {
    }

    public class TreeTableView : UserControl
    {
    }

    public class TreeTableViewNode
    {
    }

    public class TreeTableModelEventArgs : EventArgs
    {
    }

    public class TreeTableViewEditEventArgs : EventArgs
    {
    }

    public class TreeTableViewMouseEventArgs : MouseEventArgs
    {
        public TreeTableViewMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta)
            : base(button, clicks, x, y, delta)
        {
        }
    }

    public abstract class AbstractTreeTableModel : ITreeTableModel
    {
    }

    public class DefaultTreeTableModel : AbstractTreeTableModel
    {
    }

    public class LabelTreeTableViewRenderer : ITreeTableViewRenderer2
    {
        public LabelTreeTableViewRenderer(bool bPathEllipses)
        {
        }

        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        public virtual Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        public virtual string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        protected virtual Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        protected virtual Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        protected virtual FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        protected virtual StringFormat GetStringFormat(TreeTableView view, int nModelColumnIndex)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        protected virtual string ConvertToString(object value)
        {
            throw new NotImplementedException("stand-in: TODO");
        }
    }

    public class IconLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public IconLabelTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }
    }

    public class IconLabelTreeTableViewCellData
    {
        public IconLabelTreeTableViewCellData(Image image, string stText)
        {
            Image = image;
            Text = stText;
        }

        public Image Image { get; }

        public string Text { get; }
    }

    public class CheckBoxTreeTableViewRenderer : ITreeTableViewRenderer2
    {
        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        public virtual Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        public virtual string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        protected virtual bool IsValidValue(object value)
        {
            throw new NotImplementedException("stand-in: TODO");
        }
    }

    public class SeveralCheckedStatesTreeTableViewRenderer : CheckBoxTreeTableViewRenderer
    {
        protected virtual Image GetImageByValue(object value)
        {
            throw new NotImplementedException("stand-in: TODO");
        }
    }

    public class TextBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        public virtual object AcceptEdit(TreeTableViewNode node, Control control)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        protected virtual object ConvertFromString(string stText, Type type)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        protected virtual string ConvertToString(object value)
        {
            throw new NotImplementedException("stand-in: TODO");
        }
    }

    public class TextBoxCue : TextBox
    {
    }

    public class IconComboBox : ComboBox
    {
    }

    public class IconComboBoxItem
    {
    }

    public class NodeIndexCellData
    {
    }

    public class FixedChoiceTreeTableViewEditor : ITreeTableViewEditor
    {
        public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        public virtual object AcceptEdit(TreeTableViewNode node, Control control)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            throw new NotImplementedException("stand-in: TODO");
        }
    }

    public class EditableFixedChoiceTreeTableViewEditor : ITreeTableViewEditor
    {
        public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        public virtual object AcceptEdit(TreeTableViewNode node, Control control)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            throw new NotImplementedException("stand-in: TODO");
        }
    }

    public class CheckBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        public virtual object AcceptEdit(TreeTableViewNode node, Control control)
        {
            throw new NotImplementedException("stand-in: TODO");
        }

        public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            throw new NotImplementedException("stand-in: TODO");
        }
    }

    public class IconTextBoxTreeTableViewEditor : TextBoxTreeTableViewEditor
    {
    }

    public delegate void TreeTableViewEditEventHandler(object sender, TreeTableViewEditEventArgs e);

    public delegate void TreeTableViewMouseEventHandler(object sender, TreeTableViewMouseEventArgs e);
}
