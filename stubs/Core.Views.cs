// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.Views that the plug-in calls
// (views shown by the frame and the factories that create editor views).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IView
    {
        Control Control { get; }

        /// <summary>Further controls of the view (null: none).</summary>
        Control[] Panes { get; }

        string Caption { get; }

        string Description { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        DockingPosition DefaultDockingPosition { get; }

        DockingPosition PossibleDockingPositions { get; }

        bool CanExecuteStandardCommand(Guid commandGuid);

        void ExecuteStandardCommand(Guid commandGuid);
    }

    /// <summary>A view that shows an editor of one object.</summary>
    public interface IEditorView : IView
    {
        IEditor Editor { get; }

        void Mark(long nPosition, int nLength, object tag);

        void UnmarkAll(object tag);

        void Select(long nPosition, int nLength);

        void GetSelection(out long nPosition, out int nLength);

        int ComparePositions(long nPosition1, long nPosition2);
    }

    public interface IEditorViewFactory
    {
        string Name { get; }

        string Description { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes);

        IEditorView Create();
    }

    public interface IModelessEditorViewFactory : IEditorViewFactory
    {
    }

    [Flags]
    public enum DockingPosition
    {
        None = 0,
        Floating = 1,
        Document = 2
    }

    /// <summary>A control that wants some standard commands (e.g. undo) handled by its view, not by itself.</summary>
    public interface ISuppressStandardControlHandling
    {
        bool HandleStandardCommandByView(Guid gdStandardCommand);
    }

    /// <summary>Scales controls to the display's DPI.</summary>
    public interface IDpiAdapter
    {
        void AdaptControl(Control control);
    }

    /// <summary>Scales controls by the screen's DPI relative to 96 DPI.</summary>
    public class HostDpiAdapter : IDpiAdapter
    {
        private readonly float _fFactor;

        public HostDpiAdapter()
        {
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                _fFactor = g.DpiX / 96f;
        }

        public void AdaptControl(Control control)
        {
            if (_fFactor != 1f)
                control.Scale(new SizeF(_fFactor, _fFactor));
        }
    }
}
