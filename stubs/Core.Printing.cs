// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.Printing that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Printing
{
    public interface IPrintable
    {
    }

    public interface IPrintPainter
    {
    }

}
