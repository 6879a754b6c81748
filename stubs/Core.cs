// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public interface IEngine9
    {
    }

    public interface IProgressCallback
    {
    }

    public interface IProject
    {
    }

    public interface IWinFormWrapper
    {
    }

}
