// Host stand-in: PELTELOR.ElreVia.VisualStyles, the visualization styles (repository, style list helper, style fonts).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualStyles
{
    /// <summary>An entry of a style selection list.</summary>
    public interface IStyleListItem
    {
        /// <summary>The name stored in the settings when the item is chosen; null for "no style".</summary>
        string DisplayNameToStore { get; }
    }

    public interface IStyleListHelper3
    {
        /// <summary>The installed styles as list items: the newest version of each, or every version.</summary>
        IEnumerable<IStyleListItem> GetStyleListItems(bool bAllVersions);
    }

    public interface IStyleUtilities
    {
        /// <summary>The style the visualizations of the object use (its manager's style), or null.</summary>
        IVisualizationStyle DeriveStyle(int nProjectHandle, Guid objectGuid, out string stStyleName);
    }

    public interface IStylePreviewControlFactory
    {
    }

    public interface IVisualizationStylesRepository2
    {
        IEnumerable<IVisualizationStyle> Styles { get; }

        /// <summary>The style stored under the name ("Name" for the newest version, "Name, Version" for one version), or null.</summary>
        IVisualizationStyle GetStyle(string stStoredName);
    }

    public interface IVisualizationStyle
    {
        string Name { get; }

        Version Version { get; }

        bool TryGetEntry(string stEntryName, out IVisualizationStyleEntry entry);
    }

    public interface IVisualizationStyleEntry
    {
        string Name { get; }

        /// <summary>The value: an <see cref="IVisualizationStyleFont"/> for font entries, a color or number otherwise.</summary>
        object Value { get; }
    }

    public interface IVisualizationStyleFont
    {
        string Name { get; }

        int Size { get; }
    }

    /// <summary>A font given by the name of a style font entry.</summary>
    public interface INamedStyleFont
    {
        string CanonicalName { get; }
    }

    /// <summary>A font given directly.</summary>
    public interface IFontDescription
    {
        string Name { get; }
    }
}
