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
}
