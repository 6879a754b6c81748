// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.IECTextEditor that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface ISingleLineIECTextEditor
    {
    }

    public interface ISingleLineIECTextEditor7 : ISingleLineIECTextEditor6
    {
    }

    public delegate void IntelliSenseItemsCallback();


    public interface ISingleLineIECTextEditor3 : ISingleLineIECTextEditor
    {
    }

    public interface ISingleLineIECTextEditor6 : ISingleLineIECTextEditor3
    {
    }
}
