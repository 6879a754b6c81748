// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.VisualElemRepository that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IVisualElementRepository
    {
    }

    public interface IVisualElementIdentification
    {
    }


    public interface IVisualElementIdentification6 : IVisualElementIdentification
    {
    }
}
