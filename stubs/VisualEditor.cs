// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.VisualEditor that the plug-in calls
// (the editors of visualizations, seen from outside).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>The editor of a visualization.</summary>
    public interface IVisualEditor : IEditor
    {
    }

    /// <summary>The view that shows a visualization's editor with its element lists.</summary>
    public interface ICompoundVisualEditor : IEditorView
    {
    }
}
