// Host stand-in: the engine of the host and its services (resources, projects, commands, command line,
// OEM values, progress of lengthy operations).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>The stand-in's engine; the start sets <see cref="Frame"/> when it shows a main window.</summary>
    public class HostEngine : IEngine9
    {
        public HostEngine(HostObjectManager objectManager, string[] commandLine)
        {
            Projects = new HostProjectManager(objectManager);
            CommandLineManager = new HostCommandLineManager(commandLine);
        }

        public HostResourceManager ResourceManager { get; } = new HostResourceManager();

        public HostProjectManager Projects { get; }

        public IFrame Frame { get; set; }

        public HostCommandManager CommandManager { get; } = new HostCommandManager();

        public HostCommandLineManager CommandLineManager { get; }

        public HostOEMCustomization OEMCustomization { get; } = new HostOEMCustomization();

        /// <summary>The progress callbacks handed out by StartLengthyOperation, in order.</summary>
        public List<ProgressCallback> LengthyOperations { get; } = new List<ProgressCallback>();

        IResourceManager IEngine.ResourceManager => ResourceManager;

        IProjectManager IEngine.Projects => Projects;

        ICommandManager IEngine9.CommandManager => CommandManager;

        ICommandLineManager IEngine9.CommandLineManager => CommandLineManager;

        IOEMCustomization IEngine9.OEMCustomization => OEMCustomization;

        public IProgressCallback StartLengthyOperation()
        {
            ProgressCallback callback = new ProgressCallback();
            LengthyOperations.Add(callback);
            return callback;
        }

        /// <summary>Runs the method in the frame's thread (directly when there is no frame or it is the calling thread).</summary>
        public object InvokeInPrimaryThread(Delegate method, object[] args, bool bSynchronous)
        {
            Control control = Frame as Control;
            if (control == null || !control.IsHandleCreated || !control.InvokeRequired)
            {
                try
                {
                    return method.DynamicInvoke(args);
                }
                catch (TargetInvocationException ex)
                {
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    throw;
                }
            }
            if (bSynchronous)
                return control.Invoke(method, args);
            control.BeginInvoke(method, args);
            return null;
        }
    }

    public class HostResourceManager : IResourceManager
    {
        private readonly Dictionary<Type, System.Resources.ResourceManager> _stringResources = new Dictionary<Type, System.Resources.ResourceManager>();

        private static Stream OpenResource(Type type, string stResourceName)
        {
            Stream stream = type.Assembly.GetManifestResourceStream(stResourceName);
            if (stream == null)
                throw new ArgumentException("No resource " + stResourceName + " in " + type.Assembly.GetName().Name, nameof(stResourceName));
            return stream;
        }

        public Icon GetIcon(Type type, string stResourceName)
        {
            using (Stream stream = OpenResource(type, stResourceName))
                return new Icon(stream);
        }

        public Bitmap GetBitmap(Type type, string stResourceName)
        {
            using (Stream stream = OpenResource(type, stResourceName))
            using (Bitmap bitmap = new Bitmap(stream))
                return new Bitmap(bitmap);
        }

        public string GetString(Type type, string stKey)
        {
            if (!_stringResources.TryGetValue(type, out System.Resources.ResourceManager resources))
                _stringResources[type] = resources = new System.Resources.ResourceManager(type.FullName, type.Assembly);
            return resources.GetString(stKey);
        }
    }

    /// <summary>A project of the object manager.</summary>
    public class Project : IProject
    {
        private readonly HostObjectManager _objectManager;
        private Guid _activeApplication;

        internal Project(HostObjectManager objectManager, int nHandle, string stId, string stPath, bool bLibrary, bool bHidden)
        {
            _objectManager = objectManager;
            Handle = nHandle;
            Id = stId;
            Path = stPath;
            Library = bLibrary;
            Hidden = bHidden;
        }

        public int Handle { get; }

        public string Id { get; }

        public string Path { get; }

        public bool Library { get; }

        /// <summary>Not listed by the project manager (a snapshot).</summary>
        public bool Hidden { get; }

        /// <summary>Its objects can only be read: the object manager refuses modifiable copies.</summary>
        public bool ReadOnly { get; set; }

        public bool Primary { get; internal set; }

        /// <summary>The application set, or else the first application object of the project.</summary>
        public Guid ActiveApplication
        {
            get
            {
                if (_activeApplication != Guid.Empty && _objectManager.ExistsObject(Handle, _activeApplication))
                    return _activeApplication;
                return _objectManager.GetAllObjects(Handle).FirstOrDefault(guid =>
                    typeof(IApplicationObject).IsAssignableFrom(_objectManager.GetMetaObjectStub(Handle, guid).ObjectType));
            }
            set { _activeApplication = value; }
        }

        public IMetaObjectStub[] SelectedSVNodes { get; set; } = new IMetaObjectStub[0];
    }

    public class HostProjectManager : IProjectManager
    {
        private readonly HostObjectManager _objectManager;

        public HostProjectManager(HostObjectManager objectManager)
        {
            _objectManager = objectManager;
        }

        public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;

        public IProject[] Projects
        {
            get { return _objectManager.AllProjects.Where(p => !p.Hidden).ToArray<IProject>(); }
        }

        public IProject PrimaryProject
        {
            get { return _objectManager.AllProjects.FirstOrDefault(p => p.Primary); }
        }

        public IProject GetProjectByHandle(int nProjectHandle)
        {
            return _objectManager.GetProjectByHandle(nProjectHandle);
        }

        /// <summary>Makes the project (a handle of the object manager; -1: none) the primary one.</summary>
        public void SetPrimaryProject(int nProjectHandle)
        {
            IProject oldProject = PrimaryProject;
            foreach (Project project in _objectManager.AllProjects)
                project.Primary = project.Handle == nProjectHandle;
            IProject newProject = PrimaryProject;
            if (newProject != oldProject)
                PrimaryProjectSwitched?.Invoke(oldProject, newProject);
        }
    }

    /// <summary>The commands of the host: command guid = the TypeGuid of the command's class.</summary>
    public class HostCommandManager : ICommandManager3
    {
        private readonly List<ICommand> _commands = new List<ICommand>();
        private readonly List<ICommandCategory> _categories = new List<ICommandCategory>();

        public IEnumerable<ICommand> Commands
        {
            get { return _commands; }
        }

        public IEnumerable<ICommandCategory> Categories
        {
            get { return _categories; }
        }

        public void Register(ICommand command)
        {
            _commands.Add(command);
            command.AddedToUI();
        }

        public void Register(ICommandCategory category)
        {
            _categories.Add(category);
        }

        public static Guid GetTypeGuid(object obj)
        {
            object[] attributes = obj.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false);
            return attributes.Length == 0 ? Guid.Empty : ((TypeGuidAttribute)attributes[0]).Guid;
        }

        public ICommand GetCommand(Guid commandGuid)
        {
            return _commands.FirstOrDefault(c => GetTypeGuid(c) == commandGuid);
        }

        public Guid GetCommandCategory(Guid commandGuid)
        {
            ICommand command = GetCommand(commandGuid);
            return command == null ? Guid.Empty : command.Category;
        }
    }

    /// <summary>The switches of the process's command line ("/name", "-name" or "--name", optionally "=value").</summary>
    public class HostCommandLineManager : ICommandLineManager
    {
        private readonly HashSet<string> _switches = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public HostCommandLineManager(string[] commandLine)
        {
            foreach (string arg in commandLine ?? new string[0])
            {
                string stName = arg.TrimStart('-', '/');
                if (stName.Length == 0 || stName.Length == arg.Length)
                    continue;
                int nEquals = stName.IndexOf('=');
                _switches.Add(nEquals < 0 ? stName : stName.Substring(0, nEquals));
            }
        }

        /// <summary>The switch descriptions of the plug-ins.</summary>
        public List<ICommandLineSwitchDescription> SwitchDescriptions { get; } = new List<ICommandLineSwitchDescription>();

        /// <summary>One line per described switch: "/name  description", with "(given)" when it is on the command line.</summary>
        public string Usage
        {
            get
            {
                return string.Join(Environment.NewLine, SwitchDescriptions.Select(d =>
                    "/" + d.CmdName + "  " + d.CmdDescription + (d.Mandatory ? "  (mandatory)" : "") + (HasSwitch(d.CmdName) ? "  (given)" : "")));
            }
        }

        /// <summary>True if the switch (or a switch described as alias for it) is on the command line.</summary>
        public bool HasSwitch(string stName)
        {
            if (_switches.Contains(stName))
                return true;
            return SwitchDescriptions.Any(d => string.Equals(d.AliasFor, stName, StringComparison.OrdinalIgnoreCase) && _switches.Contains(d.CmdName));
        }
    }

    public class HostOEMCustomization : IOEMCustomization
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        private static string Key(string stSection, string stKey)
        {
            return stSection + "\n" + stKey;
        }

        public void SetValue(string stSection, string stKey, object value)
        {
            _values[Key(stSection, stKey)] = value;
        }

        public bool HasValue(string stSection, string stKey)
        {
            return _values.ContainsKey(Key(stSection, stKey));
        }

        public object GetValue(string stSection, string stKey)
        {
            return _values.TryGetValue(Key(stSection, stKey), out object value) ? value : null;
        }
    }

    /// <summary>Records the tasks and progress of a lengthy operation; <see cref="Cancel"/> asks it to stop.</summary>
    public class ProgressCallback : IProgressCallback
    {
        public class Task
        {
            public string Name;
            public int Total;
            public string Unit;
            public int Done;
            public string Status;
        }

        public List<Task> Tasks { get; } = new List<Task>();

        public bool Abortable { get; set; }

        public bool Aborting { get; private set; }

        public bool Finished { get; private set; }

        public void Cancel()
        {
            Aborting = true;
        }

        public void NextTask(string stTask, int nTotal, string stUnit)
        {
            Tasks.Add(new Task { Name = stTask, Total = nTotal, Unit = stUnit });
        }

        public void TaskProgress(string stStatus, int nIncrement)
        {
            if (Tasks.Count == 0)
                NextTask("", -1, "");
            Task task = Tasks[Tasks.Count - 1];
            task.Status = stStatus;
            task.Done += nIncrement;
        }

        public void Finish()
        {
            Finished = true;
        }
    }
}
