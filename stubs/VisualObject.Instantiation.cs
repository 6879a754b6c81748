// Host stand-in: PELTELOR.ElreVia.VisualObject, visualizations, their identification, instantiation per client, source positions and visual services.
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualObject : IObject
    {
        IVisualElemList VisualElemList { get; }
    }

    public interface IVisualObject4 : IVisualObject
    {
        IHotkeysConfiguration Hotkeys { get; }
    }

    /// <summary>A visualization found in a project (no library information).</summary>
    public interface IVisualObjectId
    {
        int ProjectHandle { get; }

        Guid VisualObject { get; }
    }

    /// <summary>A visualization as the instantiation stores it: the library ("" for the own project) and the object.</summary>
    public interface IVisualObjectIdentification
    {
        string LibraryDisplayName { get; }

        Guid ObjectGuid { get; }
    }

    public interface IVisualObjectIdentification2 : IVisualObjectIdentification
    {
        /// <summary>The name of the visualization when the identification was made ("" if unknown).</summary>
        string ObjectName { get; }
    }

    public enum VisualUsageType
    {
        Normal,
        Dialog,
        NumPad,
        LoginVisualization
    }

    /// <summary>The property of a visualization's meta object that tells how it is used.</summary>
    public interface IVisualProperty
    {
        VisualUsageType UsageType { get; }
    }

    public interface IVisualProperty3 : IVisualProperty
    {
        /// <summary>Whether the visualization is internal to its library.</summary>
        bool Internal { get; }
    }

    public enum VisualizationClientInstantiationBehaviour
    {
        UseDefault,
        Enabled,
        Disabled,
        Never = Disabled,
        NoInstantiate = UseDefault
    }

    public interface IVisualizationClientInstantiation
    {
        void Initialize(int nProjectHandle, Guid visualManagerGuid);

        IVisualizationInstantiationAvailableObjects GetCurrentlyAvailableObjects();
    }

    public interface IVisualizationClientInstantiation2 : IVisualizationClientInstantiation
    {
        ICollection<IVisualizationClientsReference> GetCurrentlyAvailableClients();
    }

    /// <summary>The stored (explicit) instantiation of a visual manager.</summary>
    public interface IVisualizationClientInstantiationStorage
    {
        IVisualizationClientInstantiationExplicitEntry CreateAndAddEntry(IVisualObjectIdentification visualization);

        IVisualizationClientInstantiationExplicitEntry GetEntryById(long lId);

        long[] GetEntryIds();

        bool TryGetEntry(IVisualObjectIdentification visualization, out IVisualizationClientInstantiationExplicitEntry entry);

        bool UseDefaultBehaviourForClient(IVisualizationClientsReference client);

        void SetUseDefaultBehaviourForClient(IVisualizationClientsReference client, bool bUseDefault);

        /// <summary>Drops the entries that no longer say anything beyond the defaults.</summary>
        void UpdateEntries();
    }

    public interface IVisualizationClientInstantiationEntryBase
    {
        IVisualObjectIdentification Visualization { get; }
    }

    public interface IVisualizationClientInstantiationAvailableEntry : IVisualizationClientInstantiationEntryBase
    {
        /// <summary>Enabled or Disabled: what the client does with the visualization by default.</summary>
        VisualizationClientInstantiationBehaviour GetDefaultBehaviourForClient(IVisualizationClientsReference client);
    }

    public interface IVisualizationClientInstantiationExplicitEntry : IVisualizationClientInstantiationEntryBase
    {
        long Id { get; }

        VisualizationClientInstantiationBehaviour GetBehaviourForClient(IVisualizationClientsReference client);

        void SetBehaviourForClient(IVisualizationClientsReference client, VisualizationClientInstantiationBehaviour behaviour);
    }

    public interface IVisualizationClientInstantiationExplicitEntry2 : IVisualizationClientInstantiationExplicitEntry
    {
        int NumberOfInstances { get; set; }
    }

    public interface IVisualizationClientInstantiationExplicitEntry3 : IVisualizationClientInstantiationExplicitEntry2
    {
        int ScalingFactor { get; set; }
    }

    public interface IVisualizationInstantiationAvailableObjects
    {
        ICollection<IVisualizationClientInstantiationAvailableEntry> AvailableEntries { get; }

        ICollection<IVisualizationClientsReference> CurrentlyAvailableClients { get; }
    }

    /// <summary>A client (or a group of clients that share one instantiation) of a visual manager; equal by its client guids.</summary>
    public interface IVisualizationClientsReference
    {
        Guid[] ClientObjectGuids { get; }

        /// <summary>The name to show for the client, or null if none of its objects exists in the project.</summary>
        string GetResultingName(int nProjectHandle);
    }

    public interface IVisualObjectSearchAlgorithms2
    {
        /// <summary>Resolves a (possibly qualified) visualization name as seen from the project.</summary>
        bool FindVisualization(string stName, int nProjectHandle, out int nFoundProjectHandle, out Guid foundObjectGuid);

        /// <summary>The name with which the visualization is referenced from the searching application ("Namespace.Name" for libraries).</summary>
        string GetVisualizationPathWithContext(int nProjectHandle, Guid objectGuid, int nSearchingProjectHandle, Guid searchingApplicationGuid);
    }

    public interface IVisualizationCollector
    {
    }

    public interface IVisualizationReferenceSearcher
    {
        /// <summary>The visualization and all visualizations it references directly or indirectly.</summary>
        IVisualObjectId[] GetReferencedVisualizations(int nProjectHandle, Guid applicationGuid, int nVisuProjectHandle, Guid visuObjectGuid);
    }

    public interface IVisualizationReferenceSearcher2 : IVisualizationReferenceSearcher
    {
        IVisualObjectId[] GetReferencedVisualizations(int nProjectHandle, Guid applicationGuid, int nVisuProjectHandle, Guid visuObjectGuid, bool bIgnoreDeactivatedClients);
    }

    /// <summary>The elements of an element list with all their sub elements, flat.</summary>
    public interface IFlatVisualElementList : IEnumerable
    {
        void Initialize(IVisualElemList elements);
    }

    public interface IVisualizationCountVariablesService
    {
        void Initialize(IVisualManagerObject visualManager);

        IUsedVariablesInfo CountVisualizationVariables();
    }

    public interface IUsedVariablesInfo
    {
        IEnumerable<IVisualizationVariableInfo> UsedVariables { get; }

        long TotalTags { get; }
    }

    public enum VisualizationVariableInfoType
    {
        Visualization,
        Var,
        VarGlobal,
        VarCopy,
        TaskGroup
    }

    public interface IVisualizationVariableInfo
    {
        IVisualizationVariableInfo Parent { get; }

        IEnumerable<IVisualizationVariableInfo> Children { get; }

        VisualizationVariableInfoType VariableType { get; }

        string VariableName { get; }

        /// <summary>The element that uses the variable (-1: none).</summary>
        int ElementId { get; }

        string InstanceName { get; }

        bool HideNode { get; }

        /// <summary>The child indices from the root to this node.</summary>
        int[] IdxStack { get; }

        IMetaObjectStub VisualizationMetaObjectStub { get; }

        string VisualizationPath { get; }

        string VisualizationQualifiedPath { get; }

        /// <summary>The tags this node uses itself.</summary>
        int GetTags();

        /// <summary>The tags of this node and all nodes below.</summary>
        int GetAllTags();
    }

    public interface IVisualSourcePosition3
    {
        long Position { get; set; }

        bool HotkeyPosition { get; set; }

        void SetElementNumber(short nElementNumber);

        void SetTypeNodeId(short nTypeNodeId);
    }

    public interface IVisualSourcePosition4 : IVisualSourcePosition3
    {
        bool IsInstantiationPosition { get; set; }
    }

    public interface IVisualSourcePosition5 : IVisualSourcePosition4
    {
        bool IsVisuManagerGeneralPosition { get; set; }

        int VisuManagerGeneralPosition { get; set; }
    }

    public interface IVisualSourcePosition7 : IVisualSourcePosition5
    {
        bool IsHotkeyActionPosition { get; set; }

        bool IsHotkeyKeyPosition { get; set; }

        bool VisuManagerTextlistPosition { get; set; }

        bool IsTextlistFontPosition { get; set; }

        bool IsTextlistSizePosition { get; set; }

        /// <summary>Marks the position as pointing at the element's name.</summary>
        void SetElementName(bool bElementName);
    }

    public interface IVisualSourcePosition12 : IVisualSourcePosition7
    {
        bool IsVisuClientPosition { get; set; }

        int VisuClientPosition { get; set; }
    }

    public interface IVisualInformationService
    {
        bool UsesIntegratedVisualization(int nProjectHandle, Guid applicationGuid);
    }

    public interface IVisualInformationService2 : IVisualInformationService
    {
        EDisplayVariant GetCurrentDisplayVariants(int nProjectHandle, Guid applicationGuid);
    }

    public enum GetVariablesRequest
    {
        All,
        ExternalOnly
    }

    public interface IVisualInterfaceService
    {
        void Initialize(IVisualObject visualization);

        IVisualInterfaceVariable[] GetVariables(GetVariablesRequest request);
    }

    public interface IVisualInterfaceService2 : IVisualInterfaceService
    {
    }

    public interface IVisualInterfaceVariable
    {
        string Name { get; }

        string Type { get; }
    }

    public interface IInputAssistantCategoryVisuInProjectSelect : IInputAssistantCategory
    {
        /// <summary>Lists only the visualizations of the given usage types (<paramref name="bInclude"/>) or all others.</summary>
        void SetList(bool bInclude, VisualUsageType[] usageTypes);
    }

    public interface IInputAssistantCategoryVisuInLibrarySelect : IInputAssistantCategory
    {
        /// <summary>Lists only the visualizations of the given usage types (<paramref name="bInclude"/>) or all others.</summary>
        void SetList(bool bInclude, VisualUsageType[] usageTypes);
    }

    public interface IInstantiationEditorPage
    {
    }
}
