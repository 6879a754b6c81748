// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.VisualEditor that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualEditor
{

    public interface IVisualEditor
    {
    }

    public interface ICompoundVisualEditor
    {
    }
}
