// Host stand-in: the host's main window, plain: the object tree of the primary project (F2 renames,
// Delete removes, Insert copies an object, a right click shows the commands' context menu), editor views in tabs, the Edit menu's standard commands,
// a menu of the plug-in's commands, the options dialog, the compare view, the print preview (pages
// drawn onto bitmaps, so no printer is needed) and the list of command-line switches.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>
    /// The main window. Editor view factories, option editors and embedded diff viewer factories are
    /// taken from ComponentModel.Singleton (registered as IEditorViewFactory, IOptionEditor and
    /// IEmbeddedDiffViewerFactory); the constructor sets itself as the engine's frame.
    /// </summary>
    public class HostFrame : Form, IFrame13, IWinFormWrapper, IEditorViewDecorationHandler
    {
        private const string InfoPanelsName = "InfoPanels";
        private readonly HostEngine _engine;
        private readonly HostObjectManager _objectManager;
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly SplitContainer _split = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
        private readonly ToolStripMenuItem _commandsMenu = new ToolStripMenuItem("&Commands");
        private readonly NavigatorView _navigator;
        private bool _bNavigatorActive;
        private int _nSnapshotHandle = -1;

        public HostFrame(HostEngine engine, HostObjectManager objectManager)
        {
            _engine = engine;
            _objectManager = objectManager;
            _navigator = new NavigatorView(_tree);
            engine.Frame = this;
            Text = "Host stand-in";
            Size = new Size(1200, 800);

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem fileMenu = new ToolStripMenuItem("&File");
            fileMenu.DropDownItems.Add("Project &options...", null, (s, e) => ShowOptions());
            fileMenu.DropDownItems.Add("Co&mpare with state at start...", null, (s, e) => CompareWithStart());
            fileMenu.DropDownItems.Add("Print pre&view...", null, (s, e) => ShowPrintPreview());
            fileMenu.DropDownItems.Add("&Messages...", null, (s, e) => ShowMessages());
            fileMenu.DropDownItems.Add("&Close view", null, (s, e) => CloseView(EditorViewInFront));
            fileMenu.DropDownItems.Add("E&xit", null, (s, e) => Close());
            ToolStripMenuItem editMenu = new ToolStripMenuItem("&Edit");
            AddStandardCommand(editMenu, "&Undo", Guids.EditUndo, Keys.Control | Keys.Z);
            AddStandardCommand(editMenu, "&Redo", Guids.EditRedo, Keys.Control | Keys.Y);
            AddStandardCommand(editMenu, "&Copy", Guids.EditCopy, Keys.None);
            AddStandardCommand(editMenu, "&Paste", Guids.EditPaste, Keys.None);
            AddStandardCommand(editMenu, "&Delete", Guids.EditDelete, Keys.None);
            _commandsMenu.DropDownOpening += (s, e) => FillCommandsMenu();
            _commandsMenu.DropDownItems.Add("(none)");
            menu.Items.Add(fileMenu);
            menu.Items.Add(editMenu);
            menu.Items.Add(_commandsMenu);
            ToolStripMenuItem helpMenu = new ToolStripMenuItem("&Help");
            helpMenu.DropDownItems.Add("Command-line &switches...", null, (s, e) => MessageBox.Show(this, _engine.CommandLineManager.Usage, "Command-line switches"));
            menu.Items.Add(helpMenu);

            _split.Panel1.Controls.Add(_tree);
            _split.Panel2.Controls.Add(_tabs);
            Controls.Add(_split);
            Controls.Add(menu);
            MainMenuStrip = menu;

            _tree.ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
            _tree.Enter += (s, e) => _bNavigatorActive = true;
            _tabs.Enter += (s, e) => _bNavigatorActive = false;
            _tree.AfterSelect += (s, e) => OnTreeSelection();
            _tree.NodeMouseDoubleClick += (s, e) => OpenEditorView(_objectManager.GetMetaObjectStub(PrimaryHandle, (Guid)e.Node.Tag), Guid.Empty, null);
            _tree.NodeMouseClick += OnTreeNodeMouseClick;
            _tabs.MouseUp += OnTabsMouseUp;

            objectManager.ObjectAdded += OnObjectAdded;
            objectManager.ObjectRemoved += OnObjectRemoved;
            objectManager.ObjectRenamed += OnObjectRenamed;
            _tree.KeyDown += OnTreeKeyDown;
            _tree.AfterLabelEdit += OnTreeAfterLabelEdit;
            engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        }

        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            RefreshTree();
        }

        private void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            RefreshTree();
        }

        /// <summary>Closes the views of the removed object without saving them.</summary>
        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            foreach (TabPage page in _tabs.TabPages.Cast<TabPage>().ToList())
            {
                IEditor editor = ((IEditorView)page.Tag).Editor;
                if (editor.ProjectHandle == e.ProjectHandle && editor.ObjectGuid == e.ObjectGuid)
                {
                    _tabs.TabPages.Remove(page);
                    ((IEditorView)page.Tag).Control.Dispose();
                }
            }
            RefreshTree();
        }

        /// <summary>F2 renames, Delete removes and Insert adds a copy of the selected object.</summary>
        private void OnTreeKeyDown(object sender, KeyEventArgs e)
        {
            TreeNode node = _tree.SelectedNode;
            if (node == null)
                return;
            Guid guid = (Guid)node.Tag;
            if (e.KeyCode == Keys.F2)
            {
                _tree.LabelEdit = true;
                node.BeginEdit();
            }
            else if (e.KeyCode == Keys.Delete)
                _objectManager.RemoveObject(PrimaryHandle, guid);
            else if (e.KeyCode == Keys.Insert)
            {
                IMetaObject source = _objectManager.GetObjectToRead(PrimaryHandle, guid);
                _objectManager.AddObject(PrimaryHandle, source.ParentObjectGuid, Guid.NewGuid(), source.Object, source.Name + "_Copy", -1);
            }
        }

        private void OnTreeAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            _tree.LabelEdit = false;
            if (!string.IsNullOrWhiteSpace(e.Label))
            {
                e.CancelEdit = true;
                Guid guid = (Guid)e.Node.Tag;
                BeginInvoke((Action)(() => _objectManager.RenameObject(PrimaryHandle, guid, e.Label.Trim())));
            }
        }

        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            RefreshTree();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _objectManager.ObjectAdded -= OnObjectAdded;
                _objectManager.ObjectRemoved -= OnObjectRemoved;
                _objectManager.ObjectRenamed -= OnObjectRenamed;
                _engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
            }
            base.Dispose(disposing);
        }

        private int PrimaryHandle
        {
            get { return _engine.Projects.PrimaryProject?.Handle ?? -1; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _split.SplitterDistance = 280;
            IProject primary = _engine.Projects.PrimaryProject;
            if (primary != null)
            {
                Text = "Host stand-in - " + primary.Id;
                _nSnapshotHandle = _objectManager.SnapshotProject(primary.Handle, primary.Id + " (at start)");
            }
            RefreshTree();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            foreach (IEditorView view in GetEditorViews())
                view.Editor.Save(true);
            base.OnFormClosing(e);
        }

        public IView ActiveView
        {
            get { return _bNavigatorActive ? _navigator : EditorViewInFront; }
        }

        public IEditorView EditorViewInFront
        {
            get { return _tabs.SelectedTab?.Tag as IEditorView; }
        }

        public IEditorViewDecorationHandler EditorViewDecorationHandler
        {
            get { return this; }
        }

        public IEditorView[] GetEditorViews()
        {
            return _tabs.TabPages.Cast<TabPage>().Select(p => (IEditorView)p.Tag).ToArray();
        }

        private static IEditorViewFactory FindFactory(Type objectType, Guid factoryGuid)
        {
            return ComponentModel.ComponentModel.Singleton.CreateAll<IEditorViewFactory>().FirstOrDefault(f =>
                (factoryGuid == Guid.Empty || HostCommandManager.GetTypeGuid(f) == factoryGuid) && f.AcceptsObjectType(objectType, new Type[0]));
        }

        public IEditorView OpenEditorView(IMetaObjectStub metaObjectStub, Guid factoryGuid, string stDocumentation)
        {
            foreach (TabPage page in _tabs.TabPages)
            {
                IEditorView open = (IEditorView)page.Tag;
                if (open.Editor.ProjectHandle == metaObjectStub.ProjectHandle && open.Editor.ObjectGuid == metaObjectStub.ObjectGuid)
                {
                    _tabs.SelectedTab = page;
                    _bNavigatorActive = false;
                    return open;
                }
            }
            IEditorViewFactory factory = FindFactory(metaObjectStub.ObjectType, factoryGuid);
            if (factory == null)
            {
                MessageBox.Show(this, "No editor for " + metaObjectStub.Name, Text);
                return null;
            }
            IEditorView view = factory.Create();
            view.Editor.SetObject(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
            view.Editor.Reload();
            TabPage tab = new TabPage(view.Caption) { Tag = view };
            Panel infoPanels = new Panel { Name = InfoPanelsName, Dock = DockStyle.Top, AutoSize = true };
            view.Control.Dock = DockStyle.Fill;
            tab.Controls.Add(view.Control);
            tab.Controls.Add(infoPanels);
            _tabs.TabPages.Add(tab);
            _tabs.SelectedTab = tab;
            _bNavigatorActive = false;
            return view;
        }

        private void CloseView(IEditorView view)
        {
            TabPage page = FindPage(view);
            if (page == null)
                return;
            view.Editor.Save(true);
            if (_tabs.TabCount == 1 || page.ContainsFocus || page.Contains(_split.ActiveControl))
                _tree.Focus();
            _tabs.TabPages.Remove(page);
            view.Control.Dispose();
        }

        private void OnTabsMouseUp(object sender, MouseEventArgs e)
        {
            for (int i = 0; i < _tabs.TabCount; i++)
            {
                if (e.Button == MouseButtons.Middle && _tabs.GetTabRect(i).Contains(e.Location))
                    CloseView((IEditorView)_tabs.TabPages[i].Tag);
            }
        }

        private TabPage FindPage(IEditorView view)
        {
            return _tabs.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Tag == view);
        }

        public Icon GetIconForObject(IMetaObjectStub metaObjectStub, bool forceSmallIcon)
        {
            IEditorViewFactory factory = FindFactory(metaObjectStub.ObjectType, Guid.Empty);
            return factory == null ? null : forceSmallIcon ? factory.SmallIcon : factory.LargeIcon;
        }

        private void RefreshTree()
        {
            _tree.BeginUpdate();
            _tree.Nodes.Clear();
            _tree.ImageList.Images.Clear();
            _tree.ImageList.Images.Add(new Bitmap(16, 16));
            if (PrimaryHandle >= 0)
                AddNodes(_tree.Nodes, _objectManager.GetTopLevelObjects(PrimaryHandle));
            _tree.ExpandAll();
            _tree.EndUpdate();
        }

        private void AddNodes(TreeNodeCollection nodes, Guid[] guids)
        {
            foreach (Guid guid in guids)
            {
                IMetaObjectStub stub = _objectManager.GetMetaObjectStub(PrimaryHandle, guid);
                TreeNode node = nodes.Add(stub.Name);
                node.Tag = guid;
                Icon icon = GetIconForObject(stub, true);
                if (icon != null)
                {
                    _tree.ImageList.Images.Add(icon);
                    node.ImageIndex = node.SelectedImageIndex = _tree.ImageList.Images.Count - 1;
                }
                AddNodes(node.Nodes, stub.SubObjectGuids);
            }
        }

        private void OnTreeNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            _tree.SelectedNode = e.Node;
            _bNavigatorActive = true;
            DisplayContextMenu(Guid.Empty, null, null, _tree, e.Location);
        }

        private void OnTreeSelection()
        {
            if (_engine.Projects.PrimaryProject is Project project && _tree.SelectedNode != null)
                project.SelectedSVNodes = new[] { _objectManager.GetMetaObjectStub(project.Handle, (Guid)_tree.SelectedNode.Tag) };
        }

        private void AddStandardCommand(ToolStripMenuItem menu, string stText, Guid commandGuid, Keys shortcut)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(stText, null, (s, e) => RunShowingError(stText.Replace("&", ""), () => ExecuteStandardCommand(commandGuid))) { ShortcutKeys = shortcut };
            menu.DropDownItems.Add(item);
            menu.DropDownOpening += (s, e) => item.Enabled = FocusedTextBox(commandGuid) != null || (ActiveView?.CanExecuteStandardCommand(commandGuid) ?? false);
            menu.DropDownClosed += (s, e) => item.Enabled = true;
        }

        /// <summary>The focused text box if it handles the command itself (unless it leaves the command to its view).</summary>
        private TextBoxBase FocusedTextBox(Guid commandGuid)
        {
            if (commandGuid == Guids.EditRedo)
                return null;
            Control focused = ActiveView?.Control;
            while (focused is ContainerControl container && container.ActiveControl != null)
                focused = container.ActiveControl;
            if (!(focused is TextBoxBase textBox) || !textBox.Focused)
                return null;
            return textBox is ISuppressStandardControlHandling suppress && suppress.HandleStandardCommandByView(commandGuid) ? null : textBox;
        }

        private void ExecuteStandardCommand(Guid commandGuid)
        {
            TextBoxBase textBox = FocusedTextBox(commandGuid);
            if (textBox == null)
            {
                if (ActiveView != null && ActiveView.CanExecuteStandardCommand(commandGuid))
                    ActiveView.ExecuteStandardCommand(commandGuid);
            }
            else if (commandGuid == Guids.EditUndo)
                textBox.Undo();
            else if (commandGuid == Guids.EditCopy)
                textBox.Copy();
            else if (commandGuid == Guids.EditPaste)
                textBox.Paste();
            else if (commandGuid == Guids.EditDelete)
                textBox.SelectedText = "";
        }

        private void RunCommand(IStandardCommand command)
        {
            RunShowingError(command.Name, () =>
            {
                string[] arguments = command.CreateBatchArguments();
                if (arguments != null)
                    command.ExecuteBatch(arguments);
            });
        }

        /// <summary>Runs a command; an exception from it is shown to the user, and the program goes on.</summary>
        private void RunShowingError(string stTitle, Action run)
        {
            try
            {
                run();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, stTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private ToolStripMenuItem CreateCommandItem(IStandardCommand command)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(command.Name, command.SmallIcon?.ToBitmap(), (s, e) => RunCommand(command));
            item.ToolTipText = command.ToolTipText;
            item.Enabled = command.Enabled;
            return item;
        }

        private void FillCommandsMenu()
        {
            _commandsMenu.DropDownItems.Clear();
            foreach (IStandardCommand command in _engine.CommandManager.Commands.OfType<IStandardCommand>())
            {
                if (command.IsVisible(false))
                    _commandsMenu.DropDownItems.Add(CreateCommandItem(command));
            }
            if (_commandsMenu.DropDownItems.Count == 0)
                _commandsMenu.DropDownItems.Add(new ToolStripMenuItem("(none)") { Enabled = false });
        }

        public void DisplayContextMenu(Guid contextGuid, Guid[] categories, ContextMenuFilterCallback filter, Control control, Point pt)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (IStandardCommand command in _engine.CommandManager.Commands.OfType<IStandardCommand>())
            {
                if ((categories == null || categories.Contains(command.Category))
                    && (filter == null || filter(HostCommandManager.GetTypeGuid(command)))
                    && command.IsVisible(true))
                    menu.Items.Add(CreateCommandItem(command));
            }
            if (menu.Items.Count > 0)
                menu.Show(control, pt);
        }

        private void ShowOptions()
        {
            List<IOptionEditor> editors = ComponentModel.ComponentModel.Singleton.CreateAll<IOptionEditor>();
            using (Form dialog = new Form { Text = "Project options", Size = new Size(700, 550), StartPosition = FormStartPosition.CenterParent })
            {
                TabControl tabs = new TabControl { Dock = DockStyle.Fill };
                List<Control> controls = new List<Control>();
                foreach (IOptionEditor editor in editors)
                {
                    Control control = editor.CreateControl();
                    control.Dock = DockStyle.Fill;
                    controls.Add(control);
                    TabPage page = new TabPage(editor.Name);
                    page.Controls.Add(control);
                    tabs.TabPages.Add(page);
                }
                Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
                ok.Click += (s, e) =>
                {
                    for (int i = 0; i < editors.Count; i++)
                    {
                        string stMessage = null;
                        Control failedControl = null;
                        if (!editors[i].Save(controls[i], ref stMessage, ref failedControl))
                        {
                            tabs.SelectedIndex = i;
                            MessageBox.Show(dialog, stMessage, dialog.Text);
                            (failedControl ?? controls[i]).Focus();
                            return;
                        }
                    }
                    dialog.DialogResult = DialogResult.OK;
                };
                dialog.Controls.Add(tabs);
                dialog.Controls.Add(ok);
                dialog.ShowDialog(this);
            }
        }

        private void ShowMessages()
        {
            HostMessageStorage storage = ComponentModel.ComponentModel.Singleton.Create<IMessageStorage>() as HostMessageStorage;
            using (Form dialog = new Form { Text = "Messages", Size = new Size(900, 450), StartPosition = FormStartPosition.CenterParent })
            {
                ListBox list = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true };
                foreach (IMessageCategory category in storage?.Categories ?? new IMessageCategory[0])
                {
                    foreach (IMessage message in storage.GetMessages(category))
                        list.Items.Add(category + ": " + message.Text);
                }
                Button close = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
                dialog.Controls.Add(list);
                dialog.Controls.Add(close);
                dialog.CancelButton = close;
                dialog.ShowDialog(this);
            }
        }

        private void CompareWithStart()
        {
            Guid objectGuid = _bNavigatorActive || EditorViewInFront == null
                ? (_tree.SelectedNode?.Tag as Guid? ?? Guid.Empty)
                : EditorViewInFront.Editor.ObjectGuid;
            if (objectGuid == Guid.Empty || _nSnapshotHandle < 0 || !_objectManager.ExistsObject(_nSnapshotHandle, objectGuid))
            {
                MessageBox.Show(this, "Select an object that existed at start.", Text);
                return;
            }
            IMetaObjectStub stub = _objectManager.GetMetaObjectStub(PrimaryHandle, objectGuid);
            IEmbeddedDiffViewerFactory factory = ComponentModel.ComponentModel.Singleton.CreateAll<IEmbeddedDiffViewerFactory>()
                .FirstOrDefault(f => f.AcceptsObjectType(stub.ObjectType, new Type[0]));
            if (factory == null)
            {
                MessageBox.Show(this, "No compare view for " + stub.Name, Text);
                return;
            }
            foreach (IEditorView view in GetEditorViews())
                view.Editor.Save(true);
            bool? bEqual = ObjectComparison.CheckEquality(_objectManager.GetObjectToRead(PrimaryHandle, objectGuid).Object,
                _objectManager.GetObjectToRead(_nSnapshotHandle, objectGuid).Object, false, false, false);
            IEmbeddedDiffViewer viewer = factory.Create(PrimaryHandle, objectGuid, _nSnapshotHandle, objectGuid, false, false, false, "Current", "At start");
            string stVerdict = bEqual == true ? " (unchanged since start)" : bEqual == false ? " (changed since start)" : "";
            using (Form dialog = new Form { Text = "Compare " + stub.Name + stVerdict, Size = new Size(1000, 700), StartPosition = FormStartPosition.CenterParent })
            {
                Button accept = new Button { Text = "Accept changes", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                Button cancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
                viewer.Control.Dock = DockStyle.Fill;
                dialog.Controls.Add(viewer.Control);
                dialog.Controls.Add(accept);
                dialog.Controls.Add(cancel);
                dialog.CancelButton = cancel;
                viewer.Finish(dialog.ShowDialog(this) == DialogResult.OK);
            }
            foreach (IEditorView view in GetEditorViews())
                view.Editor.Reload();
        }

        private void ShowPrintPreview()
        {
            IPrintable printable = (ActiveView as IPrintable) ?? (EditorViewInFront as IPrintable);
            if (printable == null)
            {
                MessageBox.Show(this, "The active view cannot be printed.", Text);
                return;
            }
            List<Bitmap> pages = RenderPrintPages(printable);
            using (Form preview = new Form { Text = "Print preview - " + pages.Count + " page(s)", Size = new Size(900, 800), StartPosition = FormStartPosition.CenterParent })
            {
                FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, BackColor = Color.Gray };
                foreach (Bitmap page in pages)
                    panel.Controls.Add(new PictureBox { Image = page, Size = page.Size, Margin = new Padding(10) });
                Button close = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
                preview.Controls.Add(panel);
                preview.Controls.Add(close);
                preview.CancelButton = close;
                preview.ShowDialog(this);
            }
            foreach (Bitmap page in pages)
                page.Dispose();
        }

        /// <summary>
        /// The pages the printable's painter draws, each onto an A4 sheet in 1/100 inch (the unit of a printer's
        /// page) with margins of one inch.
        /// </summary>
        public static List<Bitmap> RenderPrintPages(IPrintable printable)
        {
            List<Bitmap> pages = new List<Bitmap>();
            IPrintPainter painter = printable.CreatePrintPainter(0, 0);
            bool bMorePages = painter != null;
            while (bMorePages)
            {
                Bitmap page = new Bitmap(827, 1169);
                using (Graphics g = Graphics.FromImage(page))
                {
                    g.Clear(Color.White);
                    bMorePages = painter.PrintPage(g, new Rectangle(100, 100, 627, 969), out int nConsumedHeight);
                }
                pages.Add(page);
            }
            return pages;
        }

        public bool ExistsInfoPanel(IEditorView view, object tag)
        {
            return FindInfoPanel(view, tag) != null;
        }

        public void AddInfoPanel(IEditorView view, string stText, Severity severity, EventHandler clickHandler, object tag)
        {
            Label label = new Label { Text = stText, Tag = tag, Dock = DockStyle.Top, AutoSize = false, Height = 24, TextAlign = ContentAlignment.MiddleLeft };
            label.BackColor = severity == Severity.Error ? Color.MistyRose : severity == Severity.Warning ? Color.LightYellow : Color.LightSteelBlue;
            if (clickHandler != null)
                label.Click += clickHandler;
            FindPage(view)?.Controls[InfoPanelsName].Controls.Add(label);
        }

        public void RemoveInfoPanel(IEditorView view, object tag)
        {
            FindInfoPanel(view, tag)?.Dispose();
        }

        private Label FindInfoPanel(IEditorView view, object tag)
        {
            return FindPage(view)?.Controls[InfoPanelsName].Controls.OfType<Label>().FirstOrDefault(l => Equals(l.Tag, tag));
        }

        /// <summary>The object tree as a view (the frame's ActiveView while it has the focus).</summary>
        private class NavigatorView : INavigatorControl
        {
            public NavigatorView(TreeView tree)
            {
                Control = tree;
            }

            public Control Control { get; }

            public Control[] Panes => null;

            public string Caption => "Project";

            public string Description => "The objects of the primary project";

            public Icon SmallIcon => null;

            public Icon LargeIcon => null;

            public DockingPosition DefaultDockingPosition => DockingPosition.Floating;

            public DockingPosition PossibleDockingPositions => DockingPosition.Floating;

            public bool CanExecuteStandardCommand(Guid commandGuid)
            {
                return false;
            }

            public void ExecuteStandardCommand(Guid commandGuid)
            {
            }
        }
    }
}
