// Host stand-in: PELTELOR.ElreVia.VisualStyles, the styles repository (a few styles of its own in several versions), the
// style list for selection boxes and the style a visualization's manager selects.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using HostComponentModel = PELTELOR.ElreVia.Core.ComponentModel.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualStyles
{
    public class VisualizationStyleEntry : IVisualizationStyleEntry
    {
        public VisualizationStyleEntry(string stName, object value)
        {
            Name = stName;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }
    }

    public class VisualizationStyleFont : IVisualizationStyleFont
    {
        public VisualizationStyleFont(string stName, int nSize)
        {
            Name = stName;
            Size = nSize;
        }

        public string Name { get; }

        public int Size { get; }
    }

    public class NamedStyleFont : INamedStyleFont
    {
        public NamedStyleFont(string stCanonicalName)
        {
            CanonicalName = stCanonicalName;
        }

        public string CanonicalName { get; }
    }

    public class FontDescription : IFontDescription
    {
        public FontDescription(string stName, int nSize)
        {
            Name = stName;
            Size = nSize;
        }

        public string Name { get; }

        public int Size { get; }
    }

    public class VisualizationStyle : IVisualizationStyle
    {
        private readonly Dictionary<string, VisualizationStyleEntry> _entries = new Dictionary<string, VisualizationStyleEntry>();

        public VisualizationStyle(string stName, Version version)
        {
            Name = stName;
            Version = version;
        }

        public string Name { get; }

        public Version Version { get; }

        public IEnumerable<IVisualizationStyleEntry> Entries
        {
            get { return _entries.Values; }
        }

        public VisualizationStyle AddEntry(string stName, object value)
        {
            _entries[stName] = new VisualizationStyleEntry(stName, value);
            return this;
        }

        public bool TryGetEntry(string stEntryName, out IVisualizationStyleEntry entry)
        {
            entry = stEntryName != null && _entries.TryGetValue(stEntryName, out VisualizationStyleEntry found) ? found : null;
            return entry != null;
        }
    }

    /// <summary>
    /// The installed styles. A style is stored in settings by its name (then the newest version is used)
    /// or as "Name, Version" for one version.
    /// </summary>
    public class VisualizationStylesRepository : IVisualizationStylesRepository2
    {
        private readonly List<IVisualizationStyle> _styles = new List<IVisualizationStyle>();

        /// <summary>A repository with the styles "Basic White" (3.5.8.0, 3.5.9.0) and "Basic Flat" (3.5.9.0).</summary>
        public VisualizationStylesRepository()
        {
            AddStyle(CreateStyle("Basic White", new Version(3, 5, 8, 0), "Arial", Color.White, Color.Black));
            AddStyle(CreateStyle("Basic White", new Version(3, 5, 9, 0), "Segoe UI", Color.White, Color.Black));
            AddStyle(CreateStyle("Basic Flat", new Version(3, 5, 9, 0), "Tahoma", Color.FromArgb(0xEE, 0xEE, 0xEE), Color.FromArgb(0x33, 0x33, 0x33)));
        }

        public IEnumerable<IVisualizationStyle> Styles
        {
            get { return _styles; }
        }

        public void AddStyle(IVisualizationStyle style)
        {
            _styles.Add(style ?? throw new ArgumentNullException(nameof(style)));
        }

        public IVisualizationStyle GetStyle(string stStoredName)
        {
            if (string.IsNullOrEmpty(stStoredName))
                return null;
            int nComma = stStoredName.LastIndexOf(',');
            if (nComma > 0 && Version.TryParse(stStoredName.Substring(nComma + 1).Trim(), out Version version))
            {
                string stName = stStoredName.Substring(0, nComma).Trim();
                return _styles.FirstOrDefault(s => s.Name == stName && s.Version == version);
            }
            return _styles.Where(s => s.Name == stStoredName).OrderByDescending(s => s.Version).FirstOrDefault();
        }

        public static string GetStoredName(IVisualizationStyle style, bool bWithVersion)
        {
            return bWithVersion ? style.Name + ", " + style.Version : style.Name;
        }

        private static VisualizationStyle CreateStyle(string stName, Version version, string stFont, Color background, Color text)
        {
            return new VisualizationStyle(stName, version)
                .AddEntry("Font-Standard", new VisualizationStyleFont(stFont, 12))
                .AddEntry("Font-Title", new VisualizationStyleFont(stFont, 16))
                .AddEntry("Font-Small", new VisualizationStyleFont(stFont, 9))
                .AddEntry("Color-Background", background)
                .AddEntry("Color-Text", text);
        }
    }

    public class StyleListItem : IStyleListItem
    {
        private readonly bool _bWithVersion;

        public StyleListItem(IVisualizationStyle style, bool bWithVersion)
        {
            Style = style;
            _bWithVersion = bWithVersion;
            DisplayNameToStore = VisualizationStylesRepository.GetStoredName(style, bWithVersion);
        }

        public IVisualizationStyle Style { get; }

        public string DisplayNameToStore { get; }

        public override string ToString()
        {
            return _bWithVersion ? Style.Name + " (" + Style.Version + ")" : Style.Name;
        }
    }

    /// <summary>
    /// Lists the styles of the repository registered for IVisualizationStylesRepository2: each style name (its newest
    /// version), and with all versions also each version of it.
    /// </summary>
    public class StyleListHelper : IStyleListHelper3
    {
        public IEnumerable<IStyleListItem> GetStyleListItems(bool bAllVersions)
        {
            IVisualizationStylesRepository2 repository = HostComponentModel.Singleton.Create<IVisualizationStylesRepository2>();
            if (repository == null)
                return new IStyleListItem[0];
            List<IStyleListItem> items = new List<IStyleListItem>();
            foreach (IGrouping<string, IVisualizationStyle> versions in repository.Styles.GroupBy(s => s.Name).OrderBy(g => g.Key))
            {
                items.Add(new StyleListItem(versions.OrderByDescending(s => s.Version).First(), false));
                if (bAllVersions)
                    items.AddRange(versions.OrderBy(s => s.Version).Select(s => new StyleListItem(s, true)));
            }
            return items;
        }
    }

    /// <summary>Derives the style of an object from the visualization manager beside it or beside one of its parents.</summary>
    public class StyleUtilities : IStyleUtilities
    {
        public IVisualizationStyle DeriveStyle(int nProjectHandle, Guid objectGuid, out string stStyleName)
        {
            stStyleName = null;
            IObjectManager objectManager = HostComponentModel.Singleton.Create<IObjectManager>();
            IMetaObjectStub manager = FindManager(objectManager, nProjectHandle, objectGuid);
            if (manager == null)
                return null;
            IVisualManagerObject vmo = (IVisualManagerObject)objectManager.GetObjectToRead(nProjectHandle, manager.ObjectGuid).Object;
            stStyleName = (vmo.ViewSettings as IVisualManagerViewSettings5)?.VisualizationStyle;
            IVisualizationStylesRepository2 repository = HostComponentModel.Singleton.Create<IVisualizationStylesRepository2>();
            return repository?.GetStyle(stStyleName);
        }

        private static IMetaObjectStub FindManager(IObjectManager objectManager, int nProjectHandle, Guid objectGuid)
        {
            if (!objectManager.ExistsObject(nProjectHandle, objectGuid))
                return null;
            IMetaObjectStub current = objectManager.GetMetaObjectStub(nProjectHandle, objectGuid);
            while (current != null)
            {
                if (IsManager(current))
                    return current;
                if (current.ParentObjectGuid == Guid.Empty)
                    return null;
                IMetaObjectStub parent = objectManager.GetMetaObjectStub(nProjectHandle, current.ParentObjectGuid);
                IMetaObjectStub sibling = parent.SubObjectGuids.Select(g => objectManager.GetMetaObjectStub(nProjectHandle, g)).FirstOrDefault(IsManager);
                if (sibling != null)
                    return sibling;
                current = parent;
            }
            return null;
        }

        private static bool IsManager(IMetaObjectStub stub)
        {
            return typeof(IVisualManagerObject).IsAssignableFrom(stub.ObjectType);
        }
    }
}
