using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    /// <summary>
    /// A tab page of the visualization manager editor.
    /// </summary>
    public interface IVisualManagerEditorPage
    {
        string PageName { get; }

        Icon Icon { get; }

        Control Control { get; }

        void Reload();

        bool CanExecuteStandardCommand(Guid commandGuid);

        void ExecuteStandardCommand(Guid commandGuid);
    }

    /// <summary>
    /// A tab page that also takes part in the editor's selection.
    /// </summary>
    public interface IVisualManagerEditorPage2 : IVisualManagerEditorPage
    {
        void Select(long nPosition, int nLength);

        void GetSelection(out long nPosition, out int nLength);
    }

    /// <summary>
    /// A tab page that is told before the editor stores the object.
    /// </summary>
    public interface IVisualManagerEditorPageNotifySaving
    {
        void Saving(bool bCommit);
    }
}
