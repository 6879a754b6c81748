// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.VisualElemRepository.Profiles that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IVisualizationProfileManager6
    {
    }

    public class VisualizationProfileChangedEventArgs : EventArgs
    {
    }


    public interface IVisualizationProfile
    {
    }

    public delegate void VisualizationProfileChangedEventHandler(object sender, VisualizationProfileChangedEventArgs e);
}
