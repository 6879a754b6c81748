// Host stand-in: PELTELOR.ElreVia.VisualObject, information about an application's visualization (display variants, integrated or not), the interface of a visualization and the input assistant categories of visualizations.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>Reads the clients below the visual managers of an application.</summary>
    public class VisualInformationService : IVisualInformationService2
    {
        /// <summary>Integrated: the application's visualization has no target, web or remote target client.</summary>
        public bool UsesIntegratedVisualization(int nProjectHandle, Guid applicationGuid)
        {
            return GetCurrentDisplayVariants(nProjectHandle, applicationGuid) == EDisplayVariant.None;
        }

        public EDisplayVariant GetCurrentDisplayVariants(int nProjectHandle, Guid applicationGuid)
        {
            if (VisualHost.GetApplicationGuid(nProjectHandle, applicationGuid) != applicationGuid || applicationGuid == Guid.Empty)
                throw new ArgumentException("The object is no application.", nameof(applicationGuid));
            EDisplayVariant variants = EDisplayVariant.None;
            foreach (IMetaObjectStub stub in VisualHost.GetObjectsBelow(nProjectHandle, applicationGuid))
            {
                if (typeof(ITargetVisualizationObject).IsAssignableFrom(stub.ObjectType))
                    variants |= EDisplayVariant.TargetVisu;
                else if (typeof(IWebVisualizationObject).IsAssignableFrom(stub.ObjectType))
                    variants |= EDisplayVariant.WebVisu;
                else if (typeof(IRemoteTargetVisualizationObject).IsAssignableFrom(stub.ObjectType))
                    variants |= EDisplayVariant.RemoteTargetVisu;
            }
            return variants;
        }
    }

    public class VisualInterfaceService : IVisualInterfaceService2
    {
        private IVisualObject _visualization;

        public void Initialize(IVisualObject visualization)
        {
            _visualization = visualization;
        }

        public IVisualInterfaceVariable[] GetVariables(GetVariablesRequest request)
        {
            if (!(_visualization is VisualizationObject visualization))
                return new IVisualInterfaceVariable[0];
            return visualization.InterfaceVariables
                .Where(v => request == GetVariablesRequest.All || v.IsExternal)
                .ToArray<IVisualInterfaceVariable>();
        }
    }

    /// <summary>The visualizations that the application of the calling object sees in its own project.</summary>
    public class VisualizationsInProjectInputAssistantCategory : IInputAssistantCategoryVisuInProjectSelect
    {
        private VisualUsageFilter _filter = new VisualUsageFilter(false, new VisualUsageType[0]);

        public string Name
        {
            get { return "Visualizations"; }
        }

        public void SetList(bool bInclude, VisualUsageType[] usageTypes)
        {
            _filter = new VisualUsageFilter(bInclude, usageTypes);
        }

        public IInputAssistantItem[] GetItems(string stAccessPath, int nProjectHandle, Guid gdObject)
        {
            if (!string.IsNullOrEmpty(stAccessPath))
                return new IInputAssistantItem[0];
            Guid applicationGuid = VisualHost.GetApplicationGuid(nProjectHandle, gdObject);
            return VisualHost.GetVisualizations(nProjectHandle, applicationGuid)
                .Where(_filter.Accepts)
                .OrderBy(stub => stub.Name)
                .Select(stub => (IInputAssistantItem)new InputAssistantItem(stub.Name))
                .ToArray();
        }
    }

    /// <summary>The visualizations of the loaded libraries: the library namespaces at the top, their visualizations below.</summary>
    public class VisualizationsInLibrariesInputAssistantCategory : IInputAssistantCategoryVisuInLibrarySelect
    {
        private VisualUsageFilter _filter = new VisualUsageFilter(false, new VisualUsageType[0]);

        public string Name
        {
            get { return "Visualizations in libraries"; }
        }

        public void SetList(bool bInclude, VisualUsageType[] usageTypes)
        {
            _filter = new VisualUsageFilter(bInclude, usageTypes);
        }

        public IInputAssistantItem[] GetItems(string stAccessPath, int nProjectHandle, Guid gdObject)
        {
            if (string.IsNullOrEmpty(stAccessPath))
            {
                return VisualHost.LibraryProjects
                    .Where(library => VisualHost.GetVisualizations(library.Handle, Guid.Empty).Any(_filter.Accepts))
                    .Select(library => (IInputAssistantItem)new InputAssistantItem(VisualHost.GetLibraryNamespace(library), library.Id))
                    .ToArray();
            }
            return VisualHost.LibraryProjects
                .Where(library => string.Equals(VisualHost.GetLibraryNamespace(library), stAccessPath, StringComparison.OrdinalIgnoreCase))
                .SelectMany(library => VisualHost.GetVisualizations(library.Handle, Guid.Empty))
                .Where(_filter.Accepts)
                .OrderBy(stub => stub.Name)
                .Select(stub => (IInputAssistantItem)new InputAssistantItem(stub.Name))
                .ToArray();
        }
    }

    internal class VisualUsageFilter
    {
        private readonly bool _bInclude;
        private readonly VisualUsageType[] _usageTypes;

        public VisualUsageFilter(bool bInclude, VisualUsageType[] usageTypes)
        {
            _bInclude = bInclude;
            _usageTypes = usageTypes ?? new VisualUsageType[0];
        }

        /// <summary>A visualization without the visual property counts as a normal one.</summary>
        public bool Accepts(IMetaObjectStub stub)
        {
            VisualUsageType usage = (stub.GetProperty(VisualProperty.PropertyGuid) as IVisualProperty)?.UsageType ?? VisualUsageType.Normal;
            return _usageTypes.Contains(usage) == _bInclude;
        }
    }
}
