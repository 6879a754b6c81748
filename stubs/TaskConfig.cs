// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.TaskConfig that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TaskConfig
{
    public interface IPouObject
    {
    }

    public interface ITaskObject
    {
    }

}
