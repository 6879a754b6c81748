using System;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualManagerEditor;
using HostComponentModel = PELTELOR.ElreVia.Core.ComponentModel.ComponentModel;

namespace ExampleHost
{
    /// <summary>
    /// The start: does the host's part. It starts the stand-in host, builds the sample project,
    /// loads the plug-in and runs the main window.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            HostFrame frame = Start(args);
            Application.Run(frame);
        }

        /// <summary>
        /// Everything up to the main window; the tests start the program the same way.
        /// </summary>
        public static HostFrame Start(string[] args)
        {
            StandInHost host = StandInHost.Start(args);
            Sample = SampleProject.Build(host);
            Host = host;
            StandInHost.RegisterPlugIn(typeof(VisualManagerEditorViewFactory).Assembly, host.Engine);
            HostFrame frame = new HostFrame(host.Engine, host.ObjectManager);
            HostComponentModel.Singleton.FrameForm = frame;
            return frame;
        }

        public static StandInHost Host { get; private set; }

        public static SampleProject Sample { get; private set; }
    }
}
