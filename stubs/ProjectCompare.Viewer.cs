// Host stand-in: the host IDE's generic compare view (IDiffGenericViewer), a plain control listing the aligned node
// pairs as rows "left | right" with the differences marked and an "accept right" action per row.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public class DiffGenericViewer : UserControl, IDiffGenericViewer
    {
        private readonly ListView _list = new ListView();
        private readonly Button _acceptButton = new Button();
        private readonly Label _summary = new Label();
        private readonly Dictionary<IDiffGenericNode, DiffGenericNodePair> _pairOfNode =
            new Dictionary<IDiffGenericNode, DiffGenericNodePair>(ReferenceComparer<IDiffGenericNode>.Instance);
        private readonly HashSet<DiffGenericNodePair> _accepted = new HashSet<DiffGenericNodePair>();
        private IDiffGenericContentProvider _provider;
        private DiffGenericNodePair _root;

        public DiffGenericViewer()
        {
            _list.Dock = DockStyle.Fill;
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.HideSelection = false;
            _list.MultiSelect = false;
            _list.Columns.Add("", 70);
            _list.Columns.Add("", 300);
            _list.Columns.Add("", 300);
            _list.SelectedIndexChanged += (sender, e) => UpdateAcceptButton();
            _list.DoubleClick += (sender, e) => AcceptSelected();

            _acceptButton.Text = "Accept right";
            _acceptButton.AutoSize = true;
            _acceptButton.Dock = DockStyle.Left;
            _acceptButton.Enabled = false;
            _acceptButton.Click += (sender, e) => AcceptSelected();

            _summary.Dock = DockStyle.Fill;
            _summary.TextAlign = ContentAlignment.MiddleLeft;

            var bar = new Panel { Dock = DockStyle.Top, Height = 30 };
            bar.Controls.Add(_summary);
            bar.Controls.Add(_acceptButton);
            Controls.Add(_list);
            Controls.Add(bar);
            Size = new Size(700, 450);
        }

        public Control Control => this;

        /// <summary>The rows in display order (all pairs below the invisible root pair).</summary>
        public IList<DiffGenericNodePair> Rows { get; } = new List<DiffGenericNodePair>();

        public DiffGenericComparisonResult Result { get; private set; }

        public void Initialize(IDiffGenericContentProvider provider, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
        {
            _provider = provider ?? throw new ArgumentNullException(nameof(provider));
            _provider.ParentViewer = this;
            _list.Columns[1].Text = stLeftLabel ?? "";
            _list.Columns[2].Text = stRightLabel ?? "";

            _root = DiffGenericTreeComparer.BuildPairTree(provider);
            Result = DiffGenericTreeComparer.Count(_root);
            _summary.Text = "  " + Result;
            _pairOfNode.Clear();
            _accepted.Clear();
            Rows.Clear();
            Index(_root);
            foreach (DiffGenericNodePair pair in _root.Descendants())
                Rows.Add(pair);
            FillList();
        }

        public IDiffGenericNodePair GetParentNode(IDiffGenericNodePair pair)
        {
            DiffGenericNodePair own = Own(pair);
            return own?.Parent;
        }

        public IDiffGenericNodePair GetParentNode(IDiffGenericNode childNode)
        {
            return childNode != null && _pairOfNode.TryGetValue(childNode, out DiffGenericNodePair pair) ? pair.Parent : null;
        }

        public IEnumerable<IDiffGenericNodePair> GetChildren(IDiffGenericNodePair pair)
        {
            DiffGenericNodePair own = Own(pair);
            return own == null ? Enumerable.Empty<IDiffGenericNodePair>() : own.Children.Cast<IDiffGenericNodePair>();
        }

        /// <summary>The provider that owns the pair's nodes (their IDiffGenericNodeWithProvider.Provider), else the top provider.</summary>
        public IDiffGenericContentProviderBase GetOwningProvider(IDiffGenericNodePair pair)
        {
            return ((pair.Left ?? pair.Right) as IDiffGenericNodeWithProvider)?.Provider ?? _provider;
        }

        public bool CanAccept(DiffGenericNodePair pair)
        {
            return pair != null && pair.Kind != DiffGenericPairKind.Equal && !_accepted.Contains(pair)
                && GetOwningProvider(pair).CanAcceptSingle(pair);
        }

        /// <summary>Takes the right side of the pair over (recorded by its provider, stored by Finish(true)).</summary>
        public bool Accept(DiffGenericNodePair pair)
        {
            if (!CanAccept(pair))
                return false;
            bool childrenTaken = GetOwningProvider(pair).AcceptSingle(pair);
            _accepted.Add(pair);
            if (childrenTaken)
            {
                foreach (DiffGenericNodePair d in pair.Descendants())
                    _accepted.Add(d);
            }
            FillList();
            return true;
        }

        /// <summary>With commit the provider stores the accepted changes in the left object; without, they are dropped.</summary>
        public void Finish(bool commit)
        {
            _provider?.Finish(commit);
            if (commit)
                _accepted.Clear();
        }

        private DiffGenericNodePair Own(IDiffGenericNodePair pair)
        {
            if (pair == null)
                return null;
            if (pair is DiffGenericNodePair own)
                return own;
            IDiffGenericNode node = pair.Left ?? pair.Right;
            return node != null && _pairOfNode.TryGetValue(node, out DiffGenericNodePair found) ? found : null;
        }

        private void Index(DiffGenericNodePair pair)
        {
            if (pair.Left != null)
                _pairOfNode[pair.Left] = pair;
            if (pair.Right != null)
                _pairOfNode[pair.Right] = pair;
            foreach (DiffGenericNodePair child in pair.Children)
                Index(child);
        }

        private void AcceptSelected()
        {
            if (_list.SelectedIndices.Count == 1)
                Accept(Rows[_list.SelectedIndices[0]]);
        }

        private void UpdateAcceptButton()
        {
            _acceptButton.Enabled = _list.SelectedIndices.Count == 1 && CanAccept(Rows[_list.SelectedIndices[0]]);
        }

        private void FillList()
        {
            int selected = _list.SelectedIndices.Count == 1 ? _list.SelectedIndices[0] : -1;
            _list.BeginUpdate();
            _list.Items.Clear();
            foreach (DiffGenericNodePair pair in Rows)
            {
                string indent = new string(' ', 4 * (pair.Depth - 1));
                var item = new ListViewItem(Mark(pair));
                item.SubItems.Add(pair.Left == null ? "" : indent + pair.Left.GetString());
                item.SubItems.Add(pair.Right == null ? "" : indent + pair.Right.GetString());
                item.BackColor = _accepted.Contains(pair) ? Color.LightGray
                    : pair.Kind == DiffGenericPairKind.Modified ? Color.LightYellow
                    : pair.Kind == DiffGenericPairKind.Inserted ? Color.LightGreen
                    : pair.Kind == DiffGenericPairKind.Deleted ? Color.LightPink
                    : SystemColors.Window;
                if (pair.Kind == DiffGenericPairKind.Equal && pair.HasDifferences)
                    item.ForeColor = Color.DarkRed;
                _list.Items.Add(item);
            }
            _list.EndUpdate();
            if (selected >= 0 && selected < _list.Items.Count)
                _list.Items[selected].Selected = true;
            UpdateAcceptButton();
        }

        private string Mark(DiffGenericNodePair pair)
        {
            if (_accepted.Contains(pair))
                return "accepted";
            switch (pair.Kind)
            {
                case DiffGenericPairKind.Modified: return "changed";
                case DiffGenericPairKind.Inserted: return "right only";
                case DiffGenericPairKind.Deleted: return "left only";
                default: return "";
            }
        }
    }
}
