// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.VisualElemRepository.Profiles (visualization profiles: libraries with versions).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IVisualizationProfileManager6
    {
        /// <summary>The profile of the primary project, or null.</summary>
        IVisualizationProfile ActiveProfile { get; }

        event VisualizationProfileChangedEventHandler AfterActiveProfileChanged;

        /// <summary>Whether the version of the active profile is at least the given one.</summary>
        bool VisualizationProfileVersionGreaterEq(int nMajor, int nMinor, int nBuild, int nRevision);
    }

    public class VisualizationProfileChangedEventArgs : EventArgs
    {
    }

    public interface IVisualizationProfile
    {
        IEnumerable<IVisualizationProfileLibrary> Libraries { get; }
    }

    /// <summary>A library that a visualization profile prescribes.</summary>
    public interface IVisualizationProfileLibrary
    {
        string Company { get; }

        string Title { get; }

        Version Version { get; }
    }

    public delegate void VisualizationProfileChangedEventHandler(object sender, VisualizationProfileChangedEventArgs e);
}
