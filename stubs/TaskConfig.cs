// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.TaskConfig that the plug-in calls
// (the task configuration, its tasks and their POU calls, the target's cycle time limits).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>A POU called by a task.</summary>
    public interface IPouObject
    {
        string Name { get; }
    }

    public interface ITaskObject : IObject
    {
        /// <summary>The interval: an integer in <see cref="IntervalUnit"/> or a TIME literal such as "T#20ms".</summary>
        string Interval { get; set; }

        /// <summary>"ms" or "us".</summary>
        string IntervalUnit { get; set; }

        KindOfTask KindOf { get; }

        IEnumerable<IPouObject> POUs { get; }
    }

    public interface ITaskConfigObject : IObject
    {
        ITaskChecker3 Checker { get; }
    }

    public interface ITaskConfigObject2 : ITaskConfigObject
    {
        /// <summary>The target's limits for cycle times, or null if it has none.</summary>
        ITargetTaskInfo2 GetITargetTaskInfo();
    }

    public interface ITaskChecker3
    {
        /// <summary>The duration of a TIME literal (e.g. "T#1s500ms") in microseconds; false if it is no valid duration.</summary>
        bool ScanDurationUs(string stDuration, out uint durationUs);
    }

    /// <summary>Cycle time limits of the target, in microseconds (modulo 0: any step).</summary>
    public interface ITargetTaskInfo2
    {
        uint CycleTimeMin { get; }

        uint CycleTimeMax { get; }

        uint CycleTimeModulo { get; }
    }

    public enum KindOfTask
    {
        Cyclic,
        Freewheeling,
        Event
    }
}
