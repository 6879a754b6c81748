// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.ApplicationObject that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ApplicationObject
{

    public interface IApplicationObject
    {
    }
}
