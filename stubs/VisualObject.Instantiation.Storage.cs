// Host stand-in: PELTELOR.ElreVia.VisualObject, identifications of visualizations and the instantiation storage of a visual manager (plain data).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    public class VisualObjectId : IVisualObjectId
    {
        public VisualObjectId(int nProjectHandle, Guid visualObject)
        {
            ProjectHandle = nProjectHandle;
            VisualObject = visualObject;
        }

        public int ProjectHandle { get; }

        public Guid VisualObject { get; }
    }

    public class VisualObjectIdentification : IVisualObjectIdentification2
    {
        /// <param name="stLibraryDisplayName">The library project id, "" for a visualization of the own project.</param>
        public VisualObjectIdentification(string stLibraryDisplayName, Guid objectGuid, string stObjectName)
        {
            LibraryDisplayName = stLibraryDisplayName ?? string.Empty;
            ObjectGuid = objectGuid;
            ObjectName = stObjectName ?? string.Empty;
        }

        public string LibraryDisplayName { get; set; }

        public Guid ObjectGuid { get; }

        public string ObjectName { get; set; }

        public bool Matches(IVisualObjectIdentification other)
        {
            return other != null && other.ObjectGuid == ObjectGuid
                && string.Equals(other.LibraryDisplayName, LibraryDisplayName, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>One client object (or several that share an instantiation); equal to another reference with the same guids.</summary>
    public class VisualizationClientsReference : IVisualizationClientsReference
    {
        private readonly Guid[] _clientObjectGuids;

        public VisualizationClientsReference(params Guid[] clientObjectGuids)
        {
            _clientObjectGuids = (Guid[])clientObjectGuids.Clone();
        }

        public Guid[] ClientObjectGuids
        {
            get { return _clientObjectGuids; }
        }

        /// <summary>The names of the client objects that exist in the project, separated by ", ".</summary>
        public string GetResultingName(int nProjectHandle)
        {
            IObjectManager objectManager = VisualHost.ObjectManager;
            List<string> names = new List<string>();
            foreach (Guid guid in _clientObjectGuids)
            {
                if (objectManager.ExistsObject(nProjectHandle, guid))
                    names.Add(objectManager.GetMetaObjectStub(nProjectHandle, guid).Name);
            }
            return names.Count == 0 ? null : string.Join(", ", names);
        }

        internal static string GetKey(IVisualizationClientsReference client)
        {
            return string.Join(";", client.ClientObjectGuids.Select(g => g.ToString("N")));
        }

        public override bool Equals(object obj)
        {
            return obj is IVisualizationClientsReference other && GetKey(other) == GetKey(this);
        }

        public override int GetHashCode()
        {
            return GetKey(this).GetHashCode();
        }
    }

    /// <summary>The stored behaviour of one client for one visualization.</summary>
    public class VisualizationClientBehaviour
    {
        public VisualizationClientBehaviour(string stClientKey, VisualizationClientInstantiationBehaviour behaviour)
        {
            ClientKey = stClientKey;
            Behaviour = behaviour;
        }

        public string ClientKey { get; }

        public VisualizationClientInstantiationBehaviour Behaviour { get; set; }
    }

    /// <summary>The explicit instantiation of one visualization: per client, the number of instances and the scaling factor.</summary>
    public class VisualizationClientInstantiationEntry : IVisualizationClientInstantiationExplicitEntry3
    {
        public const int DefaultNumberOfInstances = 1;
        public const int DefaultScalingFactor = 1000;

        private readonly List<VisualizationClientBehaviour> _behaviours = new List<VisualizationClientBehaviour>();
        private readonly VisualObjectIdentification _visualization;

        public VisualizationClientInstantiationEntry(long lId, VisualObjectIdentification visualization)
        {
            Id = lId;
            _visualization = visualization;
        }

        public long Id { get; }

        public IVisualObjectIdentification Visualization
        {
            get { return _visualization; }
        }

        internal VisualObjectIdentification VisualizationData
        {
            get { return _visualization; }
        }

        public int NumberOfInstances { get; set; } = DefaultNumberOfInstances;

        public int ScalingFactor { get; set; } = DefaultScalingFactor;

        public VisualizationClientInstantiationBehaviour GetBehaviourForClient(IVisualizationClientsReference client)
        {
            VisualizationClientBehaviour stored = Find(client);
            return stored != null ? stored.Behaviour : VisualizationClientInstantiationBehaviour.UseDefault;
        }

        /// <summary>UseDefault removes the client's explicit behaviour.</summary>
        public void SetBehaviourForClient(IVisualizationClientsReference client, VisualizationClientInstantiationBehaviour behaviour)
        {
            VisualizationClientBehaviour stored = Find(client);
            if (behaviour == VisualizationClientInstantiationBehaviour.UseDefault)
            {
                if (stored != null)
                    _behaviours.Remove(stored);
            }
            else if (stored != null)
            {
                stored.Behaviour = behaviour;
            }
            else
            {
                _behaviours.Add(new VisualizationClientBehaviour(VisualizationClientsReference.GetKey(client), behaviour));
            }
        }

        private VisualizationClientBehaviour Find(IVisualizationClientsReference client)
        {
            string stKey = VisualizationClientsReference.GetKey(client);
            return _behaviours.FirstOrDefault(b => b.ClientKey == stKey);
        }
    }

    /// <summary>
    /// The instantiation that a visual manager stores: the explicit entries per visualization and the
    /// clients that do not use their default behaviour (all others do).
    /// </summary>
    public class VisualizationClientInstantiationStorage : IVisualizationClientInstantiationStorage
    {
        private readonly List<VisualizationClientInstantiationEntry> _entries = new List<VisualizationClientInstantiationEntry>();
        private readonly List<string> _clientsWithoutDefaultBehaviour = new List<string>();
        private long _lLastId;

        public IVisualizationClientInstantiationExplicitEntry CreateAndAddEntry(IVisualObjectIdentification visualization)
        {
            if (visualization == null)
                throw new ArgumentNullException(nameof(visualization));
            string stName = (visualization as IVisualObjectIdentification2)?.ObjectName;
            VisualizationClientInstantiationEntry entry = new VisualizationClientInstantiationEntry(++_lLastId,
                new VisualObjectIdentification(visualization.LibraryDisplayName, visualization.ObjectGuid, stName));
            _entries.Add(entry);
            return entry;
        }

        public IVisualizationClientInstantiationExplicitEntry GetEntryById(long lId)
        {
            return _entries.FirstOrDefault(e => e.Id == lId);
        }

        public long[] GetEntryIds()
        {
            return _entries.Select(e => e.Id).ToArray();
        }

        public bool TryGetEntry(IVisualObjectIdentification visualization, out IVisualizationClientInstantiationExplicitEntry entry)
        {
            entry = _entries.FirstOrDefault(e => e.VisualizationData.Matches(visualization));
            return entry != null;
        }

        public bool UseDefaultBehaviourForClient(IVisualizationClientsReference client)
        {
            return !_clientsWithoutDefaultBehaviour.Contains(VisualizationClientsReference.GetKey(client));
        }

        public void SetUseDefaultBehaviourForClient(IVisualizationClientsReference client, bool bUseDefault)
        {
            string stKey = VisualizationClientsReference.GetKey(client);
            _clientsWithoutDefaultBehaviour.Remove(stKey);
            if (!bUseDefault)
                _clientsWithoutDefaultBehaviour.Add(stKey);
        }

        /// <summary>
        /// Brings the identifications up to date with the primary project: the current object names,
        /// and for library visualizations the display name of the loaded version of the library.
        /// </summary>
        public void UpdateEntries()
        {
            foreach (VisualizationClientInstantiationEntry entry in _entries)
                VisualHost.UpdateIdentification(entry.VisualizationData);
        }
    }
}
