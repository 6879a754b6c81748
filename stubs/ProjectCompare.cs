// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.ProjectCompare that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IDiffGenericChildReplacement
    {
    }

    public interface IDiffGenericComparisonService
    {
    }

    public interface IDiffGenericContentProvider
    {
    }

    public interface IDiffGenericContentProviderBase
    {
    }

    public interface IDiffGenericContentProviderCombinedTreeCall
    {
    }

    public interface IDiffGenericListComparisonChildrenNode
    {
    }

    public interface IDiffGenericListComparisonDisableOpposeChanges
    {
    }

    public interface IDiffGenericListMemberNode
    {
    }

    public interface IDiffGenericListModificationAdapter
    {
    }

    public interface IDiffGenericListModificationAlgorithm
    {
    }

    public interface IDiffGenericListModificationAssignmentBase
    {
    }

    public interface IDiffGenericListNode
    {
    }

    public interface IDiffGenericModificationsTable
    {
    }

    public interface IDiffGenericNode
    {
    }

    public interface IDiffGenericNodeOpposeDespiteChanges
    {
    }

    public interface IDiffGenericNodePair
    {
    }

    public interface IDiffGenericNodePrintPainter
    {
    }

    public interface IDiffGenericNodeWithProvider
    {
    }

    public interface IDiffGenericNodeWithReplacableChildren
    {
    }

    public interface IDiffGenericNodeWithSimpleValue
    {
    }

    public interface IDiffGenericSnippetContext
    {
    }

    public interface IDiffGenericSnippetProvider
    {
    }

    public interface IDiffGenericSnippetProviderCombinedTreeCall
    {
    }

    public interface IDiffGenericViewer
    {
    }

    public interface IEmbeddedDiffViewer
    {
    }

    public interface IEmbeddedDiffViewerFactory
    {
    }


    public interface IDiffGenericComparisonResult
    {
    }

    public interface IDiffGenericListModificationAssignmentListMember
    {
    }

    public interface IDiffGenericListModificationAssignmentValue
    {
    }
}
