// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.PropertyView that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewEditorFactory
    {
    }

}
