// Host stand-in: plain data implementations for PELTELOR.ElreVia.TaskConfig (objects of the object manager).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
    public class TaskConfigObject : ObjectBase, ITaskConfigObject2
    {
        /// <summary>The target's cycle time limits (null: none).</summary>
        public TargetTaskInfo TargetTaskInfo { get; set; }

        public ITaskChecker3 Checker => new TaskChecker();

        public ITargetTaskInfo2 GetITargetTaskInfo()
        {
            return TargetTaskInfo;
        }
    }

    public class TaskObject : ObjectBase, ITaskObject
    {
        public TaskObject()
        {
        }

        public TaskObject(KindOfTask kindOf, string stInterval, string stIntervalUnit, params string[] pouNames)
        {
            KindOf = kindOf;
            Interval = stInterval;
            IntervalUnit = stIntervalUnit;
            Pous.AddRange(pouNames.Select(n => new PouObject(n)));
        }

        public string Interval { get; set; } = string.Empty;

        public string IntervalUnit { get; set; } = "ms";

        public KindOfTask KindOf { get; set; }

        public List<PouObject> Pous { get; } = new List<PouObject>();

        public IEnumerable<IPouObject> POUs => Pous;
    }

    public class PouObject : IPouObject
    {
        public PouObject(string stName)
        {
            Name = stName;
        }

        public string Name { get; set; }
    }

    public class TargetTaskInfo : ITargetTaskInfo2
    {
        public TargetTaskInfo(uint cycleTimeMin, uint cycleTimeMax, uint cycleTimeModulo)
        {
            CycleTimeMin = cycleTimeMin;
            CycleTimeMax = cycleTimeMax;
            CycleTimeModulo = cycleTimeModulo;
        }

        public uint CycleTimeMin { get; set; }

        public uint CycleTimeMax { get; set; }

        public uint CycleTimeModulo { get; set; }
    }

    /// <summary>Reads IEC TIME literals: optional T#/TIME# prefix, then numbers with d, h, m, s, ms, us, ns (underscores allowed).</summary>
    public class TaskChecker : ITaskChecker3
    {
        private static readonly Regex s_part = new Regex(@"\G(\d+(?:\.\d+)?)(ms|us|ns|d|h|m|s)", RegexOptions.IgnoreCase);

        private static readonly Dictionary<string, decimal> s_unitsUs = new Dictionary<string, decimal>(StringComparer.OrdinalIgnoreCase)
        {
            { "d", 86400000000m }, { "h", 3600000000m }, { "m", 60000000m }, { "s", 1000000m }, { "ms", 1000m }, { "us", 1m }, { "ns", 0.001m }
        };

        public bool ScanDurationUs(string stDuration, out uint durationUs)
        {
            durationUs = 0;
            if (stDuration == null)
                return false;
            string text = stDuration.Trim().Replace("_", "");
            int nHash = text.IndexOf('#');
            if (nHash >= 0)
            {
                string prefix = text.Substring(0, nHash);
                if (!prefix.Equals("T", StringComparison.OrdinalIgnoreCase) && !prefix.Equals("TIME", StringComparison.OrdinalIgnoreCase))
                    return false;
                text = text.Substring(nHash + 1);
            }
            if (text.Length == 0)
                return false;
            decimal total = 0;
            int nPos = 0;
            while (nPos < text.Length)
            {
                Match match = s_part.Match(text, nPos);
                if (!match.Success)
                    return false;
                total += decimal.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) * s_unitsUs[match.Groups[2].Value];
                nPos += match.Length;
            }
            if (total > uint.MaxValue)
                return false;
            durationUs = (uint)total;
            return true;
        }
    }
}
