// Host stand-in: PELTELOR.ElreVia.VisualElemRepository.Profiles, the visualization profiles and the manager of the active one.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public class VisualizationProfileLibrary : IVisualizationProfileLibrary
    {
        public VisualizationProfileLibrary(string stCompany, string stTitle, Version version)
        {
            Company = stCompany;
            Title = stTitle;
            Version = version;
        }

        public string Company { get; }

        public string Title { get; }

        public Version Version { get; }
    }

    /// <summary>A profile: a name, its version and the libraries (with versions) that it prescribes.</summary>
    public class VisualizationProfile : IVisualizationProfile
    {
        private readonly List<IVisualizationProfileLibrary> _libraries;

        public VisualizationProfile(string stName, Version version, params IVisualizationProfileLibrary[] libraries)
        {
            Name = stName;
            Version = version;
            _libraries = new List<IVisualizationProfileLibrary>(libraries);
        }

        public string Name { get; }

        public Version Version { get; }

        public IEnumerable<IVisualizationProfileLibrary> Libraries
        {
            get { return _libraries; }
        }
    }

    public class VisualizationProfileManager : IVisualizationProfileManager6
    {
        private VisualizationProfile _activeProfile;

        public event VisualizationProfileChangedEventHandler AfterActiveProfileChanged;

        public IVisualizationProfile ActiveProfile
        {
            get { return _activeProfile; }
        }

        /// <summary>Makes <paramref name="profile"/> (or none) the active profile and tells the listeners.</summary>
        public void SetActiveProfile(VisualizationProfile profile)
        {
            if (profile == _activeProfile)
                return;
            _activeProfile = profile;
            AfterActiveProfileChanged?.Invoke(this, new VisualizationProfileChangedEventArgs());
        }

        public bool VisualizationProfileVersionGreaterEq(int nMajor, int nMinor, int nBuild, int nRevision)
        {
            if (_activeProfile == null)
                return false;
            Version v = _activeProfile.Version;
            Version full = new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0));
            return full >= new Version(nMajor, nMinor, nBuild, nRevision);
        }
    }
}
