// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.Components that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TypeGuidAttribute : Attribute
    {
    }

}
