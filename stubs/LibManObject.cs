// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.LibManObject that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibraryLoader6
    {
    }


    public interface ILibManObject
    {
    }
}
