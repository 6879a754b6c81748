/*
 * Drives the fonts tab of the visual manager editor through its grid, buttons and commands, then
 * saves and reads the stored language font settings back to check them. Each test creates a
 * TestHost, opens the manager's editor view and reaches non-public controls by name through
 * TestHost.Find. Stored values are read through Language or t.Read only after Save(true),
 * including after every undo. The helpers open the tab, focus one grid cell, click a named button
 * or read one language's settings, so a test runs open, edit, save, read, and sometimes close and
 * reopen.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualManagerEditor;
using PELTELOR.ElreVia.VisualManagerEditor.FontSettings;
using PELTELOR.ElreVia.VisualObject;
using Xunit;
using CommandGuids = PELTELOR.ElreVia.Core.Commands.Guids;

namespace VisualManagerEditor.Tests
{
    public class FontsTests
    {
        /// <summary>
        /// Opens the sample visual manager's editor and brings the fonts page forward by selecting
        /// its parent in the editor's tab control; the cast assumes the page sits directly in a
        /// TabPage. Application.DoEvents lets pending window messages run so the tab switch is
        /// processed before the caller touches the page. The view is handed out because saving,
        /// undo and closing all go through it.
        /// </summary>
        private static FontsEditorPage OpenFontsTab(TestHost t, out IEditorView view)
        {
            view = t.Open(t.Sample.VisualManager);
            var page = TestHost.Find<FontsEditorPage>(view.Control, "FontsEditorPage");
            TestHost.Find<TabControl>(view.Control, "_tabControl").SelectedTab = (TabPage)page.Parent;
            Application.DoEvents();
            return page;
        }

        private static TreeTableView Fonts(FontsEditorPage page)
        {
            return TestHost.Find<TreeTableView>(page, "_ttvFonts");
        }

        // Focuses the cell of a row (0 = size factor, 1.. = font rows) and a column (0 = names, 1 = en, 2 = de).
        private static void FocusCell(FontsEditorPage page, int nRow, int nColumn)
        {
            TreeTableView ttv = Fonts(page);
            // Clearing the selection first keeps a row selected by an earlier call from staying
            // selected alongside the new one.
            ttv.DeselectAll();
            ttv.Nodes[nRow].Selected = true;
            ttv.Nodes[nRow].Focus(nColumn);
        }

        private static void Click(FontsEditorPage page, string stButton)
        {
            TestHost.Find<Button>(page, stButton).PerformClick();
        }

        /// <summary>
        /// Reads the manager through t.Read, so the tests call this after Save(true) when they
        /// expect their edits to show. The casts assume the object and its font configuration
        /// implement the newer interfaces.
        /// </summary>
        private static IAdditionalFontsForLanguage Language(TestHost t, string stLanguage)
        {
            return ((ILanguageFontsConfiguration2)t.Read<IVisualManagerObject7>(t.Sample.VisualManager).LanguageFontsConfig).GetLanguageSettingWithAdditionalFonts(stLanguage);
        }

        private static void CloseView(TestHost t, IEditorView view)
        {
            // CloseView on the frame is non-public, so it is found and invoked by reflection; the
            // tests then reopen the editor to see what the page loads from the stored object.
            t.Frame.GetType().GetMethod("CloseView", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(t.Frame, new object[] { view });
        }

        [Fact]
        public void FontsTabStoresFontsRowsSizeReductionDownloadAndActivation()
        {
            using (var t = new TestHost())
            {
                var page = OpenFontsTab(t, out IEditorView view);
                TreeTableView ttv = Fonts(page);
                // A name column comes first, then one column per language, here "en" as column 1
                // and "de" as column 2.
                Assert.Equal(new[] { "Language", "en", "de" }, ttv.Columns.Select(c => c.Text));

                // SetValue on the model node writes a cell directly: row 1, column 1 is en's first
                // font; row 2, column 2 is de's second font; row 0, column 2 is de's size factor,
                // given as the text "1.5" and stored as 1.5f.
                ttv.GetModelNode(ttv.Nodes[1]).SetValue(1, "Arial");
                ttv.GetModelNode(ttv.Nodes[2]).SetValue(2, "serif");
                ttv.GetModelNode(ttv.Nodes[0]).SetValue(2, "1.5");
                // Moving de's second font up puts "serif" into font 1 and leaves font 2 empty, as
                // the checks after the save expect.
                FocusCell(page, 2, 2);
                Click(page, "_buttonMoveFontUp");
                // One added row raises the stored NumberDisplayedFontRows to 5; after reopening,
                // the grid has 6 nodes, the size factor row plus those 5 font rows.
                Click(page, "_buttonAddFontRow");
                TestHost.Find<CheckBox>(page, "_checkAutoFontSizeReduction").Checked = true;
                TestHost.Find<RadioButton>(page, "_radio3_RangeSelection").Checked = true;
                TestHost.Find<TextBox>(page, "_FontSelectionRangeTextfield").Text = "U+0041-U+005A;";
                var currentFonts = TestHost.Find<TreeTableView>(page, "_ttvCurrentFonts");
                // "Courier New" is not entered by this test, yet it is listed next to Arial.
                Assert.Equal(new[] { "Arial", "Courier New" }, currentFonts.Nodes.Select(n => n.CellValues[0]));
                // Column 2 of the Arial row is set to true. After the save Arial has neither
                // DownloadActiv nor BehaviourForDownloadDefined, and after reopening only "Courier
                // New" is listed.
                currentFonts.GetModelNode(currentFonts.Nodes[0]).SetValue(2, true);
                ((IEditor)view).Save(true);

                Assert.Equal("Arial", Language(t, "en").GetFont(1));
                Assert.Equal(new[] { "serif", "" }, new[] { Language(t, "de").GetFont(1), Language(t, "de").GetFont(2) });
                Assert.Equal(1.5f, Language(t, "de").SizeFactor);
                var manager = t.Read<IVisualManagerObject10>(t.Sample.VisualManager);
                Assert.Equal(5, ((ILanguageFontsConfiguration2)((IVisualManagerObject7)manager).LanguageFontsConfig).NumberDisplayedFontRows);
                Assert.True(manager.FontSettings.AutoFontSizeReduction);
                var download = ((IVisualManagerObject8)manager).FontDownloadConfig;
                Assert.Equal(FontDownloadSetting.DownloadInRange, download.FontDownloadSetting);
                Assert.Equal("U+0041-U+005A;", download.FontDownloadRange);
                // Arial's download state is looked up in the static OptionsHelper table, not in
                // the manager object.
                OptionsHelper.FontDownloadActivationInfo.TryGetValue("Arial", out IFontDownloadInfo arial);
                Assert.False(arial.DownloadActiv || arial.BehaviourForDownloadDefined);

                CloseView(t, view);
                page = OpenFontsTab(t, out view);
                Assert.Equal(6, Fonts(page).Nodes.Count);
                Assert.True(TestHost.Find<CheckBox>(page, "_checkAutoFontSizeReduction").Checked);
                Assert.True(TestHost.Find<RadioButton>(page, "_radio3_RangeSelection").Checked);
                Assert.Equal(new[] { "Courier New" }, TestHost.Find<TreeTableView>(page, "_ttvCurrentFonts").Nodes.Select(n => n.CellValues[0]));
            }
        }

        [Fact]
        public void CopyOfOneLanguagePastedIntoAnotherGivesItTheFirstsFontsAndUndoes()
        {
            using (var t = new TestHost())
            {
                var page = OpenFontsTab(t, out IEditorView view);
                TreeTableView ttv = Fonts(page);
                // en gets Arial in row 1, serif in row 3 and size factor 2; de gets monospace in
                // row 1 and serif in row 4, which are the values the undo must bring back.
                ttv.GetModelNode(ttv.Nodes[1]).SetValue(1, "Arial");
                ttv.GetModelNode(ttv.Nodes[3]).SetValue(1, "serif");
                ttv.GetModelNode(ttv.Nodes[0]).SetValue(1, "2");
                ttv.GetModelNode(ttv.Nodes[1]).SetValue(2, "monospace");
                ttv.GetModelNode(ttv.Nodes[4]).SetValue(2, "serif");
                ttv.Focus();
                var commands = t.Host.Engine.CommandManager;
                // Copy is taken with en's column focused and pasted with de's focused, so the
                // column picks which language is copied and which one receives it.
                FocusCell(page, 1, 1);
                var copy = (IStandardCommand)commands.GetCommand(CopyLanguageSettingsCommand.GUID_COPY_LANGUAGE);
                Assert.True(copy.Enabled);
                copy.ExecuteBatch(copy.CreateBatchArguments());
                FocusCell(page, 1, 2);
                var paste = (IStandardCommand)commands.GetCommand(PasteLanguageSettingsCommand.GUID_PASTE_LANGUAGE);
                Assert.True(paste.Enabled);
                paste.ExecuteBatch(paste.CreateBatchArguments());
                ((IEditor)view).Save(true);

                var de = Language(t, "de");
                // After the paste, de holds en's rows: Arial, empty, serif, and en's size factor
                // 2.
                Assert.Equal(new[] { "Arial", "", "serif" }, new[] { de.GetFont(1), de.GetFont(2), de.GetFont(3) });
                Assert.Equal(2f, de.SizeFactor);

                // Undo returns de to its own entries: monospace in row 1, empty in row 3, serif in
                // row 4, and factor 1, which de had because the test never set it.
                view.ExecuteStandardCommand(CommandGuids.EditUndo);
                ((IEditor)view).Save(true);
                Assert.Equal(new[] { "monospace", "", "serif" }, new[] { Language(t, "de").GetFont(1), Language(t, "de").GetFont(3), Language(t, "de").GetFont(4) });
                Assert.Equal(1f, Language(t, "de").SizeFactor);
            }
        }

        [Fact]
        public void DownloadRangeIsCheckedEntryByEntry()
        {
            using (var t = new TestHost())
            {
                var page = OpenFontsTab(t, out IEditorView view);
                TestHost.Find<RadioButton>(page, "_radio3_RangeSelection").Checked = true;
                var range = TestHost.Find<TextBox>(page, "_FontSelectionRangeTextfield");
                // The error provider is a private field of the page and is read by reflection.
                var errors = (ErrorProvider)typeof(FontsEditorPage).GetField("_errorProviderFontDownload", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);

                // Each string breaks one entry: non-hex digits, a second entry without the U+
                // prefix, a G inside a range end, a lowercase prefix. Setting Text alone is enough
                // to set the error.
                foreach (string stBad in new[] { "U+ZZ", "U+0041;0042", "U+0041-U+00G1", "u+0041" })
                {
                    range.Text = stBad;
                    Assert.Equal(Strings.FontSettings_DownloadRangeError, errors.GetError(range));
                }
                // Two entries separated by "; ", each closed by ";", pass, and GetError then
                // returns the empty string.
                range.Text = "U+0041-U+005A; U+00C4;";
                Assert.Equal("", errors.GetError(range));
            }
        }

        [Fact]
        public void FontRowsAndSizeReductionChangeWithUndo()
        {
            using (var t = new TestHost())
            {
                var page = OpenFontsTab(t, out IEditorView view);
                TreeTableView ttv = Fonts(page);
                var reduction = TestHost.Find<CheckBox>(page, "_checkAutoFontSizeReduction");
                // The checkbox change is one undo step: undo clears both the checkbox and the
                // stored flag, and redo sets both again.
                reduction.Checked = true;
                view.ExecuteStandardCommand(CommandGuids.EditUndo);
                ((IEditor)view).Save(true);
                Assert.False(reduction.Checked || t.Read<IVisualManagerObject10>(t.Sample.VisualManager).FontSettings.AutoFontSizeReduction);
                view.ExecuteStandardCommand(CommandGuids.EditRedo);
                ((IEditor)view).Save(true);
                Assert.True(reduction.Checked && t.Read<IVisualManagerObject10>(t.Sample.VisualManager).FontSettings.AutoFontSizeReduction);

                ttv.GetModelNode(ttv.Nodes[1]).SetValue(1, "Arial");
                ttv.GetModelNode(ttv.Nodes[2]).SetValue(1, "serif");
                ttv.GetModelNode(ttv.Nodes[3]).SetValue(1, "monospace");

                // The grid starts with 5 nodes, the size factor row plus 4 font rows. Deleting row
                // 1 removes Arial, leaves 4 nodes, renumbers the next label to "Font 1" and shifts
                // en's fonts up to serif, monospace.
                FocusCell(page, 1, 1);
                Click(page, "_buttonDeleteFontRow");
                Assert.Equal(4, ttv.Nodes.Count);
                Assert.Equal("Font 1", ttv.Nodes[1].CellValues[0]);
                ((IEditor)view).Save(true);
                Assert.Equal(new[] { "serif", "monospace" }, new[] { Language(t, "en").GetFont(1), Language(t, "en").GetFont(2) });

                // Undo brings back the fifth node, the three fonts in order and 4 stored rows.
                view.ExecuteStandardCommand(CommandGuids.EditUndo);
                ((IEditor)view).Save(true);
                Assert.Equal(5, ttv.Nodes.Count);
                Assert.Equal(new[] { "Arial", "serif", "monospace" }, new[] { 1, 2, 3 }.Select(i => Language(t, "en").GetFont(i)));
                Assert.Equal(4, ((ILanguageFontsConfiguration2)t.Read<IVisualManagerObject7>(t.Sample.VisualManager).LanguageFontsConfig).NumberDisplayedFontRows);

                // No row above the first and none below the last: nothing moves.
                FocusCell(page, 1, 1);
                Click(page, "_buttonMoveFontUp");
                FocusCell(page, 4, 1);
                Click(page, "_buttonMoveFontDown");
                FocusCell(page, 1, 1);
                // Only this move changes anything: Arial and serif swap, and the focus follows the
                // moved font to row 2.
                Click(page, "_buttonMoveFontDown");
                ((IEditor)view).Save(true);
                Assert.Equal(new[] { "serif", "Arial" }, new[] { Language(t, "en").GetFont(1), Language(t, "en").GetFont(2) });
                int nColumn;
                Assert.Equal(2, ttv.GetFocusedNode(out nColumn).Index);

                view.ExecuteStandardCommand(CommandGuids.EditUndo);
                ((IEditor)view).Save(true);
                Assert.Equal(new[] { "Arial", "serif" }, new[] { Language(t, "en").GetFont(1), Language(t, "en").GetFont(2) });

                // Starting from 5 nodes, eight clicks would give 13, but the grid stops at 11: the
                // size factor row plus ten font rows.
                for (int i = 0; i < 8; i++)
                    Click(page, "_buttonAddFontRow");
                Assert.Equal(11, ttv.Nodes.Count);
                // One undo removes a single row, 11 to 10 nodes and 9 stored rows, so each add is
                // its own undo step.
                view.ExecuteStandardCommand(CommandGuids.EditUndo);
                ((IEditor)view).Save(true);
                Assert.Equal(10, ttv.Nodes.Count);
                Assert.Equal(9, ((ILanguageFontsConfiguration2)t.Read<IVisualManagerObject7>(t.Sample.VisualManager).LanguageFontsConfig).NumberDisplayedFontRows);
            }
        }

        [Fact]
        public void DeleteLanguageOnlyInALanguageColumnAndUndoable()
        {
            using (var t = new TestHost())
            {
                var page = OpenFontsTab(t, out IEditorView view);
                TreeTableView ttv = Fonts(page);
                ttv.GetModelNode(ttv.Nodes[1]).SetValue(2, "serif");
                ttv.Focus();
                var delete = (IStandardCommand)t.Host.Engine.CommandManager.GetCommand(DeleteLanguageCommand.GUID_DELETE_LANGUAGE);

                // With the name column focused, both the delete-language command and the standard
                // EditDelete are unavailable.
                FocusCell(page, 1, 0);
                Assert.False(delete.Enabled);
                Assert.False(view.CanExecuteStandardCommand(CommandGuids.EditDelete));
                // With de's column focused, the command is enabled and empties de's first font;
                // undo brings "serif" back.
                FocusCell(page, 1, 2);
                Assert.True(delete.Enabled);
                delete.ExecuteBatch(delete.CreateBatchArguments());
                ((IEditor)view).Save(true);
                Assert.Equal("", Language(t, "de").GetFont(1));

                view.ExecuteStandardCommand(CommandGuids.EditUndo);
                ((IEditor)view).Save(true);
                Assert.Equal("serif", Language(t, "de").GetFont(1));
            }
        }
    }
}
