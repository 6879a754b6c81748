// Host stand-in: the standard column renderers and editors of the tree-table view
// (PELTELOR.ElreVia.Controls.Controls): label, icon label, check box and check-state renderers;
// text box, icon text box, check box and choice-list editors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Draws the cell value as a single line of text.</summary>
    public class LabelTreeTableViewRenderer : ITreeTableViewRenderer2
    {
        public static readonly LabelTreeTableViewRenderer NormalString = new LabelTreeTableViewRenderer(false);

        /// <summary>Right-aligned, vertically centred single-line format.</summary>
        protected static readonly StringFormat _rightFormat = CreateFormat(StringAlignment.Far, false);

        private static readonly Dictionary<int, StringFormat> s_formats = new Dictionary<int, StringFormat>();

        private readonly bool _bPathEllipses;

        /// <param name="bPathEllipses">Long texts are shortened in the middle (paths) instead of at the end.</param>
        public LabelTreeTableViewRenderer(bool bPathEllipses)
        {
            _bPathEllipses = bPathEllipses;
        }

        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            FillBackground(node, nColumnIndex, g);
            DrawLabel(node, nColumnIndex, g, ConvertToString(node.CellValues[nColumnIndex]), node.GetBounds(nColumnIndex, CellBoundsPortion.Contents));
        }

        public virtual Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return node.GetBounds(nColumnIndex, CellBoundsPortion.Contents);
        }

        public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return MeasureText(node, GetStringRepresentation(node, nColumnIndex), g) + 8;
        }

        public virtual string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            return ConvertToString(node.CellValues[nColumnIndex]) ?? string.Empty;
        }

        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        /// <summary>A new brush (the caller disposes it).</summary>
        protected virtual Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            TreeTableView view = node.View;
            return new SolidBrush(view.IsDrawnSelected(node) ? view.SelectionForeColor : view.Enabled ? view.ForeColor : SystemColors.GrayText);
        }

        /// <summary>A new brush (the caller disposes it).</summary>
        protected virtual Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            TreeTableView view = node.View;
            return new SolidBrush(view.IsDrawnSelected(node) ? view.SelectionBackColor : view.BackColor);
        }

        protected virtual FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            return node.View.Font.Style;
        }

        /// <summary>A shared format (not to be disposed) aligned like the column.</summary>
        protected virtual StringFormat GetStringFormat(TreeTableView view, int nModelColumnIndex)
        {
            HorizontalAlignment alignment = view.GetColumnAlignment(nModelColumnIndex);
            StringAlignment stringAlignment = alignment == HorizontalAlignment.Center ? StringAlignment.Center
                                            : alignment == HorizontalAlignment.Right ? StringAlignment.Far : StringAlignment.Near;
            int nKey = (int)stringAlignment * 2 + (_bPathEllipses ? 1 : 0);
            if (!s_formats.TryGetValue(nKey, out StringFormat format))
            {
                format = CreateFormat(stringAlignment, _bPathEllipses);
                s_formats[nKey] = format;
            }
            return format;
        }

        protected virtual string ConvertToString(object value)
        {
            return DefaultString(value);
        }

        /// <summary>The text of a cell value, shared with the text box editors.</summary>
        internal static string DefaultString(object value)
        {
            switch (value)
            {
                case null:
                    return string.Empty;
                case string stValue:
                    return stValue;
                case IconLabelTreeTableViewCellData cellData:
                    return cellData.Label;
            }
            TypeConverter converter = TypeDescriptor.GetConverter(value);
            return converter != null && converter.CanConvertTo(typeof(string)) ? converter.ConvertToString(value) : value.ToString();
        }

        /// <summary>Fills the cell unless the back color is the view's own background.</summary>
        internal void FillBackground(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            using (Brush brush = GetBackColorBrush(node, nColumnIndex))
            {
                if (!(brush is SolidBrush solid && solid.Color.ToArgb() == node.View.BackColor.ToArgb()))
                {
                    g.FillRectangle(brush, node.GetBounds(nColumnIndex, CellBoundsPortion.CellAndBorders));
                }
            }
        }

        internal void DrawLabel(TreeTableViewNode node, int nColumnIndex, Graphics g, string stText, Rectangle bounds)
        {
            if (string.IsNullOrEmpty(stText) || bounds.Width <= 0)
            {
                return;
            }
            using (Brush brush = GetForeColorBrush(node, nColumnIndex))
            using (var font = new Font(node.View.Font, GetFontStyle(node, nColumnIndex)))
            {
                g.DrawString(SingleLine(stText), font, brush, bounds, GetStringFormat(node.View, nColumnIndex));
            }
        }

        internal static int MeasureText(TreeTableViewNode node, string stText, Graphics g)
        {
            return string.IsNullOrEmpty(stText) ? 0 : TextRenderer.MeasureText(g, SingleLine(stText), node.View.Font).Width;
        }

        private static string SingleLine(string stText)
        {
            return stText.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ');
        }

        private static StringFormat CreateFormat(StringAlignment alignment, bool bPathEllipses)
        {
            return new StringFormat(StringFormatFlags.NoWrap)
            {
                Alignment = alignment,
                LineAlignment = StringAlignment.Center,
                Trimming = bPathEllipses ? StringTrimming.EllipsisPath : StringTrimming.EllipsisCharacter
            };
        }
    }

    /// <summary>Draws IconLabelTreeTableViewCellData values as icon and text; other values as text.</summary>
    public class IconLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public static new readonly IconLabelTreeTableViewRenderer NormalString = new IconLabelTreeTableViewRenderer(false);

        internal const int IconSize = 16;

        public IconLabelTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (!(node.CellValues[nColumnIndex] is IconLabelTreeTableViewCellData cellData))
            {
                base.DrawCell(node, nColumnIndex, g);
                return;
            }
            FillBackground(node, nColumnIndex, g);
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Contents);
            if (cellData.Image != null)
            {
                int nSize = Math.Min(IconSize, bounds.Height);
                g.DrawImage(cellData.Image, new Rectangle(bounds.X, bounds.Y + (bounds.Height - nSize) / 2, nSize, nSize));
                bounds.X += nSize + 3;
                bounds.Width -= nSize + 3;
            }
            DrawLabel(node, nColumnIndex, g, ConvertToString(cellData), bounds);
        }

        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            bool bHasImage = (node.CellValues[nColumnIndex] as IconLabelTreeTableViewCellData)?.Image != null;
            return base.GetPreferredWidth(node, nColumnIndex, g) + (bHasImage ? IconSize + 3 : 0);
        }
    }

    /// <summary>Draws bool values as a check box.</summary>
    public class CheckBoxTreeTableViewRenderer : ITreeTableViewRenderer2
    {
        public static readonly CheckBoxTreeTableViewRenderer CheckBox = new CheckBoxTreeTableViewRenderer();

        private const int BoxSize = 13;

        private static readonly Dictionary<ButtonState, Image> s_boxImages = new Dictionary<ButtonState, Image>();

        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            object value = node.CellValues[nColumnIndex];
            if (IsValidValue(value))
            {
                Image image = GetCheckImage(value);
                if (image != null)
                {
                    g.DrawImage(image, GetBoxBounds(node, nColumnIndex));
                }
            }
        }

        /// <summary>The check box, or an empty rectangle for values that are not drawn.</summary>
        public virtual Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return IsValidValue(node.CellValues[nColumnIndex]) ? GetBoxBounds(node, nColumnIndex) : Rectangle.Empty;
        }

        public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return BoxSize + 10;
        }

        public virtual string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            return node.CellValues[nColumnIndex]?.ToString() ?? string.Empty;
        }

        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        protected virtual bool IsValidValue(object value)
        {
            return value is bool;
        }

        internal virtual Image GetCheckImage(object value)
        {
            return GetBoxImage(value is bool bChecked && bChecked ? ButtonState.Checked : ButtonState.Normal);
        }

        internal static Image GetBoxImage(ButtonState state)
        {
            if (!s_boxImages.TryGetValue(state, out Image image))
            {
                var bitmap = new Bitmap(BoxSize, BoxSize);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    ControlPaint.DrawCheckBox(g, 0, 0, BoxSize, BoxSize, state);
                }
                image = bitmap;
                s_boxImages[state] = image;
            }
            return image;
        }

        private static Rectangle GetBoxBounds(TreeTableViewNode node, int nColumnIndex)
        {
            Rectangle cell = node.GetBounds(nColumnIndex, CellBoundsPortion.CellOnly);
            HorizontalAlignment alignment = node.View.GetColumnAlignment(nColumnIndex);
            int x = alignment == HorizontalAlignment.Center ? cell.X + (cell.Width - BoxSize) / 2
                  : alignment == HorizontalAlignment.Right ? cell.Right - BoxSize - 3 : cell.X + 3;
            return new Rectangle(x, cell.Y + (cell.Height - BoxSize) / 2, BoxSize, BoxSize);
        }
    }

    /// <summary>
    /// Draws SeveralCheckedStates values: Checked, CheckSensitive and CheckInsensitive with a check
    /// mark; CheckGrayed, CheckInsensitive and CheckInsensitivePlain as a grey (inactive) box.
    /// </summary>
    public class SeveralCheckedStatesTreeTableViewRenderer : CheckBoxTreeTableViewRenderer
    {
        protected override bool IsValidValue(object value)
        {
            return value is SeveralCheckedStates;
        }

        internal override Image GetCheckImage(object value)
        {
            return GetImageByValue(value);
        }

        protected virtual Image GetImageByValue(object value)
        {
            if (!(value is SeveralCheckedStates states))
            {
                return null;
            }
            bool bChecked = (states & (SeveralCheckedStates.Checked | SeveralCheckedStates.CheckSensitive | SeveralCheckedStates.CheckInsensitive)) != 0;
            ButtonState state = bChecked ? ButtonState.Checked : ButtonState.Normal;
            if ((states & (SeveralCheckedStates.CheckGrayed | SeveralCheckedStates.CheckInsensitive | SeveralCheckedStates.CheckInsensitivePlain)) != 0)
            {
                state |= ButtonState.Inactive;
            }
            return GetBoxImage(state);
        }
    }

    /// <summary>Edits the cell in a text box; the text is converted back to the type of the old value.</summary>
    public class TextBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        public static readonly TextBoxTreeTableViewEditor TextBox = new TextBoxTreeTableViewEditor();

        public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            object value = node.CellValues[nColumnIndex];
            var textBox = new System.Windows.Forms.TextBox
            {
                AutoSize = false,
                BorderStyle = BorderStyle.FixedSingle,
                Font = node.View.Font,
                Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellOnly),
                TextAlign = node.View.GetColumnAlignment(nColumnIndex),
                Tag = value
            };
            if (cImmediate != TreeTableView.NoImmediateChar && cImmediate != '\0')
            {
                textBox.Text = cImmediate.ToString();
                textBox.SelectionStart = textBox.TextLength;
            }
            else
            {
                textBox.Text = ConvertToString(value) ?? string.Empty;
            }
            return textBox;
        }

        public virtual object AcceptEdit(TreeTableViewNode node, Control control)
        {
            if (control.Tag is IconLabelTreeTableViewCellData cellData)
            {
                return new IconLabelTreeTableViewCellData(cellData.Image, control.Text);
            }
            return ConvertFromString(control.Text, control.Tag?.GetType() ?? typeof(string));
        }

        public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        /// <summary>The value for the text, or null if the text is not valid for the type.</summary>
        protected virtual object ConvertFromString(string stText, Type type)
        {
            if (type == typeof(string) || type == typeof(object))
            {
                return stText;
            }
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            if (converter == null || !converter.CanConvertFrom(typeof(string)))
            {
                return null;
            }
            try
            {
                return converter.ConvertFromString(stText);
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected virtual string ConvertToString(object value)
        {
            return LabelTreeTableViewRenderer.DefaultString(value);
        }
    }

    /// <summary>Edits the text of an IconLabelTreeTableViewCellData value next to its icon.</summary>
    public class IconTextBoxTreeTableViewEditor : TextBoxTreeTableViewEditor
    {
        public static new readonly IconTextBoxTreeTableViewEditor TextBox = new IconTextBoxTreeTableViewEditor();

        public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            Control control = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
            if ((node.CellValues[nColumnIndex] as IconLabelTreeTableViewCellData)?.Image != null)
            {
                int nShift = Math.Min(IconLabelTreeTableViewRenderer.IconSize + 3, control.Width);
                control.Bounds = new Rectangle(control.Left + nShift, control.Top, control.Width - nShift, control.Height);
            }
            return control;
        }
    }

    /// <summary>Toggles a bool cell with one click.</summary>
    public class CheckBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        public static readonly CheckBoxTreeTableViewEditor CheckBox = new CheckBoxTreeTableViewEditor();

        public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            bool bOld = node.CellValues[nColumnIndex] is bool bValue && bValue;
            bEditComplete = true;
            return new System.Windows.Forms.CheckBox { Checked = !bOld };
        }

        public virtual object AcceptEdit(TreeTableViewNode node, Control control)
        {
            return ((System.Windows.Forms.CheckBox)control).Checked;
        }

        public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }
    }

    /// <summary>Choice list over items; the cell value is the index of the chosen item.</summary>
    public class FixedChoiceTreeTableViewEditor : ITreeTableViewEditor
    {
        private readonly ICollection _items;

        public FixedChoiceTreeTableViewEditor(ICollection items)
        {
            _items = items;
        }

        public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            ComboBox combo = CreateComboBox(node, nColumnIndex, ComboBoxStyle.DropDownList);
            object value = node.CellValues[nColumnIndex];
            combo.SelectedIndex = value is int nIndex && nIndex >= 0 && nIndex < combo.Items.Count ? nIndex : combo.FindStringExact(value?.ToString() ?? string.Empty);
            return combo;
        }

        public virtual object AcceptEdit(TreeTableViewNode node, Control control)
        {
            int nIndex = ((ComboBox)control).SelectedIndex;
            return nIndex >= 0 ? (object)nIndex : null;
        }

        public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        internal ComboBox CreateComboBox(TreeTableViewNode node, int nColumnIndex, ComboBoxStyle style)
        {
            var combo = new ComboBox
            {
                DropDownStyle = style,
                Font = node.View.Font,
                Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellOnly)
            };
            foreach (object item in _items)
            {
                combo.Items.Add(item?.ToString() ?? string.Empty);
            }
            return combo;
        }
    }

    /// <summary>
    /// Choice list that also accepts typed text: the value is the index of the matching item, or
    /// the typed text if no item matches.
    /// </summary>
    public class EditableFixedChoiceTreeTableViewEditor : FixedChoiceTreeTableViewEditor
    {
        public EditableFixedChoiceTreeTableViewEditor(ICollection items)
            : base(items)
        {
        }

        public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            ComboBox combo = CreateComboBox(node, nColumnIndex, ComboBoxStyle.DropDown);
            object value = node.CellValues[nColumnIndex];
            if (cImmediate != TreeTableView.NoImmediateChar && cImmediate != '\0')
            {
                combo.Text = cImmediate.ToString();
                combo.SelectionStart = 1;
            }
            else if (value is int nIndex)
            {
                if (nIndex >= 0 && nIndex < combo.Items.Count)
                    combo.SelectedIndex = nIndex;
            }
            else
            {
                combo.Text = value?.ToString() ?? string.Empty;
            }
            return combo;
        }

        public override object AcceptEdit(TreeTableViewNode node, Control control)
        {
            var combo = (ComboBox)control;
            int nIndex = combo.FindStringExact(combo.Text);
            return nIndex >= 0 ? (object)nIndex : combo.Text;
        }
    }
}
