// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core that the plug-in calls
// (the engine and what hangs off it: resources, frame, projects, commands, progress).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IEngine
    {
        IResourceManager ResourceManager { get; }

        IProjectManager Projects { get; }
    }

    public interface IEngine9 : IEngine
    {
        /// <summary>The main window; null when the host runs without one.</summary>
        IFrame Frame { get; }

        ICommandManager CommandManager { get; }

        ICommandLineManager CommandLineManager { get; }

        IOEMCustomization OEMCustomization { get; }

        IProgressCallback StartLengthyOperation();

        /// <summary>Runs <paramref name="method"/> in the primary (UI) thread, waiting for it when <paramref name="bSynchronous"/>.</summary>
        object InvokeInPrimaryThread(Delegate method, object[] args, bool bSynchronous);
    }

    public interface IResourceManager
    {
        /// <summary>An icon from the manifest resource <paramref name="stResourceName"/> of the type's assembly.</summary>
        Icon GetIcon(Type type, string stResourceName);

        /// <summary>A bitmap from the manifest resource <paramref name="stResourceName"/> of the type's assembly.</summary>
        Bitmap GetBitmap(Type type, string stResourceName);

        /// <summary>The string <paramref name="stKey"/> of the .resources named after <paramref name="type"/>.</summary>
        string GetString(Type type, string stKey);
    }

    public delegate void PrimaryProjectSwitchedEventHandler(IProject oldProject, IProject newProject);

    public interface IProjectManager
    {
        IProject[] Projects { get; }

        IProject PrimaryProject { get; }

        IProject GetProjectByHandle(int nProjectHandle);

        event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;
    }

    public interface IProject
    {
        int Handle { get; }

        /// <summary>The project's identification (the library name for a library project).</summary>
        string Id { get; }

        string Path { get; }

        bool Primary { get; }

        bool Library { get; }

        Guid ActiveApplication { get; }

        /// <summary>The objects selected in the project's object tree.</summary>
        IMetaObjectStub[] SelectedSVNodes { get; }
    }

    public delegate bool ContextMenuFilterCallback(Guid commandGuid);

    public interface IFrame
    {
        /// <summary>The view that has the focus.</summary>
        IView ActiveView { get; }

        /// <summary>The editor view in front of the editor area.</summary>
        IEditorView EditorViewInFront { get; }

        IEditorView[] GetEditorViews();

        /// <summary>Opens (or brings to front) the editor view of the object.</summary>
        IEditorView OpenEditorView(IMetaObjectStub metaObjectStub, Guid factoryGuid, string stDocumentation);

        /// <summary>
        /// Shows a context menu of the commands of <paramref name="categories"/> (all commands if null)
        /// that <paramref name="filter"/> accepts, at <paramref name="pt"/> of <paramref name="control"/>.
        /// </summary>
        void DisplayContextMenu(Guid contextGuid, Guid[] categories, ContextMenuFilterCallback filter, Control control, Point pt);

        Icon GetIconForObject(IMetaObjectStub metaObjectStub, bool forceSmallIcon);
    }

    public interface IFrame13 : IFrame
    {
        IEditorViewDecorationHandler EditorViewDecorationHandler { get; }
    }

    /// <summary>Info panels shown above editor views.</summary>
    public interface IEditorViewDecorationHandler
    {
        bool ExistsInfoPanel(IEditorView view, object tag);

        void AddInfoPanel(IEditorView view, string stText, Severity severity, EventHandler clickHandler, object tag);

        void RemoveInfoPanel(IEditorView view, object tag);
    }

    public interface ICommandManager
    {
        ICommand GetCommand(Guid commandGuid);
    }

    public interface ICommandManager3 : ICommandManager
    {
        Guid GetCommandCategory(Guid commandGuid);
    }

    public interface ICommandLineManager
    {
        bool HasSwitch(string stName);
    }

    /// <summary>Values an OEM configures for the host, by section and key.</summary>
    public interface IOEMCustomization
    {
        bool HasValue(string stSection, string stKey);

        object GetValue(string stSection, string stKey);
    }

    public interface IProgressCallback
    {
        bool Abortable { get; set; }

        /// <summary>True once the user asked to cancel.</summary>
        bool Aborting { get; }

        /// <summary>Starts a task of <paramref name="nTotal"/> units (-1: unknown).</summary>
        void NextTask(string stTask, int nTotal, string stUnit);

        /// <summary>Reports <paramref name="nIncrement"/> more units done.</summary>
        void TaskProgress(string stStatus, int nIncrement);

        void Finish();
    }

    /// <summary>The main window, usable as a dialog owner.</summary>
    public interface IWinFormWrapper : IWin32Window
    {
    }

    public enum PromptChoice
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel
    }

    public enum PromptResult
    {
        OK,
        Cancel,
        Yes,
        No
    }
}
