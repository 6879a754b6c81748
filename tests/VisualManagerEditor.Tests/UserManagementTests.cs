/*
 * xUnit tests drive the visualization user management page of a visual manager editor through its
 * real controls, then save the editor and read the stored object back to check groups, users,
 * settings and text-list entries. Helpers find controls by name, set cell values through the tree
 * table's model nodes, run standard commands and pump window messages after each step so the page
 * has reacted before the next one. Prompts are answered from a queue on the host's message
 * service, and shown messages are recorded there by key. Each test builds its own TestHost and
 * disposes it at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualManagerEditor;
using PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace VisualManagerEditor.Tests
{
    public class UserManagementTests
    {
        /// <summary>
        /// The page object is kept in the Tag of its tab; Single fails the test if there is no such
        /// tab or more than one. Selecting the tab and pumping messages lets the page load before
        /// it is used.
        /// </summary>
        private static VisuUserManagementPage Page(IEditorView view)
        {
            TabControl tabs = TestHost.Find<TabControl>(view.Control, "_tabControl");
            TabPage page = tabs.TabPages.Cast<TabPage>().Single(p => p.Tag is VisuUserManagementPage);
            tabs.SelectedTab = page;
            Application.DoEvents();
            return (VisuUserManagementPage)page.Tag;
        }

        private static void Click(Control page, string stButton)
        {
            TestHost.Find<Button>(page, stButton).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Asserts that the command is enabled first, so a disabled command fails the test instead
        /// of doing nothing.
        /// </summary>
        private static void Command(IEditorView view, Guid command)
        {
            Assert.True(view.CanExecuteStandardCommand(command));
            view.ExecuteStandardCommand(command);
            Application.DoEvents();
        }

        private static void SelectTab(Control page, string stTab)
        {
            TabControl tabs = TestHost.Find<TabControl>(page, "_tcVisuUserManagement");
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Name == stTab);
            Application.DoEvents();
        }

        /// <summary>
        /// A default Guid means the sample's main visual manager. This reads the stored object, so
        /// tests save the editor before calling it.
        /// </summary>
        private static IVisuUserManagement Stored(TestHost t, Guid manager = default(Guid))
        {
            return t.Read<IVisualManagerObject5>(manager == Guid.Empty ? t.Sample.VisualManager : manager).VisuUserMgmt;
        }

        private static TreeTableViewNode Row(Control page, string stTable, int nRow)
        {
            TreeTableView ttv = TestHost.Find<TreeTableView>(page, stTable);
            // A negative index counts back from the end: with 5 rows, -1 gives row 4, the last
            // row. Adding a name there appends a new entry.
            return ttv.Nodes[nRow < 0 ? ttv.Nodes.Count + nRow : nRow];
        }

        private static void Edit(Control page, string stTable, int nRow, int nColumn, object value)
        {
            TreeTableViewNode node = Row(page, stTable, nRow);
            // Writes straight into the model node, as an accepted cell edit would, without opening
            // an in-place editor.
            node.View.GetModelNode(node).SetValue(nColumn, value);
            Application.DoEvents();
        }

        private static void Select(Control page, string stTable, int nRow)
        {
            TreeTableView ttv = TestHost.Find<TreeTableView>(page, stTable);
            // Clears the old selection so only the given row is selected.
            ttv.DeselectAll();
            Row(page, stTable, nRow).Selected = true;
            Application.DoEvents();
        }

        private static IconLabelTreeTableViewCellData Name(string stName)
        {
            return new IconLabelTreeTableViewCellData(null, stName);
        }

        /// <summary>
        /// Opens the main visual manager and creates the default user management, which has groups
        /// Admin, Service, Operator and None and users Admin, Service and Operator.
        /// </summary>
        private static VisuUserManagementPage OpenWithDefault(TestHost t, out IEditorView view)
        {
            view = t.Open(t.Sample.VisualManager);
            VisuUserManagementPage page = Page(view);
            Click(page, "_btCreateDefaultUserMgmt");
            return page;
        }

        [Fact]
        public void CreateDefaultUserManagementAndDeleteItUndoably()
        {
            using (var t = new TestHost())
            {
                var view = t.Open(t.Sample.VisualManager);
                var page = Page(view);
                // The runtime-based create button is hidden for this visual manager.
                Assert.False(TestHost.Find<Button>(page, "_btCreateDefaultUserMgmtRts").Visible);
                Click(page, "_btCreateDefaultUserMgmt");

                IVisuUserManagement um = Stored(t);
                Assert.False(((IVisuUserManagement4)um).RtsBased);
                Assert.Equal(new[] { "Admin", "Service", "Operator", "None" }, um.GetGroups().Select(g => g.Name));
                // The default Admin password is the hash that GetMD5Hash gives for the text Admin.
                Assert.Equal(um.GetMD5Hash("Admin"), um.GetUser()["Admin"].Password);
                Assert.Equal(new[] { "Admin" }, um.GetGroups()["Admin"].GetAllUserMembers(um.GetUser()).Select(u => u.Name));
                // Group names are also added as rows of the sample text list.
                Assert.NotNull(t.Read<TextListObject>(t.Sample.TextList).FindRow("Service"));

                // The first delete gets No and must leave the management in place; the second gets
                // Yes and deletes it.
                t.Host.MessageService.PromptAnswers.Enqueue(PromptResult.No);
                Click(page, "_btDelete");
                t.Host.MessageService.PromptAnswers.Enqueue(PromptResult.Yes);
                Click(page, "_btDelete");
                Assert.True(TestHost.Find<Button>(page, "_btCreateEmptyUserMgmt").Visible);
                ((IEditor)view).Save(true);
                // After the delete is saved, the visual manager stores no user management at all.
                Assert.Null(Stored(t));

                t.Host.MessageService.PromptAnswers.Enqueue(PromptResult.Yes);
                Click(page, "_btCreateEmptyUserMgmt");
                Click(page, "_btDelete");
                // Undoing the delete brings back the empty management, which holds only the None
                // group.
                Command(view, Guids.EditUndo);
                Assert.False(TestHost.Find<Button>(page, "_btCreateEmptyUserMgmt").Visible);
                ((IEditor)view).Save(true);
                Assert.Equal(new[] { "None" }, Stored(t).GetGroups().Select(g => g.Name));

                t.Host.MessageService.PromptAnswers.Enqueue(PromptResult.Yes);
                Click(page, "_btDelete");
                ((IEditor)view).Save(true);
                // After the saved delete, undoing this create leaves nothing stored again.
                Click(page, "_btCreateEmptyUserMgmt");
                Command(view, Guids.EditUndo);
                ((IEditor)view).Save(true);
                Assert.Null(Stored(t));
            }
        }

        [Fact]
        public void CreateRuntimeBasedUserManagementWhereTheRuntimeAllowsIt()
        {
            using (var t = new TestHost())
            {
                // This visual manager uses the runtime-based variant, so only the runtime create
                // button is visible.
                var view = t.Open(t.Sample.RtsVisualManager);
                var page = Page(view);
                Assert.False(TestHost.Find<Button>(page, "_btCreateDefaultUserMgmt").Visible);
                Click(page, "_btCreateDefaultUserMgmtRts");

                IVisuUserManagement um = Stored(t, t.Sample.RtsVisualManager);
                Assert.True(((IVisuUserManagement4)um).RtsBased);
                Assert.Equal(new[] { "Administrator", "Service", "Operator", "None" }, um.GetGroups().Select(g => g.Name));
                // The runtime-based default has different group names and no users, and the Users
                // tab is removed.
                Assert.Equal(0, um.GetNumberofUsers());
                Assert.Equal("VisuUserManagement.VUM_LoginVisualization", ((IWebVisualizationViewSettings7)t.Read<IWebVisualizationObject>(t.Sample.RtsWebVisualization).ViewSettings).LoginVisu);
                // OptionsHelper holds static options shared by all tests; the assembly attribute
                // in TestHost.cs turns off parallel runs so tests do not overwrite each other's
                // values.
                Assert.Equal(VisuUserDataDownload.Always, PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement.OptionsHelper.UserDataDownload);
                Assert.DoesNotContain(TestHost.Find<TabControl>(page, "_tcVisuUserManagement").TabPages.Cast<TabPage>(), p => p.Name == "_tabUsers");

                // Row 1 is the Service group; its mapping column is stored as MappedGroupName.
                Edit(page, "_ttvGroups", 1, VisuGroupNode.COLIDX_MAPPING_RTS, "Maintainers");
                ((IEditor)view).Save(true);
                Assert.Equal("Maintainers", ((IVisuGroup2)Stored(t, t.Sample.RtsVisualManager).GetGroups()["Service"]).MappedGroupName);
            }
        }

        [Fact]
        public void EditGroupsWithUndoAndRedo()
        {
            using (var t = new TestHost())
            {
                IEditorView view;
                var page = OpenWithDefault(t, out view);
                // Guests is appended as row 4, after None; the edits to row 4 below all apply to
                // Guests.
                Edit(page, "_ttvGroups", -1, VisuGroupNode.COLIDX_NAME, Name("Guests"));
                Edit(page, "_ttvGroups", 4, VisuGroupNode.COLIDX_AUTOLOGOFF, true);
                // One LogOffTimeInput is reused for both time edits; AcceptEdit turns its current
                // text and unit into the cell value.
                var input = new LogOffTimeInput(10, TimeUnit.Minutes);
                TestHost.Find<TextBox>(input, "_timeValue").Text = "30";
                // Unit index 1 is stored as Seconds, as the check on Guests shows; index 2 below
                // gives Milliseconds.
                TestHost.Find<ComboBox>(input, "_timeUnit").SelectedIndex = 1;
                TreeTableView groups = TestHost.Find<TreeTableView>(page, "_ttvGroups");
                Edit(page, "_ttvGroups", 4, VisuGroupNode.COLIDX_LOGOFFTIME, groups.Model.GetColumnEditor(VisuGroupNode.COLIDX_LOGOFFTIME).AcceptEdit(groups.Nodes[4], input));
                TestHost.Find<TextBox>(input, "_timeValue").Text = "500";
                TestHost.Find<ComboBox>(input, "_timeUnit").SelectedIndex = 2;
                // Row 2 is the Operator group, which gets 500 milliseconds.
                Edit(page, "_ttvGroups", 2, VisuGroupNode.COLIDX_LOGOFFTIME, groups.Model.GetColumnEditor(VisuGroupNode.COLIDX_LOGOFFTIME).AcceptEdit(groups.Nodes[2], input));
                Edit(page, "_ttvGroups", 4, VisuGroupNode.COLIDX_RIGHTCHANGEUSER, true);
                Edit(page, "_ttvGroups", 4, VisuGroupNode.COLIDX_DESCRIPTION, "visitors");
                // Renames the Service group; the Service user's group follows the new name.
                Edit(page, "_ttvGroups", 1, VisuGroupNode.COLIDX_NAME, Name("Maintenance"));
                Select(page, "_ttvGroups", 4);
                // Moving Guests up puts it before None. Admin is then deleted, and undo plus redo
                // leave it deleted, giving Maintenance, Operator, Guests, None.
                Click(page, "_buttonGroupUp");
                Select(page, "_ttvGroups", 0);
                Command(view, Guids.EditDelete);
                Command(view, Guids.EditUndo);
                Command(view, Guids.EditRedo);
                ((IEditor)view).Save(true);

                IVisuUserManagement um = Stored(t);
                Assert.Equal(new[] { "Maintenance", "Operator", "Guests", "None" }, um.GetGroups().Select(g => g.Name));
                IVisuGroup guests = um.GetGroups()["Guests"];
                Assert.True(guests.AutoLogOff);
                Assert.Equal(30, guests.LogOffTimeValue);
                Assert.Equal(TimeUnit.Seconds, guests.LogOffTimeUnit);
                Assert.Equal(500, um.GetGroups()["Operator"].LogOffTimeValue);
                Assert.Equal(TimeUnit.Milliseconds, um.GetGroups()["Operator"].LogOffTimeUnit);
                Assert.True(guests.RightToChangeUser);
                Assert.Equal("visitors", guests.Description);
                Assert.Equal("Maintenance", um.GetUser()["Service"].Group);
                Assert.NotNull(t.Read<TextListObject>(t.Sample.TextList).FindRow("Guests"));
                Assert.NotNull(t.Read<TextListObject>(t.Sample.TextList).FindRow("Maintenance"));
            }
        }

        private static void Invoke(object target, string stMethod)
        {
            // Calls a non-public handler by name with a null sender, so a dialog's OK logic runs
            // without showing the dialog modally. GetMethod returns null for an unknown name, and
            // Invoke then throws.
            target.GetType().GetMethod(stMethod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { null, EventArgs.Empty });
        }

        [Fact]
        public void EditUsersWithUndoAndRedo()
        {
            using (var t = new TestHost())
            {
                IEditorView view;
                var page = OpenWithDefault(t, out view);
                SelectTab(page, "_tabUsers");
                // Jane is appended as row 3, after the three default users.
                Edit(page, "_ttvUsers", -1, VisuUserNode.COLIDX_LOGIN_NAME, Name("Jane"));
                Edit(page, "_ttvUsers", 3, VisuUserNode.COLIDX_FULL_NAME, "Jane Doe");

                var user = (VisuUserNode)Row(page, "_ttvUsers", 3).View.GetModelNode(Row(page, "_ttvUsers", 3));
                using (var password = new PasswordInputWindow(user.User.Password))
                {
                    TestHost.Find<TextBox>(password, "textBox_pw1").Text = "secret";
                    TestHost.Find<TextBox>(password, "textBox_pw2").Text = "secret";
                    Invoke(password, "Ok_Click");
                    Assert.True(password.PwHasChanged());
                    // The new password is hashed with the page's own user management before it is
                    // written to the cell.
                    Edit(page, "_ttvUsers", 3, VisuUserNode.COLIDX_PASSWORD, page.GetUserMgmt(false).GetMD5Hash(password.Password));
                }
                // Service starts checked in the dialog, and checking row 2 adds Operator, so
                // Groups becomes Service and Operator.
                using (var assign = new AssignGroupsToUserDialog(new List<string> { "Admin", "Service", "Operator" }, new List<bool> { false, true, false }))
                {
                    TreeTableView groups = TestHost.Find<TreeTableView>(assign, "_ttvGroups");
                    groups.GetModelNode(groups.Nodes[2]).SetValue(GroupsNode.COLIDX_SELECTED, true);
                    Edit(page, "_ttvUsers", 3, VisuUserNode.COLIDX_GROUP, assign.SelectedGroups);
                }
                Edit(page, "_ttvUsers", 3, VisuUserNode.COLIDX_DEACTIVE, true);
                Edit(page, "_ttvUsers", 3, VisuUserNode.COLIDX_DESCRIPTION, "night shift");
                Select(page, "_ttvUsers", 3);
                // Moving Jane up puts her before Operator; deleting Admin at row 0, then undo and
                // redo, leaves Service, Jane, Operator.
                Click(page, "_buttonUserUp");
                Select(page, "_ttvUsers", 0);
                Command(view, Guids.EditDelete);
                Command(view, Guids.EditUndo);
                Command(view, Guids.EditRedo);
                ((IEditor)view).Save(true);

                IVisuUserManagement um = Stored(t);
                Assert.Equal(new[] { "Service", "Jane", "Operator" }, um.GetUser().Select(u => u.Name));
                var jane = (IVisuUser2)um.GetUser()["Jane"];
                Assert.Equal("Jane Doe", jane.FullName);
                Assert.Equal(um.GetMD5Hash("secret"), jane.Password);
                Assert.Equal(new[] { "Service", "Operator" }, jane.Groups);
                Assert.True(jane.IsDeactivated);
                Assert.Equal("night shift", jane.Description);
                // Group membership is derived from the users, so the Service group now lists both
                // users that name it, and Admin has no members.
                Assert.Equal(new[] { "Service", "Jane" }, um.GetGroups()["Service"].GetAllUserMembers(um.GetUser()).Select(u => u.Name));
                Assert.Empty(um.GetGroups()["Admin"].GetAllUserMembers(um.GetUser()));
            }
        }

        [Fact]
        public void EditLoginSettingsAndOptions()
        {
            using (var t = new TestHost())
            {
                IEditorView view;
                var page = OpenWithDefault(t, out view);
                SelectTab(page, "_tabSettings");
                // The trial count stays disabled until login restrictions are switched on.
                Assert.False(TestHost.Find<NumericUpDown>(page, "_numLoginMaxTrials").Enabled);
                TestHost.Find<CheckBox>(page, "_cbLoginSettings").Checked = true;
                Assert.True(TestHost.Find<NumericUpDown>(page, "_numLoginMaxTrials").Enabled);
                TestHost.Find<NumericUpDown>(page, "_numLoginMaxTrials").Value = 5;
                TestHost.Find<RadioButton>(page, "_rbLoginTime").Checked = true;
                TestHost.Find<NumericUpDown>(page, "_numLoginDeactivationTime").Value = 15;
                TestHost.Find<CheckBox>(page, "_cbChangeToStartVisuAtLogout").Checked = true;
                TestHost.Find<RadioButton>(page, "_radNeverDownloadUser").Checked = true;
                TestHost.Find<CheckBox>(page, "_cbHierarchy").Checked = true;
                ((IEditor)view).Save(true);

                var um = (IVisuUserManagement3)Stored(t);
                Assert.True(um.ApplyLoginRestrictions);
                Assert.Equal(5, um.MaxNumberOfAutenthicationAttempts);
                Assert.Equal(15, um.UserLockout);
                Assert.True(um.ChangeToStartVisuAtLogout);
                // The download choice is not stored in the user management; it goes to the static
                // OptionsHelper.
                Assert.Equal(VisuUserDataDownload.Never, PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement.OptionsHelper.UserDataDownload);
                Assert.True(PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement.OptionsHelper.UseGroupHierarchy);

                // Choosing permanent lockout stores a lockout time of 0 instead of the 15 entered
                // earlier.
                TestHost.Find<RadioButton>(page, "_rbLoginPermanent").Checked = true;
                TestHost.Find<RadioButton>(page, "_radAskOnDownloadUser").Checked = true;
                ((IEditor)view).Save(true);
                Assert.Equal(0, ((IVisuUserManagement3)Stored(t)).UserLockout);
                Assert.Equal(VisuUserDataDownload.Ask, PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement.OptionsHelper.UserDataDownload);

                // Reload reads the stored data back into the page, so these checks prove the saved
                // values are shown again.
                view.Editor.Reload();
                Assert.True(TestHost.Find<CheckBox>(page, "_cbLoginSettings").Checked);
                Assert.Equal(5, TestHost.Find<NumericUpDown>(page, "_numLoginMaxTrials").Value);
                Assert.True(TestHost.Find<RadioButton>(page, "_rbLoginPermanent").Checked);
                Assert.True(TestHost.Find<CheckBox>(page, "_cbChangeToStartVisuAtLogout").Checked);
                Assert.True(TestHost.Find<RadioButton>(page, "_radAskOnDownloadUser").Checked);
                Assert.True(TestHost.Find<CheckBox>(page, "_cbHierarchy").Checked);
            }
        }

        private static string[] MessageKeys(TestHost t)
        {
            // Returns the message keys recorded by the host's message service, oldest first.
            return t.Host.MessageService.Messages.Select(m => m.Key).ToArray();
        }

        [Fact]
        public void GroupNamesAreCheckedAndTheNoneGroupIsKept()
        {
            using (var t = new TestHost())
            {
                IEditorView view;
                var page = OpenWithDefault(t, out view);
                // Clears messages from the default creation so that only this test's edits are
                // counted.
                t.Host.MessageService.Messages.Clear();
                Edit(page, "_ttvGroups", -1, VisuGroupNode.COLIDX_NAME, Name("#Guests"));
                Edit(page, "_ttvGroups", -1, VisuGroupNode.COLIDX_NAME, Name("Day,Night"));
                // A leading # and a comma each count as invalid signs, so each name gives one
                // message.
                Assert.Equal(2, MessageKeys(t).Count(k => k == "VisualManagerEditor_Visu_UserMgmt_InvalidSigns"));
                // A name that differs from Operator only in letter case is refused as a duplicate.
                Edit(page, "_ttvGroups", -1, VisuGroupNode.COLIDX_NAME, Name("operator"));
                Assert.Contains("VisualManagerEditor_Visu_UserMgmt_groupname_Error", MessageKeys(t));
                // Renaming Admin to ADMIN is allowed, since it is the same group.
                Edit(page, "_ttvGroups", 0, VisuGroupNode.COLIDX_NAME, Name("ADMIN"));

                Select(page, "_ttvGroups", 3);
                // The None group (row 3) can be neither deleted nor renamed.
                Assert.False(view.CanExecuteStandardCommand(Guids.EditDelete));
                Assert.False(Row(page, "_ttvGroups", 3).View.GetModelNode(Row(page, "_ttvGroups", 3)).IsEditable(VisuGroupNode.COLIDX_NAME));
                // Row 2 (Operator) is added to the selection while None stays selected; delete is
                // then enabled, and it removes Operator but keeps None.
                Row(page, "_ttvGroups", 2).Selected = true;
                Command(view, Guids.EditDelete);
                ((IEditor)view).Save(true);

                // The refused names added no groups.
                Assert.Equal(new[] { "ADMIN", "Service", "None" }, Stored(t).GetGroups().Select(g => g.Name));
            }
        }

        [Fact]
        public void UndoRestoresGroupMoveAndRename()
        {
            using (var t = new TestHost())
            {
                IEditorView view;
                var page = OpenWithDefault(t, out view);
                Select(page, "_ttvGroups", 2);
                // Moving Operator up swaps it with Service, so row 2 then holds Service, which is
                // renamed.
                Click(page, "_buttonGroupUp");
                Edit(page, "_ttvGroups", 2, VisuGroupNode.COLIDX_NAME, Name("Maintenance"));
                ((IEditor)view).Save(true);
                Assert.Equal(new[] { "Admin", "Operator", "Maintenance", "None" }, Stored(t).GetGroups().Select(g => g.Name));

                // The first undo reverts the rename and the second reverts the move.
                Command(view, Guids.EditUndo);
                Command(view, Guids.EditUndo);
                ((IEditor)view).Save(true);
                Assert.Equal(new[] { "Admin", "Service", "Operator", "None" }, Stored(t).GetGroups().Select(g => g.Name));
                // The Service user's group follows the rename back to Service.
                Assert.Equal("Service", Stored(t).GetUser()["Service"].Group);
                // The page's own row 2 also holds Operator again after the undos.
                Assert.Equal("Operator", ((VisuGroupNode)Row(page, "_ttvGroups", 2).View.GetModelNode(Row(page, "_ttvGroups", 2))).Group.Name);
            }
        }

        [Fact]
        public void PasswordsAndUserNamesAreChecked()
        {
            using (var t = new TestHost())
            {
                IEditorView view;
                var page = OpenWithDefault(t, out view);
                t.Host.MessageService.Messages.Clear();
                using (var password = new PasswordInputWindow(string.Empty))
                {
                    TestHost.Find<TextBox>(password, "textBox_pw1").Text = "secret";
                    // The two entries differ only in letter case, and this counts as a mismatch;
                    // the dialog result stays None.
                    TestHost.Find<TextBox>(password, "textBox_pw2").Text = "secreT";
                    Invoke(password, "Ok_Click");
                    Assert.Equal(DialogResult.None, password.DialogResult);
                    TestHost.Find<TextBox>(password, "textBox_pw1").Text = "";
                    TestHost.Find<TextBox>(password, "textBox_pw2").Text = "";
                    // Empty entries are refused as well, and the password counts as unchanged.
                    Invoke(password, "Ok_Click");
                    Assert.Equal(DialogResult.None, password.DialogResult);
                    Assert.False(password.PwHasChanged());
                }
                Assert.Contains("VisualManagerEditor_Visu_UserMgmt_Passwordmismatch", MessageKeys(t));
                Assert.Contains("VisualManagerEditor_Visu_UserMgmt_NoEmptyPW", MessageKeys(t));

                SelectTab(page, "_tabUsers");
                // A login name that differs from the user Service only in letter case is refused.
                Edit(page, "_ttvUsers", -1, VisuUserNode.COLIDX_LOGIN_NAME, Name("service"));
                Assert.Contains("VisualManagerEditor_Visu_UserMgmt_username_error", MessageKeys(t));
                Edit(page, "_ttvUsers", -1, VisuUserNode.COLIDX_LOGIN_NAME, Name("#root"));
                Assert.Contains("VisualManagerEditor_Visu_UserMgmt_InvalidSigns", MessageKeys(t));
                // Clearing the login name of row 1 (the Service user) removes that user, and the
                // Service group is left without members.
                Edit(page, "_ttvUsers", 1, VisuUserNode.COLIDX_LOGIN_NAME, Name(""));
                ((IEditor)view).Save(true);
                Assert.Equal(new[] { "Admin", "Operator" }, Stored(t).GetUser().Select(u => u.Name));
                Assert.Empty(Stored(t).GetGroups()["Service"].GetAllUserMembers(Stored(t).GetUser()));

                // Undo restores the removed user in its old place.
                Command(view, Guids.EditUndo);
                ((IEditor)view).Save(true);
                Assert.Equal(new[] { "Admin", "Service", "Operator" }, Stored(t).GetUser().Select(u => u.Name));
            }
        }
    }
}
