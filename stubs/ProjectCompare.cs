// Host stand-in: the host IDE's compare/merge engine contracts (PELTELOR.ElreVia.ProjectCompare) that the plug-in
// implements and calls; the engine itself is in ProjectCompare.Engine.cs, .Viewer.cs and .Print.cs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>One node of a comparison tree; the engine pairs left and right nodes with EqualsFlat.</summary>
    public interface IDiffGenericNode
    {
        IList<IDiffGenericNode> ChildNodes { get; }

        Icon Icon { get; }

        /// <summary>Compares this node alone (not its children) with a node of the other tree.</summary>
        bool EqualsFlat(IDiffGenericNode other);

        string GetString();
    }

    /// <summary>A node that names the provider which accepts its changes.</summary>
    public interface IDiffGenericNodeWithProvider : IDiffGenericNode
    {
        IDiffGenericContentProviderBase Provider { get; }
    }

    /// <summary>A node holding one value that an accepted change writes into the modifiable object.</summary>
    public interface IDiffGenericNodeWithSimpleValue : IDiffGenericNode
    {
        void AssignValue(IObject modifiableObject, object value);

        object Value { get; }
    }

    public interface IDiffGenericChildReplacement
    {
        int ChildIndex { get; }

        /// <summary>The node that replaces the child; null clears it.</summary>
        IDiffGenericNode Replacement { get; }
    }

    public interface IDiffGenericNodeWithReplacableChildren : IDiffGenericNode
    {
        void AssignChildReplacements(IObject modifiableObject, IEnumerable<IDiffGenericChildReplacement> replacements);
    }

    /// <summary>A node whose children are list members; accepted insertions and deletions are applied through it.</summary>
    public interface IDiffGenericListNode : IDiffGenericNode
    {
        void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions);
    }

    public interface IDiffGenericListMemberNode : IDiffGenericNode
    {
        /// <summary>
        /// Set by the comparison: 2*i+1 for the member at index i of the left list, 2*k for a member of the right
        /// list that is missing on the left and belongs before left index k (gap marker).
        /// </summary>
        int VirtualIndex { get; set; }
    }

    /// <summary>Marker: the children of this (non-list) node are aligned as a list.</summary>
    public interface IDiffGenericListComparisonChildrenNode
    {
    }

    /// <summary>Marker: unmatched children of this node are never opposed as modifications, only inserted or deleted.</summary>
    public interface IDiffGenericListComparisonDisableOpposeChanges
    {
    }

    /// <summary>Marker: this node is opposed to an unequal node of the same type instead of a deletion plus insertion.</summary>
    public interface IDiffGenericNodeOpposeDespiteChanges
    {
    }

    /// <summary>A left node and the right node opposed to it; one side is null for an insertion or deletion.</summary>
    public interface IDiffGenericNodePair
    {
        IDiffGenericNode Left { get; }

        IDiffGenericNode Right { get; }
    }

    /// <summary>What every provider of nodes offers the viewer for accepting right-hand changes.</summary>
    public interface IDiffGenericContentProviderBase
    {
        bool CanAcceptSingle(IDiffGenericNodePair selection);

        /// <summary>Records the change; true if the changes of the pair's children were taken over too.</summary>
        bool AcceptSingle(IDiffGenericNodePair selection);

        bool IsDirty();
    }

    /// <summary>The top-level provider of a comparison; Finish(true) stores the accepted changes in the left object.</summary>
    public interface IDiffGenericContentProvider : IDiffGenericContentProviderBase
    {
        IDiffGenericViewer ParentViewer { get; set; }

        IDiffGenericNode GetLeftTree();

        IDiffGenericNode GetRightTree();

        void Finish(bool commit);
    }

    /// <summary>A content provider that builds both trees in one call (used instead of GetLeftTree/GetRightTree).</summary>
    public interface IDiffGenericContentProviderCombinedTreeCall : IDiffGenericContentProvider
    {
        KeyValuePair<IDiffGenericNode, IDiffGenericNode> GetTrees();
    }

    public interface IDiffGenericSnippetContext
    {
    }

    /// <summary>A provider of a part (snippet) of an object's tree, nested in a content provider.</summary>
    public interface IDiffGenericSnippetProvider : IDiffGenericContentProviderBase
    {
        IDiffGenericContentProviderBase Parent { get; set; }

        IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx);

        void Finish(IObject obj, bool commit);
    }

    public interface IDiffGenericSnippetProviderCombinedTreeCall : IDiffGenericSnippetProvider
    {
        /// <summary>objRight may be null; then the right tree is null.</summary>
        KeyValuePair<IDiffGenericNode, IDiffGenericNode> GetTrees(IObject objLeft, IDiffGenericSnippetContext ctxLeft, IObject objRight, IDiffGenericSnippetContext ctxRight);
    }

    public interface IDiffGenericListModificationAssignmentBase
    {
    }

    /// <summary>A list entry given as content (an original member mapped by the adapter).</summary>
    public interface IDiffGenericListModificationAssignmentValue : IDiffGenericListModificationAssignmentBase
    {
        object Value { get; }
    }

    /// <summary>A list entry given as a member node (an inserted member of the right list).</summary>
    public interface IDiffGenericListModificationAssignmentListMember : IDiffGenericListModificationAssignmentBase
    {
        IDiffGenericListMemberNode ListMember { get; }
    }

    public interface IDiffGenericListModificationAdapter
    {
        /// <summary>Gives the content in the modifiable object of an original (left) list member.</summary>
        object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember);

        /// <summary>Replaces the whole list content by the resulting list, in its order.</summary>
        void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList);
    }

    public interface IDiffGenericListModificationAlgorithm
    {
        void ExecuteListModifications(IDiffGenericListModificationAdapter adapter, IDiffGenericListNode listNode, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions);
    }

    /// <summary>Collects accepted changes until AssignModifications writes them into the modifiable object.</summary>
    public interface IDiffGenericModificationsTable
    {
        void AcceptValueModification(IDiffGenericNodePair selection);

        void AcceptInsertionToList(IDiffGenericListNode list, IDiffGenericListMemberNode node);

        void AcceptDeletionFromList(IDiffGenericListNode list, IDiffGenericListMemberNode node);

        void AcceptChildReplacements(IDiffGenericNodeWithReplacableChildren node, int childIndex, IDiffGenericNode replacement);

        bool TryGetAcceptValue(IDiffGenericNode node, out object value);

        bool IsDirty();

        void AssignModifications(IObject obj);
    }

    public interface IDiffGenericComparisonResult
    {
        int Insertions { get; }

        int Deletions { get; }

        int Modifications { get; }
    }

    public interface IDiffGenericComparisonService
    {
        IDiffGenericComparisonResult Compare(IDiffGenericContentProvider provider, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);
    }

    /// <summary>A compare view the host frame shows; Finish(true) stores the accepted changes.</summary>
    public interface IEmbeddedDiffViewer
    {
        Control Control { get; }

        void Finish(bool commit);
    }

    public interface IEmbeddedDiffViewerFactory
    {
        bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes);

        IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel);
    }

    public interface IDiffGenericViewer : IEmbeddedDiffViewer
    {
        void Initialize(IDiffGenericContentProvider provider, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel);

        /// <summary>The pair above the given one; the root pair has none (null).</summary>
        IDiffGenericNodePair GetParentNode(IDiffGenericNodePair pair);

        /// <summary>The parent pair of the pair that holds the node on either side.</summary>
        IDiffGenericNodePair GetParentNode(IDiffGenericNode childNode);

        IEnumerable<IDiffGenericNodePair> GetChildren(IDiffGenericNodePair pair);
    }

    /// <summary>Prints one node tree (its root's children category by category) over pages.</summary>
    public interface IDiffGenericNodePrintPainter
    {
        void Initialize(IDiffGenericNode node, Font font);

        /// <summary>Draws the next lines into pageRect; adds the used height; true while more pages are needed.</summary>
        bool PrintPage(Graphics g, Rectangle pageRect, ref int nConsumedHeight);
    }
}
