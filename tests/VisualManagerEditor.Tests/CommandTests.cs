/*
 * Tests for the visualization commands registered in the host's command manager: making colour
 * variables fully opaque, the variable list view and switching that view from its flat list to its
 * tree. The helpers find a command by its type, run it the way the menu does, collect the values
 * of the basic type nodes of each element's description tree, and read the messages of the visual
 * message category for the test project. The variable list tests work on the single
 * VariableListView instance and close it in a finally block, so the next test starts without an
 * open window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualManagerEditor;
using PELTELOR.ElreVia.VisualObject;
using Xunit;
using HostComponentModel = PELTELOR.ElreVia.Core.ComponentModel.ComponentModel;

namespace VisualManagerEditor.Tests
{
    public class CommandTests
    {
        /// <summary>
        /// Single throws when the command manager holds no command of type T or more than one, so
        /// every caller also proves that the command is registered exactly once.
        /// </summary>
        private static T Command<T>(TestHost t) where T : IStandardCommand
        {
            return t.Host.Engine.CommandManager.Commands.OfType<T>().Single();
        }

        /// <summary>As the frame's Commands menu: offered when visible and enabled, then batch arguments and execution.</summary>
        private static void Run(IStandardCommand command)
        {
            Assert.True(command.IsVisible(false));
            Assert.True(command.Enabled);
            command.ExecuteBatch(command.CreateBatchArguments());
            // DoEvents processes the window messages that the command queued before the asserts
            // run.
            Application.DoEvents();
        }

        /// <summary>
        /// The values are listed element by element, in the order of the visualization's element
        /// list. An element without a description tree adds nothing.
        /// </summary>
        private static List<object> Colors(TestHost t, Guid visualization)
        {
            var values = new List<object>();
            foreach (IVisualElem element in t.Read<IVisualObject>(visualization).VisualElemList)
                Collect(element.DescriptionTree?.TypeNodes ?? new ITypeNode[0], values);
            return values;
        }

        /// <summary>
        /// This is a depth-first walk: the node's own value comes first, then the values of its
        /// children in index order 0 to ChildCount-1. Only basic type nodes add a value.
        /// </summary>
        private static void Collect(IEnumerable<ITypeNode> nodes, List<object> values)
        {
            foreach (ITypeNode node in nodes)
            {
                if (node is IBasicTypeNode basic)
                    values.Add(basic.Value);
                Collect(Enumerable.Range(0, node.ChildCount).Select(node.GetChild), values);
            }
        }

        private static List<IMessage> Messages(TestHost t)
        {
            // Messages are filtered by the test's project handle, so messages that other projects
            // put into the same storage are not counted.
            var category = HostComponentModel.Singleton.Create<IMessageCategory>("VisualMessageCategoryProvider");
            return t.Host.MessageStorage.GetMessages(category).Where(m => m.ProjectHandle == t.ProjectHandle).ToList();
        }

        private static IVisualizationVariableInfo Info(TreeTableViewNode node)
        {
            // The model node behind the view row is cast to VariableListNodeBase. Any other kind
            // of model node throws InvalidCastException.
            return ((VariableListNodeBase)node.View.GetModelNode(node)).VisualizationVariableInfo;
        }

        /// <summary>
        /// After the command runs, each numeric colour in Main has alpha FF, and each expression
        /// colour is wrapped as "16#FF000000 OR (...)". That gives six messages, five of them for
        /// Main. One message ends with the decimal form of 0xFF112233, which is 4278190080 +
        /// 1122867 = 4279312947, because appending a uint to a string writes it in decimal.
        /// </summary>
        [Fact]
        public void SetColorVariablesFullOpaqueMakesEveryColourOpaqueStoresAndReports()
        {
            using (var t = new TestHost())
            {
                Run(Command<SetColorVariablesFullOpaqueCommand>(t));

                Assert.Equal(new object[] { 0xFFFF0000u, 0xFF00FF00u, "16#FF000000 OR (PLC_PRG.dwAlarm)", 0xFFFFFFFFu, 0xFF112233u },
                    Colors(t, t.Sample.MainVisualization));
                Assert.Equal(new object[] { "16#FF000000 OR (PLC_PRG.dwAlarm)" }, Colors(t, t.Sample.SubVisualization));
                var messages = Messages(t);
                Assert.Equal(6, messages.Count);
                Assert.Equal(5, messages.Count(m => m.ObjectGuid == t.Sample.MainVisualization));
                Assert.Contains(messages, m => m.Text.EndsWith(": " + 0xFF112233u));
            }
        }

        [Fact]
        public void SetColorVariablesFullOpaqueLeavesOpaqueColoursAndTakesTheApplicationOfABatchArgument()
        {
            using (var t = new TestHost())
            {
                var command = Command<SetColorVariablesFullOpaqueCommand>(t);
                // A null argument array throws ArgumentNullException. A string that does not parse
                // as a Guid throws FormatException.
                Assert.Throws<ArgumentNullException>(() => command.ExecuteBatch(null));
                Assert.Throws<FormatException>(() => command.ExecuteBatch(new[] { "no guid" }));
                var stored = new List<Guid>();
                ObjectModifiedEventHandler onStored = (s, e) => stored.Add(e.ObjectGuid);
                // The handler records every object stored while the command runs, so the test can
                // check which visualizations were written.
                t.ObjectManager.ObjectModified += onStored;

                // The argument names Unused, which has no colours; its application's visualizations are all done.
                command.ExecuteBatch(new[] { t.Sample.UnusedVisualization.ToString() });
                // The handler is removed first, so the second run below is not recorded.
                t.ObjectManager.ObjectModified -= onStored;
                Assert.Equal(new[] { t.Sample.MainVisualization, t.Sample.SubVisualization }.OrderBy(g => g), stored.OrderBy(g => g));
                // An empty argument array runs the command again, over the visualizations the
                // first run already made opaque.
                command.ExecuteBatch(new string[0]);

                var colors = Colors(t, t.Sample.MainVisualization);
                // Filtering to uint leaves the numeric colours of the second run unchanged. The
                // expression is wrapped a second time, which is why it is read separately at index
                // 2.
                Assert.Equal(new object[] { 0xFFFF0000u, 0xFF00FF00u, 0xFFFFFFFFu, 0xFF112233u }, colors.OfType<uint>().Cast<object>());
                Assert.Equal("16#FF000000 OR (16#FF000000 OR (PLC_PRG.dwAlarm))", colors[2]);
            }
        }

        /// <summary>
        /// The command is run with Sub's editor in front. The list shows five tags in all. Sub
        /// comes first and is expanded, followed by Main and Unused, and Main's columns 3 and 4
        /// show "4" and "5".
        /// </summary>
        [Fact]
        public void VariableListShowsTheVariablesFiltersAndOpensTheElement()
        {
            using (var t = new TestHost())
            {
                t.Open(t.Sample.SubVisualization);
                Run(Command<VariableListViewCommand>(t));
                var view = VariableListView.GetInstance;
                try
                {
                    var ttv = TestHost.Find<TreeTableView>(view, "_ttvVariableList");
                    Assert.Equal("Total number of tags: 5", TestHost.Find<Label>(view, "_labelTotalTags").Text);
                    Assert.Equal(new[] { "Sub", "Main", "Unused" }, ttv.Nodes.Select(n => Info(n).VisualizationPath));
                    Assert.True(ttv.Nodes[0].Expanded);
                    var main = ttv.Nodes[1];
                    Assert.Equal(new object[] { "4", "5" }, new[] { main.View.GetModelNode(main).GetValue(3), main.View.GetModelNode(main).GetValue(4) });
                    // Running the command again keeps the same three visualizations. The order is
                    // sorted before comparing, so only the set is checked.
                    Run(Command<VariableListViewCommand>(t));
                    Assert.Equal(new[] { "Main", "Sub", "Unused" }, ttv.Nodes.Select(n => Info(n).VisualizationPath).OrderBy(p => p));

                    // The filter "rTemp" switches the view to the flat list, where one row is
                    // left. Its first column gives the element name and, in brackets, its
                    // visualization.
                    TestHost.Find<TextBoxCue>(view, "_filter").Text = "rTemp";
                    Assert.True(view.FlattenView);
                    var row = Assert.Single(ttv.Nodes);
                    Assert.Equal("GenElemInst_3 (Main)", row.View.GetModelNode(row).GetValue(0));

                    // A left double click on the row opens Main's editor. The selection position
                    // it sets decodes to element number 3.
                    VariableListViewUtilities.OnTtvDoubleClicked(ttv, new TreeTableViewMouseEventArgs(MouseButtons.Left, 2, 0, 0, 0, row, 0));
                    var editor = t.Frame.EditorViewInFront;
                    Assert.Equal(t.Sample.MainVisualization, editor.Editor.ObjectGuid);
                    editor.GetSelection(out long position, out int length);
                    var selected = new VisualSourcePosition { Position = position };
                    Assert.True(selected.IsElementPosition);
                    Assert.Equal(3, selected.ElementNumber);
                }
                finally
                {
                    view.Close();
                }
            }
        }

        /// <summary>
        /// The filter "gCounter" leaves two rows. The chosen row is the one whose parent is of the
        /// VarCopy type, which is a variable inside a frame.
        /// </summary>
        [Fact]
        public void SwitchToTreeViewSelectsTheFlatListsItemInTheTree()
        {
            using (var t = new TestHost())
            {
                t.Open(t.Sample.MainVisualization);
                Run(Command<VariableListViewCommand>(t));
                var view = VariableListView.GetInstance;
                try
                {
                    var ttv = TestHost.Find<TreeTableView>(view, "_ttvVariableList");
                    TestHost.Find<TextBoxCue>(view, "_filter").Text = "gCounter";
                    Assert.Equal(2, ttv.Nodes.Count);
                    var inFrame = ttv.Nodes.Single(n => Info(n).Parent.VariableType == VisualizationVariableInfoType.VarCopy);
                    VariableListViewUtilities.RemoveSelection(ttv);
                    inFrame.Selected = true;
                    // The focus helper is told that the list has focus. This is what the command
                    // checks for when IsVisible(true) is asserted below.
                    VariableTagsViewFocusHelper.ViewGotFocus(ttv, EventArgs.Empty);

                    var command = Command<SwitchToTreeViewCommand>(t);
                    Assert.True(command.IsVisible(true));
                    command.ExecuteBatch(command.CreateBatchArguments());

                    // After the switch the tree view is shown with Main first. Main and its frame
                    // node are both expanded, and the same variable is selected inside the frame.
                    Assert.False(view.FlattenView);
                    var main = ttv.Nodes[0];
                    Assert.Equal("Main", Info(main).VisualizationPath);
                    var frame = main.Nodes.Single(n => Info(n).VariableType == VisualizationVariableInfoType.VarCopy);
                    Assert.True(main.Expanded && frame.Expanded);
                    var selected = frame.Nodes.Single(n => n.Selected);
                    Assert.Equal("GVL.gCounter", Info(selected).VariableName);
                }
                finally
                {
                    // The focus state in VariableTagsViewFocusHelper is static, so it is reset
                    // here and does not carry over into other tests.
                    VariableTagsViewFocusHelper.ViewLostFocus(null, EventArgs.Empty);
                    view.Close();
                }
            }
        }

        [Fact]
        public void VariableListFilterNeedsTwoCharactersColumnsSortRefreshRereadsAndOneWindowClosesWithTheProject()
        {
            using (var t = new TestHost())
            {
                var command = Command<VariableListViewCommand>(t);
                // Before any editor is opened the command is not offered.
                Assert.False(command.IsVisible(false));
                t.Open(t.Sample.UnusedVisualization);
                Run(command);
                var view = VariableListView.GetInstance;
                var ttv = TestHost.Find<TreeTableView>(view, "_ttvVariableList");
                var filter = TestHost.Find<TextBoxCue>(view, "_filter");

                // A filter of one character keeps the tree with its three visualizations. Two
                // characters already switch to the flat list, and an empty filter is set before
                // sorting.
                filter.Text = "r";
                Assert.False(view.FlattenView);
                Assert.Equal(3, ttv.Nodes.Count);
                filter.Text = "rT";
                Assert.True(view.FlattenView);
                filter.Text = "";

                // OnColumnClicked is private, so it is called by reflection.
                var onColumnClicked = typeof(VariableListView).GetMethod("OnColumnClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                // The first click on column 4 gives the order Unused, Sub, Main, and a second
                // click on the same column reverses it.
                onColumnClicked.Invoke(view, new object[] { ttv, new ColumnClickEventArgs(4) });
                Assert.Equal(new[] { "Unused", "Sub", "Main" }, ttv.Nodes.Select(n => Info(n).VisualizationPath));
                onColumnClicked.Invoke(view, new object[] { ttv, new ColumnClickEventArgs(4) });
                Assert.Equal(new[] { "Main", "Sub", "Unused" }, ttv.Nodes.Select(n => Info(n).VisualizationPath));

                // An element with one expression is added to Unused and stored. The Refresh menu
                // item then reads the project again, so the tag count rises from 5 to 6.
                var mo = t.ObjectManager.GetObjectToModify(t.ProjectHandle, t.Sample.UnusedVisualization);
                ((VisualizationObject)mo.Object).AddElement(new VisualElement(2, "Lamp", "GenElemInst_2").SetExpression("Value", "PLC_PRG.xNew"));
                t.ObjectManager.SetObject(mo, true);
                TestHost.Find<MenuStrip>(view, "menuStrip1").Items["_btnRefresh"].PerformClick();
                Assert.Equal("Total number of tags: 6", TestHost.Find<Label>(view, "_labelTotalTags").Text);

                // Running the command again with Sub in front reuses the open window and puts Sub
                // first.
                t.Open(t.Sample.SubVisualization);
                Run(command);
                Assert.Same(view, VariableListView.GetInstance);
                Assert.Equal("Sub", Info(ttv.Nodes[0]).VisualizationPath);

                // Building the sample project again into the host closes the single window and
                // disposes it.
                ExampleHost.SampleProject.Build(t.Host);
                Application.DoEvents();
                Assert.False(VariableListView.OneInstanceVisible);
                Assert.True(view.IsDisposed);
            }
        }
    }
}
