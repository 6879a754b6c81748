// Host stand-in: PELTELOR.ElreVia.Core.OnlineHelp, the attribute that names a class's help topic.
using System;

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class AssociatedOnlineHelpTopicAttribute : Attribute
    {
        public AssociatedOnlineHelpTopicAttribute(string stTopic)
        {
            Topic = stTopic;
        }

        public string Topic { get; }
    }
}
