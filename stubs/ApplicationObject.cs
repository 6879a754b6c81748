// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.ApplicationObject that the plug-in
// calls (the application object below which a visualization manager lives).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ApplicationObject
{
    public interface IApplicationObject : IObject
    {
    }

    /// <summary>A plain application object for a sample project.</summary>
    public class PlainApplicationObject : ObjectBase, IApplicationObject
    {
    }
}
