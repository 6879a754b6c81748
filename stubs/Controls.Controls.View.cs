// Host stand-in: the tree-table view (PELTELOR.ElreVia.Controls.Controls.TreeTableView), an
// owner-drawn control that shows a model's nodes in rows and columns through the column renderers,
// with tree indentation, expand/collapse, selection, keyboard and mouse handling and cell editing
// through the column editors.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A column of a TreeTableView, in model column order.</summary>
    public class TreeTableViewColumn
    {
        private readonly TreeTableView _view;
        private int _nWidth;

        internal TreeTableViewColumn(TreeTableView view, string stText, HorizontalAlignment alignment, bool bResizable, int nWidth)
        {
            _view = view;
            Text = stText;
            Alignment = alignment;
            Resizable = bResizable;
            _nWidth = nWidth;
        }

        public string Text { get; }

        public HorizontalAlignment Alignment { get; }

        internal bool Resizable { get; }

        public int Width
        {
            get => _nWidth;
            set
            {
                value = Math.Max(0, value);
                if (value != _nWidth)
                {
                    _nWidth = value;
                    _view.OnColumnWidthChangedInternal();
                }
            }
        }
    }

    /// <summary>A row of a TreeTableView; wraps one model node.</summary>
    public class TreeTableViewNode
    {
        private readonly List<TreeTableViewNode> _children = new List<TreeTableViewNode>();
        private bool _bChildrenKnown;
        private bool _bExpanded;
        private bool _bSelected;

        internal TreeTableViewNode(TreeTableView view, TreeTableViewNode parent, ITreeTableNode modelNode)
        {
            View = view;
            ParentInternal = parent;
            ModelNode = modelNode;
            Level = parent == null ? -1 : parent.Level + 1;
            NodesView = new ReadOnlyCollection<TreeTableViewNode>(_children);
            CellValues = new CellValueList(this);
        }

        public TreeTableView View { get; }

        /// <summary>The parent row; null for root rows.</summary>
        public TreeTableViewNode Parent => ParentInternal == null || ParentInternal.ParentInternal == null ? null : ParentInternal;

        /// <summary>Index among the parent's children, or -1 once the node left the view.</summary>
        public int Index => ParentInternal == null ? -1 : ParentInternal._children.IndexOf(this);

        /// <summary>The child rows (created on first access).</summary>
        public ReadOnlyCollection<TreeTableViewNode> Nodes
        {
            get
            {
                View.SyncChildren(this);
                return NodesView;
            }
        }

        /// <summary>The current cell values of the model node, by model column index.</summary>
        public IReadOnlyList<object> CellValues { get; }

        public bool Expanded
        {
            get => _bExpanded;
            set
            {
                if (value)
                {
                    Expand();
                }
                else
                {
                    Collapse();
                }
            }
        }

        public bool Selected
        {
            get => _bSelected;
            set => View.SetSelected(this, value);
        }

        internal ITreeTableNode ModelNode { get; }

        internal TreeTableViewNode ParentInternal { get; }

        internal int Level { get; }

        internal List<TreeTableViewNode> Children => _bChildrenKnown ? _children : null;

        internal ReadOnlyCollection<TreeTableViewNode> NodesView { get; }

        internal int RowIndex { get; set; } = -1;

        internal bool IsLastChild { get; set; }

        internal bool SelectedInternal
        {
            get => _bSelected;
            set => _bSelected = value;
        }

        internal bool HasChildren => ModelNode != null && ModelNode.HasChildren;

        public void Expand()
        {
            if (!_bExpanded && HasChildren)
            {
                _bExpanded = true;
                View.OnNodeExpansionChanged(this);
            }
        }

        public void Collapse()
        {
            if (_bExpanded)
            {
                _bExpanded = false;
                View.OnNodeExpansionChanged(this);
            }
        }

        public Rectangle GetBounds(int nColumnIndex, CellBoundsPortion portion)
        {
            return View.GetCellBounds(this, nColumnIndex, portion);
        }

        /// <summary>Makes this node the focused node with nColumnIndex as focused column.</summary>
        public void Focus(int nColumnIndex)
        {
            Focus(nColumnIndex, false);
        }

        /// <summary>As Focus(int); with bFocusView the view also takes the keyboard focus.</summary>
        public void Focus(int nColumnIndex, bool bFocusView)
        {
            View.SetFocusedCell(this, nColumnIndex);
            if (bFocusView)
            {
                View.Focus();
            }
        }

        /// <summary>True if this is the focused node; nColumnIndex is then the focused column, else -1.</summary>
        public bool IsFocused(out int nColumnIndex)
        {
            return View.IsFocusedNode(this, out nColumnIndex);
        }

        /// <summary>Expands the parents and scrolls the cell into view.</summary>
        public void EnsureVisible(int nColumnIndex)
        {
            View.EnsureVisible(this, nColumnIndex);
        }

        /// <summary>Ends a running edit of this cell, accepting or discarding the input.</summary>
        public void EndEdit(int nColumnIndex, bool bAccept)
        {
            View.EndEdit(this, nColumnIndex, bAccept);
        }

        internal void SetChildren(List<TreeTableViewNode> children)
        {
            _children.Clear();
            _children.AddRange(children);
            _bChildrenKnown = true;
            if (_children.Count == 0)
            {
                _bExpanded = _bExpanded && HasChildren;
            }
        }

        internal void SetExpandedInternal(bool bExpanded)
        {
            _bExpanded = bExpanded && HasChildren;
        }

        private class CellValueList : IReadOnlyList<object>
        {
            private readonly TreeTableViewNode _node;

            public CellValueList(TreeTableViewNode node)
            {
                _node = node;
            }

            public int Count => _node.View.Model?.ColumnCount ?? 0;

            public object this[int nIndex] => _node.ModelNode?.GetValue(nIndex);

            public IEnumerator<object> GetEnumerator()
            {
                for (int i = 0; i < Count; i++)
                {
                    yield return this[i];
                }
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }

    /// <summary>
    /// Shows the nodes of an ITreeTableModel as a tree table: a header row, one row per visible
    /// node, cells drawn by the column renderers and edited through the column editors.
    /// </summary>
    public class TreeTableView : UserControl
    {
        /// <summary>The cImmediate value passed to editors when no character started the edit.</summary>
        public const char NoImmediateChar = '\uffff';

        private const int GlyphSize = 9;
        private const int ResizeGripWidth = 4;

        private readonly List<TreeTableViewColumn> _columns = new List<TreeTableViewColumn>();
        private readonly ReadOnlyCollection<TreeTableViewColumn> _columnsView;
        private readonly List<TreeTableViewNode> _rows = new List<TreeTableViewNode>();
        private readonly VScrollBar _vScroll = new VScrollBar();
        private readonly HScrollBar _hScroll = new HScrollBar();
        private readonly ToolTip _toolTip = new ToolTip();
        private ITreeTableModel _model;
        private TreeTableViewNode _root;
        private bool _bLayoutDirty = true;
        private bool _bSelectionDirty;
        private bool _bInScrollUpdate;
        private int _nUpdateCount;
        private int _nFirstRow;
        private int _nXOffset;
        private TreeTableViewNode _focusedNode;
        private int _nFocusedColumn;
        private TreeTableViewNode _anchorNode;
        private Control _editControl;
        private TreeTableViewNode _editNode;
        private int _nEditColumn;
        private ITreeTableViewEditor _editEditor;
        private int _nResizeColumn = -1;
        private int _nResizeStartX;
        private int _nResizeStartWidth;
        private int _nPressedHeaderColumn = -1;
        private TreeTableViewNode _toolTipNode;
        private int _nToolTipColumn = -1;
        private List<ITreeTableNode> _storedExpanded;
        private List<ITreeTableNode> _storedSelected;
        private ITreeTableNode _storedFocused;
        private bool _bGridLines;
        private bool _bHideSelection = true;
        private bool _bMultiSelect;
        private bool _bShowLines = true;
        private bool _bShowPlusMinus = true;
        private bool _bShowRootLines = true;
        private bool _bKeepColumnWidthsAdjusted;
        private bool _bScrollable = true;
        private bool _bReadOnly;
        private int _nIndent = 19;
        private ColumnHeaderStyle _headerStyle = ColumnHeaderStyle.Clickable;

        public TreeTableView()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer
                     | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            TabStop = true;
            BackColor = SystemColors.Window;
            _columnsView = new ReadOnlyCollection<TreeTableViewColumn>(_columns);
            _root = new TreeTableViewNode(this, null, null);
            _vScroll.TabStop = false;
            _hScroll.TabStop = false;
            _vScroll.Visible = false;
            _hScroll.Visible = false;
            _vScroll.ValueChanged += (sender, e) => OnScrollBarValueChanged();
            _hScroll.ValueChanged += (sender, e) => OnScrollBarValueChanged();
            Controls.Add(_vScroll);
            Controls.Add(_hScroll);
        }

        public event TreeTableViewEditEventHandler AfterEdit;

        public event ColumnClickEventHandler ColumnClick;

        public event EventHandler ColumnWidthChanged;

        public event TreeTableViewMouseEventHandler DoubleClicked;

        public event EventHandler SelectionChanged;

        public ITreeTableModel Model
        {
            get => _model;
            set => SetModel(value);
        }

        /// <summary>The root rows.</summary>
        public ReadOnlyCollection<TreeTableViewNode> Nodes => _root.Nodes;

        /// <summary>The selected rows in display order (a snapshot).</summary>
        public ReadOnlyCollection<TreeTableViewNode> SelectedNodes
        {
            get
            {
                var selected = new List<TreeTableViewNode>();
                CollectSelected(_root, selected);
                return selected.AsReadOnly();
            }
        }

        /// <summary>The columns in model column order.</summary>
        public ReadOnlyCollection<TreeTableViewColumn> Columns => _columnsView;

        /// <summary>The columns in model column order (same as Columns; columns are not reordered).</summary>
        public ReadOnlyCollection<TreeTableViewColumn> Columns2 => _columnsView;

        public bool AllowColumnReorder { get; set; }

        public bool AutoRestoreSelection { get; set; }

        public bool DoNotShrinkColumnsAutomatically { get; set; }

        public bool ForceFocusOnClick { get; set; }

        /// <summary>Typing a character in an editable cell starts editing with that character.</summary>
        public bool ImmediateEdit { get; set; }

        public bool NoSearchStrings { get; set; }

        public bool OnlyWhenFocused { get; set; }

        /// <summary>Double-clicking an editable cell starts editing.</summary>
        public bool OpenEditOnDblClk { get; set; }

        /// <summary>Double-clicking a row expands or collapses it.</summary>
        public bool ToggleOnDblClk { get; set; }

        public ImageList SmallImageList { get; set; }

        public bool ReadOnly
        {
            get => _bReadOnly;
            set
            {
                _bReadOnly = value;
                if (value)
                {
                    CancelEdit();
                }
            }
        }

        public bool GridLines
        {
            get => _bGridLines;
            set => SetAndRefresh(ref _bGridLines, value);
        }

        public bool HideSelection
        {
            get => _bHideSelection;
            set => SetAndRefresh(ref _bHideSelection, value);
        }

        public bool MultiSelect
        {
            get => _bMultiSelect;
            set => SetAndRefresh(ref _bMultiSelect, value);
        }

        public bool ShowLines
        {
            get => _bShowLines;
            set => SetAndRefresh(ref _bShowLines, value);
        }

        public bool ShowPlusMinus
        {
            get => _bShowPlusMinus;
            set => SetAndRefresh(ref _bShowPlusMinus, value);
        }

        public bool ShowRootLines
        {
            get => _bShowRootLines;
            set => SetAndRefresh(ref _bShowRootLines, value);
        }

        /// <summary>The last column is stretched to fill the width of the view.</summary>
        public bool KeepColumnWidthsAdjusted
        {
            get => _bKeepColumnWidthsAdjusted;
            set => SetAndRefresh(ref _bKeepColumnWidthsAdjusted, value);
        }

        public bool Scrollable
        {
            get => _bScrollable;
            set => SetAndRefresh(ref _bScrollable, value);
        }

        public int Indent
        {
            get => _nIndent;
            set => SetAndRefresh(ref _nIndent, Math.Max(GlyphSize + 4, value));
        }

        /// <summary>Clickable headers raise ColumnClick.</summary>
        public ColumnHeaderStyle HeaderStyle
        {
            get => _headerStyle;
            set
            {
                _headerStyle = value;
                InvalidateLayout();
            }
        }

        internal int HeaderHeight => _headerStyle == ColumnHeaderStyle.None ? 0 : Font.Height + 8;

        internal int RowHeight => Math.Max(Font.Height + 4, 18);

        public void BeginUpdate()
        {
            _nUpdateCount++;
        }

        public void EndUpdate()
        {
            if (_nUpdateCount > 0 && --_nUpdateCount == 0)
            {
                InvalidateLayout();
            }
        }

        public ITreeTableNode GetModelNode(TreeTableViewNode node)
        {
            return node?.ModelNode;
        }

        /// <summary>The row of a model node (its parents' rows are created as needed), or null.</summary>
        public TreeTableViewNode GetViewNode(ITreeTableNode modelNode)
        {
            if (modelNode == null || _model == null)
            {
                return null;
            }
            var path = new List<ITreeTableNode>();
            for (ITreeTableNode n = modelNode; n != null && n != _model.Sentinel && path.Count < 1000; n = n.Parent)
            {
                path.Insert(0, n);
            }
            TreeTableViewNode current = _root;
            foreach (ITreeTableNode step in path)
            {
                current = current.Nodes.FirstOrDefault(child => child.ModelNode == step);
                if (current == null)
                {
                    return FindMaterialized(_root, modelNode);
                }
            }
            return current;
        }

        /// <summary>The focused row (or null) and its focused column (or -1).</summary>
        public TreeTableViewNode GetFocusedNode(out int nColumnIndex)
        {
            nColumnIndex = _focusedNode != null ? _nFocusedColumn : -1;
            return _focusedNode;
        }

        /// <summary>Number of root nodes, or of all nodes with bIncludeSubTrees.</summary>
        public int GetNodeCount(bool bIncludeSubTrees)
        {
            if (_model == null)
            {
                return 0;
            }
            return bIncludeSubTrees ? CountModelNodes(_model.Sentinel) : _model.Sentinel.ChildCount;
        }

        public void DeselectAll()
        {
            if (ClearSelection(null))
            {
                OnSelectionChanged(EventArgs.Empty);
            }
            InvalidateView();
        }

        public void ExpandAll()
        {
            SetExpandedRecursive(_root, true);
            InvalidateLayout();
        }

        public void CollapseAll()
        {
            SetExpandedRecursive(_root, false);
            if (_focusedNode != null)
            {
                while (_focusedNode.Parent != null)
                {
                    _focusedNode = _focusedNode.Parent;
                }
            }
            InvalidateLayout();
        }

        public void StoreExpandedNodes()
        {
            _storedExpanded = new List<ITreeTableNode>();
            Walk(_root, node =>
            {
                if (node.Expanded)
                {
                    _storedExpanded.Add(node.ModelNode);
                }
            });
        }

        public void RestoreExpandedNodes()
        {
            if (_storedExpanded != null)
            {
                foreach (ITreeTableNode modelNode in _storedExpanded)
                {
                    GetViewNode(modelNode)?.Expand();
                }
                _storedExpanded = null;
            }
        }

        public void StoreSelectedNodes()
        {
            _storedSelected = SelectedNodes.Select(node => node.ModelNode).ToList();
            _storedFocused = _focusedNode?.ModelNode;
        }

        public void RestoreSelectedNodes()
        {
            if (_storedSelected == null)
            {
                return;
            }
            bool bChanged = ClearSelection(null);
            foreach (ITreeTableNode modelNode in _storedSelected)
            {
                TreeTableViewNode node = GetViewNode(modelNode);
                if (node != null)
                {
                    node.SelectedInternal = true;
                    bChanged = true;
                }
            }
            TreeTableViewNode focused = GetViewNode(_storedFocused);
            if (focused != null)
            {
                _focusedNode = focused;
            }
            _storedSelected = null;
            _storedFocused = null;
            InvalidateView();
            if (bChanged)
            {
                OnSelectionChanged(EventArgs.Empty);
            }
        }

        protected virtual void OnAfterEdit(TreeTableViewEditEventArgs e)
        {
            AfterEdit?.Invoke(this, e);
        }

        protected virtual void OnColumnClick(ColumnClickEventArgs e)
        {
            ColumnClick?.Invoke(this, e);
        }

        protected virtual void OnColumnWidthChanged(EventArgs e)
        {
            ColumnWidthChanged?.Invoke(this, e);
        }

        protected virtual void OnDoubleClicked(TreeTableViewMouseEventArgs e)
        {
            DoubleClicked?.Invoke(this, e);
        }

        protected virtual void OnSelectionChanged(EventArgs e)
        {
            SelectionChanged?.Invoke(this, e);
        }

        private void SetModel(ITreeTableModel model)
        {
            CancelEdit();
            if (_model != null)
            {
                _model.NodesChanged -= OnModelNodesChanged;
                _model.NodesInserted -= OnModelStructureChanged;
                _model.NodesRemoved -= OnModelStructureChanged;
                _model.StructureChanged -= OnModelStructureChanged;
            }
            bool bHadSelection = SelectedNodes.Count > 0;
            _model = model;
            _root = new TreeTableViewNode(this, null, model?.Sentinel);
            _focusedNode = null;
            _anchorNode = null;
            _nFocusedColumn = 0;
            _nFirstRow = 0;
            _nXOffset = 0;
            _rows.Clear();
            _columns.Clear();
            if (model != null)
            {
                model.NodesChanged += OnModelNodesChanged;
                model.NodesInserted += OnModelStructureChanged;
                model.NodesRemoved += OnModelStructureChanged;
                model.StructureChanged += OnModelStructureChanged;
                CreateColumns();
            }
            InvalidateLayout();
            if (bHadSelection)
            {
                OnSelectionChanged(EventArgs.Empty);
            }
        }

        private void CreateColumns()
        {
            var sampleRows = new List<TreeTableViewNode>();
            var pending = new Queue<TreeTableViewNode>(_root.Nodes);
            while (pending.Count > 0 && sampleRows.Count < 200)
            {
                TreeTableViewNode row = pending.Dequeue();
                sampleRows.Add(row);
                foreach (TreeTableViewNode child in row.Nodes)
                {
                    pending.Enqueue(child);
                }
            }
            using (var bitmap = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                for (int col = 0; col < _model.ColumnCount; col++)
                {
                    string stName = _model.GetColumnName(col) ?? string.Empty;
                    int nWidth = TextRenderer.MeasureText(g, stName, Font).Width + 16;
                    ITreeTableViewRenderer renderer = _model.GetColumnRenderer(col);
                    if (renderer != null)
                    {
                        foreach (TreeTableViewNode node in sampleRows)
                        {
                            int nIndent = col == 0 ? GetIndentWidth(node) : 0;
                            nWidth = Math.Max(nWidth, renderer.GetPreferredWidth(node, col, g) + nIndent);
                        }
                    }
                    _columns.Add(new TreeTableViewColumn(this, stName, _model.GetColumnAlignment(col), _model.IsColumnResizable(col), Math.Min(Math.Max(nWidth, 40), 400)));
                }
            }
        }

        /// <summary>Brings the child rows of node in line with the children of its model node.</summary>
        internal void SyncChildren(TreeTableViewNode node)
        {
            ITreeTableNode modelNode = node.ModelNode;
            int nCount = modelNode == null || _model == null ? 0 : modelNode.ChildCount;
            List<TreeTableViewNode> old = node.Children;
            if (old != null && old.Count == nCount)
            {
                bool bSame = true;
                for (int i = 0; i < nCount && bSame; i++)
                {
                    bSame = ReferenceEquals(old[i].ModelNode, modelNode.GetChild(i));
                }
                if (bSame)
                {
                    return;
                }
            }
            var reusable = new Dictionary<ITreeTableNode, TreeTableViewNode>();
            if (old != null)
            {
                foreach (TreeTableViewNode child in old)
                {
                    if (child.ModelNode != null && !reusable.ContainsKey(child.ModelNode))
                    {
                        reusable[child.ModelNode] = child;
                    }
                }
            }
            var children = new List<TreeTableViewNode>(nCount);
            for (int i = 0; i < nCount; i++)
            {
                ITreeTableNode modelChild = modelNode.GetChild(i);
                if (modelChild != null && reusable.TryGetValue(modelChild, out TreeTableViewNode child))
                {
                    reusable.Remove(modelChild);
                    children.Add(child);
                }
                else
                {
                    children.Add(new TreeTableViewNode(this, node, modelChild));
                }
            }
            foreach (TreeTableViewNode dropped in reusable.Values)
            {
                Forget(dropped);
            }
            if (old != null)
            {
                foreach (TreeTableViewNode dropped in old.Where(child => child.ModelNode == null))
                {
                    Forget(dropped);
                }
            }
            node.SetChildren(children);
            _bLayoutDirty = true;
        }

        private void Forget(TreeTableViewNode node)
        {
            if (node.SelectedInternal)
            {
                node.SelectedInternal = false;
                _bSelectionDirty = true;
            }
            if (node == _focusedNode)
            {
                _focusedNode = null;
            }
            if (node == _anchorNode)
            {
                _anchorNode = null;
            }
            if (node == _toolTipNode)
            {
                _toolTipNode = null;
            }
            if (node == _editNode && _editControl != null)
            {
                CancelEdit();
            }
            node.RowIndex = -1;
            if (node.Children != null)
            {
                foreach (TreeTableViewNode child in node.Children)
                {
                    Forget(child);
                }
            }
        }

        private void OnModelNodesChanged(object sender, TreeTableModelEventArgs e)
        {
            TreeTableViewNode node = e.Node != null ? FindMaterialized(_root, e.Node) : null;
            if (node?.Children != null)
            {
                SyncChildren(node);
            }
            FinishModelEvent();
        }

        private void OnModelStructureChanged(object sender, TreeTableModelEventArgs e)
        {
            TreeTableViewNode parent = e.Parent == null || e.Parent == _model?.Sentinel ? _root : FindMaterialized(_root, e.Parent);
            if (parent?.Children != null)
            {
                SyncChildren(parent);
            }
            FinishModelEvent();
        }

        private void FinishModelEvent()
        {
            InvalidateLayout();
            RaisePendingSelectionChanged();
        }

        private void RaisePendingSelectionChanged()
        {
            if (_bSelectionDirty)
            {
                _bSelectionDirty = false;
                OnSelectionChanged(EventArgs.Empty);
            }
        }

        private static TreeTableViewNode FindMaterialized(TreeTableViewNode start, ITreeTableNode modelNode)
        {
            if (start.Children == null)
            {
                return null;
            }
            foreach (TreeTableViewNode child in start.Children)
            {
                TreeTableViewNode found = child.ModelNode == modelNode ? child : FindMaterialized(child, modelNode);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static void Walk(TreeTableViewNode start, Action<TreeTableViewNode> action)
        {
            if (start.Children != null)
            {
                foreach (TreeTableViewNode child in start.Children)
                {
                    action(child);
                    Walk(child, action);
                }
            }
        }

        private static int CountModelNodes(ITreeTableNode node)
        {
            int nCount = 0;
            for (int i = 0; i < node.ChildCount; i++)
            {
                nCount += 1 + CountModelNodes(node.GetChild(i));
            }
            return nCount;
        }

        private void SetExpandedRecursive(TreeTableViewNode node, bool bExpanded)
        {
            foreach (TreeTableViewNode child in node.Nodes)
            {
                if (bExpanded || child.Children != null)
                {
                    child.SetExpandedInternal(bExpanded);
                    if (child.HasChildren)
                    {
                        SetExpandedRecursive(child, bExpanded);
                    }
                }
            }
        }

        internal void OnNodeExpansionChanged(TreeTableViewNode node)
        {
            if (!node.Expanded && _focusedNode != null)
            {
                for (TreeTableViewNode n = _focusedNode.ParentInternal; n != null; n = n.ParentInternal)
                {
                    if (n == node)
                    {
                        _focusedNode = node;
                        break;
                    }
                }
            }
            if (_editNode != null && _editControl != null)
            {
                CommitEdit();
            }
            InvalidateLayout();
        }

        private void InvalidateLayout()
        {
            _bLayoutDirty = true;
            InvalidateView();
        }

        private void InvalidateView()
        {
            if (_nUpdateCount == 0)
            {
                Invalidate();
            }
        }

        private void SetAndRefresh<T>(ref T field, T value)
        {
            field = value;
            InvalidateLayout();
        }

        private void EnsureLayout()
        {
            if (!_bLayoutDirty)
            {
                return;
            }
            _bLayoutDirty = false;
            foreach (TreeTableViewNode row in _rows)
            {
                row.RowIndex = -1;
            }
            _rows.Clear();
            if (_model != null)
            {
                AddRows(_root);
            }
            UpdateScrollBars();
            RaisePendingSelectionChanged();
        }

        private void AddRows(TreeTableViewNode parent)
        {
            SyncChildren(parent);
            List<TreeTableViewNode> children = parent.Children;
            for (int i = 0; i < children.Count; i++)
            {
                TreeTableViewNode child = children[i];
                child.IsLastChild = i == children.Count - 1;
                child.RowIndex = _rows.Count;
                _rows.Add(child);
                if (child.Expanded)
                {
                    AddRows(child);
                }
            }
            _bLayoutDirty = false;
        }

        private int TotalColumnsWidth => _columns.Sum(column => column.Width);

        private int DataWidth => ClientSize.Width - (_vScroll.Visible ? _vScroll.Width : 0);

        private int DataHeight => Math.Max(0, ClientSize.Height - HeaderHeight - (_hScroll.Visible ? _hScroll.Height : 0));

        private int VisibleRowCount => Math.Max(1, DataHeight / RowHeight);

        private void UpdateScrollBars()
        {
            _bInScrollUpdate = true;
            try
            {
                int nVWidth = SystemInformation.VerticalScrollBarWidth;
                int nHHeight = SystemInformation.HorizontalScrollBarHeight;
                bool bNeedV = false;
                bool bNeedH = false;
                for (int nPass = 0; nPass < 2; nPass++)
                {
                    int nWidth = ClientSize.Width - (bNeedV ? nVWidth : 0);
                    int nHeight = ClientSize.Height - HeaderHeight - (bNeedH ? nHHeight : 0);
                    bNeedV = _bScrollable && _rows.Count * RowHeight > nHeight;
                    bNeedH = _bScrollable && TotalColumnsWidth > nWidth;
                }
                _vScroll.Visible = bNeedV;
                _hScroll.Visible = bNeedH;
                _vScroll.Bounds = new Rectangle(ClientSize.Width - nVWidth, 0, nVWidth, ClientSize.Height - (bNeedH ? nHHeight : 0));
                _hScroll.Bounds = new Rectangle(0, ClientSize.Height - nHHeight, ClientSize.Width - (bNeedV ? nVWidth : 0), nHHeight);

                int nVisibleRows = VisibleRowCount;
                _nFirstRow = Math.Max(0, Math.Min(_nFirstRow, _rows.Count - nVisibleRows));
                if (bNeedV)
                {
                    _vScroll.Minimum = 0;
                    _vScroll.Maximum = Math.Max(0, _rows.Count - 1);
                    _vScroll.LargeChange = nVisibleRows;
                    _vScroll.SmallChange = 1;
                    _vScroll.Value = _nFirstRow;
                }
                else
                {
                    _nFirstRow = 0;
                }

                int nDataWidth = DataWidth;
                _nXOffset = Math.Max(0, Math.Min(_nXOffset, TotalColumnsWidth - nDataWidth));
                if (bNeedH)
                {
                    _hScroll.Minimum = 0;
                    _hScroll.Maximum = Math.Max(0, TotalColumnsWidth - 1);
                    _hScroll.LargeChange = Math.Max(1, nDataWidth);
                    _hScroll.SmallChange = 20;
                    _hScroll.Value = _nXOffset;
                }
                else
                {
                    _nXOffset = 0;
                }
            }
            finally
            {
                _bInScrollUpdate = false;
            }
        }

        private void OnScrollBarValueChanged()
        {
            if (_bInScrollUpdate)
            {
                return;
            }
            CommitEdit();
            _nFirstRow = _vScroll.Visible ? _vScroll.Value : 0;
            _nXOffset = _hScroll.Visible ? _hScroll.Value : 0;
            InvalidateView();
        }

        private void ScrollTo(int nFirstRow)
        {
            EnsureLayout();
            int nMax = Math.Max(0, _rows.Count - VisibleRowCount);
            nFirstRow = Math.Max(0, Math.Min(nFirstRow, nMax));
            if (nFirstRow != _nFirstRow)
            {
                CommitEdit();
                _nFirstRow = nFirstRow;
                UpdateScrollBars();
                InvalidateView();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            CommitEdit();
            _bLayoutDirty = true;
            EnsureLayout();
            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            InvalidateLayout();
        }

        private int ColumnLeft(int nColumn)
        {
            int x = 0;
            for (int i = 0; i < nColumn; i++)
            {
                x += DisplayWidth(i);
            }
            return x;
        }

        private int DisplayWidth(int nColumn)
        {
            int nWidth = _columns[nColumn].Width;
            if (_bKeepColumnWidthsAdjusted && nColumn == _columns.Count - 1)
            {
                nWidth = Math.Max(nWidth, DataWidth - (TotalColumnsWidth - nWidth));
            }
            return nWidth;
        }

        private int GetIndentWidth(TreeTableViewNode node)
        {
            return Math.Max(0, node.Level + (_bShowRootLines ? 1 : 0)) * _nIndent;
        }

        private Rectangle GetRowBounds(TreeTableViewNode node)
        {
            int y = HeaderHeight + (node.RowIndex - _nFirstRow) * RowHeight;
            return new Rectangle(-_nXOffset, y, Math.Max(TotalColumnsWidth, DataWidth + _nXOffset), RowHeight);
        }

        internal Rectangle GetCellBounds(TreeTableViewNode node, int nColumn, CellBoundsPortion portion)
        {
            EnsureLayout();
            if (node == null || node.View != this || node.RowIndex < 0 || nColumn < 0 || nColumn >= _columns.Count)
            {
                return Rectangle.Empty;
            }
            var cell = new Rectangle(ColumnLeft(nColumn) - _nXOffset, HeaderHeight + (node.RowIndex - _nFirstRow) * RowHeight, DisplayWidth(nColumn), RowHeight);
            if (portion == CellBoundsPortion.EntireCell)
            {
                return cell;
            }
            int nIndent = nColumn == 0 ? Math.Min(cell.Width, GetIndentWidth(node)) : 0;
            cell.X += nIndent;
            cell.Width -= nIndent;
            if (portion == CellBoundsPortion.TextIndentedBounds || portion == CellBoundsPortion.CellAndBorders)
            {
                return cell;
            }
            if (_bGridLines)
            {
                cell.Width = Math.Max(0, cell.Width - 1);
                cell.Height -= 1;
            }
            if (portion == CellBoundsPortion.CellOnly)
            {
                return cell;
            }
            cell.X += 2;
            cell.Width = Math.Max(0, cell.Width - 4);
            return cell;
        }

        private Rectangle GetGlyphBounds(TreeTableViewNode node)
        {
            int nSlot = node.Level + (_bShowRootLines ? 1 : 0) - 1;
            if (nSlot < 0 || _columns.Count == 0)
            {
                return Rectangle.Empty;
            }
            Rectangle row = GetRowBounds(node);
            return new Rectangle(row.X + nSlot * _nIndent + (_nIndent - GlyphSize) / 2, row.Y + (RowHeight - GlyphSize) / 2, GlyphSize, GlyphSize);
        }

        private TreeTableViewNode HitRow(int y)
        {
            EnsureLayout();
            if (y < HeaderHeight || y >= HeaderHeight + DataHeight)
            {
                return null;
            }
            int nRow = _nFirstRow + (y - HeaderHeight) / RowHeight;
            return nRow < _rows.Count ? _rows[nRow] : null;
        }

        private int HitColumn(int x)
        {
            int nLeft = -_nXOffset;
            for (int i = 0; i < _columns.Count; i++)
            {
                int nWidth = DisplayWidth(i);
                if (x >= nLeft && x < nLeft + nWidth)
                {
                    return i;
                }
                nLeft += nWidth;
            }
            return -1;
        }

        /// <summary>The column whose right header border is at x, or -1.</summary>
        private int HitColumnBorder(int x)
        {
            int nRight = -_nXOffset;
            for (int i = 0; i < _columns.Count; i++)
            {
                nRight += DisplayWidth(i);
                if (Math.Abs(x - nRight) <= ResizeGripWidth && _columns[i].Resizable)
                {
                    return i;
                }
            }
            return -1;
        }

        internal void OnColumnWidthChangedInternal()
        {
            CommitEdit();
            InvalidateLayout();
            OnColumnWidthChanged(EventArgs.Empty);
        }

        internal void EnsureVisible(TreeTableViewNode node, int nColumn)
        {
            for (TreeTableViewNode parent = node.Parent; parent != null; parent = parent.Parent)
            {
                parent.Expand();
            }
            EnsureLayout();
            if (node.RowIndex < 0)
            {
                return;
            }
            int nVisibleRows = VisibleRowCount;
            if (node.RowIndex < _nFirstRow)
            {
                ScrollTo(node.RowIndex);
            }
            else if (node.RowIndex >= _nFirstRow + nVisibleRows)
            {
                ScrollTo(node.RowIndex - nVisibleRows + 1);
            }
            if (nColumn >= 0 && nColumn < _columns.Count && _hScroll.Visible)
            {
                int nLeft = ColumnLeft(nColumn);
                int nRight = nLeft + DisplayWidth(nColumn);
                int nOffset = _nXOffset;
                if (nRight - nOffset > DataWidth)
                {
                    nOffset = nRight - DataWidth;
                }
                if (nLeft < nOffset)
                {
                    nOffset = nLeft;
                }
                if (nOffset != _nXOffset)
                {
                    _nXOffset = nOffset;
                    UpdateScrollBars();
                    InvalidateView();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            EnsureLayout();
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            var dataArea = new Rectangle(0, HeaderHeight, DataWidth, DataHeight);
            if (_model != null)
            {
                int nLast = Math.Min(_rows.Count, _nFirstRow + VisibleRowCount + 1);
                for (int nRow = _nFirstRow; nRow < nLast; nRow++)
                {
                    DrawRow(g, _rows[nRow], dataArea);
                }
                if (_bGridLines)
                {
                    DrawGridLines(g, dataArea, nLast - _nFirstRow);
                }
            }
            DrawHeader(g);
            base.OnPaint(e);
        }

        /// <summary>True if the row is painted as selected.</summary>
        internal bool IsDrawnSelected(TreeTableViewNode node)
        {
            return node.SelectedInternal && (ContainsFocus || !_bHideSelection);
        }

        internal Color SelectionBackColor => ContainsFocus ? SystemColors.Highlight : SystemColors.ControlDark;

        internal Color SelectionForeColor => SystemColors.HighlightText;

        internal HorizontalAlignment GetColumnAlignment(int nColumn)
        {
            return nColumn >= 0 && nColumn < _columns.Count ? _columns[nColumn].Alignment : HorizontalAlignment.Left;
        }

        private void DrawRow(Graphics g, TreeTableViewNode node, Rectangle dataArea)
        {
            Rectangle row = GetRowBounds(node);
            if (IsDrawnSelected(node))
            {
                Rectangle selection = GetCellBounds(node, 0, CellBoundsPortion.TextIndentedBounds);
                selection = Rectangle.FromLTRB(selection.Left, row.Top, row.Right, row.Bottom);
                using (var brush = new SolidBrush(SelectionBackColor))
                {
                    g.FillRectangle(brush, Rectangle.Intersect(selection, dataArea));
                }
            }
            for (int col = 0; col < _columns.Count; col++)
            {
                Rectangle cell = Rectangle.Intersect(GetCellBounds(node, col, CellBoundsPortion.EntireCell), dataArea);
                if (cell.Width <= 0 || cell.Height <= 0)
                {
                    continue;
                }
                GraphicsState state = g.Save();
                g.SetClip(cell);
                if (col == 0)
                {
                    DrawTreePart(g, node);
                }
                _model.GetColumnRenderer(col)?.DrawCell(node, col, g);
                g.Restore(state);
            }
            if (node == _focusedNode && Focused && _nFocusedColumn >= 0 && _nFocusedColumn < _columns.Count)
            {
                Rectangle focus = Rectangle.Intersect(GetCellBounds(node, _nFocusedColumn, CellBoundsPortion.CellOnly), dataArea);
                if (focus.Width > 2 && focus.Height > 2)
                {
                    ControlPaint.DrawFocusRectangle(g, focus);
                }
            }
        }

        private void DrawTreePart(Graphics g, TreeTableViewNode node)
        {
            int nSlot = node.Level + (_bShowRootLines ? 1 : 0) - 1;
            if (nSlot < 0)
            {
                return;
            }
            Rectangle row = GetRowBounds(node);
            int nMidY = row.Y + RowHeight / 2;
            if (_bShowLines)
            {
                using (var pen = new Pen(SystemColors.GrayText) { DashStyle = DashStyle.Dot })
                {
                    int nMidX = row.X + nSlot * _nIndent + _nIndent / 2;
                    bool bFirstRoot = node.Level == 0 && node.RowIndex == 0;
                    g.DrawLine(pen, nMidX, bFirstRoot ? nMidY : row.Y, nMidX, node.IsLastChild ? nMidY : row.Bottom);
                    g.DrawLine(pen, nMidX, nMidY, row.X + (nSlot + 1) * _nIndent - 2, nMidY);
                    for (TreeTableViewNode ancestor = node.ParentInternal; ancestor != null && ancestor.Level >= 0; ancestor = ancestor.ParentInternal)
                    {
                        int nAncestorSlot = ancestor.Level + (_bShowRootLines ? 1 : 0) - 1;
                        if (nAncestorSlot >= 0 && !ancestor.IsLastChild)
                        {
                            int x = row.X + nAncestorSlot * _nIndent + _nIndent / 2;
                            g.DrawLine(pen, x, row.Y, x, row.Bottom);
                        }
                    }
                }
            }
            if (_bShowPlusMinus && node.HasChildren)
            {
                Rectangle glyph = GetGlyphBounds(node);
                g.FillRectangle(SystemBrushes.Window, glyph);
                g.DrawRectangle(SystemPens.GrayText, glyph);
                g.DrawLine(SystemPens.WindowText, glyph.Left + 2, nMidY, glyph.Right - 2, nMidY);
                if (!node.Expanded)
                {
                    int nMidX = glyph.Left + GlyphSize / 2;
                    g.DrawLine(SystemPens.WindowText, nMidX, glyph.Top + 2, nMidX, glyph.Bottom - 2);
                }
            }
        }

        private void DrawGridLines(Graphics g, Rectangle dataArea, int nRowCount)
        {
            GraphicsState state = g.Save();
            g.SetClip(dataArea);
            using (var pen = new Pen(SystemColors.ControlLight))
            {
                int nBottom = HeaderHeight + nRowCount * RowHeight;
                for (int y = HeaderHeight + RowHeight - 1; y < nBottom; y += RowHeight)
                {
                    g.DrawLine(pen, dataArea.Left, y, dataArea.Right, y);
                }
                int x = -_nXOffset;
                for (int col = 0; col < _columns.Count; col++)
                {
                    x += DisplayWidth(col);
                    g.DrawLine(pen, x - 1, dataArea.Top, x - 1, Math.Min(nBottom, dataArea.Bottom));
                }
            }
            g.Restore(state);
        }

        private void DrawHeader(Graphics g)
        {
            int nHeight = HeaderHeight;
            if (nHeight == 0)
            {
                return;
            }
            var header = new Rectangle(0, 0, DataWidth, nHeight);
            g.FillRectangle(SystemBrushes.Control, header);
            GraphicsState state = g.Save();
            g.SetClip(header);
            int x = -_nXOffset;
            for (int col = 0; col < _columns.Count; col++)
            {
                int nWidth = DisplayWidth(col);
                var cell = new Rectangle(x, 0, nWidth, nHeight);
                ControlPaint.DrawButton(g, cell, col == _nPressedHeaderColumn ? ButtonState.Pushed : ButtonState.Normal);
                TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
                flags |= _columns[col].Alignment == HorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter
                       : _columns[col].Alignment == HorizontalAlignment.Right ? TextFormatFlags.Right : TextFormatFlags.Left;
                TextRenderer.DrawText(g, _columns[col].Text, Font, Rectangle.Inflate(cell, -4, 0), SystemColors.ControlText, flags);
                x += nWidth;
            }
            g.Restore(state);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        private static void CollectSelected(TreeTableViewNode node, List<TreeTableViewNode> selected)
        {
            if (node.Children == null)
            {
                return;
            }
            foreach (TreeTableViewNode child in node.Children)
            {
                if (child.SelectedInternal)
                {
                    selected.Add(child);
                }
                CollectSelected(child, selected);
            }
        }

        /// <summary>Deselects all nodes except keep; returns whether anything changed.</summary>
        private bool ClearSelection(TreeTableViewNode keep)
        {
            bool bChanged = false;
            Walk(_root, node =>
            {
                if (node != keep && node.SelectedInternal)
                {
                    node.SelectedInternal = false;
                    bChanged = true;
                }
            });
            return bChanged;
        }

        internal void SetSelected(TreeTableViewNode node, bool bSelected)
        {
            bool bChanged = false;
            if (bSelected && !_bMultiSelect)
            {
                bChanged = ClearSelection(node);
            }
            if (node.SelectedInternal != bSelected)
            {
                node.SelectedInternal = bSelected;
                bChanged = true;
            }
            if (bSelected)
            {
                _anchorNode = node;
            }
            InvalidateView();
            if (bChanged)
            {
                OnSelectionChanged(EventArgs.Empty);
            }
        }

        internal void SetFocusedCell(TreeTableViewNode node, int nColumn)
        {
            _focusedNode = node;
            _nFocusedColumn = Math.Max(0, Math.Min(nColumn, Math.Max(0, _columns.Count - 1)));
            InvalidateView();
        }

        internal bool IsFocusedNode(TreeTableViewNode node, out int nColumn)
        {
            bool bFocused = node != null && node == _focusedNode;
            nColumn = bFocused ? _nFocusedColumn : -1;
            return bFocused;
        }

        /// <summary>Selection after a click or key move to node with the given modifier keys.</summary>
        private void SelectByUser(TreeTableViewNode node, Keys modifiers)
        {
            bool bChanged;
            if (_bMultiSelect && (modifiers & Keys.Shift) != 0 && _anchorNode != null && _anchorNode.RowIndex >= 0)
            {
                bChanged = ClearSelection(null);
                int nFrom = Math.Min(_anchorNode.RowIndex, node.RowIndex);
                int nTo = Math.Max(_anchorNode.RowIndex, node.RowIndex);
                for (int i = nFrom; i <= nTo; i++)
                {
                    _rows[i].SelectedInternal = true;
                }
                bChanged = true;
            }
            else if (_bMultiSelect && (modifiers & Keys.Control) != 0)
            {
                node.SelectedInternal = !node.SelectedInternal;
                _anchorNode = node;
                bChanged = true;
            }
            else
            {
                bChanged = ClearSelection(node) || !node.SelectedInternal;
                node.SelectedInternal = true;
                _anchorNode = node;
            }
            InvalidateView();
            if (bChanged)
            {
                OnSelectionChanged(EventArgs.Empty);
            }
        }

        private void MoveFocus(int nRow, int nColumn, Keys modifiers)
        {
            EnsureLayout();
            if (_rows.Count == 0)
            {
                return;
            }
            TreeTableViewNode node = _rows[Math.Max(0, Math.Min(nRow, _rows.Count - 1))];
            SetFocusedCell(node, nColumn);
            if ((modifiers & Keys.Control) == 0 || !_bMultiSelect)
            {
                SelectByUser(node, modifiers & Keys.Shift);
            }
            EnsureVisible(node, _nFocusedColumn);
        }

        private bool CanEdit(TreeTableViewNode node, int nColumn)
        {
            return !_bReadOnly && _model != null && node?.ModelNode != null && nColumn >= 0 && nColumn < _model.ColumnCount
                   && _model.GetColumnEditor(nColumn) != null && node.ModelNode.IsEditable(nColumn);
        }

        private void BeginEdit(TreeTableViewNode node, int nColumn, char cImmediate)
        {
            CommitEdit();
            if (!CanEdit(node, nColumn))
            {
                return;
            }
            EnsureVisible(node, nColumn);
            ITreeTableViewEditor editor = _model.GetColumnEditor(nColumn);
            bool bEditComplete = false;
            Control control = editor.BeginEdit(node, nColumn, cImmediate, ref bEditComplete);
            if (control == null)
            {
                InvalidateView();
                return;
            }
            if (bEditComplete)
            {
                object value = editor.AcceptEdit(node, control);
                control.Dispose();
                ApplyValue(node, nColumn, value);
                return;
            }
            if (control.Width <= 0 || control.Height <= 0)
            {
                control.Bounds = node.GetBounds(nColumn, CellBoundsPortion.CellOnly);
            }
            _editControl = control;
            _editNode = node;
            _nEditColumn = nColumn;
            _editEditor = editor;
            control.PreviewKeyDown += OnEditControlPreviewKeyDown;
            control.KeyDown += OnEditControlKeyDown;
            control.Leave += OnEditControlLeave;
            Controls.Add(control);
            control.BringToFront();
            control.Focus();
            if (control is TextBox textBox && (cImmediate == NoImmediateChar || cImmediate == '\0'))
            {
                textBox.SelectAll();
            }
        }

        private void CommitEdit()
        {
            FinishEdit(true);
        }

        private void CancelEdit()
        {
            FinishEdit(false);
        }

        internal void EndEdit(TreeTableViewNode node, int nColumn, bool bAccept)
        {
            if (_editControl != null && node == _editNode && nColumn == _nEditColumn)
            {
                FinishEdit(bAccept);
            }
        }

        private void FinishEdit(bool bAccept)
        {
            Control control = _editControl;
            if (control == null)
            {
                return;
            }
            TreeTableViewNode node = _editNode;
            int nColumn = _nEditColumn;
            ITreeTableViewEditor editor = _editEditor;
            _editControl = null;
            _editNode = null;
            _editEditor = null;
            control.PreviewKeyDown -= OnEditControlPreviewKeyDown;
            control.KeyDown -= OnEditControlKeyDown;
            control.Leave -= OnEditControlLeave;
            object value = null;
            if (bAccept)
            {
                try
                {
                    value = editor.AcceptEdit(node, control);
                }
                catch (FormatException)
                {
                    value = null;
                }
            }
            bool bHadFocus = control.ContainsFocus;
            Controls.Remove(control);
            control.Dispose();
            if (bHadFocus)
            {
                Focus();
            }
            ApplyValue(node, nColumn, value);
        }

        private void ApplyValue(TreeTableViewNode node, int nColumn, object value)
        {
            if (value != null && node.ModelNode != null && !value.Equals(node.ModelNode.GetValue(nColumn)))
            {
                node.ModelNode.SetValue(nColumn, value);
                InvalidateLayout();
                OnAfterEdit(new TreeTableViewEditEventArgs(node, nColumn));
            }
            InvalidateView();
        }

        private void OnEditControlPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape || e.KeyCode == Keys.Tab)
            {
                e.IsInputKey = true;
            }
        }

        private void OnEditControlKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab)
            {
                e.Handled = true;
                CommitEdit();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                CancelEdit();
            }
        }

        private void OnEditControlLeave(object sender, EventArgs e)
        {
            var control = (Control)sender;
            if (!IsHandleCreated)
            {
                CommitEdit();
                return;
            }
            BeginInvoke((MethodInvoker)(() =>
            {
                if (_editControl == control && !control.ContainsFocus && !(control is ComboBox combo && combo.DroppedDown))
                {
                    CommitEdit();
                }
            }));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            CommitEdit();
            if (ForceFocusOnClick || !ContainsFocus)
            {
                Focus();
            }
            if (e.Y < HeaderHeight)
            {
                OnHeaderMouseDown(e);
            }
            else if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                OnRowsMouseDown(e);
            }
            base.OnMouseDown(e);
        }

        private void OnHeaderMouseDown(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            int nBorder = HitColumnBorder(e.X);
            if (nBorder >= 0)
            {
                _nResizeColumn = nBorder;
                _nResizeStartX = e.X;
                _nResizeStartWidth = _columns[nBorder].Width;
                Capture = true;
            }
            else if (_headerStyle == ColumnHeaderStyle.Clickable)
            {
                _nPressedHeaderColumn = HitColumn(e.X);
                Invalidate();
            }
        }

        private void OnRowsMouseDown(MouseEventArgs e)
        {
            TreeTableViewNode node = HitRow(e.Y);
            if (node == null)
            {
                if (e.Button == MouseButtons.Left && (ModifierKeys & (Keys.Control | Keys.Shift)) == 0)
                {
                    DeselectAll();
                }
                return;
            }
            int nColumn = HitColumn(e.X);
            if (e.Button == MouseButtons.Left && _bShowPlusMinus && node.HasChildren && Rectangle.Inflate(GetGlyphBounds(node), 2, 2).Contains(e.Location))
            {
                node.Expanded = !node.Expanded;
                return;
            }
            bool bWasOnlyFocusedCell = node == _focusedNode && nColumn == _nFocusedColumn && node.SelectedInternal && SelectedNodes.Count == 1;
            if (e.Button == MouseButtons.Right && node.SelectedInternal)
            {
                SetFocusedCell(node, nColumn);
                return;
            }
            SelectByUser(node, e.Button == MouseButtons.Left ? ModifierKeys : Keys.None);
            SetFocusedCell(node, Math.Max(0, nColumn));
            if (e.Button != MouseButtons.Left || e.Clicks != 1 || (ModifierKeys & (Keys.Control | Keys.Shift)) != 0 || !CanEdit(node, nColumn))
            {
                return;
            }
            ITreeTableViewEditor editor = _model.GetColumnEditor(nColumn);
            if (editor.OneClickEdit(node, nColumn))
            {
                Rectangle area;
                using (Graphics g = CreateGraphics())
                {
                    area = _model.GetColumnRenderer(nColumn)?.GetEditableArea(node, nColumn, g) ?? Rectangle.Empty;
                }
                if (area.IsEmpty || area.Contains(e.Location))
                {
                    BeginEdit(node, nColumn, NoImmediateChar);
                }
            }
            else if (bWasOnlyFocusedCell)
            {
                BeginEdit(node, nColumn, NoImmediateChar);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            TreeTableViewNode node = e.Y >= HeaderHeight ? HitRow(e.Y) : null;
            if (node == null || e.Button != MouseButtons.Left || (_bShowPlusMinus && Rectangle.Inflate(GetGlyphBounds(node), 2, 2).Contains(e.Location)))
            {
                return;
            }
            int nColumn = HitColumn(e.X);
            OnDoubleClicked(new TreeTableViewMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta, node, nColumn));
            if (node.View != this || node.RowIndex < 0)
            {
                return;
            }
            if (ToggleOnDblClk && node.HasChildren)
            {
                node.Expanded = !node.Expanded;
            }
            else if (OpenEditOnDblClk && _editControl == null && CanEdit(node, nColumn) && !_model.GetColumnEditor(nColumn).OneClickEdit(node, nColumn))
            {
                BeginEdit(node, nColumn, NoImmediateChar);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_nResizeColumn >= 0)
            {
                _columns[_nResizeColumn].Width = Math.Max(8, _nResizeStartWidth + e.X - _nResizeStartX);
                return;
            }
            if (e.Y < HeaderHeight)
            {
                Cursor = HitColumnBorder(e.X) >= 0 ? Cursors.VSplit : Cursors.Default;
                UpdateToolTip(null, -1);
                return;
            }
            Cursor = Cursors.Default;
            UpdateToolTip(HitRow(e.Y), HitColumn(e.X));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_nResizeColumn >= 0)
            {
                _nResizeColumn = -1;
                Capture = false;
            }
            else if (_nPressedHeaderColumn >= 0)
            {
                int nColumn = _nPressedHeaderColumn;
                _nPressedHeaderColumn = -1;
                Invalidate();
                if (e.Y < HeaderHeight && HitColumn(e.X) == nColumn)
                {
                    OnColumnClick(new ColumnClickEventArgs(nColumn));
                }
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            UpdateToolTip(null, -1);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            ScrollTo(_nFirstRow - e.Delta / 120 * 3);
        }

        private void UpdateToolTip(TreeTableViewNode node, int nColumn)
        {
            if (node == _toolTipNode && nColumn == _nToolTipColumn)
            {
                return;
            }
            _toolTipNode = node;
            _nToolTipColumn = nColumn;
            string stText = node != null && nColumn >= 0 ? GetToolTipText(node, nColumn) : null;
            _toolTip.SetToolTip(this, stText ?? string.Empty);
        }

        private string GetToolTipText(TreeTableViewNode node, int nColumn)
        {
            ITreeTableViewRenderer renderer = _model?.GetColumnRenderer(nColumn);
            if (renderer == null)
            {
                return null;
            }
            bool bNeeds = renderer is ITreeTableViewRenderer2 renderer2 && renderer2.NeedsTooltip(node, nColumn);
            if (!bNeeds)
            {
                using (var bitmap = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    bNeeds = renderer.GetPreferredWidth(node, nColumn, g) > GetCellBounds(node, nColumn, CellBoundsPortion.CellAndBorders).Width;
                }
            }
            if (!bNeeds)
            {
                return null;
            }
            string stText = (node.ModelNode as ITreeTableNode2)?.GetToolTipText(nColumn);
            return string.IsNullOrEmpty(stText) ? renderer.GetStringRepresentation(node, nColumn) : stText;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.F2:
                case Keys.Space:
                    return true;
                case Keys.Enter:
                    return CanEdit(_focusedNode, _nFocusedColumn);
            }
            return base.IsInputKey(keyData);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (_editControl != null && (keyData == Keys.Enter || keyData == Keys.Escape))
            {
                FinishEdit(keyData == Keys.Enter);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || _model == null)
            {
                return;
            }
            EnsureLayout();
            int nRow = _focusedNode?.RowIndex ?? -1;
            int nColumn = _focusedNode != null ? _nFocusedColumn : 0;
            bool bHandled = true;
            switch (e.KeyCode)
            {
                case Keys.Up:
                    MoveFocus(nRow < 0 ? 0 : nRow - 1, nColumn, e.Modifiers);
                    break;
                case Keys.Down:
                    MoveFocus(nRow + 1, nColumn, e.Modifiers);
                    break;
                case Keys.PageUp:
                    MoveFocus(nRow - VisibleRowCount + 1, nColumn, e.Modifiers);
                    break;
                case Keys.PageDown:
                    MoveFocus(nRow + VisibleRowCount - 1, nColumn, e.Modifiers);
                    break;
                case Keys.Home:
                    MoveFocus(0, nColumn, e.Modifiers);
                    break;
                case Keys.End:
                    MoveFocus(_rows.Count - 1, nColumn, e.Modifiers);
                    break;
                case Keys.Left:
                    if (_focusedNode != null && nColumn == 0 && _focusedNode.Expanded)
                    {
                        _focusedNode.Collapse();
                    }
                    else if (_focusedNode != null && nColumn == 0 && _focusedNode.Parent != null)
                    {
                        MoveFocus(_focusedNode.Parent.RowIndex, 0, Keys.None);
                    }
                    else if (nRow >= 0)
                    {
                        MoveFocus(nRow, nColumn - 1, Keys.Control);
                    }
                    break;
                case Keys.Right:
                    if (_focusedNode != null && nColumn == 0 && _focusedNode.HasChildren && !_focusedNode.Expanded)
                    {
                        _focusedNode.Expand();
                    }
                    else if (nRow >= 0)
                    {
                        MoveFocus(nRow, nColumn + 1, Keys.Control);
                    }
                    break;
                case Keys.Add:
                    _focusedNode?.Expand();
                    break;
                case Keys.Subtract:
                    _focusedNode?.Collapse();
                    break;
                case Keys.A when e.Control && _bMultiSelect:
                    Walk(_root, node => node.SelectedInternal = node.RowIndex >= 0 || node.SelectedInternal);
                    InvalidateView();
                    OnSelectionChanged(EventArgs.Empty);
                    break;
                case Keys.F2:
                case Keys.Enter:
                    BeginEdit(_focusedNode, nColumn, NoImmediateChar);
                    break;
                default:
                    bHandled = false;
                    break;
            }
            e.Handled = bHandled;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || _focusedNode == null || char.IsControl(e.KeyChar) || !CanEdit(_focusedNode, _nFocusedColumn))
            {
                return;
            }
            if (e.KeyChar == ' ' && _model.GetColumnEditor(_nFocusedColumn).OneClickEdit(_focusedNode, _nFocusedColumn))
            {
                e.Handled = true;
                BeginEdit(_focusedNode, _nFocusedColumn, NoImmediateChar);
            }
            else if (ImmediateEdit)
            {
                e.Handled = true;
                BeginEdit(_focusedNode, _nFocusedColumn, e.KeyChar);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CancelEdit();
                _toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
