// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.ObjectManagerUtilities that the plug-in
// calls (searches over the object manager's objects).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    public interface IObjectManagerUtilities3
    {
        /// <summary>The nearest object at or above <paramref name="objectGuid"/> whose type is assignable to <paramref name="ownerType"/>; null if none.</summary>
        IMetaObjectStub FindOwningObject(int nProjectHandle, Guid objectGuid, Type ownerType);

        /// <summary>The stubs of all objects of the project whose type is assignable to <paramref name="objectType"/>.</summary>
        IList<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type objectType);

        /// <summary>Read copies of all objects of the project whose type is assignable to <paramref name="objectType"/>.</summary>
        List<IObject> GetAllObjects(int nProjectHandle, Type objectType);
    }

    public class HostObjectManagerUtilities : IObjectManagerUtilities3
    {
        private readonly IObjectManager _objectManager;

        public HostObjectManagerUtilities(IObjectManager objectManager)
        {
            _objectManager = objectManager;
        }

        /// <summary>Starts at the object's parent.</summary>
        public IMetaObjectStub FindOwningObject(int nProjectHandle, Guid objectGuid, Type ownerType)
        {
            for (Guid guid = _objectManager.GetMetaObjectStub(nProjectHandle, objectGuid).ParentObjectGuid; guid != Guid.Empty;)
            {
                IMetaObjectStub stub = _objectManager.GetMetaObjectStub(nProjectHandle, guid);
                if (ownerType.IsAssignableFrom(stub.ObjectType))
                    return stub;
                guid = stub.ParentObjectGuid;
            }
            return null;
        }

        public IList<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type objectType)
        {
            List<IMetaObjectStub> result = new List<IMetaObjectStub>();
            foreach (Guid guid in _objectManager.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub stub = _objectManager.GetMetaObjectStub(nProjectHandle, guid);
                if (objectType.IsAssignableFrom(stub.ObjectType))
                    result.Add(stub);
            }
            return result;
        }

        public List<IObject> GetAllObjects(int nProjectHandle, Type objectType)
        {
            List<IObject> result = new List<IObject>();
            foreach (IMetaObjectStub stub in GetAllMetaObjectStubs(nProjectHandle, objectType))
                result.Add(_objectManager.GetObjectToRead(nProjectHandle, stub.ObjectGuid).Object);
            return result;
        }
    }
}
