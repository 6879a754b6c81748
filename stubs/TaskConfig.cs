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


    public interface ITaskConfigObject
    {
    }

    public interface ITaskConfigObject2 : ITaskConfigObject
    {
    }

    public interface ITaskChecker3
    {
    }

    public interface ITargetTaskInfo2
    {
    }

    public enum KindOfTask
    {
    }
}
