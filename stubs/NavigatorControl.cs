// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.NavigatorControl that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.NavigatorControl
{

    public interface INavigatorControl
    {
    }
}
