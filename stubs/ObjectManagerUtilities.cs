// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.ObjectManagerUtilities that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    public interface IObjectManagerUtilities3
    {
    }

}
