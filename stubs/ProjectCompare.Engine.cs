// Host stand-in: the compare/merge engine of the host IDE (tree alignment, comparison service, modifications table,
// list modification algorithm, object equality through the registered object comparers) and the registration of the
// engine's services with the component model.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public enum DiffGenericPairKind
    {
        Equal,
        Modified,
        Inserted,
        Deleted
    }

    /// <summary>A node of the aligned tree: a left node, the right node opposed to it, and the aligned children.</summary>
    public sealed class DiffGenericNodePair : IDiffGenericNodePair
    {
        public DiffGenericNodePair(IDiffGenericNode left, IDiffGenericNode right, DiffGenericPairKind kind, DiffGenericNodePair parent)
        {
            Left = left;
            Right = right;
            Kind = kind;
            Parent = parent;
        }

        public IDiffGenericNode Left { get; }

        public IDiffGenericNode Right { get; }

        public DiffGenericPairKind Kind { get; }

        public DiffGenericNodePair Parent { get; }

        public List<DiffGenericNodePair> Children { get; } = new List<DiffGenericNodePair>();

        public int Depth => Parent == null ? 0 : Parent.Depth + 1;

        /// <summary>True if this pair or a pair below it differs.</summary>
        public bool HasDifferences => Kind != DiffGenericPairKind.Equal || Children.Any(c => c.HasDifferences);

        public IEnumerable<DiffGenericNodePair> Descendants()
        {
            foreach (DiffGenericNodePair child in Children)
            {
                yield return child;
                foreach (DiffGenericNodePair d in child.Descendants())
                    yield return d;
            }
        }
    }

    internal sealed class ReferenceComparer<T> : IEqualityComparer<T> where T : class
    {
        public static readonly ReferenceComparer<T> Instance = new ReferenceComparer<T>();

        public bool Equals(T x, T y) => ReferenceEquals(x, y);

        public int GetHashCode(T obj) => RuntimeHelpers.GetHashCode(obj);
    }

    /// <summary>
    /// Aligns two node trees. The roots are the invisible tree roots and are not compared. The children of each
    /// pair are aligned by a longest common subsequence of EqualsFlat; between two matches, a left and a right
    /// node at the same position are opposed as a modification if they have the same type and are value nodes
    /// or ask for it (IDiffGenericNodeOpposeDespiteChanges), unless the parent disables that
    /// (IDiffGenericListComparisonDisableOpposeChanges); all other unmatched nodes are deletions or insertions.
    /// List members get their VirtualIndex (see IDiffGenericListMemberNode).
    /// </summary>
    public static class DiffGenericTreeComparer
    {
        public static DiffGenericNodePair BuildPairTree(IDiffGenericContentProvider provider)
        {
            if (provider == null)
                throw new ArgumentNullException(nameof(provider));
            if (provider is IDiffGenericContentProviderCombinedTreeCall combined)
            {
                KeyValuePair<IDiffGenericNode, IDiffGenericNode> trees = combined.GetTrees();
                return BuildPairTree(trees.Key, trees.Value);
            }
            return BuildPairTree(provider.GetLeftTree(), provider.GetRightTree());
        }

        public static DiffGenericNodePair BuildPairTree(IDiffGenericNode leftRoot, IDiffGenericNode rightRoot)
        {
            var root = new DiffGenericNodePair(leftRoot, rightRoot, DiffGenericPairKind.Equal, null);
            AlignChildren(root);
            return root;
        }

        /// <summary>Counts the differing pairs; below an inserted or deleted pair nothing more is counted.</summary>
        public static DiffGenericComparisonResult Count(DiffGenericNodePair root)
        {
            int insertions = 0, deletions = 0, modifications = 0;
            var stack = new Stack<DiffGenericNodePair>(root.Children);
            while (stack.Count > 0)
            {
                DiffGenericNodePair pair = stack.Pop();
                switch (pair.Kind)
                {
                    case DiffGenericPairKind.Inserted:
                        insertions++;
                        continue;
                    case DiffGenericPairKind.Deleted:
                        deletions++;
                        continue;
                    case DiffGenericPairKind.Modified:
                        modifications++;
                        break;
                }
                foreach (DiffGenericNodePair child in pair.Children)
                    stack.Push(child);
            }
            return new DiffGenericComparisonResult(insertions, deletions, modifications);
        }

        private static void AlignChildren(DiffGenericNodePair pair)
        {
            IList<IDiffGenericNode> left = pair.Left?.ChildNodes ?? new IDiffGenericNode[0];
            IList<IDiffGenericNode> right = pair.Right?.ChildNodes ?? new IDiffGenericNode[0];

            if (pair.Kind == DiffGenericPairKind.Inserted || pair.Kind == DiffGenericPairKind.Deleted)
            {
                foreach (IDiffGenericNode child in pair.Kind == DiffGenericPairKind.Inserted ? right : left)
                    AddChild(pair, pair.Kind == DiffGenericPairKind.Inserted ? null : child, pair.Kind == DiffGenericPairKind.Inserted ? child : null, pair.Kind);
                return;
            }

            bool opposeGaps = !(pair.Left is IDiffGenericListComparisonDisableOpposeChanges);
            List<KeyValuePair<int, int>> matches = LongestCommonSubsequence(left, right);
            matches.Add(new KeyValuePair<int, int>(left.Count, right.Count));

            int l = 0, r = 0;
            foreach (KeyValuePair<int, int> match in matches)
            {
                int gapLeft = match.Key - l, gapRight = match.Value - r;
                for (int k = 0; k < Math.Max(gapLeft, gapRight); k++)
                {
                    IDiffGenericNode ln = k < gapLeft ? left[l + k] : null;
                    IDiffGenericNode rn = k < gapRight ? right[r + k] : null;
                    if (ln != null && rn != null && opposeGaps && Opposable(ln, rn))
                    {
                        SetVirtualIndex(ln, l + k, false);
                        SetVirtualIndex(rn, l + k, false);
                        AddChild(pair, ln, rn, DiffGenericPairKind.Modified);
                        continue;
                    }
                    if (ln != null)
                    {
                        SetVirtualIndex(ln, l + k, false);
                        AddChild(pair, ln, null, DiffGenericPairKind.Deleted);
                    }
                    if (rn != null)
                    {
                        SetVirtualIndex(rn, match.Key, true);
                        AddChild(pair, null, rn, DiffGenericPairKind.Inserted);
                    }
                }
                if (match.Key < left.Count)
                {
                    SetVirtualIndex(left[match.Key], match.Key, false);
                    SetVirtualIndex(right[match.Value], match.Key, false);
                    AddChild(pair, left[match.Key], right[match.Value], DiffGenericPairKind.Equal);
                }
                l = match.Key + 1;
                r = match.Value + 1;
            }
        }

        private static void AddChild(DiffGenericNodePair parent, IDiffGenericNode left, IDiffGenericNode right, DiffGenericPairKind kind)
        {
            var child = new DiffGenericNodePair(left, right, kind, parent);
            parent.Children.Add(child);
            AlignChildren(child);
        }

        private static bool Opposable(IDiffGenericNode left, IDiffGenericNode right)
        {
            return left.GetType() == right.GetType()
                && (left is IDiffGenericNodeWithSimpleValue || left is IDiffGenericNodeOpposeDespiteChanges);
        }

        private static void SetVirtualIndex(IDiffGenericNode node, int leftIndex, bool gap)
        {
            if (node is IDiffGenericListMemberNode member)
                member.VirtualIndex = gap ? 2 * leftIndex : 2 * leftIndex + 1;
        }

        /// <summary>Index pairs (left, right) of the matched children, in order.</summary>
        private static List<KeyValuePair<int, int>> LongestCommonSubsequence(IList<IDiffGenericNode> left, IList<IDiffGenericNode> right)
        {
            int n = left.Count, m = right.Count;
            var equal = new bool[n, m];
            var length = new int[n + 1, m + 1];
            for (int i = n - 1; i >= 0; i--)
            {
                for (int j = m - 1; j >= 0; j--)
                {
                    equal[i, j] = left[i].EqualsFlat(right[j]);
                    length[i, j] = equal[i, j] ? length[i + 1, j + 1] + 1 : Math.Max(length[i + 1, j], length[i, j + 1]);
                }
            }
            var result = new List<KeyValuePair<int, int>>();
            int a = 0, b = 0;
            while (a < n && b < m)
            {
                if (equal[a, b])
                {
                    result.Add(new KeyValuePair<int, int>(a, b));
                    a++;
                    b++;
                }
                else if (length[a + 1, b] >= length[a, b + 1])
                    a++;
                else
                    b++;
            }
            return result;
        }
    }

    public sealed class DiffGenericComparisonResult : IDiffGenericComparisonResult
    {
        public DiffGenericComparisonResult(int insertions, int deletions, int modifications)
        {
            Insertions = insertions;
            Deletions = deletions;
            Modifications = modifications;
        }

        public int Insertions { get; }

        public int Deletions { get; }

        public int Modifications { get; }

        public override string ToString() => $"{Insertions} insertion(s), {Deletions} deletion(s), {Modifications} modification(s)";
    }

    public sealed class DiffGenericComparisonService : IDiffGenericComparisonService
    {
        /// <summary>The ignore flags concern text sources; node trees are compared with EqualsFlat regardless.</summary>
        public IDiffGenericComparisonResult Compare(IDiffGenericContentProvider provider, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            return DiffGenericTreeComparer.Count(DiffGenericTreeComparer.BuildPairTree(provider));
        }
    }

    public sealed class DiffGenericChildReplacement : IDiffGenericChildReplacement
    {
        public DiffGenericChildReplacement(int childIndex, IDiffGenericNode replacement)
        {
            ChildIndex = childIndex;
            Replacement = replacement;
        }

        public int ChildIndex { get; }

        public IDiffGenericNode Replacement { get; }
    }

    public sealed class DiffGenericModificationsTable : IDiffGenericModificationsTable
    {
        private class ListChanges
        {
            public readonly List<IDiffGenericListMemberNode> Insertions = new List<IDiffGenericListMemberNode>();
            public readonly List<IDiffGenericListMemberNode> Deletions = new List<IDiffGenericListMemberNode>();
        }

        private readonly Dictionary<IDiffGenericNode, object> _values = new Dictionary<IDiffGenericNode, object>(ReferenceComparer<IDiffGenericNode>.Instance);
        private readonly List<IDiffGenericNodeWithSimpleValue> _valueOrder = new List<IDiffGenericNodeWithSimpleValue>();
        private readonly Dictionary<IDiffGenericListNode, ListChanges> _lists = new Dictionary<IDiffGenericListNode, ListChanges>(ReferenceComparer<IDiffGenericListNode>.Instance);
        private readonly List<IDiffGenericListNode> _listOrder = new List<IDiffGenericListNode>();
        private readonly Dictionary<IDiffGenericNodeWithReplacableChildren, List<IDiffGenericChildReplacement>> _replacements =
            new Dictionary<IDiffGenericNodeWithReplacableChildren, List<IDiffGenericChildReplacement>>(ReferenceComparer<IDiffGenericNodeWithReplacableChildren>.Instance);
        private readonly List<IDiffGenericNodeWithReplacableChildren> _replacementOrder = new List<IDiffGenericNodeWithReplacableChildren>();

        /// <summary>Records the right value for the left value node; accepting the node again replaces the value.</summary>
        public void AcceptValueModification(IDiffGenericNodePair selection)
        {
            if (selection == null)
                throw new ArgumentNullException(nameof(selection));
            if (!(selection.Left is IDiffGenericNodeWithSimpleValue left) || !(selection.Right is IDiffGenericNodeWithSimpleValue right))
                throw new ArgumentException("Both sides must be value nodes", nameof(selection));
            if (!_values.ContainsKey(left))
                _valueOrder.Add(left);
            _values[left] = right.Value;
        }

        public void AcceptInsertionToList(IDiffGenericListNode list, IDiffGenericListMemberNode node)
        {
            List<IDiffGenericListMemberNode> insertions = Changes(list).Insertions;
            if (!insertions.Contains(node))
                insertions.Add(node);
        }

        public void AcceptDeletionFromList(IDiffGenericListNode list, IDiffGenericListMemberNode node)
        {
            List<IDiffGenericListMemberNode> deletions = Changes(list).Deletions;
            if (!deletions.Contains(node))
                deletions.Add(node);
        }

        public void AcceptChildReplacements(IDiffGenericNodeWithReplacableChildren node, int childIndex, IDiffGenericNode replacement)
        {
            if (node == null)
                throw new ArgumentNullException(nameof(node));
            if (!_replacements.TryGetValue(node, out List<IDiffGenericChildReplacement> list))
            {
                _replacements[node] = list = new List<IDiffGenericChildReplacement>();
                _replacementOrder.Add(node);
            }
            list.Add(new DiffGenericChildReplacement(childIndex, replacement));
        }

        public bool TryGetAcceptValue(IDiffGenericNode node, out object value)
        {
            value = null;
            return node != null && _values.TryGetValue(node, out value);
        }

        public bool IsDirty()
        {
            return _values.Count > 0 || _replacements.Count > 0
                || _lists.Values.Any(c => c.Insertions.Count > 0 || c.Deletions.Count > 0);
        }

        /// <summary>Writes values, then child replacements, then list changes into obj, and empties the table.</summary>
        public void AssignModifications(IObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            foreach (IDiffGenericNodeWithSimpleValue node in _valueOrder)
                node.AssignValue(obj, _values[node]);
            foreach (IDiffGenericNodeWithReplacableChildren node in _replacementOrder)
                node.AssignChildReplacements(obj, _replacements[node]);
            foreach (IDiffGenericListNode list in _listOrder)
            {
                ListChanges changes = _lists[list];
                if (changes.Insertions.Count > 0 || changes.Deletions.Count > 0)
                    list.InsertAndDeleteFromList(obj, changes.Insertions, changes.Deletions);
            }
            _values.Clear();
            _valueOrder.Clear();
            _replacements.Clear();
            _replacementOrder.Clear();
            _lists.Clear();
            _listOrder.Clear();
        }

        private ListChanges Changes(IDiffGenericListNode list)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));
            if (!_lists.TryGetValue(list, out ListChanges changes))
            {
                _lists[list] = changes = new ListChanges();
                _listOrder.Add(list);
            }
            return changes;
        }
    }

    public sealed class DiffGenericListModificationAssignmentValue : IDiffGenericListModificationAssignmentValue
    {
        public DiffGenericListModificationAssignmentValue(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    public sealed class DiffGenericListModificationAssignmentListMember : IDiffGenericListModificationAssignmentListMember
    {
        public DiffGenericListModificationAssignmentListMember(IDiffGenericListMemberNode listMember)
        {
            ListMember = listMember;
        }

        public IDiffGenericListMemberNode ListMember { get; }
    }

    /// <summary>
    /// Builds the new list: the members of the (left) list node that are not deleted, mapped to their content
    /// by the adapter, with the inserted (right) members placed at their VirtualIndex gap; then hands it to the
    /// adapter.
    /// </summary>
    public sealed class DiffGenericListModificationAlgorithm : IDiffGenericListModificationAlgorithm
    {
        public void ExecuteListModifications(IDiffGenericListModificationAdapter adapter, IDiffGenericListNode listNode, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            if (adapter == null)
                throw new ArgumentNullException(nameof(adapter));
            if (listNode == null)
                throw new ArgumentNullException(nameof(listNode));

            var deleted = new HashSet<IDiffGenericListMemberNode>(deletions ?? Enumerable.Empty<IDiffGenericListMemberNode>(), ReferenceComparer<IDiffGenericListMemberNode>.Instance);
            var entries = new List<KeyValuePair<int, IDiffGenericListModificationAssignmentBase>>();
            for (int i = 0; i < listNode.ChildNodes.Count; i++)
            {
                if (listNode.ChildNodes[i] is IDiffGenericListMemberNode member && !deleted.Contains(member))
                    entries.Add(new KeyValuePair<int, IDiffGenericListModificationAssignmentBase>(2 * i + 1,
                        new DiffGenericListModificationAssignmentValue(adapter.MapOriginalListMemberToContent(member))));
            }
            foreach (IDiffGenericListMemberNode insertion in insertions ?? Enumerable.Empty<IDiffGenericListMemberNode>())
            {
                int key = insertion.VirtualIndex % 2 == 0 ? insertion.VirtualIndex : insertion.VirtualIndex + 1;
                entries.Add(new KeyValuePair<int, IDiffGenericListModificationAssignmentBase>(key,
                    new DiffGenericListModificationAssignmentListMember(insertion)));
            }
            adapter.AssignListContent(entries.OrderBy(e => e.Key).Select(e => e.Value).ToList());
        }
    }

    /// <summary>The host's equality check of two objects: the registered object comparer that accepts the object type decides.</summary>
    public static class ObjectComparison
    {
        /// <summary>Null when no registered comparer accepts the type of the left object.</summary>
        public static bool? CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            IObjectComparer comparer = Core.ComponentModel.ComponentModel.Singleton.CreateAll<IObjectComparer>()
                .FirstOrDefault(c => c.AcceptsObjectType(leftObject.GetType(), new Type[0]));
            return comparer?.CheckEquality(leftObject, rightObject, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
        }
    }

    /// <summary>Registers the engine's services with the stand-in component model (the host does this at start).</summary>
    public static class ProjectCompareServices
    {
        public static void Register(Core.ComponentModel.ComponentModel componentModel)
        {
            componentModel.Register<IDiffGenericComparisonService>(() => new DiffGenericComparisonService());
            componentModel.Register<IDiffGenericViewer>(() => new DiffGenericViewer());
            componentModel.Register<IDiffGenericModificationsTable>(() => new DiffGenericModificationsTable());
            componentModel.Register<IDiffGenericListModificationAlgorithm>(() => new DiffGenericListModificationAlgorithm());
            componentModel.Register<IDiffGenericNodePrintPainter>(() => new DiffGenericNodePrintPainter());
        }
    }
}
