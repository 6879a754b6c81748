/*
 * Tests boot the program through Program.Start, show a HostFrame over the resulting engine and
 * object manager, and open editor views on objects of the sample project by Guid. Read fetches the
 * stored object for a Guid so tests can check what an editor saved, and Find locates a control by
 * name anywhere below a root. Each TestHost owns one frame, which Dispose closes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ExampleHost;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VisualManagerEditor.Tests
{
    /// <summary>
    /// Starts the program as the example host does (host, plug-in, a new sample project as the
    /// primary project) and opens views through the host's main window.
    /// </summary>
    internal sealed class TestHost : IDisposable
    {
        public TestHost()
        {
            // Started with an empty argument array; Sample is read from Program only after Start
            // has run.
            Host = Program.Start(new string[0]);
            Sample = Program.Sample;
            Frame = new HostFrame(Host.Engine, Host.ObjectManager);
            Frame.Show();
            // Pumps pending window messages so the shown frame is fully created before any view is
            // opened.
            Application.DoEvents();
        }

        public StandInHost Host { get; }

        public SampleProject Sample { get; }

        public HostFrame Frame { get; }

        public HostObjectManager ObjectManager => Host.ObjectManager;

        public int ProjectHandle => Sample.ProjectHandle;

        public IEditorView Open(Guid objectGuid)
        {
            // Builds a stub for the object in the sample project and hands it to the frame, then
            // pumps messages so the view's controls exist when returned.
            IEditorView view = Frame.OpenEditorView(ObjectManager.GetMetaObjectStub(ProjectHandle, objectGuid), Guid.Empty, null);
            Application.DoEvents();
            return view;
        }

        public T Read<T>(Guid objectGuid) where T : class
        {
            // The cast throws InvalidCastException if the stored object is not a T.
            return (T)ObjectManager.GetObjectToRead(ProjectHandle, objectGuid).Object;
        }

        public static T Find<T>(Control root, string stName) where T : Control
        {
            // Searches all descendants; Single throws when no control or more than one control has
            // the name.
            return (T)root.Controls.Find(stName, true).Single();
        }

        public void Dispose()
        {
            // Only the frame is disposed here; Host is left as it is.
            Frame.Dispose();
        }
    }
}
