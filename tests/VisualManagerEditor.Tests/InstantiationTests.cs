/*
 * Drives the instantiation page of the visualization manager's editor through its tree table view,
 * then saves and reads the stored instantiation settings back from the manager object. OpenPage
 * brings the page to the front. Row, Column and Names find cells by row name and column header,
 * and Edit starts the tree's own cell editors through reflection. The tests cover usage, instance
 * count and scaling with undo and redo, how client check cells cycle, how the tree follows objects
 * that are added, renamed or removed, and the deactivate-unused-visualizations command both on the
 * page and in batch mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualManagerEditor;
using PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor;
using PELTELOR.ElreVia.VisualObject;
using Xunit;
using PlugInGuids = PELTELOR.ElreVia.VisualManagerEditor.Guids;

namespace VisualManagerEditor.Tests
{
    public class InstantiationTests
    {
        /// <summary>
        /// Selects the tab whose Tag is the instantiation page; Single throws if there is no such
        /// tab or more than one. DoEvents handles pending window messages so the page has reacted
        /// to the tab change before it is returned.
        /// </summary>
        private static InstantiationEditorPage OpenPage(TestHost t, out IEditorView view)
        {
            view = t.Open(t.Sample.VisualManager);
            TabControl tabs = TestHost.Find<TabControl>(view.Control, "_tabControl");
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Tag is InstantiationEditorPage);
            Application.DoEvents();
            return (InstantiationEditorPage)tabs.SelectedTab.Tag;
        }

        private static TreeTableView Tree(InstantiationEditorPage page)
        {
            return TestHost.Find<TreeTableView>(page, "_ttv");
        }

        /// <summary>
        /// Flattens the tree depth first, each node before its descendants, so that lookups also
        /// find library rows nested under other nodes.
        /// </summary>
        private static IEnumerable<TreeTableViewNode> Rows(IEnumerable<TreeTableViewNode> nodes)
        {
            return nodes.SelectMany(n => new[] { n }.Concat(Rows(n.Nodes)));
        }

        /// <summary>
        /// Keeps only visualization nodes; unless bLibraries is set, only those with an empty
        /// LibraryDisplayName, which are the project's own visualizations (Main, Sub, Unused in the
        /// sample, but not the library's Keypad2).
        /// </summary>
        private static List<string> Names(InstantiationEditorPage page, bool bLibraries = false)
        {
            TreeTableView ttv = Tree(page);
            return Rows(ttv.Nodes).Select(n => ttv.GetModelNode(n)).OfType<InstantiationEditorNodeVisualization>()
                .Where(n => bLibraries || n.VisualizationIdentification.LibraryDisplayName == "").Select(n => n.Name).ToList();
        }

        /// <summary>
        /// A null name selects the default behaviour row; otherwise the named node with that name.
        /// Single throws when no row or several rows match.
        /// </summary>
        private static TreeTableViewNode Row(InstantiationEditorPage page, string stName)
        {
            TreeTableView ttv = Tree(page);
            return Rows(ttv.Nodes).Single(n => stName == null
                ? ttv.GetModelNode(n) is InstantiationEditorNodeDefaultBehaviour
                : (ttv.GetModelNode(n) as InstantiationEditorNodeNamed)?.Name == stName);
        }

        /// <summary>
        /// The index of the column with that header text, or -1 when there is none, which the
        /// rename and removal test uses to check that a removed client's column is gone.
        /// </summary>
        private static int Column(InstantiationEditorPage page, string stTitle)
        {
            return Tree(page).Columns.Select(c => c.Text).ToList().IndexOf(stTitle);
        }

        /// <summary>Clicks a client cell (row null: default behaviour) or types a text into a cell, as the view's editors do.</summary>
        private static void Edit(InstantiationEditorPage page, string stRow, string stColumn, string stText = null)
        {
            TreeTableView ttv = Tree(page);
            TreeTableViewNode node = Row(page, stRow);
            int nColumn = Column(page, stColumn);
            node.Focus(nColumn);
            // BeginEdit is not public, so it is called through reflection. NoImmediateChar starts
            // the edit without a typed key, and on a client check cell this alone acts as a click.
            typeof(TreeTableView).GetMethod("BeginEdit", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(ttv, new object[] { node, nColumn, TreeTableView.NoImmediateChar });
            // For text cells, writes into the only TextBox the editor has put on the view and
            // commits it with EndEdit(..., true).
            if (stText != null)
            {
                ttv.Controls.OfType<TextBox>().Single().Text = stText;
                node.EndEdit(nColumn, true);
            }
        }

        private static IVisualizationClientInstantiationStorage Storage(TestHost t)
        {
            return t.Read<IVisualManagerObject3>(t.Sample.VisualManager).VisualizationInstantiationStorage;
        }

        private static IVisualizationClientInstantiationExplicitEntry3 Entry(IVisualizationClientInstantiationStorage storage, int nProject, Guid visu, TestHost t)
        {
            // Entries of library visualizations are keyed by the library project's Id; the
            // project's own visualizations are keyed by an empty library name.
            string stLibrary = nProject == t.ProjectHandle ? "" : t.ObjectManager.GetProjectByHandle(nProject).Id;
            storage.TryGetEntry(new VisualObjectIdentification(stLibrary, visu, null), out IVisualizationClientInstantiationExplicitEntry entry);
            return (IVisualizationClientInstantiationExplicitEntry3)entry;
        }

        private static VisualizationClientInstantiationBehaviour Behaviour(TestHost t, Guid visu, Guid client)
        {
            var entry = Entry(Storage(t), t.ProjectHandle, visu, t);
            // A visualization with no explicit entry counts as UseDefault.
            return entry == null ? VisualizationClientInstantiationBehaviour.UseDefault : entry.GetBehaviourForClient(new VisualizationClientsReference(client));
        }

        private static Guid LibraryVisu(TestHost t, string stName)
        {
            // Single throws unless exactly one object in the sample library has this name.
            return t.ObjectManager.GetAllObjects(t.Sample.LibraryHandle).Single(g => t.ObjectManager.GetMetaObjectStub(t.Sample.LibraryHandle, g).Name == stName);
        }

        [Fact]
        public void VisualizationsTabStoresUsageInstancesAndScalingWithUndoRedo()
        {
            using (var t = new TestHost())
            {
                var page = OpenPage(t, out IEditorView view);
                Assert.Equal(new[] { "Main", "Sub", "Unused" }, Names(page));
                Assert.Contains("Keypad2", Names(page, true));

                Edit(page, "Unused", "TargetVisualization");
                Edit(page, "Keypad2", "Number of instances", "3");
                Edit(page, "Keypad2", "Scaling factor", "500");
                // Undo reverts only the last edit, the scaling factor, so the cell shows 1000
                // again; redo puts 500 back before the save.
                view.ExecuteStandardCommand(PlugInGuids.EditUndo);
                Assert.Equal(1000, Row(page, "Keypad2").CellValues[Column(page, "Scaling factor")]);
                view.ExecuteStandardCommand(PlugInGuids.EditRedo);
                ((IEditor)view).Save(true);

                var storage = Storage(t);
                var target = new VisualizationClientsReference(t.Sample.TargetVisualization);
                // Editing the TargetVisualization column gives that client its own settings, while
                // the web client still uses the default.
                Assert.False(storage.UseDefaultBehaviourForClient(target));
                Assert.True(storage.UseDefaultBehaviourForClient(new VisualizationClientsReference(t.Sample.WebVisualization)));
                Assert.Equal(VisualizationClientInstantiationBehaviour.Disabled, Behaviour(t, t.Sample.UnusedVisualization, t.Sample.TargetVisualization));
                var keypad = Entry(storage, t.Sample.LibraryHandle, LibraryVisu(t, "Keypad2"), t);
                Assert.Equal(3, keypad.NumberOfInstances);
                Assert.Equal(500, keypad.ScalingFactor);
            }
        }

        [Fact]
        public void ClientCellCyclesThroughDisabledAndDefaultAndOneUndoRestoresBoth()
        {
            using (var t = new TestHost())
            {
                var page = OpenPage(t, out IEditorView view);
                int nWeb = Column(page, "WebVisualization");
                var grayedChecked = SeveralCheckedStates.CheckGrayed | SeveralCheckedStates.Checked;
                // Grayed and checked marks a cell that follows the default row, which is checked
                // here.
                Assert.Equal(grayedChecked, Row(page, "Sub").CellValues[nWeb]);

                Edit(page, "Sub", "WebVisualization");
                // The first click on Sub leaves both Sub and the default row unchecked, while
                // Main, which followed the same default, becomes explicitly checked.
                Assert.Equal(SeveralCheckedStates.Unchecked, Row(page, "Sub").CellValues[nWeb]);
                Assert.Equal(SeveralCheckedStates.Unchecked, Row(page, null).CellValues[nWeb]);
                Assert.Equal(SeveralCheckedStates.Checked, Row(page, "Main").CellValues[nWeb]);
                Edit(page, "Sub", "WebVisualization");
                Assert.Equal(SeveralCheckedStates.Checked, Row(page, "Sub").CellValues[nWeb]);

                view.ExecuteStandardCommand(PlugInGuids.EditUndo);
                view.ExecuteStandardCommand(PlugInGuids.EditUndo);
                Assert.Equal(grayedChecked, Row(page, "Sub").CellValues[nWeb]);
                Assert.Equal(SeveralCheckedStates.Checked, Row(page, null).CellValues[nWeb]);
                Assert.False(view.CanExecuteStandardCommand(PlugInGuids.EditUndo));

                // A click on the default row gives RemoteTargetVisualization its own settings; the
                // web client stays on the default.
                Edit(page, null, "RemoteTargetVisualization");
                ((IEditor)view).Save(true);
                var storage = Storage(t);
                Assert.True(storage.UseDefaultBehaviourForClient(new VisualizationClientsReference(t.Sample.WebVisualization)));
                Assert.False(storage.UseDefaultBehaviourForClient(new VisualizationClientsReference(t.Sample.RemoteTargetVisualization)));
                Assert.Equal(VisualizationClientInstantiationBehaviour.UseDefault, Behaviour(t, t.Sample.SubVisualization, t.Sample.WebVisualization));
            }
        }

        [Fact]
        public void TreeFollowsAddedRenamedAndRemovedObjectsAndKeepsPendingEdits()
        {
            using (var t = new TestHost())
            {
                var page = OpenPage(t, out IEditorView view);
                Edit(page, "Unused", "TargetVisualization");

                Guid added = t.ObjectManager.AddObject(t.ProjectHandle, t.Sample.Application, Guid.NewGuid(), new VisualizationObject(), "Added", -1);
                // DoEvents lets the page handle the object manager's notifications before the tree
                // is inspected.
                Application.DoEvents();
                Assert.Contains("Added", Names(page));
                // Rebuilding the tree for the new object keeps the earlier pending edit on Unused.
                Assert.Equal(SeveralCheckedStates.Unchecked, Row(page, "Unused").CellValues[Column(page, "TargetVisualization")]);

                t.ObjectManager.RenameObject(t.ProjectHandle, added, "Renamed");
                t.ObjectManager.RemoveObject(t.ProjectHandle, t.Sample.SubVisualization);
                t.ObjectManager.RemoveObject(t.ProjectHandle, t.Sample.WebVisualization);
                Application.DoEvents();
                Assert.Equal(new[] { "Main", "Renamed", "Unused" }, Names(page));
                // Removing the WebVisualization client object also removes its column.
                Assert.Equal(-1, Column(page, "WebVisualization"));

                // The Disabled behaviour from the pending edit is readable from the manager even
                // though this test never calls Save.
                Assert.Equal(VisualizationClientInstantiationBehaviour.Disabled, Behaviour(t, t.Sample.UnusedVisualization, t.Sample.TargetVisualization));
            }
        }

        [Fact]
        public void DeactivateUnusedVisualizationsSetsOnlyUnreferencedToNotUsedUndoably()
        {
            using (var t = new TestHost())
            {
                var page = OpenPage(t, out IEditorView view);
                var command = t.Host.Engine.CommandManager.Commands.OfType<DeactivateUnusedVisualizationsCommand>().Single();
                // IsVisible(true) holds here, with the instantiation page in front; in the next
                // test, where the page is not selected, it is false.
                Assert.True(command.IsVisible(true));
                Assert.False(command.IsVisible(false));

                command.ExecuteBatch(command.CreateBatchArguments());
                int nTarget = Column(page, "TargetVisualization");
                // Only Unused, which no other visualization references, loses the check; the
                // referenced Sub stays checked.
                Assert.Equal(SeveralCheckedStates.Unchecked, Row(page, "Unused").CellValues[nTarget]);
                Assert.Equal(SeveralCheckedStates.Checked, Row(page, "Sub").CellValues[nTarget]);
                ((IEditor)view).Save(true);

                var storage = Storage(t);
                var target = new VisualizationClientsReference(t.Sample.TargetVisualization);
                Assert.False(storage.UseDefaultBehaviourForClient(target));
                // The command stores Never, not the Disabled a manual click stores, and Main and
                // Sub keep UseDefault.
                Assert.Equal(VisualizationClientInstantiationBehaviour.Never, Behaviour(t, t.Sample.UnusedVisualization, t.Sample.TargetVisualization));
                Assert.Equal(VisualizationClientInstantiationBehaviour.UseDefault, Behaviour(t, t.Sample.SubVisualization, t.Sample.TargetVisualization));
                Assert.Equal(VisualizationClientInstantiationBehaviour.UseDefault, Behaviour(t, t.Sample.MainVisualization, t.Sample.TargetVisualization));

                // One undo reverts the whole command, so the target client returns to the default.
                view.ExecuteStandardCommand(PlugInGuids.EditUndo);
                ((IEditor)view).Save(true);
                Assert.True(Storage(t).UseDefaultBehaviourForClient(target));
                Assert.Equal(VisualizationClientInstantiationBehaviour.UseDefault, Behaviour(t, t.Sample.UnusedVisualization, t.Sample.TargetVisualization));
            }
        }

        [Fact]
        public void DeactivateUnusedVisualizationsRefusesWrongArgumentsAndReplaysOnTheNamedManagersPage()
        {
            using (var t = new TestHost())
            {
                var view = t.Open(t.Sample.VisualManager);
                var command = t.Host.Engine.CommandManager.Commands.OfType<DeactivateUnusedVisualizationsCommand>().Single();
                Assert.False(command.IsVisible(true));
                string[] arguments = command.CreateBatchArguments();
                // Without the page in front, the proposed argument is the empty Guid; running the
                // command with it changes nothing, so after the save the manager still has no
                // instantiation storage.
                Assert.Equal(new[] { Guid.Empty.ToString() }, arguments);
                command.ExecuteBatch(arguments);
                // The batch form takes exactly one argument; zero or two throw.
                Assert.Throws<BatchTooFewArgumentsException>(() => command.ExecuteBatch(new string[0]));
                Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "a", "b" }));
                ((IEditor)view).Save(true);
                Assert.Null(Storage(t));

                // A batch replay for the manager while its Settings page (or another view) is in front.
                t.Open(t.Sample.TargetVisualization);
                // Given the manager's Guid, the command acts on that manager even though another
                // view is in front, and the Never result is kept after saving.
                command.ExecuteBatch(new[] { t.Sample.VisualManager.ToString() });
                ((IEditor)view).Save(true);
                Assert.Equal(VisualizationClientInstantiationBehaviour.Never, Behaviour(t, t.Sample.UnusedVisualization, t.Sample.TargetVisualization));
            }
        }
    }
}
