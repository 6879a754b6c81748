// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.VisualElemRepository (the installed visual element types).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IVisualElementRepository
    {
        /// <summary>The installed element type of that name, or null.</summary>
        IVisualElementIdentification FindInstalledElement(string stTypeName);
    }

    public interface IVisualElementIdentification
    {
        string Name { get; }

        /// <summary>The element member whose value selects the sub element type ("" if the type has none).</summary>
        string SubElementMember { get; }

        string[] SubElementTypes { get; }
    }

    public interface IVisualElementIdentification6 : IVisualElementIdentification
    {
        string LocalizedName { get; }

        string[] LocalizedSubElementTypes { get; }
    }
}
