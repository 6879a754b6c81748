// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Utilities that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public class LList<T> : System.Collections.Generic.List<T>
    {
    }

}
