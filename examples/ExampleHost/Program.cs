using System;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualManagerEditor;
using HostComponentModel = PELTELOR.ElreVia.Core.ComponentModel.ComponentModel;

namespace ExampleHost
{
    /// <summary>
    /// The start: does the host's part. It starts the stand-in host, loads the plug-in, builds the
    /// sample project and runs the main window.
    /// </summary>
    public static class Program
    {
        private static bool s_bPlugInLoaded;

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            StandInHost host = Start(args);
            HostFrame frame = new HostFrame(host.Engine, host.ObjectManager);
            HostComponentModel.Singleton.FrameForm = frame;
            Application.Run(frame);
        }

        /// <summary>
        /// Starts the host with the plug-in and builds a new sample project, which becomes the
        /// primary project. The tests start the program this way, without the main window.
        /// </summary>
        public static StandInHost Start(string[] args)
        {
            StandInHost host = StandInHost.Start(args);
            if (!s_bPlugInLoaded)
            {
                StandInHost.RegisterPlugIn(typeof(VisualManagerEditorViewFactory).Assembly, host.Engine);
                s_bPlugInLoaded = true;
            }
            Sample = SampleProject.Build(host);
            return host;
        }

        public static SampleProject Sample { get; private set; }
    }
}
