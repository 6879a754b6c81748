/*
 * Tests for the visual manager object and the tools around it. They cover equality through
 * ObjectComparison, the compare view that merges the manager of the current project with the one
 * in a snapshot, printing of the manager editor, and the /debug command-line switch, run in its
 * own AppDomain. Further tests cover how the editors read the device's target settings, the input
 * assistant's variable categories, and the text written by QualifiedExpressionTextVisitor. Changes
 * to the manager go through GetObjectToModify, a change delegate and SetObject, and private fields
 * are read by reflection.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ExampleHost;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualManagerEditor;
using PELTELOR.ElreVia.VisualObject;
using VisuUtilities;
using Xunit;
using HostComponentModel = PELTELOR.ElreVia.Core.ComponentModel.ComponentModel;

namespace VisualManagerEditor.Tests
{
    public class CompareAndMiscTests
    {
        private static T Private<T>(object target, string stField)
        {
            // GetField returns null for a name that does not exist, which ends in a
            // NullReferenceException. A field of a different type fails the cast.
            return (T)target.GetType().GetField(stField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        private static void Modify(TestHost t, Action<VisualManagerObject> change)
        {
            // The change is made on the modifiable object, and SetObject(mo, true) stores it back
            // into the project.
            IMetaObject mo = t.ObjectManager.GetObjectToModify(t.ProjectHandle, t.Sample.VisualManager);
            change((VisualManagerObject)mo.Object);
            t.ObjectManager.SetObject(mo, true);
        }

        /// <summary>The compare view of the current manager (left) with the manager of the other project (right), as the frame opens it.</summary>
        private static DiffGenericViewer Compare(TestHost t, int nRightProjectHandle)
        {
            // Exactly one factory must accept the manager's type, or Single throws. The left side
            // is the current project and the right side is the given project handle, both for the
            // same object Guid. The captions "Current" and "At start" label the two sides.
            Type managerType = t.ObjectManager.GetMetaObjectStub(t.ProjectHandle, t.Sample.VisualManager).ObjectType;
            IEmbeddedDiffViewerFactory factory = HostComponentModel.Singleton.CreateAll<IEmbeddedDiffViewerFactory>().Single(f => f.AcceptsObjectType(managerType, new Type[0]));
            return (DiffGenericViewer)factory.Create(t.ProjectHandle, t.Sample.VisualManager, nRightProjectHandle, t.Sample.VisualManager, false, false, false, "Current", "At start");
        }

        private static DiffGenericNodePair Row(DiffGenericViewer viewer, string stNode)
        {
            // A row matches by the text of its left node, or of its right node when the left is
            // null, as for an inserted node. Rows of kind Equal are skipped, and exactly one row
            // may match.
            return viewer.Rows.Single(r => (r.Left ?? r.Right).GetString() == stNode && r.Kind != DiffGenericPairKind.Equal);
        }

        [Fact]
        public void ObjectComparerTellsUnchangedManagerFromChangedSettingGroupUserFontOrInstantiation()
        {
            using (var t = new TestHost())
            {
                var client = new VisualizationClientsReference(t.Sample.TargetVisualization);
                // This first change gives the manager a group, a user, a language font setting and
                // an instantiation entry, so that each of the later changes has something to act
                // on.
                Modify(t, vmo =>
                {
                    vmo.CreateVisuUserManagement();
                    vmo.VisuUserMgmt.GetGroups().AddGroupToObject(vmo.VisuUserMgmt.GetGroups().Create("Operators"), 0, vmo.VisuUserMgmt);
                    vmo.VisuUserMgmt.GetUser().AddUserToObject(vmo.VisuUserMgmt.GetUser().Create("bob", "Bob", "pw", "Operators", "", false, true), 0, vmo.VisuUserMgmt);
                    vmo.CreateLanguageFontsConfigWithTempData(null);
                    vmo.LanguageFontsConfig.AddLanguage("de");
                    vmo.CreateVisualizationInstantiationStorage().CreateAndAddEntry(new VisualObjectIdentification("", t.Sample.UnusedVisualization, "Unused"))
                        .SetBehaviourForClient(client, VisualizationClientInstantiationBehaviour.Disabled);
                });
                IObject stored = t.ObjectManager.GetObjectToRead(t.ProjectHandle, t.Sample.VisualManager).Object;
                // Two reads of the unchanged manager must compare as equal.
                Assert.True(ObjectComparison.CheckEquality(stored, t.ObjectManager.GetObjectToRead(t.ProjectHandle, t.Sample.VisualManager).Object, false, false, false));

                var changes = new Action<VisualManagerObject>[]
                {
                    vmo => vmo.ViewSettings.PaintBufferSize = 60000,
                    vmo => vmo.VisuUserMgmt.GetGroups()["Operators"].Description = "Line 1",
                    vmo => ((IVisuUser2)vmo.VisuUserMgmt.GetUser()["bob"]).IsDeactivated = true,
                    vmo => vmo.LanguageFontsConfig.GetLanguageSetting("de").Fontname = "Arial",
                    vmo => vmo.VisualizationInstantiationStorage.GetEntryById(vmo.VisualizationInstantiationStorage.GetEntryIds()[0])
                        .SetBehaviourForClient(client, VisualizationClientInstantiationBehaviour.Enabled),
                };
                // Each change is made on a fresh modifiable copy and compared with stored, which
                // is the object read before any of these changes. The comparison must find a
                // difference for a view setting, a group description, a user flag, a language font
                // and a client's instantiation behaviour.
                foreach (Action<VisualManagerObject> change in changes)
                {
                    IMetaObject mo = t.ObjectManager.GetObjectToModify(t.ProjectHandle, t.Sample.VisualManager);
                    change((VisualManagerObject)mo.Object);
                    Assert.False(ObjectComparison.CheckEquality(stored, mo.Object, false, false, false));
                    t.ObjectManager.SetObject(mo, false);
                }
            }
        }

        [Fact]
        public void CompareViewWritesAcceptedStartValueIntoCurrentManager()
        {
            using (var t = new TestHost())
            {
                var view = t.Open(t.Sample.VisualManager);
                // 300000 is saved as the memory size. The frame's snapshot, read from its private
                // field, still holds 400000.
                TestHost.Find<TextBox>(view.Control, "_tbVisMemSize").Text = "300000";
                ((IEditor)view).Save(true);

                DiffGenericViewer viewer = Compare(t, Private<int>(t.Frame, "_nSnapshotHandle"));
                // The only difference is this setting. Accepting the right-hand value and
                // finishing with true writes 400000 into the current manager.
                Assert.Equal(1, viewer.Result.Modifications);
                DiffGenericNodePair row = Row(viewer, "300000");
                Assert.Equal("400000", row.Right.GetString());
                Assert.True(viewer.Accept(row));
                viewer.Finish(true);

                Assert.Equal(400000, t.Read<IVisualManagerObject>(t.Sample.VisualManager).ViewSettings.MemoryBufferSize);
            }
        }

        [Fact]
        public void CompareViewInsertsGroupOnlyOnTheRightAndDeletesUserOnlyOnTheLeftOnCommitOnly()
        {
            using (var t = new TestHost())
            {
                // The group Operators exists in the snapshot taken here and is then removed from
                // the current manager, while the user bob is added only to the current one.
                Modify(t, vmo =>
                {
                    vmo.CreateVisuUserManagement();
                    vmo.VisuUserMgmt.GetGroups().AddGroupToObject(vmo.VisuUserMgmt.GetGroups().Create("Operators"), 0, vmo.VisuUserMgmt);
                });
                int nStart = t.ObjectManager.SnapshotProject(t.ProjectHandle, "start");
                Modify(t, vmo =>
                {
                    vmo.VisuUserMgmt.GetGroups().RemoveGroupById(vmo.VisuUserMgmt.GetGroups()["Operators"].Id);
                    vmo.VisuUserMgmt.GetUser().AddUserToObject(vmo.VisuUserMgmt.GetUser().Create("bob", "Bob", "pw", "", "", false, true), 0, vmo.VisuUserMgmt);
                });

                DiffGenericViewer viewer = Compare(t, nStart);
                // A node only on the right shows as Inserted, and a node only on the left shows as
                // Deleted.
                Assert.Equal(DiffGenericPairKind.Inserted, Row(viewer, "Operators").Kind);
                Assert.Equal(DiffGenericPairKind.Deleted, Row(viewer, "bob").Kind);
                Assert.True(viewer.Accept(Row(viewer, "Operators")));
                Assert.True(viewer.Accept(Row(viewer, "bob")));
                // Finish(false) drops the accepted rows, so the current manager is unchanged: the
                // group is still missing and bob is still present.
                viewer.Finish(false);
                IVisuUserManagement um = t.Read<IVisualManagerObject5>(t.Sample.VisualManager).VisuUserMgmt;
                Assert.Null(um.GetGroups()["Operators"]);
                Assert.NotNull(um.GetUser()["bob"]);

                viewer = Compare(t, nStart);
                viewer.Accept(Row(viewer, "Operators"));
                viewer.Accept(Row(viewer, "bob"));
                // Finish(true) applies both rows. The group is inserted and bob is deleted, after
                // which the manager compares as equal to the snapshot's.
                viewer.Finish(true);
                um = t.Read<IVisualManagerObject5>(t.Sample.VisualManager).VisuUserMgmt;
                Assert.NotNull(um.GetGroups()["Operators"]);
                Assert.Null(um.GetUser()["bob"]);
                Assert.True(ObjectComparison.CheckEquality(t.Read<IObject>(t.Sample.VisualManager),
                    t.ObjectManager.GetObjectToRead(nStart, t.Sample.VisualManager).Object, false, false, false));
            }
        }

        [Fact]
        public void PrintOfManagerEditorDrawsSettingValuesOverPages()
        {
            using (var t = new TestHost())
            {
                var view = t.Open(t.Sample.VisualManager);
                // The value is only typed and not saved, yet it appears in the printed lines, so
                // the print reads the values the editor shows.
                TestHost.Find<TextBox>(view.Control, "_tbVisMemSize").Text = "300000";

                IPrintPainter painter = ((IPrintable)view).CreatePrintPainter(0, 0);
                var lines = Private<DiffGenericNodePrintPainter>(painter, "_nodePainter").LineTexts.ToList();
                // The setting lines are indented by four spaces under their section headings, such
                // as "User Management".
                Assert.Contains("    Visualization memory size (bytes): 300000", lines);
                Assert.Contains("User Management", lines);
                int nPages = 0;
                using (var page = new Bitmap(400, 300))
                using (Graphics g = Graphics.FromImage(page))
                {
                    bool bMore;
                    do
                    {
                        // Each page of 400 by 300 pixels must use between 1 and 300 pixels of
                        // height. The loop goes on while PrintPage reports more content, and the
                        // content needs more than one page.
                        bMore = painter.PrintPage(g, new Rectangle(0, 0, 400, 300), out int nConsumedHeight);
                        Assert.InRange(nConsumedHeight, 1, 300);
                        nPages++;
                    } while (bMore);
                }
                Assert.True(nPages > 1);
                Assert.NotEmpty(HostFrame.RenderPrintPages((IPrintable)view));
            }
        }

        /// <summary>
        /// Because the probe derives from MarshalByRefObject, CreateInstanceAndUnwrap returns a
        /// proxy and Start runs inside the other AppDomain. Its result is the debug flag and the
        /// usage text joined by "|".
        /// </summary>
        public class DebugSwitchProbe : MarshalByRefObject
        {
            public string Start(string[] args)
            {
                StandInHost host = Program.Start(args);
                return Utilities.DebugMode + "|" + host.Engine.CommandLineManager.Usage;
            }
        }

        [Fact]
        public void DebugSwitchIsListedAndTurnsOnDebugModeWhenGiven()
        {
            using (new TestHost())
            {
                // A host started by TestHost runs without the switch, so debug mode is off.
                Assert.False(Utilities.DebugMode);
            }
            // The program is started in a new AppDomain so that the static debug flag it sets
            // stays there. The domain is unloaded in finally, even when the assert fails.
            AppDomain domain = AppDomain.CreateDomain("started with /debug", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var probe = (DebugSwitchProbe)domain.CreateInstanceAndUnwrap(typeof(DebugSwitchProbe).Assembly.FullName, typeof(DebugSwitchProbe).FullName);
                // The switch is given as "--debug". The usage lists it as "/debug" with its
                // description, followed by "(given)".
                Assert.Equal("True|/debug  Turns on debug output of the visualization manager.  (given)", probe.Start(new[] { "--debug" }));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void EditorsUseTheTargetSettingsOfTheDevice()
        {
            using (var t = new TestHost())
            {
                // With the sample device's settings, the anti-aliasing box of the target
                // visualization editor is enabled.
                Assert.True(TestHost.Find<CheckBox>(t.Open(t.Sample.TargetVisualization).Control, "_cbAntiAliasing").Enabled);

                var view = t.Open(t.Sample.VisualManager);
                Assert.Equal("VisuDialogs.NumPad2", TestHost.Find<ComboBox>(view.Control, "_cbNumpadDialog").Text);
                Assert.Equal(FontDownloadSetting.Download, t.Read<IVisualManagerObject8>(t.Sample.VisualManager).FontDownloadConfig.FontDownloadSetting);
                var maxClients = TestHost.Find<TextBox>(view.Control, "_tbMaxNumOfClients");
                Control page = maxClients;
                // The loop walks up the parent chain to the advanced settings page, because that
                // page owns the error provider for the maximum client count. If no such parent
                // exists, the loop reaches null and throws.
                while (!(page is VisualManagerViewEditorAdvanced))
                    page = page.Parent;
                var errors = Private<ErrorProvider>(page, "_errorProvider");
                maxClients.Text = "11";
                // 11 clients give an error that mentions the limit of 10, and 10 clears it.
                Assert.Contains("10", errors.GetError(maxClients));
                maxClients.Text = "10";
                Assert.Equal("", errors.GetError(maxClients));
            }
        }

        [Fact]
        public void TargetDisplaySizeFixesClientSizeAndMissingAntialiasingSupportDisablesIt()
        {
            using (var t = new TestHost())
            {
                // These settings are changed before the editor opens. The width becomes read-only,
                // the height stays editable and anti-aliasing support is switched off.
                var settings = (TargetSettings)t.Host.TargetSettingsManager.GetTargetSettingsById(t.Sample.DeviceId);
                settings.Set("visualization\\TargetConstraints\\TargetDisplaySize\\width", "1024", TargetSettingAccess.ReadOnly);
                settings.Set("visualization\\TargetConstraints\\TargetDisplaySize\\height", "768", TargetSettingAccess.Enabled);
                settings.Set("visualization\\targetsupport\\targetvisualization_antialiasing", false);

                var view = t.Open(t.Sample.TargetVisualization);
                // With a fixed display size, the automatic client size box is hidden. The width
                // box follows its read-only setting and is disabled, the height box stays enabled,
                // and the anti-aliasing box is disabled.
                Assert.False(TestHost.Find<CheckBox>(view.Control, "_cbAutoClientSize").Visible);
                Assert.False(TestHost.Find<TextBox>(view.Control, "_tbClientWidth").Enabled);
                Assert.True(TestHost.Find<TextBox>(view.Control, "_tbClientHeight").Enabled);
                Assert.False(TestHost.Find<CheckBox>(view.Control, "_cbAntiAliasing").Enabled);
            }
        }

        private static string[] VariablesOfPlcPrg(TestHost t, Guid callingObject)
        {
            // The calling object must have exactly one expression category. Its items for the
            // scope "PLC_PRG" are returned as names.
            IInputAssistantCategory[] categories = HostComponentModel.Singleton.Create<ICommonInputAssistantCategories>()
                .GetExpressionCategoriesWithContext(t.ProjectHandle, callingObject);
            return categories.Single().GetItems("PLC_PRG", t.ProjectHandle, callingObject).Select(i => i.Name).ToArray();
        }

        [Fact]
        public void InputAssistantCategoryOfTargetVisualizationHidesTempVariables()
        {
            using (var t = new TestHost())
            {
                // A temp variable and a property variable are added to the sample PLC_PRG. The
                // category hides the temp variable and lists the property.
                t.Sample.PlcPrg.AddVariable("nScratch", "INT", VarFlag.Temp);
                t.Sample.PlcPrg.AddVariable("rSetpoint", "REAL").WithAttribute(CompileAttributes.ATTRIBUTE_PROPERTY);

                string[] names = VariablesOfPlcPrg(t, t.Sample.MainVisualization);
                Assert.Contains("bLamp", names);
                Assert.Contains("rSetpoint", names);
                Assert.DoesNotContain("nScratch", names);
            }
        }

        [Fact]
        public void InputAssistantCategoryOfIntegratedVisualizationOffersOnlyMonitoredProperties()
        {
            using (var t = new TestHost())
            {
                // A separate application named Integrated is created under the device with its own
                // visualization and a PLC_PRG registered in the language model.
                Guid app = t.ObjectManager.AddObject(t.ProjectHandle, t.Sample.Device, Guid.NewGuid(), new PlainApplicationObject(), "Integrated", -1);
                Guid visu = t.ObjectManager.AddObject(t.ProjectHandle, app, Guid.NewGuid(), new VisualizationObject(), "Panel", -1);
                var plcPrg = new Signature("PLC_PRG", Operator.PROGRAM, Guid.NewGuid());
                plcPrg.AddVariable("bRun", "BOOL");
                plcPrg.AddVariable("rSetpoint", "REAL").WithAttribute(CompileAttributes.ATTRIBUTE_PROPERTY);
                plcPrg.AddVariable("rActual", "REAL").WithAttribute(CompileAttributes.ATTRIBUTE_PROPERTY).WithAttribute(CompileAttributes.ATTRIBUTE_MONITORING);
                t.Host.LanguageModel.AddApplication(t.ProjectHandle, app).AddSignature(plcPrg);

                // Only a plain variable and a property that also has the monitoring attribute are
                // listed, in that order. rSetpoint, a property without the monitoring attribute,
                // is left out.
                Assert.Equal(new[] { "bRun", "rActual" }, VariablesOfPlcPrg(t, visu));
            }
        }

        private static string Qualified(TestHost t, string stExpression, string stNamespace, ISignature signature, string stVariable)
        {
            // The text is parsed, and a scanner over the same text is passed to the visitor
            // together with the namespace, the signature and the optional instance variable.
            IExpression expression = t.Host.LanguageModel.ParseExpression(stExpression);
            return QualifiedExpressionTextVisitor.DumpQualifiedExpressionText(expression, stNamespace, signature,
                t.Host.LanguageModel.CreateScanner(stExpression, false, false, false, false), stVariable);
        }

        [Fact]
        public void QualifiedExpressionTextPrefixesVariablesWritesConversionsAndPrefixOperatorsAsCalls()
        {
            using (var t = new TestHost())
            {
                // Variables of PLC_PRG get the prefix "App.PLC_PRG." and rLimit, which is not
                // declared in PLC_PRG, gets "App.". NOT is written as NOT(...) and the conversion
                // as a call, and each binary operation is put in brackets.
                Assert.Equal("(NOT(App.PLC_PRG.bLamp) AND (INT_TO_REAL(App.PLC_PRG.nValue) > App.rLimit))",
                    Qualified(t, "NOT bLamp AND INT_TO_REAL(nValue) > rLimit", "App", t.Sample.PlcPrg, null));
            }
        }

        [Fact]
        public void QualifiedExpressionTextQualifiesStructureMembersThroughTheInstanceAndFallsBackToPlainText()
        {
            using (var t = new TestHost())
            {
                // With the STRUCT signature and the instance "pt", the member x becomes pt.x,
                // while y, which is not a member, gets the namespace: "(pt.x + App.y)".
                var point = new Signature("ST_Point", Operator.STRUCT, Guid.NewGuid());
                point.AddVariable("x", "INT");
                Assert.Equal("(pt.x + App.y)", Qualified(t, "x + y", "App", point, "pt"));
                // With an empty namespace the prefix is just "PLC_PRG.", and TRUE is left as it
                // is.
                Assert.Equal("(PLC_PRG.bLamp OR TRUE)", Qualified(t, "bLamp OR TRUE", "", t.Sample.PlcPrg, null));
                // The LIMIT call is returned exactly as written, with no brackets and no prefixes.
                Assert.Equal("LIMIT(0, nValue, 10)", Qualified(t, "LIMIT(0, nValue, 10)", "App", t.Sample.PlcPrg, null));
            }
        }
    }
}
