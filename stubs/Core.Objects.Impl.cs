// Host stand-in: the object manager of the host (projects of meta objects holding plain data objects),
// the undo manager and the deep copy of plain data objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// The stand-in's object manager: projects (by handle) of objects in a tree. Every read and every
    /// modification works on a deep copy of the stored object; SetObject stores a copy back.
    /// </summary>
    public class HostObjectManager : IObjectManager
    {
        private class StoredObject
        {
            public Guid Guid;
            public string Name;
            public Guid ParentGuid;
            public readonly List<Guid> SubObjectGuids = new List<Guid>();
            public IObject Object;
            public readonly Dictionary<Guid, object> Properties = new Dictionary<Guid, object>();
        }

        private class ProjectData
        {
            public Project Project;
            public readonly Dictionary<Guid, StoredObject> Objects = new Dictionary<Guid, StoredObject>();
            public readonly List<Guid> TopLevelGuids = new List<Guid>();
            public readonly Dictionary<Guid, MetaObject> ModifiedCopies = new Dictionary<Guid, MetaObject>();
        }

        private readonly Dictionary<int, ProjectData> _projects = new Dictionary<int, ProjectData>();
        private int _nNextHandle;

        public event EventHandler<ObjectEventArgs> ObjectAdded;

        public event ObjectModifiedEventHandler ObjectModified;

        public event EventHandler<ObjectRemovedEventArgs> ObjectRemoved;

        public event EventHandler<ObjectRenamedEventArgs> ObjectRenamed;

        /// <summary>Never raised: the stand-in does not move objects.</summary>
        public event EventHandler<ObjectMovedEventArgs> ObjectMoved { add { } remove { } }

        /// <summary>All projects, including the hidden snapshots.</summary>
        public IEnumerable<Project> AllProjects
        {
            get { return _projects.Values.Select(p => p.Project); }
        }

        /// <summary>Creates an empty project and returns its handle.</summary>
        public int AddProject(string stId, string stPath = null, bool bLibrary = false)
        {
            int nHandle = _nNextHandle++;
            _projects[nHandle] = new ProjectData { Project = new Project(this, nHandle, stId, stPath ?? stId, bLibrary, false) };
            return nHandle;
        }

        /// <summary>A hidden copy of the project (same object guids), e.g. to compare with later.</summary>
        public int SnapshotProject(int nProjectHandle, string stId)
        {
            ProjectData source = GetProject(nProjectHandle);
            int nHandle = _nNextHandle++;
            ProjectData copy = new ProjectData { Project = new Project(this, nHandle, stId, source.Project.Path, source.Project.Library, true) };
            copy.TopLevelGuids.AddRange(source.TopLevelGuids);
            foreach (StoredObject so in source.Objects.Values)
            {
                StoredObject soCopy = new StoredObject { Guid = so.Guid, Name = so.Name, ParentGuid = so.ParentGuid, Object = ObjectCopier.Copy(so.Object) };
                soCopy.SubObjectGuids.AddRange(so.SubObjectGuids);
                foreach (KeyValuePair<Guid, object> property in so.Properties)
                    soCopy.Properties[property.Key] = ObjectCopier.Copy(property.Value);
                copy.Objects[so.Guid] = soCopy;
            }
            _projects[nHandle] = copy;
            return nHandle;
        }

        public Project GetProjectByHandle(int nProjectHandle)
        {
            return _projects.TryGetValue(nProjectHandle, out ProjectData project) ? project.Project : null;
        }

        private ProjectData GetProject(int nProjectHandle)
        {
            if (!_projects.TryGetValue(nProjectHandle, out ProjectData project))
                throw new InvalidProjectHandleException(nProjectHandle);
            return project;
        }

        private StoredObject GetStored(int nProjectHandle, Guid objectGuid)
        {
            if (!GetProject(nProjectHandle).Objects.TryGetValue(objectGuid, out StoredObject so))
                throw new InvalidObjectGuidException(objectGuid);
            return so;
        }

        public Guid AddObject(int nProjectHandle, Guid parentGuid, Guid objectGuid, IObject obj, string stName, int nIndex)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            ProjectData project = GetProject(nProjectHandle);
            if (project.Objects.ContainsKey(objectGuid))
                throw new ArgumentException("An object " + objectGuid + " exists already", nameof(objectGuid));
            List<Guid> siblings = parentGuid == Guid.Empty ? project.TopLevelGuids : GetStored(nProjectHandle, parentGuid).SubObjectGuids;
            project.Objects[objectGuid] = new StoredObject { Guid = objectGuid, Name = stName, ParentGuid = parentGuid, Object = ObjectCopier.Copy(obj) };
            if (nIndex < 0 || nIndex > siblings.Count)
                siblings.Add(objectGuid);
            else
                siblings.Insert(nIndex, objectGuid);
            ObjectAdded?.Invoke(this, new ObjectEventArgs(nProjectHandle, objectGuid));
            return objectGuid;
        }

        public void RenameObject(int nProjectHandle, Guid objectGuid, string stNewName)
        {
            StoredObject so = GetStored(nProjectHandle, objectGuid);
            string stOldName = so.Name;
            so.Name = stNewName;
            ObjectRenamed?.Invoke(this, new ObjectRenamedEventArgs(nProjectHandle, objectGuid, stOldName, stNewName));
        }

        /// <summary>Removes the object with its sub objects (each raises ObjectRemoved, sub objects first).</summary>
        public void RemoveObject(int nProjectHandle, Guid objectGuid)
        {
            ProjectData project = GetProject(nProjectHandle);
            StoredObject so = GetStored(nProjectHandle, objectGuid);
            foreach (Guid subGuid in so.SubObjectGuids.ToArray())
                RemoveObject(nProjectHandle, subGuid);
            IMetaObject removed = GetObjectToRead(nProjectHandle, objectGuid);
            (so.ParentGuid == Guid.Empty ? project.TopLevelGuids : project.Objects[so.ParentGuid].SubObjectGuids).Remove(objectGuid);
            project.Objects.Remove(objectGuid);
            project.ModifiedCopies.Remove(objectGuid);
            ObjectRemoved?.Invoke(this, new ObjectRemovedEventArgs(nProjectHandle, removed));
        }

        /// <summary>Sets a property of the object (e.g. the visual property of a visualization).</summary>
        public void SetProperty(int nProjectHandle, Guid objectGuid, Guid propertyGuid, object value)
        {
            GetStored(nProjectHandle, objectGuid).Properties[propertyGuid] = ObjectCopier.Copy(value);
        }

        public bool ExistsObject(int nProjectHandle, Guid objectGuid)
        {
            return _projects.TryGetValue(nProjectHandle, out ProjectData project) && project.Objects.ContainsKey(objectGuid);
        }

        /// <summary>All objects of the project, parents before their sub objects, in tree order.</summary>
        public Guid[] GetAllObjects(int nProjectHandle)
        {
            ProjectData project = GetProject(nProjectHandle);
            List<Guid> result = new List<Guid>();
            AddTree(project, project.TopLevelGuids, result);
            return result.ToArray();
        }

        private static void AddTree(ProjectData project, List<Guid> guids, List<Guid> result)
        {
            foreach (Guid guid in guids)
            {
                result.Add(guid);
                AddTree(project, project.Objects[guid].SubObjectGuids, result);
            }
        }

        /// <summary>The top-level objects of the project, in order.</summary>
        public Guid[] GetTopLevelObjects(int nProjectHandle)
        {
            return GetProject(nProjectHandle).TopLevelGuids.ToArray();
        }

        public string GetFullName(int nProjectHandle, Guid objectGuid)
        {
            List<string> names = new List<string>();
            for (Guid guid = objectGuid; guid != Guid.Empty;)
            {
                StoredObject so = GetStored(nProjectHandle, guid);
                names.Insert(0, so.Name);
                guid = so.ParentGuid;
            }
            return string.Join(".", names);
        }

        public IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid)
        {
            return new MetaObjectStub(nProjectHandle, GetStored(nProjectHandle, objectGuid));
        }

        public IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid)
        {
            return new MetaObject(nProjectHandle, GetStored(nProjectHandle, objectGuid), false);
        }

        /// <summary>A modifiable copy; while one is outstanding (not yet passed to SetObject), the same one.</summary>
        public IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid)
        {
            ProjectData project = GetProject(nProjectHandle);
            StoredObject so = GetStored(nProjectHandle, objectGuid);
            if (project.Project.ReadOnly)
                throw new InvalidOperationException("The project " + project.Project.Id + " is read-only");
            if (!project.ModifiedCopies.TryGetValue(objectGuid, out MetaObject metaObject))
                project.ModifiedCopies[objectGuid] = metaObject = new MetaObject(nProjectHandle, so, true);
            return metaObject;
        }

        public void SetObject(IMetaObject metaObject, bool bCommit, object editor = null)
        {
            if (metaObject == null)
                throw new ArgumentNullException(nameof(metaObject));
            if (!metaObject.IsToModify)
                throw new InvalidOperationException("The object " + metaObject.ObjectGuid + " is not a modifiable copy");
            ProjectData project = GetProject(metaObject.ProjectHandle);
            StoredObject so = GetStored(metaObject.ProjectHandle, metaObject.ObjectGuid);
            if (!bCommit)
            {
                // Without commit the copy is given back unchanged and its modification ends.
                if (project.ModifiedCopies.TryGetValue(metaObject.ObjectGuid, out MetaObject outstanding) && outstanding == metaObject)
                    project.ModifiedCopies.Remove(metaObject.ObjectGuid);
                ((MetaObject)metaObject).EndModification();
                return;
            }
            // A committed copy stays the modifiable copy, so later changes to it are stored by the
            // next SetObject.
            so.Object = ObjectCopier.Copy(metaObject.Object);
            ObjectModified?.Invoke(this, new ObjectModifiedEventArgs(metaObject.ProjectHandle, metaObject.ObjectGuid, editor));
        }

        private class MetaObjectStub : IMetaObjectStub
        {
            private readonly Dictionary<Guid, object> _properties;

            public MetaObjectStub(int nProjectHandle, StoredObject so)
            {
                ProjectHandle = nProjectHandle;
                ObjectGuid = so.Guid;
                ParentObjectGuid = so.ParentGuid;
                SubObjectGuids = so.SubObjectGuids.ToArray();
                Name = so.Name;
                ObjectType = so.Object.GetType();
                _properties = so.Properties;
            }

            public int ProjectHandle { get; }

            public Guid ObjectGuid { get; }

            public Guid ParentObjectGuid { get; }

            public Guid[] SubObjectGuids { get; }

            public string Name { get; }

            public Type ObjectType { get; }

            public object GetProperty(Guid propertyGuid)
            {
                return _properties.TryGetValue(propertyGuid, out object value) ? ObjectCopier.Copy(value) : null;
            }
        }

        private class MetaObject : MetaObjectStub, IMetaObject
        {
            public MetaObject(int nProjectHandle, StoredObject so, bool bToModify)
                : base(nProjectHandle, so)
            {
                IsToModify = bToModify;
                Object = ObjectCopier.Copy(so.Object);
                Object.MetaObject = this;
            }

            public IObject Object { get; }

            public bool IsToModify { get; private set; }

            public void EndModification()
            {
                IsToModify = false;
            }
        }
    }

    /// <summary>
    /// Deep copy of plain data by reflection over fields: strings, primitives, enums, Type objects, meta
    /// object stubs and GDI objects are shared; arrays, lists, dictionaries and other objects are copied
    /// (reference identity within one graph kept); delegates and meta object back references become null.
    /// </summary>
    public static class ObjectCopier
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        public static T Copy<T>(T value)
        {
            return (T)Copy(value, new Dictionary<object, object>(ReferenceComparer.Instance));
        }

        /// <summary>The instance fields of the type and its base types.</summary>
        public static FieldInfo[] GetFields(Type type)
        {
            lock (s_fields)
            {
                if (!s_fields.TryGetValue(type, out FieldInfo[] fields))
                {
                    List<FieldInfo> list = new List<FieldInfo>();
                    for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                        list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                    s_fields[type] = fields = list.ToArray();
                }
                return fields;
            }
        }

        /// <summary>Values that are shared instead of copied.</summary>
        public static bool IsShared(object value)
        {
            Type type = value.GetType();
            return type.IsPrimitive || type.IsEnum || value is string || value is decimal || value is Guid || value is DateTime || value is TimeSpan
                || value is Type || value is MemberInfo || value is MarshalByRefObject || value is IMetaObjectStub || value is Pointer;
        }

        private static object Copy(object value, Dictionary<object, object> copies)
        {
            if (value == null || value is Delegate || value is IMetaObject)
                return null;
            if (IsShared(value))
                return value;
            Type type = value.GetType();
            if (!type.IsValueType && copies.TryGetValue(value, out object existing))
                return existing;
            if (value is Array array)
            {
                Array arrayCopy = (Array)array.Clone();
                copies[value] = arrayCopy;
                if (!type.GetElementType().IsPrimitive)
                    CopyElements(array, arrayCopy, new int[array.Rank], 0, copies);
                return arrayCopy;
            }
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(Dictionary<,>) || type.GetGenericTypeDefinition() == typeof(HashSet<>)))
                return CopyHashed(value, type, copies);
            object copy = FormatterServices.GetUninitializedObject(type);
            if (!type.IsValueType)
                copies[value] = copy;
            foreach (FieldInfo field in GetFields(type))
                field.SetValue(copy, Copy(field.GetValue(value), copies));
            return copy;
        }

        private static void CopyElements(Array source, Array target, int[] indices, int nDimension, Dictionary<object, object> copies)
        {
            for (int i = source.GetLowerBound(nDimension); i <= source.GetUpperBound(nDimension); i++)
            {
                indices[nDimension] = i;
                if (nDimension + 1 < source.Rank)
                    CopyElements(source, target, indices, nDimension + 1, copies);
                else
                    target.SetValue(Copy(source.GetValue(indices), copies), indices);
            }
        }

        /// <summary>Dictionaries and hash sets are filled anew: their keys' hash codes may change with the copy.</summary>
        private static object CopyHashed(object value, Type type, Dictionary<object, object> copies)
        {
            object comparer = type.GetProperty("Comparer").GetValue(value);
            object copy = Activator.CreateInstance(type, comparer);
            copies[value] = copy;
            if (value is IDictionary dictionary)
            {
                foreach (DictionaryEntry entry in dictionary)
                    ((IDictionary)copy).Add(Copy(entry.Key, copies), Copy(entry.Value, copies));
            }
            else
            {
                MethodInfo add = type.GetMethod("Add");
                foreach (object item in (IEnumerable)value)
                    add.Invoke(copy, new[] { Copy(item, copies) });
            }
            return copy;
        }

        private class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }

    /// <summary>The stand-in's undo manager: a stack of actions to undo and one to redo; compound actions nest.</summary>
    public class HostUndoManager : IUndoManager
    {
        private class CompoundAction : IUndoableAction
        {
            public readonly List<IUndoableAction> Actions = new List<IUndoableAction>();

            public CompoundAction(string stDescription)
            {
                Description = stDescription;
            }

            public string Description { get; }

            public object Undo()
            {
                for (int i = Actions.Count - 1; i >= 0; i--)
                    Actions[i].Undo();
                return null;
            }

            public object Redo()
            {
                foreach (IUndoableAction action in Actions)
                    action.Redo();
                return null;
            }

            public bool Merge(IUndoableAction action)
            {
                return false;
            }
        }

        private readonly Stack<IUndoableAction> _undo = new Stack<IUndoableAction>();
        private readonly Stack<IUndoableAction> _redo = new Stack<IUndoableAction>();
        private readonly Stack<CompoundAction> _openCompounds = new Stack<CompoundAction>();

        public bool CanUndo
        {
            get { return _undo.Count > 0; }
        }

        public bool CanRedo
        {
            get { return _redo.Count > 0; }
        }

        public string NextUndoAction
        {
            get { return _undo.Count > 0 ? _undo.Peek().Description ?? "" : ""; }
        }

        public string NextRedoAction
        {
            get { return _redo.Count > 0 ? _redo.Peek().Description ?? "" : ""; }
        }

        /// <summary>Adds an action that has been done already; it is merged into the previous one if that one accepts it.</summary>
        public void AddAction(IUndoableAction action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            _redo.Clear();
            if (_openCompounds.Count > 0)
            {
                List<IUndoableAction> actions = _openCompounds.Peek().Actions;
                if (actions.Count == 0 || !actions[actions.Count - 1].Merge(action))
                    actions.Add(action);
            }
            else if (_undo.Count == 0 || !_undo.Peek().Merge(action))
            {
                _undo.Push(action);
            }
        }

        public void BeginCompoundAction(string stDescription)
        {
            _openCompounds.Push(new CompoundAction(stDescription));
        }

        /// <summary>Ends the innermost compound action; it is added as one action unless it is empty.</summary>
        public void EndCompoundAction()
        {
            if (_openCompounds.Count == 0)
                throw new InvalidOperationException("No compound action is open");
            CompoundAction compound = _openCompounds.Pop();
            if (compound.Actions.Count > 0)
                AddAction(compound);
        }

        public void Undo()
        {
            if (!CanUndo)
                throw new InvalidOperationException("Nothing to undo");
            IUndoableAction action = _undo.Pop();
            action.Undo();
            _redo.Push(action);
        }

        public void Redo()
        {
            if (!CanRedo)
                throw new InvalidOperationException("Nothing to redo");
            IUndoableAction action = _redo.Pop();
            action.Redo();
            _undo.Push(action);
        }

        public void Clear()
        {
            _undo.Clear();
            _redo.Clear();
            _openCompounds.Clear();
        }
    }
}
