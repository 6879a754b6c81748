// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.OnlineHelp that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class AssociatedOnlineHelpTopicAttribute : Attribute
    {
    }

}
