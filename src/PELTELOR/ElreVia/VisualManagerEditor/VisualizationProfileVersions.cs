/*
 * Version checks against the visualization profile; each property asks the profile manager on
 * every read, so no result is cached.
 */
namespace PELTELOR.ElreVia.VisualManagerEditor
{
  internal static class VisualizationProfileVersions
  {
    internal static bool GE_V35_8
    {
      get
      {
        return
          APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 8, 0);
      }
    }

    internal static bool GE_V35_14
    {
      get
      {
        return
          APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 14, 0);
      }
    }

    /// <summary>
    /// Returns the same result as GE_V35_14.
    /// </summary>
    internal static bool OVERLAY_DEV { get { return GE_V35_14; } }
  }
}
