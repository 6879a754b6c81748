// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.NavigatorControl that the plug-in
// calls (the project's object tree view).
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>The view of the project's object tree.</summary>
    public interface INavigatorControl : IView
    {
    }
}
