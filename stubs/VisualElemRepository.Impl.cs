// Host stand-in: PELTELOR.ElreVia.VisualElemRepository, the repository of installed visual element types.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>An installed element type; the localized names default to the canonical ones.</summary>
    public class VisualElementIdentification : IVisualElementIdentification6
    {
        public VisualElementIdentification(string stName, string stLocalizedName)
            : this(stName, stLocalizedName, string.Empty, new string[0], new string[0])
        {
        }

        /// <param name="stSubElementMember">The element member whose value is one of <paramref name="subElementTypes"/>.</param>
        public VisualElementIdentification(string stName, string stLocalizedName, string stSubElementMember, string[] subElementTypes, string[] localizedSubElementTypes)
        {
            if (subElementTypes.Length != localizedSubElementTypes.Length)
                throw new ArgumentException("Every sub element type needs a localized name.", nameof(localizedSubElementTypes));
            Name = stName;
            LocalizedName = stLocalizedName;
            SubElementMember = stSubElementMember;
            SubElementTypes = subElementTypes;
            LocalizedSubElementTypes = localizedSubElementTypes;
        }

        public string Name { get; }

        public string LocalizedName { get; }

        public string SubElementMember { get; }

        public string[] SubElementTypes { get; }

        public string[] LocalizedSubElementTypes { get; }
    }

    public class VisualElementRepository : IVisualElementRepository
    {
        private readonly Dictionary<string, IVisualElementIdentification> _installed = new Dictionary<string, IVisualElementIdentification>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Installs an element type (replacing one of the same name).</summary>
        public void Install(IVisualElementIdentification element)
        {
            _installed[element.Name] = element;
        }

        public IVisualElementIdentification FindInstalledElement(string stTypeName)
        {
            if (stTypeName == null)
                return null;
            _installed.TryGetValue(stTypeName, out IVisualElementIdentification element);
            return element;
        }
    }
}
