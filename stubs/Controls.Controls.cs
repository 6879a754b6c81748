// Host stand-in: the host's tree-table controls (PELTELOR.ElreVia.Controls.Controls): node/model
// interfaces, the default models, event data and the small helper controls. The view itself is in
// Controls.Controls.View.cs, the column renderers and editors in Controls.Controls.Renderers.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// Defines the tree-table contracts (nodes, models, column renderers and editors), their event
    /// data and some helper controls. DefaultTreeTableModel keeps its column list and hangs root
    /// nodes under a hidden sentinel node. Inserting, removing, clearing and sorting root nodes
    /// raise NodesInserted, NodesRemoved or StructureChanged, while NodesChanged fires only through
    /// RaiseChanged. Sorting orders the children stably with OrderBy, then reproduces that order
    /// through SwapChildren on the sorted node, and recurses into the subtree when asked.
    /// AbstractTreeTableModel wraps a DefaultTreeTableModel and re-raises its events with itself as
    /// sender. The controls at the end show a cue label over an empty text box, and draw icons with
    /// indentation in an owner-drawn combo box.
    /// </summary>
    public enum CellBoundsPortion
    {
        EntireCell,
        CellOnly,
        CellAndBorders,
        Contents,
        ExcludeImages,
        TextIndentedBounds
    }

    [Flags]
    public enum SeveralCheckedStates
    {
        Unchecked = 0,
        Checked = 1,
        CheckGrayed = 2,
        UserIntervened = 4,
        CheckSensitive = 8,
        CheckInsensitive = 16,
        CheckInsensitivePlain = 32
    }

    public interface ITreeTableNode
    {
        bool HasChildren { get; }

        int ChildCount { get; }

        /// <summary>The parent node; root nodes return null (or the model's sentinel).</summary>
        ITreeTableNode Parent { get; }

        ITreeTableNode GetChild(int nIndex);

        int GetIndex(ITreeTableNode node);

        object GetValue(int nColumnIndex);

        void SetValue(int nColumnIndex, object value);

        bool IsEditable(int nColumnIndex);

        void SwapChildren(int nIndex1, int nIndex2);
    }

    public interface ITreeTableNode2 : ITreeTableNode
    {
        string GetToolTipText(int nColumnIndex);
    }

    public interface ITreeTableModel
    {
        int ColumnCount { get; }

        /// <summary>Invisible node whose children are the root nodes.</summary>
        ITreeTableNode Sentinel { get; }

        string GetColumnName(int nColumnIndex);

        HorizontalAlignment GetColumnAlignment(int nColumnIndex);

        bool IsColumnResizable(int nColumnIndex);

        ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex);

        ITreeTableViewEditor GetColumnEditor(int nColumnIndex);

        event EventHandler<TreeTableModelEventArgs> NodesChanged;

        event EventHandler<TreeTableModelEventArgs> NodesInserted;

        event EventHandler<TreeTableModelEventArgs> NodesRemoved;

        /// <summary>The children of Parent changed in an arbitrary way (cleared, sorted).</summary>
        event EventHandler<TreeTableModelEventArgs> StructureChanged;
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
        /// <summary>
        /// Returns the control to place over the cell, or null. With bEditComplete set, the view
        /// calls AcceptEdit at once instead of showing the control. cImmediate is the typed
        /// character that started the edit, or TreeTableView.NoImmediateChar.
        /// </summary>
        Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete);

        /// <summary>Returns the new cell value, or null to leave the cell unchanged.</summary>
        object AcceptEdit(TreeTableViewNode node, Control control);

        bool OneClickEdit(TreeTableViewNode node, int nColumnIndex);
    }

    public interface ITreeTableViewEditor2 : ITreeTableViewEditor
    {
        long GetPositionOffset(Control control);

        void SetPositionOffset(long lPositionOffset, Control control);
    }

    public class TreeTableModelEventArgs : EventArgs
    {
        public TreeTableModelEventArgs(ITreeTableNode parent, int nIndex, ITreeTableNode node)
        {
            Parent = parent;
            Index = nIndex;
            Node = node;
        }

        public ITreeTableNode Parent { get; }

        public int Index { get; }

        public ITreeTableNode Node { get; }
    }

    public class TreeTableViewEditEventArgs : EventArgs
    {
        public TreeTableViewEditEventArgs(TreeTableViewNode node, int nColumnIndex)
        {
            Node = node;
            ColumnIndex = nColumnIndex;
        }

        public TreeTableViewNode Node { get; }

        public int ColumnIndex { get; }
    }

    public class TreeTableViewMouseEventArgs : MouseEventArgs
    {
        public TreeTableViewMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta, TreeTableViewNode node, int nColumnIndex)
            : base(button, clicks, x, y, delta)
        {
            Node = node;
            ColumnIndex = nColumnIndex;
        }

        public TreeTableViewNode Node { get; }

        public int ColumnIndex { get; }
    }

    public delegate void TreeTableViewEditEventHandler(object sender, TreeTableViewEditEventArgs e);

    public delegate void TreeTableViewMouseEventHandler(object sender, TreeTableViewMouseEventArgs e);

    /// <summary>Model that keeps its columns and root nodes itself.</summary>
    public class DefaultTreeTableModel : ITreeTableModel
    {
        private readonly List<ColumnInfo> _columns = new List<ColumnInfo>();
        private readonly SentinelNode _sentinel = new SentinelNode();

        public event EventHandler<TreeTableModelEventArgs> NodesChanged;

        public event EventHandler<TreeTableModelEventArgs> NodesInserted;

        public event EventHandler<TreeTableModelEventArgs> NodesRemoved;

        public event EventHandler<TreeTableModelEventArgs> StructureChanged;

        public ITreeTableNode Sentinel => _sentinel;

        public int ColumnCount => _columns.Count;

        /// <summary>Adds a column and returns its index.</summary>
        public int AddColumn(string stName, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bResizable)
        {
            _columns.Add(new ColumnInfo { Name = stName, Alignment = alignment, Renderer = renderer, Editor = editor, Resizable = bResizable });
            return _columns.Count - 1;
        }

        public string GetColumnName(int nColumnIndex) => _columns[nColumnIndex].Name;

        public HorizontalAlignment GetColumnAlignment(int nColumnIndex) => _columns[nColumnIndex].Alignment;

        public bool IsColumnResizable(int nColumnIndex) => _columns[nColumnIndex].Resizable;

        public ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex) => _columns[nColumnIndex].Renderer;

        public ITreeTableViewEditor GetColumnEditor(int nColumnIndex) => _columns[nColumnIndex].Editor;

        public void AddRootNode(ITreeTableNode node)
        {
            InsertRootNode(_sentinel.Children.Count, node);
        }

        public void InsertRootNode(int nIndex, ITreeTableNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }
            _sentinel.Children.Insert(nIndex, node);
            NodesInserted?.Invoke(this, new TreeTableModelEventArgs(_sentinel, nIndex, node));
        }

        public void RemoveRootNode(int nIndex)
        {
            ITreeTableNode node = _sentinel.Children[nIndex];
            _sentinel.Children.RemoveAt(nIndex);
            NodesRemoved?.Invoke(this, new TreeTableModelEventArgs(_sentinel, nIndex, node));
        }

        public void RemoveRootNode(ITreeTableNode node)
        {
            int nIndex = _sentinel.Children.IndexOf(node);
            if (nIndex >= 0)
            {
                RemoveRootNode(nIndex);
            }
        }

        public void ClearRootNodes()
        {
            _sentinel.Children.Clear();
            StructureChanged?.Invoke(this, new TreeTableModelEventArgs(_sentinel, -1, null));
        }

        /// <summary>
        /// Stable sort of the children of node (use Sentinel for the root nodes) by comparer, done
        /// through node.SwapChildren; with bRecursive the whole subtree is sorted.
        /// </summary>
        public void Sort(ITreeTableNode node, bool bRecursive, IComparer comparer)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }
            SortChildren(node, bRecursive, Comparer<ITreeTableNode>.Create((x, y) => comparer.Compare(x, y)));
            StructureChanged?.Invoke(this, new TreeTableModelEventArgs(node, -1, null));
        }

        protected void RaiseChanged(TreeTableModelEventArgs e)
        {
            NodesChanged?.Invoke(this, e);
        }

        private static void SortChildren(ITreeTableNode node, bool bRecursive, IComparer<ITreeTableNode> comparer)
        {
            int nCount = node.ChildCount;
            var current = new List<ITreeTableNode>(nCount);
            for (int i = 0; i < nCount; i++)
            {
                current.Add(node.GetChild(i));
            }
            List<ITreeTableNode> sorted = current.OrderBy(child => child, comparer).ToList();
            for (int i = 0; i < nCount; i++)
            {
                int j = i;
                while (!ReferenceEquals(current[j], sorted[i]))
                {
                    j++;
                }
                if (j != i)
                {
                    node.SwapChildren(i, j);
                    current[j] = current[i];
                    current[i] = sorted[i];
                }
            }
            if (bRecursive)
            {
                foreach (ITreeTableNode child in current)
                {
                    if (child != null && child.ChildCount > 0)
                    {
                        SortChildren(child, true, comparer);
                    }
                }
            }
        }

        private class ColumnInfo
        {
            public string Name;
            public HorizontalAlignment Alignment;
            public ITreeTableViewRenderer Renderer;
            public ITreeTableViewEditor Editor;
            public bool Resizable;
        }

        private class SentinelNode : ITreeTableNode
        {
            public readonly List<ITreeTableNode> Children = new List<ITreeTableNode>();

            public bool HasChildren => Children.Count > 0;

            public int ChildCount => Children.Count;

            public ITreeTableNode Parent => null;

            public ITreeTableNode GetChild(int nIndex) => Children[nIndex];

            public int GetIndex(ITreeTableNode node) => Children.IndexOf(node);

            public object GetValue(int nColumnIndex) => null;

            public void SetValue(int nColumnIndex, object value)
            {
            }

            public bool IsEditable(int nColumnIndex) => false;

            public void SwapChildren(int nIndex1, int nIndex2)
            {
                ITreeTableNode node = Children[nIndex1];
                Children[nIndex1] = Children[nIndex2];
                Children[nIndex2] = node;
            }
        }
    }

    /// <summary>
    /// Base for models that keep their columns and root nodes in an UnderlyingModel; the events of
    /// the underlying model are passed on with this model as sender.
    /// </summary>
    public abstract class AbstractTreeTableModel : ITreeTableModel
    {
        protected AbstractTreeTableModel()
        {
            UnderlyingModel = new DefaultTreeTableModel();
            UnderlyingModel.NodesChanged += (sender, e) => NodesChanged?.Invoke(this, e);
            UnderlyingModel.NodesInserted += (sender, e) => NodesInserted?.Invoke(this, e);
            UnderlyingModel.NodesRemoved += (sender, e) => NodesRemoved?.Invoke(this, e);
            UnderlyingModel.StructureChanged += (sender, e) => StructureChanged?.Invoke(this, e);
        }

        public event EventHandler<TreeTableModelEventArgs> NodesChanged;

        public event EventHandler<TreeTableModelEventArgs> NodesInserted;

        public event EventHandler<TreeTableModelEventArgs> NodesRemoved;

        public event EventHandler<TreeTableModelEventArgs> StructureChanged;

        public ITreeTableNode Sentinel => UnderlyingModel.Sentinel;

        public int ColumnCount => UnderlyingModel.ColumnCount;

        protected DefaultTreeTableModel UnderlyingModel { get; }

        public string GetColumnName(int nColumnIndex) => UnderlyingModel.GetColumnName(nColumnIndex);

        public HorizontalAlignment GetColumnAlignment(int nColumnIndex) => UnderlyingModel.GetColumnAlignment(nColumnIndex);

        public bool IsColumnResizable(int nColumnIndex) => UnderlyingModel.IsColumnResizable(nColumnIndex);

        public ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex) => UnderlyingModel.GetColumnRenderer(nColumnIndex);

        public ITreeTableViewEditor GetColumnEditor(int nColumnIndex) => UnderlyingModel.GetColumnEditor(nColumnIndex);

        protected void RaiseChanged(TreeTableModelEventArgs e)
        {
            NodesChanged?.Invoke(this, e);
        }
    }

    /// <summary>Cell value of the icon-label renderers and editors: an optional image and a text.</summary>
    public class IconLabelTreeTableViewCellData : IComparable
    {
        public IconLabelTreeTableViewCellData(Image image, string stLabel)
        {
            Image = image;
            Label = stLabel ?? string.Empty;
        }

        public Image Image { get; }

        public string Label { get; }

        public int CompareTo(object obj)
        {
            return string.Compare(Label, (obj as IconLabelTreeTableViewCellData)?.Label, StringComparison.CurrentCultureIgnoreCase);
        }

        public override string ToString() => Label;
    }

    /// <summary>A cell of a view: node and column.</summary>
    public class NodeIndexCellData
    {
        public NodeIndexCellData(TreeTableViewNode node, int nColumnIndex)
        {
            Node = node;
            ColumnIndex = nColumnIndex;
        }

        public TreeTableViewNode Node { get; }

        public int ColumnIndex { get; }
    }

    /// <summary>Packs a caret position and a text length of an edit control into one long.</summary>
    public static class ControlPositionHelper
    {
        public static long CombinePosition(int nPosition, int nLength)
        {
            return ((long)nLength << 32) | (uint)nPosition;
        }

        public static void SplitPosition(long lPosition, out int nPosition, out int nLength)
        {
            nPosition = (int)(lPosition & 0xFFFFFFFF);
            nLength = (int)(lPosition >> 32);
        }
    }

    /// <summary>A text box that shows a grey cue text while it is empty.</summary>
    public class TextBoxCue : TextBox
    {
        private readonly Label _cue = new Label();
        private bool _bShowEvenIfFocused;

        public TextBoxCue()
        {
            _cue.AutoSize = false;
            _cue.ForeColor = SystemColors.GrayText;
            _cue.BackColor = SystemColors.Window;
            _cue.TextAlign = ContentAlignment.MiddleLeft;
            _cue.MouseDown += (sender, e) => Focus();
            Controls.Add(_cue);
            UpdateCue();
        }

        public string CueText
        {
            get => _cue.Text;
            set
            {
                _cue.Text = value;
                UpdateCue();
            }
        }

        /// <summary>Keeps the cue visible while the empty box has the focus.</summary>
        public bool ShowEvenIfFocused
        {
            get => _bShowEvenIfFocused;
            set
            {
                _bShowEvenIfFocused = value;
                UpdateCue();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            UpdateCue();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            UpdateCue();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            UpdateCue();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateCue();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            _cue.Font = Font;
        }

        private void UpdateCue()
        {
            _cue.Bounds = new Rectangle(2, 0, Math.Max(0, ClientSize.Width - 2), ClientSize.Height);
            _cue.Visible = TextLength == 0 && !string.IsNullOrEmpty(_cue.Text) && (_bShowEvenIfFocused || !Focused);
        }
    }

    /// <summary>An item of an IconComboBox: text, optional icon and indentation level.</summary>
    public class IconComboBoxItem
    {
        public IconComboBoxItem(string stText)
            : this(stText, null, 0)
        {
        }

        public IconComboBoxItem(string stText, Icon icon, int nIndentLevel)
        {
            Text = stText ?? string.Empty;
            Icon = icon;
            IndentLevel = nIndentLevel;
        }

        public string Text { get; }

        public Icon Icon { get; }

        public int IndentLevel { get; }

        public override string ToString() => Text;
    }

    /// <summary>A combo box that draws its IconComboBoxItem entries with their icons.</summary>
    public class IconComboBox : ComboBox
    {
        private const int IconSize = 16;

        public IconComboBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            ItemHeight = Math.Max(IconSize + 2, Font.Height + 2);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                object item = Items[e.Index];
                var iconItem = item as IconComboBoxItem;
                int x = e.Bounds.X + 2 + (iconItem?.IndentLevel ?? 0) * 10;
                if (iconItem?.Icon != null)
                {
                    e.Graphics.DrawIcon(iconItem.Icon, new Rectangle(x, e.Bounds.Y + (e.Bounds.Height - IconSize) / 2, IconSize, IconSize));
                }
                x += IconSize + 3;
                var textBounds = new Rectangle(x, e.Bounds.Y, Math.Max(0, e.Bounds.Right - x), e.Bounds.Height);
                TextRenderer.DrawText(e.Graphics, GetItemText(item), e.Font, textBounds, e.ForeColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
