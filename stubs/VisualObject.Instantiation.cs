// Host stand-in: PELTELOR.ElreVia.VisualObject, visualizations, their identification, instantiation per client, source positions and visual services.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IFlatVisualElementList
    {
    }

    public interface IUsedVariablesInfo
    {
    }

    public interface IVisualizationReferenceSearcher
    {
    }

    public interface IWebVisualizationObject
    {
    }

    public enum VisualUsageType
    {
    }

    public interface IInstantiationEditorPage
    {
    }

    public interface IInputAssistantCategoryVisuInLibrarySelect
    {
    }

    public interface IInputAssistantCategoryVisuInProjectSelect
    {
    }

    public interface IVisualInformationService2 : IVisualInformationService
    {
    }

    public interface IVisualInterfaceService2 : IVisualInterfaceService
    {
    }

    public interface IVisualObject
    {
    }

    public interface IVisualObjectId
    {
    }

    public interface IVisualObjectIdentification
    {
    }

    public interface IVisualObjectIdentification2 : IVisualObjectIdentification
    {
    }

    public interface IVisualObjectSearchAlgorithms2
    {
    }

    public interface IVisualSourcePosition7 : IVisualSourcePosition5
    {
    }

    public interface IVisualizationClientInstantiation
    {
    }

    public interface IVisualizationClientInstantiation2 : IVisualizationClientInstantiation
    {
    }

    public interface IVisualizationClientInstantiationAvailableEntry
    {
    }

    public interface IVisualizationClientInstantiationEntryBase
    {
    }

    public interface IVisualizationClientInstantiationExplicitEntry
    {
    }

    public interface IVisualizationClientInstantiationStorage
    {
    }

    public interface IVisualizationClientsReference
    {
    }

    public interface IVisualizationCollector
    {
    }

    public interface IVisualizationCountVariablesService
    {
    }

    public interface IVisualizationInstantiationAvailableObjects
    {
    }

    public interface IVisualizationVariableInfo
    {
    }

    public interface IVisualInformationService
    {
    }

    public interface IVisualInterfaceService
    {
    }

    public interface IVisualInterfaceVariable
    {
    }

    public interface IVisualProperty
    {
    }

    public interface IVisualProperty3 : IVisualProperty
    {
    }

    public interface IVisualSourcePosition3
    {
    }

    public interface IVisualSourcePosition4 : IVisualSourcePosition3
    {
    }

    public interface IVisualSourcePosition5 : IVisualSourcePosition4
    {
    }

    public interface IVisualSourcePosition12 : IVisualSourcePosition7
    {
    }

    public interface IVisualizationClientInstantiationExplicitEntry3 : IVisualizationClientInstantiationExplicitEntry2
    {
    }

    public interface IVisualizationReferenceSearcher2 : IVisualizationReferenceSearcher
    {
    }

    public interface IVisualObject4 : IVisualObject
    {
    }

    public interface IVisualizationClientInstantiationExplicitEntry2 : IVisualizationClientInstantiationExplicitEntry
    {
    }

    public enum VisualizationVariableInfoType
    {
    }

    public enum VisualizationClientInstantiationBehaviour
    {
    }
}
