/*
 * Defines the node types that make up these comparison trees. A common base holds the owning
 * provider and a list of children that callers can add to. A sentinel root never matches anything
 * and must never be displayed. Labelled nodes match when their runtime types are the same and
 * their labels are equal. A category variant can also pass list insertions and deletions on to
 * another list node.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    internal abstract class VisualManagerDiffNodeBase
        : IDiffGenericNode
            , IDiffGenericNodeWithProvider
    {
        private readonly IDiffGenericContentProviderBase _provider;

        /// <summary>
        /// ChildNodes returns this same list rather than a copy, so anything that changes it
        /// changes the node's children.
        /// </summary>
        protected readonly LList<IDiffGenericNode> _children = new LList<IDiffGenericNode>();

        protected VisualManagerDiffNodeBase(IDiffGenericContentProviderBase provider)
        {
            System.Diagnostics.Debug.Assert(provider != null, "provider != null");
            _provider = provider;
        }

        public System.Collections.Generic.IList<IDiffGenericNode> ChildNodes
        {
            get { return _children; }
        }

        public virtual Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Null children are rejected only by the debug assert; nothing checks for duplicates.
        /// </summary>
        internal void AddChild(IDiffGenericNode node)
        {
            System.Diagnostics.Debug.Assert(node != null, "node != null");
            _children.Add(node);
        }

        public IDiffGenericContentProviderBase Provider
        {
            get { return _provider; }
        }

        public abstract bool EqualsFlat(IDiffGenericNode other);

        public abstract string GetString();
    }

    internal sealed class SentinelDiffNode
        : VisualManagerDiffNodeBase
    {
        internal SentinelDiffNode(IDiffGenericContentProviderBase provider)
            : base(provider)
        {
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            // Always returns false, so two root sentinels never count as equal.
            return false;
        }

        public override string GetString()
        {
            // Displaying a sentinel throws InvalidOperationException instead of showing a label.
            throw new InvalidOperationException("SentinelDiffNode must not be used for displaying to the user");
        }
    }

    internal abstract class IconStringDiffNode : VisualManagerDiffNodeBase
    {
        private readonly string _string;
        private readonly Icon _icon;

        protected IconStringDiffNode(IDiffGenericContentProviderBase provider, string @string, Icon icon)
            : base(provider)
        {
            System.Diagnostics.Debug.Assert(@string != null, "@string != null");
            _string = @string;
            _icon = icon;
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            // The other node must not be null. The runtime type must match exactly, so a
            // CategoryDiffNode and a ListCategoryNodeWrapper with the same label do not match.
            // Icons are never compared.
            if (GetType() != other.GetType())
            {
                return false;
            }

            var sn = other as IconStringDiffNode;
            return sn != null && sn.GetString() == _string;
        }

        public override string GetString()
        {
            return _string;
        }

        public override Icon Icon
        {
            get { return _icon; }
        }
    }

    internal class CategoryDiffNode : IconStringDiffNode
    {
        internal CategoryDiffNode(IDiffGenericContentProviderBase provider, string category, Icon icon)
            : base(provider, category, icon)
        {
        }
    }

    internal class ListCategoryNodeWrapper
        : CategoryDiffNode
        , IDiffGenericListNode
    {
        /// <summary>
        /// Stays null until SetBaseList is called, and InsertAndDeleteFromList dereferences it, so
        /// that call must come first.
        /// </summary>
        private IDiffGenericListNode _listNode;

        internal ListCategoryNodeWrapper(IDiffGenericContentProviderBase provider, string category, Icon icon)
            : base(provider, category, icon)
        {
        }

        internal void SetBaseList(IDiffGenericListNode listNode)
        {
            System.Diagnostics.Debug.Assert(listNode != null, "listNode != null");
            _listNode = listNode;
        }

        public void InsertAndDeleteFromList(IObject obj,
            System.Collections.Generic.IEnumerable<IDiffGenericListMemberNode> insertions,
            System.Collections.Generic.IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            _listNode.InsertAndDeleteFromList(obj, insertions, deletions);
        }
    }
}
