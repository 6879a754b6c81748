/*
 * Tests that exporting, importing, downloading and uploading the visualization user management,
 * converting it to and from runtime-based mode and updating element and hotkey access rights all
 * give the expected files, stored objects and messages. Each test opens the visual manager page in
 * a fresh TestHost, usually creates the default user management, and drives the page's private
 * click handlers through reflection. Edits go to the page's working copy, `Save(true)` writes it
 * back, and `Stored` reads the saved object. Outcomes are checked by comparing `Describe` strings,
 * file lines or the key of the latest message.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualManagerEditor;
using PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using Xunit;
using OptionsHelper = PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement.OptionsHelper;

namespace VisualManagerEditor.Tests
{
    public class UserManagementTransferTests
    {
        /// <summary>
        /// Opens the sample visual manager and makes the user management tab the selected one.
        /// `DoEvents` lets the tab switch be processed before any handler runs on the page.
        /// </summary>
        private static VisuUserManagementPage OpenPage(TestHost t, out IEditorView view)
        {
            view = t.Open(t.Sample.VisualManager);
            var page = TestHost.Find<VisuUserManagementPage>(view.Control, "VisuUserManagementPage");
            TabPage tab = (TabPage)page.Parent;
            ((TabControl)tab.Parent).SelectedTab = tab;
            Application.DoEvents();
            return page;
        }

        /// <summary>
        /// Per the later assertions, the default user management has the groups Admin, Service,
        /// Operator and None and the users Admin, Service and Operator.
        /// </summary>
        private static VisuUserManagementPage OpenPageWithDefaultUserManagement(TestHost t, out IEditorView view)
        {
            VisuUserManagementPage page = OpenPage(t, out view);
            Handler(page, "_btCreateDefaultUserMgmt_Click");
            return page;
        }

        /// <summary>
        /// Calls a non-public instance method by name with `(sender, EventArgs.Empty)`, as an event
        /// would. A wrong name makes `GetMethod` return null, so the call fails with a
        /// NullReferenceException instead of being skipped.
        /// </summary>
        private static void Handler(object target, string stHandler, object sender = null)
        {
            target.GetType().GetMethod(stHandler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new[] { sender, EventArgs.Empty });
        }

        /// <summary>
        /// Reads a non-public instance field by name. A wrong name fails with a
        /// NullReferenceException, and a wrong `T` fails with an InvalidCastException.
        /// </summary>
        private static T Field<T>(object target, string stField)
        {
            return (T)target.GetType().GetField(stField, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        /// <summary>
        /// Reads the saved visual manager object, not the page's working copy. Changes reach it
        /// only after `Save(true)`.
        /// </summary>
        private static IVisuUserManagement Stored(TestHost t)
        {
            return t.Read<IVisualManagerObject5>(t.Sample.VisualManager).VisuUserMgmt;
        }

        /// <summary>
        /// Flattens groups and users into one string in enumeration order, so equal strings also
        /// mean equal order. Log-off value and unit are joined without a separator, and bools use
        /// .NET casing. For example, the group line `1;Admin;TRUE;1;Days;TRUE` appears here as
        /// `1:Admin:True:1Days:True`.
        /// </summary>
        private static string Describe(IVisuUserManagement um)
        {
            return string.Join("|", um.GetGroups().Select(g => g.Id + ":" + g.Name + ":" + g.AutoLogOff + ":" + g.LogOffTimeValue + g.LogOffTimeUnit + ":" + g.RightToChangeUser))
                + "#" + string.Join("|", um.GetUser().Select(u => u.Name + ":" + u.FullName + ":" + u.Password + ":" + u.Group + ":" + u.IsDeactivated + ":" + u.Description));
        }

        /// <summary>
        /// The GUID in "N" format gives each call a distinct file name in the temp folder.
        /// </summary>
        private static string TempFile()
        {
            return Path.Combine(Path.GetTempPath(), "usermgmt-" + Guid.NewGuid().ToString("N") + ".csv");
        }

        /// <summary>
        /// `Single()` throws unless exactly one user list file exists anywhere below the device
        /// folder.
        /// </summary>
        private static string DeviceFile(TestHost t)
        {
            return Directory.GetFiles(t.Host.OnlineManager.GetDevice(t.Sample.Device).Folder, "*_visuusermgmtdb.csv", SearchOption.AllDirectories).Single();
        }

        [Fact]
        public void ExportWritesGroupsAndUsersInTheChosenFileVersion()
        {
            using (var t = new TestHost())
            {
                var page = OpenPageWithDefaultUserManagement(t, out _);
                var versions = new System.Collections.Generic.List<string>();
                // Each menu item's click passes its version to the callback, so the list collects
                // the offered versions in menu order.
                foreach (MenuItem item in ExportFileVersions.GetContextMenu(versions.Add).MenuItems)
                    item.PerformClick();
                Assert.Equal(new[] { "V1.0.0.1", "V1.0.0.2" }, versions);

                string stPath = TempFile();
                Assert.True(FileCommandHelper.ExportUserMgmt(stPath, page.GetUserMgmt(false), "V1.0.0.2"));
                string[] lines = File.ReadAllLines(stPath, Encoding.Unicode);
                Assert.Equal("V1.0.0.1", lines[0]);
                Assert.Equal("Usergroups:", lines[1]);
                Assert.Equal("1;Admin;TRUE;1;Days;TRUE", lines[2]);
                Assert.Equal("0;None;FALSE;10;" + TimeUnit.Minutes + ";FALSE", lines[5]);
                Assert.Equal("User:", lines[6]);
                Assert.Equal("Operator;Operator;TRUE;" + page.GetUserMgmt(false).GetUser()["Operator"].Password + ";3;FALSE", lines[9]);

                // A description holding the separator characters makes the export switch its
                // header to V1.0.0.2. Such a description is written in the escaped form asserted
                // below.
                page.GetUserMgmt(true).GetUser()["Service"].Description = "a;b#c";
                Assert.True(FileCommandHelper.ExportUserMgmt(stPath, page.GetUserMgmt(false), "V1.0.0.2"));
                lines = File.ReadAllLines(stPath, Encoding.Unicode);
                Assert.Equal("V1.0.0.2", lines[0]);
                Assert.EndsWith(";FALSE;a#59\tb#35\tc", lines.Single(l => l.StartsWith("Service;")));
                File.Delete(stPath);
            }
        }

        [Fact]
        public void ImportGivesBackTheExportedUserManagementAndCanBeUndone()
        {
            using (var t = new TestHost())
            {
                // The edits here are saved before the export, so the file and `stExported`
                // describe the same state, including a description with a separator and
                // non-default time units.
                var page = OpenPageWithDefaultUserManagement(t, out IEditorView view);
                page.GetUserMgmt(true).GetUser()["Service"].Description = "x;y";
                foreach (IVisuGroup group in page.GetUserMgmt(true).GetGroups())
                    group.LogOffTimeUnit = TimeUnit.Hours;
                ((IEditor)view).Save(true);
                string stExported = Describe(Stored(t));
                string stPath = TempFile();
                FileCommandHelper.ExportUserMgmt(stPath, page.GetUserMgmt(false), ExportFileVersions.Current);

                // Removing Admin and renaming the Service group makes the stored state differ from
                // the file, so the import has something to restore.
                var um = page.GetUserMgmt(true);
                um.GetUser().RemoveUserByUserid(um.GetUser()["Admin"].Id);
                um.GetGroups()["Service"].Name = "Maintenance";
                ((IEditor)view).Save(true);
                string stChanged = Describe(Stored(t));

                // The import goes into the working copy. It is compared there before any save,
                // which shows the file alone restores groups and users.
                Assert.True(FileCommandHelper.ImportUserMgmt(stPath, page.GetUserMgmt(true), page));
                Assert.Equal(stExported, Describe(page.GetUserMgmt(false)));

                // Undo runs with the Groups tab selected. After saving, the stored state equals
                // the state before the import, so the whole import is reverted by this one undo.
                Field<TabControl>(page, "_tcVisuUserManagement").SelectedTab = Field<TabPage>(page, "_tabGroups");
                page.ExecuteStandardCommand(Guids.EditUndo);
                ((IEditor)view).Save(true);
                Assert.Equal(stChanged, Describe(Stored(t)));
                File.Delete(stPath);
            }
        }

        [Fact]
        public void ImportOfAnUnsupportedOrMalformedFileIsReportedAndChangesNothing()
        {
            using (var t = new TestHost())
            {
                var page = OpenPageWithDefaultUserManagement(t, out IEditorView view);
                ((IEditor)view).Save(true);
                string stBefore = Describe(Stored(t));
                string stPath = TempFile();

                // An unknown version header is refused before any line is read.
                File.WriteAllText(stPath, "V9.0.0.0\r\nUsergroups:\r\n1;Admin;TRUE;1;Days;TRUE\r\nUser:\r\n", Encoding.Unicode);
                Assert.False(FileCommandHelper.ImportUserMgmt(stPath, page.GetUserMgmt(true), page));
                Assert.Equal("VisualManagerEditor_Visu_UserMgmt_ImportErrorUnsupportedVersion", t.Host.MessageService.Messages.Last().Key);

                // The group line has five fields instead of six, which gives the general import
                // error.
                File.WriteAllText(stPath, "V1.0.0.1\r\nUsergroups:\r\n1;Admin;TRUE;1;Days\r\nUser:\r\n", Encoding.Unicode);
                Assert.False(FileCommandHelper.ImportUserMgmt(stPath, page.GetUserMgmt(true), page));
                Assert.Equal("VisualManagerEditor_Visu_UserMgmt_ImportError", t.Host.MessageService.Messages.Last().Key);

                // The user line has only three fields. This failure is reported under a different
                // key than the malformed group line.
                File.WriteAllText(stPath, "V1.0.0.1\r\nUsergroups:\r\n1;Admin;TRUE;1;Days;TRUE\r\nUser:\r\nAdmin;Administrator;TRUE\r\n", Encoding.Unicode);
                Assert.False(FileCommandHelper.ImportUserMgmt(stPath, page.GetUserMgmt(true), page));
                Assert.Equal("VisualManagerEditor_ImportFailed", t.Host.MessageService.Messages.Last().Key);

                ((IEditor)view).Save(true);
                Assert.Equal(stBefore, Describe(Stored(t)));
                File.Delete(stPath);
            }
        }

        [Fact]
        public void DownloadUsersWritesTheUserListFileToTheDevice()
        {
            using (var t = new TestHost())
            {
                // Remembers the message count so the test can show that a successful download
                // reports nothing.
                int nMessages = t.Host.MessageService.Messages.Count;
                var page = OpenPageWithDefaultUserManagement(t, out _);
                Handler(page, "_btDownloadUser_Click");

                string stText = File.ReadAllText(DeviceFile(t), Encoding.Unicode);
                // Splitting on CRLF with `None` keeps an empty last element if the file ends with
                // a line break. Five elements means header, three users and a 32-character
                // trailer, with no final line break.
                string[] lines = stText.Split(new[] { "\r\n" }, StringSplitOptions.None);
                var um = page.GetUserMgmt(false);
                Assert.Equal("V1.0.0.0", lines[0]);
                // Device user lines have five fields with no description. The group is given by
                // its id, for example 1 for Admin.
                Assert.Equal("Admin;Administrator;" + um.GetUser()["Admin"].Password + ";1;FALSE", lines[1]);
                Assert.Equal(5, lines.Length);
                Assert.Equal(32, lines[4].Length);
                Assert.Equal(nMessages, t.Host.MessageService.Messages.Count);
            }
        }

        [Fact]
        public void UploadUsersReplacesTheUsersWithThoseOfTheDevice()
        {
            using (var t = new TestHost())
            {
                int nMessages = t.Host.MessageService.Messages.Count;
                var page = OpenPageWithDefaultUserManagement(t, out IEditorView view);
                ((IEditor)view).Save(true);
                // `stOnDevice` is taken before the download, so the file written next holds
                // exactly this state.
                string stOnDevice = Describe(Stored(t));
                Handler(page, "_btDownloadUser_Click");

                // Replacing all users with a single Guest makes sure the upload really overwrites
                // the user list.
                var um = page.GetUserMgmt(true);
                um.GetUser().ClearUserList();
                um.GetUser().AddUserToObject(um.GetUser().Create("Guest", "Guest", "", "Operator", "", false, true), -1, um);
                Handler(page, "_btUploadUser_Click");
                ((IEditor)view).Save(true);

                // After upload and save, the stored state equals the downloaded one, and no
                // message was raised.
                Assert.Equal(stOnDevice, Describe(Stored(t)));
                Assert.Equal(nMessages, t.Host.MessageService.Messages.Count);
            }
        }

        [Fact]
        public void UploadUsersRefusesAFileWithAWrongTrailerAndReportsAnUnreachableDevice()
        {
            using (var t = new TestHost())
            {
                var page = OpenPageWithDefaultUserManagement(t, out IEditorView view);
                Handler(page, "_btDownloadUser_Click");
                string stFile = DeviceFile(t);
                // Changing a user's full name in the device file without touching its trailer is
                // enough for the upload to reject the file.
                File.WriteAllText(stFile, File.ReadAllText(stFile, Encoding.Unicode).Replace("Operator;Operator", "Operator;Boss"), Encoding.Unicode);
                var um = page.GetUserMgmt(true);
                // This edit is saved into `stBefore`. The final check then shows that neither the
                // rejected upload nor the failures against an unreachable device changed it.
                um.GetUser().RemoveUserByUserid(um.GetUser()["Admin"].Id);
                ((IEditor)view).Save(true);
                string stBefore = Describe(Stored(t));

                Handler(page, "_btUploadUser_Click");
                Assert.Equal("VisualManagerEditor_Visu_UserMgmt_FileError", t.Host.MessageService.Messages.Last().Key);

                // Once the device is unreachable, both upload and download fail, each with its own
                // message key.
                t.Host.OnlineManager.SetUnreachable(t.Sample.Device);
                Handler(page, "_btUploadUser_Click");
                Assert.Equal("VisualManagerEditor_Upload_Error", t.Host.MessageService.Messages.Last().Key);
                Handler(page, "_btDownloadUser_Click");
                Assert.Equal("VisualManagerEditor_DownloadUser_Error", t.Host.MessageService.Messages.Last().Key);

                ((IEditor)view).Save(true);
                Assert.Equal(stBefore, Describe(Stored(t)));
            }
        }

        [Fact]
        public void RuntimeBasedModeConvertsUploadsAndDownloadsGroups()
        {
            using (var t = new TestHost())
            {
                int nMessages = t.Host.MessageService.Messages.Count;
                ((TargetSettings)t.Host.TargetSettingsManager.GetTargetSettingsById(t.Sample.DeviceId)).Set("runtime_identification\\version", "3.5.18.0");
                var page = OpenPageWithDefaultUserManagement(t, out IEditorView view);
                var convert = Field<Button>(page, "_btConvertToFromRts");
                Assert.True(convert.Visible);

                // The button is passed as sender. The same call is made again at the end and turns
                // runtime-based mode back off.
                Handler(page, "_btConvertToFromRts_Click", convert);
                ((IEditor)view).Save(true);
                var um = (IVisuUserManagement4)Stored(t);
                Assert.True(um.RtsBased);
                // Converting removes all users and clears Admin's right to change users. A message
                // in the visual category names Admin.
                Assert.Equal(0, um.GetNumberofUsers());
                Assert.False(um.GetGroups()["Admin"].RightToChangeUser);
                Assert.Contains(t.Host.MessageStorage.GetMessages(APEnvironment.VisualMessageCategory), m => m.Text.Contains("Admin"));

                var device = t.Host.OnlineManager.GetDevice(t.Sample.Device);
                // A group that exists only on the device shows up in `_rtsGroups` after the group
                // upload.
                device.Groups.Add(new DeviceGroup("Engineers"));
                Handler(page, "_btUploadGrpRts_Click");
                Assert.Contains("Engineers", Field<System.Collections.Generic.List<string>>(page, "_rtsGroups"));

                // The download keeps the device's existing group first and adds the project groups
                // after it in project order. None is not among them. Only the added groups are
                // checked for the visualization right, hence `Skip(1)`.
                Handler(page, "_btDownloadToRts_Click");
                Assert.Equal(new[] { "Engineers", "Admin", "Service", "Operator" }, device.Groups.Select(g => g.Name));
                Assert.All(device.Groups.Skip(1), g => Assert.Contains(RtsUserManagementOnLine.VisualizationRight, g.Rights));

                Handler(page, "_btConvertToFromRts_Click", convert);
                ((IEditor)view).Save(true);
                Assert.False(((IVisuUserManagement4)Stored(t)).RtsBased);
                // No message of the message service was raised during the whole round trip.
                Assert.Equal(nMessages, t.Host.MessageService.Messages.Count);
            }
        }

        [Fact]
        public void RuntimeGroupUploadReportsAnUnreachableDevice()
        {
            using (var t = new TestHost())
            {
                var page = OpenPageWithDefaultUserManagement(t, out _);
                // With the device unreachable, the group upload reports a connection error and the
                // download to the runtime reports its own error.
                t.Host.OnlineManager.SetUnreachable(t.Sample.Device);
                Handler(page, "_btUploadGrpRts_Click");
                Assert.Equal("VisualManagerEditor_PlcCOnnection", t.Host.MessageService.Messages.Last().Key);
                Handler(page, "_btDownloadToRts_Click");
                Assert.Equal("VisualManagerEditor_DownloadToRts_Error", t.Host.MessageService.Messages.Last().Key);
            }
        }

        [Fact]
        public void LoadGroupsToOptionsStoresTheGroupNamesOrReportsThatThereAreNone()
        {
            using (var t = new TestHost())
            {
                var page = OpenPage(t, out _);
                // An empty user management has no groups, so loading them reports an error and
                // leaves the option unset.
                Handler(page, "_btCreateEmptyUserMgmt_Click");
                Handler(page, "_btLoadGroupsToOptions_Click");
                Assert.Equal("VisualManagerEditor_LoadGroupsNoGroups_Error", t.Host.MessageService.Messages.Last().Key);
                Assert.Null(OptionsHelper.POULibUserMgmtUsageSpecify);

                // Delete asks for confirmation, and the queued Yes answers it. The default user
                // management then puts its group names, comma-joined in group order, into the
                // option.
                t.Host.MessageService.PromptAnswers.Enqueue(PromptResult.Yes);
                Handler(page, "_btDelete_Click");
                Handler(page, "_btCreateDefaultUserMgmt_Click");
                Handler(page, "_btLoadGroupsToOptions_Click");
                Assert.Equal("Admin,Service,Operator,None", OptionsHelper.POULibUserMgmtUsageSpecify);
            }
        }

        /// <summary>
        /// Summarizes the access rights of the subvisualization's first element and first
        /// configured hotkey. Each entry is group id, group name and right joined together, for
        /// example `1Admin:Full` or `1Admin:True`, and the element part comes before the hotkey
        /// part after a `|`.
        /// </summary>
        private static string Rights(TestHost t)
        {
            var sub = t.Read<IVisualObject4>(t.Sample.SubVisualization);
            var element = (IVisualElem14)sub.VisualElemList[0];
            var hotkey = (IHotkeyInput2)sub.Hotkeys.ConfiguredHotkeys[0];
            return string.Join(",", element.UserMgmtAccesRights.Cast<IVisuAccessRightInfo>().Select(r => r.GroupId + r.GroupName + ":" + r.AccessRight))
                + "|" + string.Join(",", hotkey.AccessRights.Select(r => r.GroupId + r.GroupName + ":" + r.IsOperable));
        }

        [Fact]
        public void ListReportsTheElementsAndHotkeysWithAccessRights()
        {
            using (var t = new TestHost())
            {
                var page = OpenPageWithDefaultUserManagement(t, out _);
                // Fetches the visual messages again after the list command, so only the three new
                // ones are counted. Two of them point at the subvisualization, and the last one
                // mentions the hotkey F2.
                var messages = t.Host.MessageStorage.GetMessages(APEnvironment.VisualMessageCategory);
                int nMessages = messages.Count;
                Handler(page, "_btList_Click");

                messages = t.Host.MessageStorage.GetMessages(APEnvironment.VisualMessageCategory);
                Assert.Equal(3, messages.Count - nMessages);
                Assert.Equal(2, messages.Skip(nMessages).Count(m => m.ObjectGuid == t.Sample.SubVisualization));
                Assert.Contains("F2", messages.Last().Text);
            }
        }

        [Fact]
        public void UpdateRenamesDeletesAndAddsGroupsInTheAccessRights()
        {
            using (var t = new TestHost())
            {
                var page = OpenPageWithDefaultUserManagement(t, out _);
                var dialog = new VisuUserMgmtUpdateDialog(page);
                Assert.False(dialog.NoElementUsesAccessRights);
                // The new-group combo lists Service, Operator and None, but not Admin.
                Assert.Equal(new object[] { "Service", "Operator", "None" }, TestHost.Find<ComboBox>(dialog, "_comboNewGroup").Items.Cast<object>());

                // Each update asks for confirmation, so an OK is queued before every
                // `_buttonUpdate_Click`.
                t.Host.MessageService.PromptAnswers.Enqueue(PromptResult.OK);
                Handler(dialog, "_buttonUpdate_Click");
                // In the dialog's starting mode, the update leaves Admin and Operator on the
                // element and Admin on the hotkey. Group 7, Maintenance, appears on both with
                // Invisible and False.
                Assert.Equal("1Admin:Full,3Operator:Normal,7Maintenance:Invisible|1Admin:True,7Maintenance:False", Rights(t));

                // Delete mode removes the group 7 entries, since that group is not in the user
                // management, and keeps the rest.
                TestHost.Find<RadioButton>(dialog, "_radioUpdateDelete").Checked = true;
                t.Host.MessageService.PromptAnswers.Enqueue(PromptResult.OK);
                Handler(dialog, "_buttonUpdate_Click");
                Assert.Equal("1Admin:Full,3Operator:Normal|1Admin:True", Rights(t));

                // A second hotkey, on which Admin may not operate, gets a Service entry of its own.
                IMetaObject sub = t.ObjectManager.GetObjectToModify(t.ProjectHandle, t.Sample.SubVisualization);
                var f3 = new HotkeyInput(2, new Hotkey(Keys.F3));
                f3.AccessRights.Add(new VisuAccessRightHotkeyInfo { GroupName = "Admin", GroupId = 1, IsOperable = false });
                ((IVisualObject4)sub.Object).Hotkeys.ConfiguredHotkeys.Add(f3);
                t.ObjectManager.SetObject(sub, true);
                TestHost.Find<RadioButton>(dialog, "_radioUpdateAddGroup").Checked = true;
                // In add-like mode, Service gets Admin's rights on every entry: Full on the
                // element and True on F2. On F3 it copies Admin's False, which the added hotkey
                // was set up to show.
                TestHost.Find<RadioButton>(dialog, "_radioUpdAddLikeGroup").Checked = true;
                TestHost.Find<ComboBox>(dialog, "_comboNewGroup").SelectedItem = "Service";
                TestHost.Find<ComboBox>(dialog, "_comboAddLikeGroup").SelectedItem = "Admin";
                t.Host.MessageService.PromptAnswers.Enqueue(PromptResult.OK);
                Handler(dialog, "_buttonUpdate_Click");
                Assert.Equal("1Admin:Full,2Service:Full,3Operator:Normal|1Admin:True,2Service:True", Rights(t));
                Assert.False(t.Read<IVisualObject4>(t.Sample.SubVisualization).Hotkeys.ConfiguredHotkeys.Cast<IHotkeyInput2>().Last().AccessRights.Single(r => r.GroupName == "Service").IsOperable);

                // In explicit mode, Operator is added with the right at combo index 1. This gives
                // False on the hotkey and leaves the element unchanged, because Operator was
                // already there.
                TestHost.Find<RadioButton>(dialog, "_radioUpdAddExplizit").Checked = true;
                TestHost.Find<ComboBox>(dialog, "_comboNewGroup").SelectedItem = "Operator";
                TestHost.Find<ComboBox>(dialog, "_comboAddForHotkey").SelectedIndex = 1;
                t.Host.MessageService.PromptAnswers.Enqueue(PromptResult.OK);
                Handler(dialog, "_buttonUpdate_Click");
                Assert.Equal("1Admin:Full,2Service:Full,3Operator:Normal|1Admin:True,2Service:True,3Operator:False", Rights(t));
                dialog.Dispose();
            }
        }

        [Fact]
        public void ProjectOptionChoosesTheGroupsOfLibraryVisualizations()
        {
            using (var t = new TestHost())
            {
                OpenPageWithDefaultUserManagement(t, out IEditorView view);
                ((IEditor)view).Save(true);
                // The option control is shown in a form and events are pumped, so its combo is
                // filled before it is read.
                var editor = new OptionEditorUserMgmt();
                using (var form = new Form())
                {
                    var control = (OptionControlVisuUserMgmt)editor.CreateControl();
                    form.Controls.Add(control);
                    form.Show();
                    Application.DoEvents();
                    // In automatic mode, the combo shows the full name of the project's visual
                    // manager, and its GUID is put into `OptionsHelper`.
                    Assert.Equal(t.ObjectManager.GetFullName(t.ProjectHandle, t.Sample.VisualManager), TestHost.Find<ComboBox>(control, "_comboAuto").SelectedItem);
                    Assert.Equal(t.Sample.VisualManager, OptionsHelper.POULibUserMgmtManagerGuid);

                    TestHost.Find<RadioButton>(control, "_radioSpecifyUserMgmt").Checked = true;
                    var groups = TestHost.Find<TextBox>(control, "_tboxSpecifyGroups");
                    // This list has a blank entry and a name repeated with different case. Saving
                    // it is refused with a message.
                    groups.Text = "Admin, Service ,,admin";
                    Handler(control, "OnGroupListChanged", groups);
                    string stMessage = null;
                    Control failed = null;
                    Assert.False(editor.Save(control, ref stMessage, ref failed));
                    Assert.NotNull(stMessage);

                    // This list is accepted, and saving rewrites its leading `#` as `_`. The
                    // rewritten text is what reaches `OptionsHelper` after the form is closed.
                    groups.Text = "#Admin,Service";
                    Handler(control, "OnGroupListChanged", groups);
                    Assert.True(editor.Save(control, ref stMessage, ref failed));
                    Assert.Equal("_Admin,Service", groups.Text);
                }
                Assert.Equal(POULibUserMgmtUsage.Specify, OptionsHelper.POULibUserMgmtUsage);
                Assert.Equal("_Admin,Service", OptionsHelper.POULibUserMgmtUsageSpecify);
            }
        }

        [Fact]
        public void UpdateOfAPouVisualizationFollowsTheProjectOption()
        {
            using (var t = new TestHost())
            {
                var page = OpenPageWithDefaultUserManagement(t, out _);
                // The element on the new POU visualization holds rights for Admin (id 1) and
                // Service (id 2). Delete mode is then run under two project options.
                var button = new VisualElement(1, "Button", "GenElemInst_1");
                button.UserMgmtAccesRights.Add(new VisuAccessRightInfo("Admin", 1, VisuAccessRightType.Full));
                button.UserMgmtAccesRights.Add(new VisuAccessRightInfo("Service", 2, VisuAccessRightType.Normal));
                Guid pouVisu = t.ObjectManager.AddObject(t.ProjectHandle, Guid.Empty, Guid.NewGuid(), new VisualizationObject().AddElement(button), "PouVisu", -1);
                var dialog = new VisuUserMgmtUpdateDialog(page);
                TestHost.Find<RadioButton>(dialog, "_radioUpdateDelete").Checked = true;
                Func<string> rights = () => string.Join(",", ((IVisualElem14)t.Read<IVisualObject4>(pouVisu).VisualElemList[0]).UserMgmtAccesRights.Cast<IVisuAccessRightInfo>().Select(r => r.GroupName));

                // With the option set to None, the update leaves the POU visualization's rights
                // unchanged.
                OptionsHelper.POULibUserMgmtUsage = POULibUserMgmtUsage.None;
                t.Host.MessageService.PromptAnswers.Enqueue(PromptResult.OK);
                Handler(dialog, "_buttonUpdate_Click");
                Assert.Equal("Admin,Service", rights());

                // With Specify, the POU's groups are checked against the given list, not the user
                // management, so Service is removed. Operator is only added to the list, not to
                // the element.
                OptionsHelper.POULibUserMgmtUsage = POULibUserMgmtUsage.Specify;
                OptionsHelper.POULibUserMgmtUsageSpecify = "Admin,Operator";
                t.Host.MessageService.PromptAnswers.Enqueue(PromptResult.OK);
                Handler(dialog, "_buttonUpdate_Click");
                Assert.Equal("Admin", rights());
                dialog.Dispose();
            }
        }
    }
}
