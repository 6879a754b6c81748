// Host stand-in: PELTELOR.ElreVia.VisualObject, how the visualization services find the host's projects, applications, visualizations and clients.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using HostComponents = PELTELOR.ElreVia.Core.ComponentModel.ComponentModel;

namespace PELTELOR.ElreVia.VisualObject
{
    internal static class VisualHost
    {
        public static IObjectManager ObjectManager
        {
            get { return HostComponents.Singleton.Create<IObjectManager>(); }
        }

        public static IProjectManager Projects
        {
            get { return HostComponents.Singleton.Create<IEngine9>().Projects; }
        }

        public static bool IsVisualization(IMetaObjectStub stub)
        {
            return stub != null && typeof(IVisualObject).IsAssignableFrom(stub.ObjectType);
        }

        /// <summary>The application above the object, or Guid.Empty.</summary>
        public static Guid GetApplicationGuid(int nProjectHandle, Guid objectGuid)
        {
            IObjectManager objectManager = ObjectManager;
            if (!objectManager.ExistsObject(nProjectHandle, objectGuid))
                return Guid.Empty;
            for (IMetaObjectStub stub = objectManager.GetMetaObjectStub(nProjectHandle, objectGuid); stub != null;
                 stub = stub.ParentObjectGuid == Guid.Empty ? null : objectManager.GetMetaObjectStub(nProjectHandle, stub.ParentObjectGuid))
            {
                if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
                    return stub.ObjectGuid;
            }
            return Guid.Empty;
        }

        /// <summary>The objects below the object (Guid.Empty: the whole project), depth first.</summary>
        public static IEnumerable<IMetaObjectStub> GetObjectsBelow(int nProjectHandle, Guid parentGuid)
        {
            IObjectManager objectManager = ObjectManager;
            IEnumerable<Guid> guids = parentGuid == Guid.Empty
                ? objectManager.GetAllObjects(nProjectHandle)
                : objectManager.GetMetaObjectStub(nProjectHandle, parentGuid).SubObjectGuids;
            foreach (Guid guid in guids)
            {
                IMetaObjectStub stub = objectManager.GetMetaObjectStub(nProjectHandle, guid);
                yield return stub;
                if (parentGuid != Guid.Empty)
                {
                    foreach (IMetaObjectStub sub in GetObjectsBelow(nProjectHandle, guid))
                        yield return sub;
                }
            }
        }

        /// <summary>
        /// The visualizations that an application sees in its project: those below the application
        /// and those outside every application (Guid.Empty: all visualizations of the project).
        /// </summary>
        public static IEnumerable<IMetaObjectStub> GetVisualizations(int nProjectHandle, Guid applicationGuid)
        {
            return GetObjectsBelow(nProjectHandle, Guid.Empty).Where(stub => IsVisualization(stub)
                && (applicationGuid == Guid.Empty || GetApplicationGuid(nProjectHandle, stub.ObjectGuid) is Guid app
                    && (app == applicationGuid || app == Guid.Empty)));
        }

        public static IEnumerable<IProject> LibraryProjects
        {
            get { return Projects.Projects.Where(p => p.Library); }
        }

        /// <summary>The namespace under which a library's visualizations are referenced: the title of its display name.</summary>
        public static string GetLibraryNamespace(IProject library)
        {
            ILibraryLoader6 loader = HostComponents.Singleton.Create<ILibraryLoader6>();
            if (loader != null && loader.ParseDisplayName(library.Id, out string stTitle, out _, out _))
                return stTitle;
            int nComma = library.Id.IndexOf(',');
            return nComma < 0 ? library.Id : library.Id.Substring(0, nComma).Trim();
        }

        /// <summary>The library display name of an identification: "" for the primary project, else the project id.</summary>
        public static string GetLibraryDisplayName(int nProjectHandle)
        {
            IProject project = Projects.GetProjectByHandle(nProjectHandle);
            return project == null || !project.Library ? string.Empty : project.Id;
        }

        /// <summary>The project of an identification ("" is the primary project), or null if it is not loaded.</summary>
        public static IProject FindProject(string stLibraryDisplayName)
        {
            if (string.IsNullOrEmpty(stLibraryDisplayName))
                return Projects.PrimaryProject;
            return Projects.Projects.FirstOrDefault(p => string.Equals(p.Id, stLibraryDisplayName, StringComparison.OrdinalIgnoreCase))
                ?? LibraryProjects.FirstOrDefault(p => string.Equals(GetLibraryNamespace(p), NamespaceOf(stLibraryDisplayName), StringComparison.OrdinalIgnoreCase));
        }

        public static void UpdateIdentification(VisualObjectIdentification identification)
        {
            IProject project = FindProject(identification.LibraryDisplayName);
            if (project == null || !ObjectManager.ExistsObject(project.Handle, identification.ObjectGuid))
                return;
            identification.ObjectName = ObjectManager.GetMetaObjectStub(project.Handle, identification.ObjectGuid).Name;
            if (project.Library)
                identification.LibraryDisplayName = project.Id;
        }

        public static IVisualObject ReadVisualization(int nProjectHandle, Guid objectGuid)
        {
            return ObjectManager.GetObjectToRead(nProjectHandle, objectGuid).Object as IVisualObject;
        }

        private static string NamespaceOf(string stLibraryDisplayName)
        {
            int nComma = stLibraryDisplayName.IndexOf(',');
            return nComma < 0 ? stLibraryDisplayName : stLibraryDisplayName.Substring(0, nComma).Trim();
        }
    }
}
