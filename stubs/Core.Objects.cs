// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.Objects that the plug-in calls
// (objects, meta objects, the object manager, editors, undo, archives).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The editor of one object (a view shows it).</summary>
    public interface IEditor
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        void SetObject(int nProjectHandle, Guid objectGuid);

        void Reload();

        void Save(bool bCommit);

        IMetaObject GetObjectToRead();

        IMetaObject GetObjectToModify();
    }

    public interface IMetaObjectStub
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        Guid ParentObjectGuid { get; }

        Guid[] SubObjectGuids { get; }

        string Name { get; }

        /// <summary>The runtime type of the stored object.</summary>
        Type ObjectType { get; }

        object GetProperty(Guid propertyGuid);
    }

    public interface IMetaObject : IMetaObjectStub
    {
        IObject Object { get; }

        bool IsToModify { get; }
    }

    /// <summary>A data object stored by the object manager.</summary>
    public interface IObject
    {
        /// <summary>The meta object that holds this object; the object manager sets it.</summary>
        IMetaObject MetaObject { get; set; }
    }

    /// <summary>
    /// Base of plain data objects: the object manager copies objects field by field and sets
    /// <see cref="MetaObject"/> on each copy it hands out.
    /// </summary>
    public abstract class ObjectBase : IObject
    {
        [NonSerialized]
        private IMetaObject _metaObject;

        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set { _metaObject = value; }
        }
    }

    public interface IObjectManager
    {
        event EventHandler<ObjectEventArgs> ObjectAdded;

        event EventHandler<ObjectRemovedEventArgs> ObjectRemoved;

        event EventHandler<ObjectRenamedEventArgs> ObjectRenamed;

        event ObjectModifiedEventHandler ObjectModified;

        event EventHandler<ObjectMovedEventArgs> ObjectMoved;

        /// <summary>Adds <paramref name="obj"/> below the parent (Guid.Empty: top level) at the index (-1: at the end).</summary>
        Guid AddObject(int nProjectHandle, Guid parentGuid, Guid objectGuid, IObject obj, string stName, int nIndex);

        bool ExistsObject(int nProjectHandle, Guid objectGuid);

        Guid[] GetAllObjects(int nProjectHandle);

        /// <summary>The path of names from the top level to the object, separated by '.'.</summary>
        string GetFullName(int nProjectHandle, Guid objectGuid);

        IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid);

        IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid);

        IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid);

        /// <summary>Stores a modifiable copy back (when <paramref name="bCommit"/>; the copy stays modifiable), or gives it back unchanged and ends its modification.</summary>
        void SetObject(IMetaObject metaObject, bool bCommit, object editor = null);
    }

    public interface IUndoManager
    {
        bool CanUndo { get; }

        bool CanRedo { get; }

        /// <summary>The description of the action that Undo would undo ("" if none).</summary>
        string NextUndoAction { get; }

        /// <summary>The description of the action that Redo would redo ("" if none).</summary>
        string NextRedoAction { get; }

        void AddAction(IUndoableAction action);

        void BeginCompoundAction(string stDescription);

        void EndCompoundAction();

        void Undo();

        void Redo();

        void Clear();
    }

    public interface IUndoableAction
    {
        string Description { get; }

        object Undo();

        object Redo();

        /// <summary>Merges <paramref name="action"/> into this one if possible (then it is not added separately).</summary>
        bool Merge(IUndoableAction action);
    }

    public class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }
    }

    public class ObjectModifiedEventArgs : ObjectEventArgs
    {
        public ObjectModifiedEventArgs(int nProjectHandle, Guid objectGuid, object editor)
            : base(nProjectHandle, objectGuid)
        {
            Editor = editor;
        }

        /// <summary>Who stored the object (the third argument of SetObject).</summary>
        public object Editor { get; }
    }

    public class ObjectMovedEventArgs : ObjectEventArgs
    {
        public ObjectMovedEventArgs(int nProjectHandle, Guid objectGuid, Guid oldParentGuid, Guid newParentGuid)
            : base(nProjectHandle, objectGuid)
        {
            OldParentObjectGuid = oldParentGuid;
            NewParentObjectGuid = newParentGuid;
        }

        public Guid OldParentObjectGuid { get; }

        public Guid NewParentObjectGuid { get; }
    }

    public class ObjectRemovedEventArgs : ObjectEventArgs
    {
        public ObjectRemovedEventArgs(int nProjectHandle, IMetaObject metaObject)
            : base(nProjectHandle, metaObject.ObjectGuid)
        {
            MetaObject = metaObject;
        }

        /// <summary>The removed object (a read copy).</summary>
        public IMetaObject MetaObject { get; }
    }

    public class ObjectRenamedEventArgs : ObjectEventArgs
    {
        public ObjectRenamedEventArgs(int nProjectHandle, Guid objectGuid, string stOldName, string stNewName)
            : base(nProjectHandle, objectGuid)
        {
            OldName = stOldName;
            NewName = stNewName;
        }

        public string OldName { get; }

        public string NewName { get; }
    }

    public delegate void ObjectModifiedEventHandler(object sender, ObjectModifiedEventArgs e);

    /// <summary>Marks an object that the binary archive can save and load.</summary>
    public interface IArchivable
    {
    }

    public interface IArchiveReader
    {
        void Initialize(Stream stream);

        IArchivable Load();
    }

    public interface IArchiveWriter
    {
        void Initialize(Stream stream, Encoding encoding);

        void Save(IArchivable obj);
    }

    public interface IObjectComparer
    {
        bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes);

        bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);
    }

    public class InvalidObjectGuidException : Exception
    {
        public InvalidObjectGuidException(Guid objectGuid)
            : base("No object " + objectGuid)
        {
        }
    }

    public class InvalidProjectHandleException : Exception
    {
        public InvalidProjectHandleException(int nProjectHandle)
            : base("No project " + nProjectHandle)
        {
        }
    }
}
