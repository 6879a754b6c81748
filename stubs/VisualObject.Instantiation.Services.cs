// Host stand-in: PELTELOR.ElreVia.VisualObject, the services that search the project's visualizations, follow their references and compute the instantiation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    public class VisualObjectSearchAlgorithms : IVisualObjectSearchAlgorithms2
    {
        /// <summary>
        /// "Name" is looked for in the project, then in the libraries; "Namespace.Name" in the
        /// library with that namespace.
        /// </summary>
        public bool FindVisualization(string stName, int nProjectHandle, out int nFoundProjectHandle, out Guid foundObjectGuid)
        {
            nFoundProjectHandle = -1;
            foundObjectGuid = Guid.Empty;
            if (string.IsNullOrWhiteSpace(stName))
                return false;
            string stTrimmed = stName.Trim();
            int nDot = stTrimmed.LastIndexOf('.');
            string stNamespace = nDot < 0 ? null : stTrimmed.Substring(0, nDot);
            string stVisuName = stTrimmed.Substring(nDot + 1);

            IEnumerable<int> projects = stNamespace == null
                ? new[] { nProjectHandle }.Concat(VisualHost.LibraryProjects.Select(p => p.Handle))
                : VisualHost.LibraryProjects.Where(p => string.Equals(VisualHost.GetLibraryNamespace(p), stNamespace, StringComparison.OrdinalIgnoreCase)).Select(p => p.Handle);
            foreach (int nHandle in projects)
            {
                IMetaObjectStub stub = VisualHost.GetVisualizations(nHandle, Guid.Empty)
                    .FirstOrDefault(s => string.Equals(s.Name, stVisuName, StringComparison.OrdinalIgnoreCase));
                if (stub != null)
                {
                    nFoundProjectHandle = nHandle;
                    foundObjectGuid = stub.ObjectGuid;
                    return true;
                }
            }
            return false;
        }

        public string GetVisualizationPathWithContext(int nProjectHandle, Guid objectGuid, int nSearchingProjectHandle, Guid searchingApplicationGuid)
        {
            string stName = VisualHost.ObjectManager.GetMetaObjectStub(nProjectHandle, objectGuid).Name;
            IProject project = VisualHost.Projects.GetProjectByHandle(nProjectHandle);
            if (nProjectHandle == nSearchingProjectHandle || project == null || !project.Library)
                return stName;
            return VisualHost.GetLibraryNamespace(project) + "." + stName;
        }
    }

    /// <summary>Follows the visualizations that the elements of a visualization show or open (frames, dialogs).</summary>
    public class VisualizationCollector : IVisualizationCollector, IVisualizationReferenceSearcher2
    {
        public IVisualObjectId[] GetReferencedVisualizations(int nProjectHandle, Guid applicationGuid, int nVisuProjectHandle, Guid visuObjectGuid)
        {
            return GetReferencedVisualizations(nProjectHandle, applicationGuid, nVisuProjectHandle, visuObjectGuid, false);
        }

        /// <summary>
        /// The visualization and every visualization reachable from it, each once. The search starts
        /// at one visualization, so <paramref name="bIgnoreDeactivatedClients"/> changes nothing.
        /// </summary>
        public IVisualObjectId[] GetReferencedVisualizations(int nProjectHandle, Guid applicationGuid, int nVisuProjectHandle, Guid visuObjectGuid, bool bIgnoreDeactivatedClients)
        {
            List<IVisualObjectId> found = new List<IVisualObjectId>();
            Queue<IVisualObjectId> pending = new Queue<IVisualObjectId>();
            pending.Enqueue(new VisualObjectId(nVisuProjectHandle, visuObjectGuid));
            VisualObjectSearchAlgorithms search = new VisualObjectSearchAlgorithms();
            while (pending.Count > 0)
            {
                IVisualObjectId current = pending.Dequeue();
                if (found.Any(f => f.ProjectHandle == current.ProjectHandle && f.VisualObject == current.VisualObject)
                    || !VisualHost.ObjectManager.ExistsObject(current.ProjectHandle, current.VisualObject))
                    continue;
                found.Add(current);
                IVisualObject visu = VisualHost.ReadVisualization(current.ProjectHandle, current.VisualObject);
                foreach (string stReference in GetReferencedNames(visu))
                {
                    if (search.FindVisualization(stReference, current.ProjectHandle, out int nHandle, out Guid guid)
                        || search.FindVisualization(stReference, nProjectHandle, out nHandle, out guid))
                        pending.Enqueue(new VisualObjectId(nHandle, guid));
                }
            }
            return found.ToArray();
        }

        internal static IEnumerable<string> GetReferencedNames(IVisualObject visu)
        {
            if (visu?.VisualElemList == null)
                return Enumerable.Empty<string>();
            FlatVisualElementList elements = new FlatVisualElementList();
            elements.Initialize(visu.VisualElemList);
            return elements.OfType<VisualElement>().SelectMany(e => e.ReferencedVisualizations);
        }
    }

    public class FlatVisualElementList : IFlatVisualElementList
    {
        private readonly List<IVisualElem> _elements = new List<IVisualElem>();

        public void Initialize(IVisualElemList elements)
        {
            _elements.Clear();
            foreach (IVisualElem element in elements)
                Add(element);
        }

        public IEnumerator GetEnumerator()
        {
            return _elements.GetEnumerator();
        }

        private void Add(IVisualElem element)
        {
            _elements.Add(element);
            if (element is VisualElement visualElement)
            {
                foreach (VisualElement sub in visualElement.SubElements)
                    Add(sub);
            }
        }
    }

    public class VisualizationClientInstantiationAvailableEntry : IVisualizationClientInstantiationAvailableEntry
    {
        private readonly bool _bUsedByDefault;

        public VisualizationClientInstantiationAvailableEntry(IVisualObjectIdentification visualization, bool bUsedByDefault)
        {
            Visualization = visualization;
            _bUsedByDefault = bUsedByDefault;
        }

        public IVisualObjectIdentification Visualization { get; }

        public VisualizationClientInstantiationBehaviour GetDefaultBehaviourForClient(IVisualizationClientsReference client)
        {
            return _bUsedByDefault ? VisualizationClientInstantiationBehaviour.Enabled : VisualizationClientInstantiationBehaviour.Disabled;
        }
    }

    public class VisualizationInstantiationAvailableObjects : IVisualizationInstantiationAvailableObjects
    {
        public VisualizationInstantiationAvailableObjects(ICollection<IVisualizationClientInstantiationAvailableEntry> availableEntries, ICollection<IVisualizationClientsReference> clients)
        {
            AvailableEntries = availableEntries;
            CurrentlyAvailableClients = clients;
        }

        public ICollection<IVisualizationClientInstantiationAvailableEntry> AvailableEntries { get; }

        public ICollection<IVisualizationClientsReference> CurrentlyAvailableClients { get; }
    }

    /// <summary>
    /// What a visual manager can instantiate: the visualizations of its application (and those
    /// outside any application) and of the loaded libraries, for each client object below the
    /// visual manager. By default a client uses the project's visualizations and the library
    /// visualizations that these reference.
    /// </summary>
    public class VisualizationClientInstantiation : IVisualizationClientInstantiation2
    {
        private int _nProjectHandle;
        private Guid _visualManagerGuid;

        public void Initialize(int nProjectHandle, Guid visualManagerGuid)
        {
            _nProjectHandle = nProjectHandle;
            _visualManagerGuid = visualManagerGuid;
        }

        public ICollection<IVisualizationClientsReference> GetCurrentlyAvailableClients()
        {
            return VisualHost.GetObjectsBelow(_nProjectHandle, _visualManagerGuid)
                .Where(stub => typeof(IVisualizationClientObject).IsAssignableFrom(stub.ObjectType))
                .Select(stub => (IVisualizationClientsReference)new VisualizationClientsReference(stub.ObjectGuid))
                .ToList();
        }

        public IVisualizationInstantiationAvailableObjects GetCurrentlyAvailableObjects()
        {
            Guid applicationGuid = VisualHost.GetApplicationGuid(_nProjectHandle, _visualManagerGuid);
            List<IMetaObjectStub> projectVisus = VisualHost.GetVisualizations(_nProjectHandle, applicationGuid).ToList();

            VisualizationCollector collector = new VisualizationCollector();
            HashSet<Guid> used = new HashSet<Guid>();
            foreach (IMetaObjectStub stub in projectVisus)
            {
                foreach (IVisualObjectId id in collector.GetReferencedVisualizations(_nProjectHandle, applicationGuid, _nProjectHandle, stub.ObjectGuid))
                    used.Add(id.VisualObject);
            }

            List<IVisualizationClientInstantiationAvailableEntry> entries = new List<IVisualizationClientInstantiationAvailableEntry>();
            foreach (IMetaObjectStub stub in projectVisus)
                entries.Add(CreateEntry(stub, true));
            foreach (IProject library in VisualHost.LibraryProjects)
            {
                foreach (IMetaObjectStub stub in VisualHost.GetVisualizations(library.Handle, Guid.Empty))
                    entries.Add(CreateEntry(stub, used.Contains(stub.ObjectGuid)));
            }
            return new VisualizationInstantiationAvailableObjects(entries, GetCurrentlyAvailableClients());
        }

        private static IVisualizationClientInstantiationAvailableEntry CreateEntry(IMetaObjectStub stub, bool bUsedByDefault)
        {
            VisualObjectIdentification identification = new VisualObjectIdentification(
                VisualHost.GetLibraryDisplayName(stub.ProjectHandle), stub.ObjectGuid, stub.Name);
            return new VisualizationClientInstantiationAvailableEntry(identification, bUsedByDefault);
        }
    }
}
