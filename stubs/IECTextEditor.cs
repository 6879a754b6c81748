// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.IECTextEditor that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface ISingleLineIECTextEditor
    {
    }

    public interface ISingleLineIECTextEditor7 : ISingleLineIECTextEditor
    {
    }

    public delegate void IntelliSenseItemsCallback();

}
