/*
 * Exercises each tab of the visual manager editor: controls found by name are set, the editor is
 * saved through IEditor, and the stored view settings or manager object are read back, often
 * followed by a reopen to check that the page shows the stored values again. Helpers select a tab
 * by the page kept in its Tag, walk a control tree, read a page's private error provider, and
 * close and reopen the view through the frame's non-public CloseView. Position sets flags on a
 * fresh VisualSourcePosition and returns its number, which view.Select uses to choose a tab. Where
 * a test changes a static setting, an OEM customization value or a page option, it resets it in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualManagerEditor;
using PELTELOR.ElreVia.VisualManagerEditor.FontSettings;
using PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor;
using PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace VisualManagerEditor.Tests
{
    public class ManagerEditorTests
    {
        private static TabControl Tabs(IEditorView view)
        {
            return TestHost.Find<TabControl>(view.Control, "_tabControl");
        }

        /// <summary>
        /// Picks the tab whose Tag holds a page of type T. Single throws if no tab, or more than
        /// one, has such a page, so a tab removed by a filter or by the target makes this helper
        /// fail. DoEvents lets the switch be processed before the page is used.
        /// </summary>
        private static T Page<T>(IEditorView view) where T : Control
        {
            TabControl tabs = Tabs(view);
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Tag is T);
            Application.DoEvents();
            return (T)tabs.SelectedTab.Tag;
        }

        /// <summary>
        /// Yields matches depth first in Controls order, each parent before its children, and also
        /// searches inside matched controls, so a T nested in another T is returned too. The tests
        /// then use Single to demand exactly one.
        /// </summary>
        private static IEnumerable<T> All<T>(Control root) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                if (child is T found)
                    yield return found;
                foreach (T sub in All<T>(child))
                    yield return sub;
            }
        }

        /// <summary>
        /// Expects the page to keep a private _errorProvider field. GetError returns an empty
        /// string when no error is set on the control, which the tests compare against.
        /// </summary>
        private static string Error(Control page, string stControl)
        {
            var errors = (ErrorProvider)page.GetType().GetField("_errorProvider", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
            return errors.GetError(TestHost.Find<Control>(page, stControl));
        }

        private static IVisualManagerViewSettings17 Settings(TestHost t)
        {
            // The cast to the newest settings interface gives access to every setting the tests
            // check.
            return (IVisualManagerViewSettings17)t.Read<IVisualManagerObject>(t.Sample.VisualManager).ViewSettings;
        }

        /// <summary>
        /// Closing goes through the non-public CloseView, found by reflection. Callers must
        /// continue with the returned view, not the closed one.
        /// </summary>
        private static IEditorView Reopen(TestHost t, IEditorView view)
        {
            t.Frame.GetType().GetMethod("CloseView", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(t.Frame, new object[] { view });
            return t.Open(t.Sample.VisualManager);
        }

        private static long Position(Action<VisualSourcePosition> set)
        {
            // A new instance per call keeps flags set for one position out of the next.
            var position = new VisualSourcePosition();
            set(position);
            return position.Position;
        }

        [Fact]
        public void ManagerEditorOpensWithItsTabsSavesAndReloads()
        {
            using (var t = new TestHost())
            {
                var view = t.Open(t.Sample.VisualManager);
                var tabs = Tabs(view);
                // The sample target shows seven tabs in this order.
                Assert.Equal(new[] { "Settings", "Dialogs", "Default Hotkeys", "Visualizations", "User Management", "Font Settings", "Advanced Settings" },
                    tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                // Each tab's ImageIndex has to resolve to an image in the tab control's ImageList.
                Assert.All(tabs.TabPages.Cast<TabPage>(), p => Assert.NotNull(tabs.ImageList.Images[p.ImageIndex]));

                TestHost.Find<TextBox>(Page<VisualManagerViewEditor>(view), "_tbLanguage").Text = "de";
                ((IEditor)view).Save(true);
                Assert.Equal("de", Settings(t).Language);

                // The language is changed on the stored object through GetObjectToModify and
                // SetObject, not in the editor, and Reload then brings "fr" into the open page.
                IMetaObject other = t.ObjectManager.GetObjectToModify(t.ProjectHandle, t.Sample.VisualManager);
                ((IVisualManagerViewSettings7)((IVisualManagerObject)other.Object).ViewSettings).Language = "fr";
                t.ObjectManager.SetObject(other, true);
                ((IEditor)view).Reload();
                Assert.Equal("fr", TestHost.Find<TextBox>(view.Control, "_tbLanguage").Text);

                // On a light target that downloads fonts, a reload removes the user management page but
                // keeps the fonts page, and Select finds the pages left.
                other = t.ObjectManager.GetObjectToModify(t.ProjectHandle, t.Sample.VisualManager);
                ((VisualManagerObject)other.Object).VisualizationTargetProperties.TargetVisuLight = true;
                t.ObjectManager.SetObject(other, true);
                ((IEditor)view).Reload();
                // The tab list is read again after the reload because the set of pages has
                // changed.
                var pages = tabs.TabPages.Cast<TabPage>().Select(p => p.Text).ToList();
                Assert.DoesNotContain("User Management", pages);
                Assert.Contains("Font Settings", pages);
                // After the pages are rebuilt, an instantiation position still switches to the
                // instantiation page.
                view.Select(Position(p => p.IsInstantiationPosition = true), 0);
                Assert.IsType<InstantiationEditorPage>(tabs.SelectedTab.Tag);
            }
        }

        [Fact]
        public void SelectBringsUpTheTabOfThePositionAlsoWithTheOemTabFilter()
        {
            using (var t = new TestHost())
            {
                // The positions are built before the view opens. "general" uses the number 7,
                // while the other general positions use the VisualManagerObjectExtType values, and
                // each maps to its own page in the checks below.
                long hotkey = Position(p => p.HotkeyPosition = true);
                long instantiation = Position(p => p.IsInstantiationPosition = true);
                long textList = Position(p => p.VisuManagerTextlistPosition = true);
                long general = Position(p => { p.IsVisuManagerGeneralPosition = true; p.VisuManagerGeneralPosition = 7; });
                long visuSettings = Position(p => { p.IsVisuManagerGeneralPosition = true; p.VisuManagerGeneralPosition = VisualManagerObjectExtType.VisuSettings; });
                long frame = Position(p => { p.IsVisuManagerGeneralPosition = true; p.VisuManagerGeneralPosition = VisualManagerObjectExtType.FrameManualEditor; });
                long userMgmt = Position(p => { p.IsVisuManagerGeneralPosition = true; p.VisuManagerGeneralPosition = VisualManagerObjectExtType.UserManagement; });

                var view = t.Open(t.Sample.VisualManager);
                // The lambda captures the variable view, not its value, so once view is reassigned
                // by Reopen it selects in the reopened editor.
                Func<long, object> select = position => { view.Select(position, 0); return Tabs(view).SelectedTab.Tag; };
                Assert.IsType<DefaultKeysEditorPage>(select(hotkey));
                Assert.IsType<InstantiationEditorPage>(select(instantiation));
                Assert.IsType<FontsEditorPage>(select(textList));
                Assert.IsType<VisualManagerViewEditor>(select(general));
                Assert.IsType<VisualManagerViewEditorAdvanced>(select(visuSettings));
                Assert.IsType<VisualManagerDialogSettingsEditor>(select(frame));
                Assert.IsType<VisuUserManagementPage>(select(userMgmt));

                // With this filter the editor drops the hotkeys and user management tabs, as the
                // expected list after reopening shows.
                t.Host.Engine.OEMCustomization.SetValue("VisualManagerEditor", "TabFilter", "Hotkeys, Usermanagement");
                try
                {
                    view = Reopen(t, view);
                    Assert.Equal(new[] { "Settings", "Dialogs", "Visualizations", "Font Settings", "Advanced Settings" }, Tabs(view).TabPages.Cast<TabPage>().Select(p => p.Text));
                    Assert.IsType<InstantiationEditorPage>(select(instantiation));
                    Assert.IsType<FontsEditorPage>(select(textList));
                    Assert.IsType<VisualManagerViewEditorAdvanced>(select(visuSettings));
                    // With the hotkeys tab filtered out, a hotkey position lands on the advanced
                    // settings page.
                    Assert.IsType<VisualManagerViewEditorAdvanced>(select(hotkey));
                }
                finally
                {
                    // The filter is put back to null even when an assertion fails, so it does not
                    // stay in the host's OEM customization.
                    t.Host.Engine.OEMCustomization.SetValue("VisualManagerEditor", "TabFilter", null);
                }
            }
        }

        [Fact]
        public void SettingsTabStoresTheGeneralSettingsAndShowsThemAgain()
        {
            using (var t = new TestHost())
            {
                var view = t.Open(t.Sample.VisualManager);
                var page = Page<VisualManagerViewEditor>(view);
                TestHost.Find<CheckBox>(page, "_cbUseCurrentVisuGlobally").Checked = true;
                var style = TestHost.Find<ComboBox>(page, "_cbStyle");
                // Items are picked by their ToString text, the name the combo box shows.
                style.SelectedItem = style.Items.Cast<object>().Single(i => i.ToString() == "Basic Flat");
                TestHost.Find<TextBox>(page, "_tbLanguage").Text = "de";
                TestHost.Find<CheckBox>(page, "_cbUseInputWithLimits").Checked = true;
                TestHost.Find<CheckBox>(page, "_cbTouchHandling").Checked = true;
                TestHost.Find<CheckBox>(page, "_cbSemiTransparency").Checked = true;
                // The initialization code is not a view setting; it is stored on the manager as
                // VisuInitializationCode.
                TestHost.Find<SingleLineIECTextEditorControl>(page, "_iecInitializationCode").Text = "PLC_PRG.bLamp := TRUE;";
                TestHost.Find<CheckBox>(page, "_cbExtendedSettings").Checked = true;
                ((IEditor)view).Save(true);

                var settings = Settings(t);
                Assert.True(settings.UseCurrentVisuGlobally);
                Assert.Equal("Basic Flat", settings.VisualizationStyle);
                Assert.Equal("de", settings.Language);
                Assert.True(settings.UseInputWithLimits && settings.TouchHandlingActive && settings.SemiTransparentDrawingActive && settings.ExtendedSettings);
                Assert.Equal("PLC_PRG.bLamp := TRUE;", t.Read<IVisualManagerObject9>(t.Sample.VisualManager).VisuInitializationCode);

                // The reopened page must show the stored style, language, semi-transparency flag
                // and code again.
                page = Page<VisualManagerViewEditor>(Reopen(t, view));
                Assert.Equal("Basic Flat", TestHost.Find<ComboBox>(page, "_cbStyle").Text);
                Assert.Equal("de", TestHost.Find<TextBox>(page, "_tbLanguage").Text);
                Assert.True(TestHost.Find<CheckBox>(page, "_cbSemiTransparency").Checked);
                Assert.Equal("PLC_PRG.bLamp := TRUE;", TestHost.Find<SingleLineIECTextEditorControl>(page, "_iecInitializationCode").Text);
            }
        }

        [Fact]
        public void OnlyAChangeThatNeedsItRebuildsTheLanguageModelsOnSave()
        {
            using (var t = new TestHost())
            {
                // calls is captured once and compared by Count before and after each save, so the
                // checks rely on the host adding to this one list.
                var calls = t.Host.LanguageModel.PutCalls;
                var view = t.Open(t.Sample.VisualManager);
                var page = Page<VisualManagerViewEditor>(view);
                // The touch-handling change alone causes no Put call.
                TestHost.Find<CheckBox>(page, "_cbTouchHandling").Checked = true;
                int nBefore = calls.Count;
                ((IEditor)view).Save(true);
                Assert.Equal(nBefore, calls.Count);

                // With this user option set to true, the semi-transparency change that follows
                // leads to 4 Put calls.
                t.Host.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey("{246001F4-279D-43AC-B241-948EB31120E1}")[PELTELOR.ElreVia.VisualManagerEditor.OptionsHelper.UNICODE_STRINGS] = true;
                TestHost.Find<CheckBox>(page, "_cbSemiTransparency").Checked = true;
                ((IEditor)view).Save(true);
                Assert.Equal(4, calls.Count - nBefore);

                nBefore = calls.Count;
                TestHost.Find<CheckBox>(page, "_cbUseCurrentVisuGlobally").Checked = true;
                ((IEditor)view).Save(true);
                // The global-visu change updates the three sample visualizations first and the
                // manager last; each call is matched by the ObjectGuid of its first item.
                Assert.Equal(new[] { t.Sample.MainVisualization, t.Sample.SubVisualization, t.Sample.UnusedVisualization, t.Sample.VisualManager },
                    calls.Skip(nBefore).Select(c => ((IObject)c.Item1).MetaObject.ObjectGuid));
                // The manager's signature in the application's precompile context then contains a
                // variable named CurrentVisu.
                var globals = t.Host.LanguageModel.GetPrecompileContext(t.Sample.Application).GetSignature(t.Sample.VisualManager);
                Assert.Contains(globals.All, v => v.Name == "CurrentVisu");
                // The page's flag is false again after the save.
                Assert.False(page.UpdateLanguageModelOfVisus);
            }
        }

        [Fact]
        public void StyleListMarksAStoredStyleThatIsNotInstalled()
        {
            using (var t = new TestHost())
            {
                // A style that is not installed is stored before the editor opens.
                IMetaObject vmo = t.ObjectManager.GetObjectToModify(t.ProjectHandle, t.Sample.VisualManager);
                ((IVisualManagerViewSettings5)((IVisualManagerObject)vmo.Object).ViewSettings).VisualizationStyle = "Gone Style";
                t.ObjectManager.SetObject(vmo, true);
                var view = t.Open(t.Sample.VisualManager);
                var page = Page<VisualManagerViewEditor>(view);
                var style = TestHost.Find<ComboBox>(page, "_cbStyle");
                // The combo shows the stored name followed by " <not installed>", and its first
                // item is a NoStyleItem; choosing that item and saving stores null.
                Assert.Equal("Gone Style <not installed>", style.Text);
                Assert.IsType<NoStyleItem>(style.Items[0]);

                style.SelectedIndex = 0;
                ((IEditor)view).Save(true);
                Assert.Null(Settings(t).VisualizationStyle);

                style.SelectedItem = style.Items.Cast<object>().Single(i => i.ToString() == "Basic White");
                var allVersions = TestHost.Find<CheckBox>(page, "_cbDisplayAllStyleVersions");
                try
                {
                    allVersions.Checked = true;
                    Assert.Equal("Basic White", style.Text);
                    style.SelectedItem = style.Items.Cast<object>().Single(i => i.ToString() == "Basic White (3.5.8.0)");
                    ((IEditor)view).Save(true);
                    Assert.Equal("Basic White, 3.5.8.0", Settings(t).VisualizationStyle);
                }
                finally
                {
                    // The option is switched off again even if an assertion fails.
                    allVersions.Checked = false;
                }
            }
        }

        [Fact]
        public void DialogSettingsTabStoresTheDialogsAndTheNumpadPosition()
        {
            using (var t = new TestHost())
            {
                var view = t.Open(t.Sample.VisualManager);
                // Input with limits is turned on in the settings tab before the dialogs tab opens,
                // and the input-with-limits combo is then expected to be enabled.
                TestHost.Find<CheckBox>(Page<VisualManagerViewEditor>(view), "_cbUseInputWithLimits").Checked = true;
                var page = Page<VisualManagerDialogSettingsEditor>(view);
                var login = TestHost.Find<ComboBox>(page, "_cbLoginDialog");
                var numpad = TestHost.Find<ComboBox>(page, "_cbNumpadDialog");
                var withLimits = TestHost.Find<ComboBox>(page, "_cbInputWithLimitsDialog");
                // The login list and the numpad list each offer two dialogs, and the numpad starts
                // at "VisuDialogs.NumPad2".
                Assert.Equal(new[] { "VisuDialogs.InputWithLimits", "VisuDialogs.Login" }, login.Items.Cast<string>());
                Assert.Equal(new[] { "VisuDialogs.Keypad2", "VisuDialogs.NumPad2" }, numpad.Items.Cast<string>());
                Assert.Equal("VisuDialogs.NumPad2", numpad.Text);
                Assert.True(withLimits.Enabled);

                // Names are set as text, and any listed dialog may be used for another dialog's
                // slot: the password dialog gets InputWithLimits and the config dialog Login.
                login.Text = "VisuDialogs.Login";
                TestHost.Find<ComboBox>(page, "_cbChangePasswordDialog").Text = "VisuDialogs.InputWithLimits";
                TestHost.Find<ComboBox>(page, "_cbChangeConfigDialog").Text = "VisuDialogs.Login";
                numpad.Text = "VisuDialogs.Keypad2";
                TestHost.Find<ComboBox>(page, "_cbKeypadDialog").Text = "VisuDialogs.NumPad2";
                withLimits.Text = "VisuDialogs.InputWithLimits";
                TestHost.Find<ComboBox>(page, "_cbOpenType").SelectedItem = GlobalOpenNumpadKeypadType.FixedPosition;
                TestHost.Find<TextBox>(page, "_tbPositionX").Text = "100";
                TestHost.Find<TextBox>(page, "_tbPositionY").Text = "50";
                ((IEditor)view).Save(true);

                var settings = Settings(t);
                // The positions are stored as strings, so "100" and "50" are compared as text.
                Assert.Equal(new[] { "VisuDialogs.Login", "VisuDialogs.InputWithLimits", "VisuDialogs.Login", "VisuDialogs.Keypad2", "VisuDialogs.NumPad2", "VisuDialogs.InputWithLimits", "100", "50" },
                    new[] { settings.LoginDialog, settings.ChangePasswordDialog, settings.ChangeConfigDialog, settings.NumpadDialog, settings.KeypadDialog, settings.InputWithLimitsDialog, settings.PositionX, settings.PositionY });
                Assert.Equal(GlobalOpenNumpadKeypadType.FixedPosition, settings.GlobalOpenNumpadKeypadType);

                page = Page<VisualManagerDialogSettingsEditor>(Reopen(t, view));
                Assert.Equal("VisuDialogs.Keypad2", TestHost.Find<ComboBox>(page, "_cbNumpadDialog").Text);
                Assert.Equal(GlobalOpenNumpadKeypadType.FixedPosition, TestHost.Find<ComboBox>(page, "_cbOpenType").SelectedItem);
            }
        }

        [Fact]
        public void DialogListsAndPresetsFollowTheTargetSettings()
        {
            using (var t = new TestHost())
            {
                // The cast to the concrete TargetSettings type is needed to call Set.
                var target = (PELTELOR.ElreVia.Core.TargetSettings.TargetSettings)t.Host.TargetSettingsManager.GetTargetSettingsById(t.Sample.DeviceId);
                // Visu dialogs are turned off, the numpad preset is blank and the keypad preset
                // names a custom dialog.
                target.Set("visualization\\targetsupport\\dialogsettings_UseVisuDialogs", false);
                target.Set("visualization\\targetsupport\\dialogsettings_numpad_preset", "");
                target.Set("visualization\\targetsupport\\dialogsettings_keypad_preset", "Dialogs.MyKeypad");
                var page = Page<VisualManagerDialogSettingsEditor>(t.Open(t.Sample.VisualManager));
                var numpad = TestHost.Find<ComboBox>(page, "_cbNumpadDialog");
                // Both lists are empty. The numpad shows Common.DIALOG_NUMPAD_DEFAULT because its
                // preset is blank, and the keypad shows its preset.
                Assert.Empty(numpad.Items);
                Assert.Empty(TestHost.Find<ComboBox>(page, "_cbLoginDialog").Items);
                Assert.Equal(Common.DIALOG_NUMPAD_DEFAULT, numpad.Text);
                Assert.Equal("Dialogs.MyKeypad", TestHost.Find<ComboBox>(page, "_cbKeypadDialog").Text);
                Assert.False(TestHost.Find<ComboBox>(page, "_cbInputWithLimitsDialog").Enabled);
                // The editor is never saved here, so the stored numpad dialog is still the empty
                // string.
                Assert.Equal("", Settings(t).NumpadDialog);
            }
        }

        [Fact]
        public void AdvancedTabStoresMemoryFileTransferClientsAndSvg()
        {
            using (var t = new TestHost())
            {
                var view = t.Open(t.Sample.VisualManager);
                var page = Page<VisualManagerViewEditorAdvanced>(view);
                TestHost.Find<TextBox>(page, "_tbPaintBuffer").Text = "100000";
                TestHost.Find<TextBox>(page, "_tbVisMemSize").Text = "300000";
                // Choosing local files stores TransferFilesToPlc as false.
                TestHost.Find<RadioButton>(page, "_rbUseLocalFiles").Checked = true;
                TestHost.Find<TextBox>(page, "_tbMaxNumOfClients").Text = "8";
                var svg = TestHost.Find<CheckBox>(page, "_cbTransferSvgAndConvertedImages");
                // On the sample target the SVG transfer option is shown and enabled.
                Assert.True(svg.Visible && svg.Enabled);
                svg.Checked = true;
                ((IEditor)view).Save(true);

                var settings = Settings(t);
                Assert.Equal(300000, settings.MemoryBufferSize);
                Assert.Equal(100000, settings.PaintBufferSize);
                Assert.False(settings.TransferFilesToPlc);
                Assert.Equal(8, settings.MaxNumOfClients);
                Assert.True(settings.TransferSvgAndConvertedImages);
            }
        }

        [Fact]
        public void AdvancedTabMarksMemoryAgainstPaintBufferAndClientsOverTheTargetLimit()
        {
            using (var t = new TestHost())
            {
                var view = t.Open(t.Sample.VisualManager);
                var page = Page<VisualManagerViewEditorAdvanced>(view);
                var memory = TestHost.Find<TextBox>(page, "_tbVisMemSize");
                var paint = TestHost.Find<TextBox>(page, "_tbPaintBuffer");
                // The memory size is checked on every text change: 74999 and "abc" are flagged,
                // while 75000 is accepted with no error text.
                memory.Text = "74999";
                Assert.NotEqual("", Error(page, "_tbVisMemSize"));
                memory.Text = "abc";
                Assert.NotEqual("", Error(page, "_tbVisMemSize"));
                memory.Text = "75000";
                Assert.True(string.IsNullOrEmpty(Error(page, "_tbVisMemSize")));
                // With memory at 75000, a paint buffer of 50001 is flagged, and the saved paint
                // buffer is 50000, so here the flagged entry is not stored.
                paint.Text = "50001";
                Assert.NotEqual("", Error(page, "_tbPaintBuffer"));

                var clients = TestHost.Find<TextBox>(page, "_tbMaxNumOfClients");
                // The client count must lie between 1 and the target limit of 10: 11 gives a
                // message containing "10", 0 is flagged and 10 is accepted.
                clients.Text = "11";
                Assert.Contains("10", Error(page, "_tbMaxNumOfClients"));
                clients.Text = "0";
                Assert.NotEqual("", Error(page, "_tbMaxNumOfClients"));
                clients.Text = "10";
                Assert.Equal("", Error(page, "_tbMaxNumOfClients"));
                ((IEditor)view).Save(true);

                var settings = Settings(t);
                Assert.Equal(75000, settings.MemoryBufferSize);
                Assert.Equal(50000, settings.PaintBufferSize);
                Assert.Equal(10, settings.MaxNumOfClients);
            }
        }

        [Fact]
        public void BackgroundImageConfigurationIsStoredCheckedAndSavedAsDefault()
        {
            // The storage directory is a static setting. It points to a unique temp folder for
            // this test, and the finally block deletes that folder and restores the old path.
            string stStorage = BackImageStorageHelper.StorageDirectory;
            BackImageStorageHelper.StorageDirectory = Path.Combine(Path.GetTempPath(), "mgr-tests-" + Guid.NewGuid());
            using (var t = new TestHost())
            {
                try
                {
                    var view = t.Open(t.Sample.VisualManager);
                    var page = Page<VisualManagerViewEditorAdvanced>(view);
                    var id = TestHost.Find<TextBox>(page, "_txtImageID");
                    // "Nope" is flagged and "Logo" is accepted as an image id.
                    id.Text = "Nope";
                    Assert.NotEqual("", Error(page, "_txtImageID"));
                    id.Text = "Logo";
                    Assert.Equal("", Error(page, "_txtImageID"));
                    TestHost.Find<TextBox>(page, "_txtLeft").Text = "10";
                    TestHost.Find<TextBox>(page, "_txtTop").Text = "20";
                    TestHost.Find<TextBox>(page, "_txtRight").Text = "300";
                    TestHost.Find<TextBox>(page, "_txtBottom").Text = "200";
                    TestHost.Find<CheckBox>(page, "_cbWarning").Checked = true;
                    TestHost.Find<CheckBox>(page, "_cbLimit").Checked = true;
                    ((IEditor)view).Save(true);

                    var settings = Settings(t);
                    Assert.Equal(new object[] { "Logo", 10, 20, 300, 200, true, true },
                        new object[] { settings.BackImage, settings.BackImageLeft, settings.BackImageTop, settings.BackImageRight, settings.BackImageBot, settings.BackImageWarning, settings.BackImageLimit });

                    // Saves the current image settings as the default before the id is cleared and
                    // the right edge is set to 5, below the left edge of 10, which puts an error
                    // on _txtLeft.
                    TestHost.Find<Button>(page, "_btnSave").PerformClick();
                    id.Text = "";
                    TestHost.Find<TextBox>(page, "_txtRight").Text = "5";
                    Assert.NotEqual("", Error(page, "_txtLeft"));
                    var load = TestHost.Find<Button>(page, "_btnLoad");
                    // The load button can become enabled only later, so the test polls up to 40
                    // times at 50 ms, about two seconds, running pending messages each time, and
                    // then clicks anyway.
                    for (int i = 0; i < 40 && !load.Enabled; i++)
                    {
                        System.Threading.Thread.Sleep(50);
                        Application.DoEvents();
                    }
                    load.PerformClick();
                    // Loading restores the right edge of 300 and clears the left error; the next
                    // save stores "Logo" and 300 again.
                    Assert.Equal("300", TestHost.Find<TextBox>(page, "_txtRight").Text);
                    Assert.Equal("", Error(page, "_txtLeft"));
                    ((IEditor)view).Save(true);
                    Assert.Equal("Logo", Settings(t).BackImage);
                    Assert.Equal(300, Settings(t).BackImageRight);
                }
                finally
                {
                    Directory.Delete(BackImageStorageHelper.StorageDirectory, true);
                    BackImageStorageHelper.StorageDirectory = stStorage;
                }
            }
        }

        [Fact]
        public void ImageFromFileGoesIntoTheGlobalImagePoolThatIsCreatedWhenMissing()
        {
            using (var t = new TestHost())
            {
                // The pool is removed first, so the private method has to create one.
                t.ObjectManager.RemoveObject(t.ProjectHandle, t.Sample.ImagePool);
                var page = Page<VisualManagerViewEditorAdvanced>(t.Open(t.Sample.VisualManager));
                MethodInfo getOrCreate = page.GetType().GetMethod("GetOrCreateGlobalImagePool", BindingFlags.NonPublic | BindingFlags.Instance);
                var pool = (IGlobalImagePoolObject)getOrCreate.Invoke(page, new object[] { t.ProjectHandle });
                Assert.NotNull(pool);
                Assert.Equal("GlobalImagePool", pool.MetaObject.Name);
                // A second call returns a pool with the same ObjectGuid, so an existing pool is
                // reused instead of a new one being created.
                Assert.Equal(pool.MetaObject.ObjectGuid, ((IGlobalImagePoolObject)getOrCreate.Invoke(page, new object[] { t.ProjectHandle })).MetaObject.ObjectGuid);
            }
        }

        [Fact]
        public void ReadOnlyObjectKeepsTheStoredValuesInTheControls()
        {
            using (var t = new TestHost())
            {
                // The project is read-only before the editor opens.
                t.ObjectManager.GetProjectByHandle(t.ProjectHandle).ReadOnly = true;
                var view = t.Open(t.Sample.VisualManager);
                var settingsPage = Page<VisualManagerViewEditor>(view);
                var touch = TestHost.Find<CheckBox>(settingsPage, "_cbTouchHandling");
                // Each control falls back to its stored value right after the edit: the checkbox
                // stays unchecked, X stays "", memory returns to "400000", clients to "100", left
                // to "0", and the PLC transfer radio stays checked.
                touch.Checked = true;
                Assert.False(touch.Checked);

                var dialogs = Page<VisualManagerDialogSettingsEditor>(view);
                var x = TestHost.Find<TextBox>(dialogs, "_tbPositionX");
                x.Text = "5";
                Assert.Equal("", x.Text);

                var advanced = Page<VisualManagerViewEditorAdvanced>(view);
                var memory = TestHost.Find<TextBox>(advanced, "_tbVisMemSize");
                memory.Text = "1";
                Assert.Equal("400000", memory.Text);
                var clients = TestHost.Find<TextBox>(advanced, "_tbMaxNumOfClients");
                clients.Text = "3";
                Assert.Equal("100", clients.Text);
                TestHost.Find<RadioButton>(advanced, "_rbUseLocalFiles").Checked = true;
                Assert.True(TestHost.Find<RadioButton>(advanced, "_rbTransferFilesToPlc").Checked);
                var left = TestHost.Find<TextBox>(advanced, "_txtLeft");
                left.Text = "7";
                Assert.Equal("0", left.Text);
                var warning = TestHost.Find<CheckBox>(advanced, "_cbWarning");
                warning.Checked = true;
                Assert.False(warning.Checked);
            }
        }

        [Fact]
        public void DefaultKeysTabAddsAndChangesHotkeysOfTheManager()
        {
            using (var t = new TestHost())
            {
                var view = t.Open(t.Sample.VisualManager);
                var page = Page<DefaultKeysEditorPage>(view);
                // The hotkeys page has exactly one ComboBox, the key choice.
                var key = All<ComboBox>(page).Single();
                // Picks a key by its text and clicks the button with the given text.
                Action<string, string> press = (stKey, stButton) =>
                {
                    key.SelectedItem = key.Items.Cast<object>().Single(i => i.ToString() == stKey);
                    All<Button>(page).Single(b => b.Text == stButton).PerformClick();
                };
                // F5 and F7 are added, then the first row is changed to F6, so F6 and F7 are
                // stored in that order.
                press("F5", "Add");
                press("F7", "Add");
                var list = All<ListView>(page).Single();
                list.Items[0].Selected = true;
                press("F6", "Change");
                ((IEditor)view).Save(true);

                var hotkeys = t.Read<IVisualManagerObject2>(t.Sample.VisualManager).Hotkeys.ConfiguredHotkeys.Cast<IHotkeyInput2>();
                Assert.Equal(new[] { Keys.F6, Keys.F7 }, hotkeys.Select(h => h.Hotkey.KeyData).ToArray());
                Assert.Equal(new[] { "F6", "F7" }, All<ListView>(Page<DefaultKeysEditorPage>(Reopen(t, view))).Single().Items.Cast<ListViewItem>().Select(i => i.Text));
                // The provider throws ArgumentException when given a visualization instead of a
                // manager object.
                Assert.Throws<ArgumentException>(() => new VisualManagerObjectHotkeyConfigurationProvider().GetHotkeysConfiguration(t.Read<IObject>(t.Sample.MainVisualization)));
            }
        }
    }
}
