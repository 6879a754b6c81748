// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.Objects that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IEditor
    {
    }

    public interface IMetaObject
    {
    }

    public interface IMetaObjectStub
    {
    }

    public interface IObject
    {
    }

    public interface IObjectManager
    {
    }

    public interface IUndoManager
    {
    }

    public interface IUndoableAction
    {
    }

    public class ObjectEventArgs : EventArgs
    {
    }

    public class ObjectModifiedEventArgs : ObjectEventArgs
    {
    }

    public class ObjectMovedEventArgs : ObjectEventArgs
    {
    }

    public class ObjectRemovedEventArgs : ObjectEventArgs
    {
    }

    public class ObjectRenamedEventArgs : ObjectEventArgs
    {
    }

    public interface IArchivable
    {
    }

    public interface IArchiveReader
    {
    }

    public interface IArchiveWriter
    {
    }

    public interface IObjectComparer
    {
    }

    public interface ITypeNode
    {
    }

    public interface IBasicTypeNode : ITypeNode
    {
    }

    public interface IPointerTypeNode : ITypeNode
    {
    }

    public interface IStructuredTypeNode : ITypeNode
    {
    }


    public delegate void ObjectModifiedEventHandler(object sender, ObjectModifiedEventArgs e);

    public class InvalidObjectGuidException : Exception
    {
    }

    public class InvalidProjectHandleException : Exception
    {
    }

    public interface ITypeNodeTree
    {
    }

    public interface IDynamicArrayNode : ITypeNode
    {
    }

    public interface IStructuredTypeNodeHasValue : IStructuredTypeNode
    {
    }
}
