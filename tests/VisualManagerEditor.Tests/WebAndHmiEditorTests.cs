/*
 * Drives the web visualization and HMI visualization editors through their real WinForms controls
 * inside a TestHost, then checks the stored objects read back from the host. Each test opens an
 * editor, finds controls by their private field names, changes them, and then saves, undoes or
 * redoes. Private members such as error providers, the task adjuster, CloseView and
 * PerformUndoAction are reached by reflection. For the web client the tests cover validation, the
 * visu task proposal, the single main start page and the login visu. For the HMI client they cover
 * undo and redo order and how the scan flags are masked.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualManagerEditor.HMI;
using PELTELOR.ElreVia.VisualObject;
using Xunit;
using PlugInGuids = PELTELOR.ElreVia.VisualManagerEditor.Guids;

namespace VisualManagerEditor.Tests
{
    public class WebAndHmiEditorTests
    {
        /// <summary>
        /// Reads a private ErrorProvider field of the editor control by its name, so a test can
        /// query the error or warning text set on one box. A misspelled field name makes GetField
        /// return null and the call fail with a NullReferenceException rather than a clear
        /// assertion.
        /// </summary>
        private static ErrorProvider Provider(IEditorView view, string stField)
        {
            return (ErrorProvider)view.Control.GetType().GetField(stField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view.Control);
        }

        /// <summary>
        /// Reads the stored web visualization object and casts its view settings to the version 8
        /// interface, which carries every property the web tests check.
        /// </summary>
        private static IWebVisualizationViewSettings8 WebSettings(TestHost t, Guid guid)
        {
            return (IWebVisualizationViewSettings8)t.Read<IWebVisualizationObject>(guid).ViewSettings;
        }

        [Fact]
        public void WebVisualizationEditorStoresItsSettingsAndShowsThemAgain()
        {
            using (var t = new TestHost())
            {
                // Each control is set as a user would, so the editor's own change handlers write
                // the values into the object before Save(true).
                var view = t.Open(t.Sample.WebVisualization);
                Control c = view.Control;
                TestHost.Find<TextBox>(c, "_tbStartVisu").Text = "Sub";
                TestHost.Find<TextBox>(c, "_tbHtmFileName").Text = "plant.htm";
                TestHost.Find<TextBox>(c, "_tbCommBufferSize").Text = "64000";
                TestHost.Find<TextBox>(c, "_tbUpdateRate").Text = "100";
                // Unchecking automatic client size is what makes the width and height count; the
                // stored mode is checked as Fixed below.
                TestHost.Find<CheckBox>(c, "_cbAutoClientSize").Checked = false;
                TestHost.Find<TextBox>(c, "_tbClientWidth").Text = "1024";
                TestHost.Find<TextBox>(c, "_tbClientHeight").Text = "768";
                TestHost.Find<RadioButton>(c, "_rbIsotropic").Checked = true;
                TestHost.Find<CheckBox>(c, "_cbFillBackground").Checked = true;
                TestHost.Find<CheckBox>(c, "_cbUseScalingOptionsForDialogs").Checked = true;
                TestHost.Find<CheckBox>(c, "_cbAntiAliasing").Checked = true;
                // Index 1 of the web client type box is expected to be stored as TablettInput.
                TestHost.Find<ComboBox>(c, "_cbWebClientType").SelectedIndex = 1;
                TestHost.Find<CheckBox>(c, "_cbHandleTouchEvents").Checked = true;
                TestHost.Find<CheckBox>(c, "_cbUseBrowserLanguage").Checked = true;
                TestHost.Find<TextBox>(c, "_tbLoginVisu").Text = "Login";
                ((IEditor)view).Save(true);

                var s = WebSettings(t, t.Sample.WebVisualization);
                Assert.Equal("Sub", s.StartVisu);
                Assert.Equal("plant.htm", s.HtmFileName);
                Assert.Equal(64000, s.CommBufferSize);
                Assert.Equal(100, s.UpdateRate);
                Assert.Equal(new Size(1024, 768), s.ClientSize);
                Assert.Equal(VisualClientSizeMode.Fixed, s.ClientSizeMode);
                // Choosing the isotropic button also turns on BestFit, so both flags are expected
                // together.
                Assert.True(s.BestFit && s.ScaleTypeIsotropic && s.FillBackground);
                Assert.True(((ICommonVisualizationClientViewSettings5)s).UseScalingOptionsForDialogs);
                Assert.True(((ICommonVisualizationClientViewSettings2)s).AntiAliasing);
                Assert.Equal(eDefaultInputSetting.TablettInput, s.ClientOperationType);
                Assert.True(s.HandleTouchEvents && s.UseBrowserLanguage);
                Assert.Equal("Login", s.LoginVisu);

                // Closed and opened again, the editor shows the stored values.
                t.Frame.GetType().GetMethod("CloseView", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(t.Frame, new object[] { view });
                // A new editor is opened after CloseView; NotSame proves the values below come
                // from the stored object and not from the old control's state.
                Control a = t.Open(t.Sample.WebVisualization).Control;
                Assert.NotSame(c, a);
                Assert.Equal("Sub", TestHost.Find<TextBox>(a, "_tbStartVisu").Text);
                Assert.Equal("plant.htm", TestHost.Find<TextBox>(a, "_tbHtmFileName").Text);
                Assert.Equal("64000", TestHost.Find<TextBox>(a, "_tbCommBufferSize").Text);
                Assert.Equal("100", TestHost.Find<TextBox>(a, "_tbUpdateRate").Text);
                Assert.Equal("1024", TestHost.Find<TextBox>(a, "_tbClientWidth").Text);
                Assert.True(TestHost.Find<RadioButton>(a, "_rbIsotropic").Checked);
                Assert.True(TestHost.Find<CheckBox>(a, "_cbFillBackground").Checked);
                Assert.Equal(1, TestHost.Find<ComboBox>(a, "_cbWebClientType").SelectedIndex);
                Assert.True(TestHost.Find<CheckBox>(a, "_cbUseBrowserLanguage").Checked);
                Assert.Equal("Login", TestHost.Find<TextBox>(a, "_tbLoginVisu").Text);
            }
        }

        [Fact]
        public void WebVisualizationEditorRefusesUpdateRateBelow40AndWarnsOfCapitalsInTheHtmlName()
        {
            using (var t = new TestHost())
            {
                var view = t.Open(t.Sample.WebVisualization);
                var rate = TestHost.Find<TextBox>(view.Control, "_tbUpdateRate");
                // 39 is one below the lowest accepted rate of 40, so the error provider holds a
                // message for the box.
                rate.Text = "39";
                Assert.NotEqual("", Provider(view, "m_errorProvider").GetError(rate));
                var html = TestHost.Find<TextBox>(view.Control, "_tbHtmFileName");
                // An upper-case letter in the HTML file name sets only a warning, and the warning
                // clears once the name is all lower case.
                html.Text = "Plant.htm";
                Assert.NotEqual("", Provider(view, "m_warningProvider").GetError(html));
                html.Text = "plant.htm";
                Assert.Equal("", Provider(view, "m_warningProvider").GetError(html));
                ((IEditor)view).Save(true);

                // The refused rate is never taken over: the stored rate stays 200 instead of 39.
                Assert.Equal(200, WebSettings(t, t.Sample.WebVisualization).UpdateRate);
            }
        }

        [Fact]
        public void WebVisualizationOffersToAdjustTheVisuTaskToTheClientsUpdateRates()
        {
            using (var t = new TestHost())
            {
                var view = t.Open(t.Sample.WebVisualization);
                var link = TestHost.Find<LinkLabel>(view.Control, "_llAdjustVisuTask");
                // The link is hidden at first, so the visu task already suits the current rates.
                Assert.False(link.Visible);
                TestHost.Find<TextBox>(view.Control, "_tbUpdateRate").Text = "150";
                object adjuster = view.Control.GetType().GetField("m_taskAdjuster", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view.Control);
                // OnTimerTick is called directly instead of waiting for the adjuster's timer, so
                // the check of the rates runs at once. With 150 on this client and 200 on the
                // other clients, the greatest common divisor is 50, which the link offers as 50
                // ms.
                adjuster.GetType().GetMethod("OnTimerTick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(adjuster, new object[] { null, EventArgs.Empty });
                Assert.True(link.Visible);
                Assert.Contains("50 ms", link.Text);

                // The task follows the greatest common divisor of the update rates (150 here, 200 on the other clients).
                adjuster.GetType().GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(adjuster, new object[] { link, EventArgs.Empty });
                Assert.False(link.Visible);
                // The sample project holds exactly one task object; Single fails if there are none
                // or several.
                var task = t.ObjectManager.GetAllObjects(t.ProjectHandle).Select(g => t.ObjectManager.GetObjectToRead(t.ProjectHandle, g).Object).OfType<ITaskObject>().Single();
                Assert.Equal("50", task.Interval);

                // 50000 us are the 50 ms proposed, so nothing is offered.
                IMetaObject taskToModify = t.ObjectManager.GetObjectToModify(t.ProjectHandle, task.MetaObject.ObjectGuid);
                ((ITaskObject)taskToModify.Object).Interval = "50000";
                ((ITaskObject)taskToModify.Object).IntervalUnit = "us";
                // Writing the task back lets the adjuster see the change. 50000 us equals the 50
                // ms it would propose, so the link stays hidden; a comparison by the raw number
                // alone would differ.
                t.ObjectManager.SetObject(taskToModify, true);
                Assert.False(link.Visible);
            }
        }

        [Fact]
        public void WebVisualizationMainStartPageIsClearedOnTheOtherWebClients()
        {
            using (var t = new TestHost())
            {
                // The second web client starts as the main start page. Setting the flag on this
                // client and saving must clear it there, so at most one client holds it.
                Assert.True(WebSettings(t, t.Sample.SecondWebVisualization).MainStartHtm);
                var view = t.Open(t.Sample.WebVisualization);
                TestHost.Find<CheckBox>(view.Control, "_cbMainStartHtm").Checked = true;
                ((IEditor)view).Save(true);

                Assert.True(WebSettings(t, t.Sample.WebVisualization).MainStartHtm);
                Assert.False(WebSettings(t, t.Sample.SecondWebVisualization).MainStartHtm);
            }
        }

        [Fact]
        public void WebVisualizationLoginVisuIsReadOnlyWithALegacyUserManagementAndAddsItsErrorTexts()
        {
            using (var t = new TestHost())
            {
                var view = t.Open(t.Sample.WebVisualization);
                var login = TestHost.Find<TextBox>(view.Control, "_tbLoginVisu");
                // With no visu user management in the project the login visu box can be edited.
                Assert.False(login.ReadOnly);
                login.Text = "Login";
                var textList = t.Read<ITextListObject>(t.Sample.TextList);
                // Entering a login visu adds its two error texts to the sample text list under
                // these ids.
                Assert.Equal("Wrong user name or password", textList.GetTextFromID("LoginVisu_WrongCredentials", ""));
                Assert.Equal("The user is locked", textList.GetTextFromID("LoginVisu_UserLocked", ""));

                IMetaObject manager = t.ObjectManager.GetObjectToModify(t.ProjectHandle, t.Sample.VisualManager);
                ((IVisualManagerObject5)manager.Object).CreateVisuUserManagement();
                t.ObjectManager.SetObject(manager, true, null);
                Assert.True(login.ReadOnly);

                manager = t.ObjectManager.GetObjectToModify(t.ProjectHandle, t.Sample.VisualManager);
                ((IVisuUserManagement4)((IVisualManagerObject5)manager.Object).VisuUserMgmt).RtsBased = true;
                t.ObjectManager.SetObject(manager, true, null);
                Assert.False(login.ReadOnly);
            }
        }

        /// <summary>
        /// Runs an undo action through the view's private PerformUndoAction. The action is then
        /// applied and recorded like a user edit, so EditUndo and EditRedo can reverse it.
        /// </summary>
        private static void Perform(IEditorView view, AbstractUndoAction action)
        {
            view.GetType().GetMethod("PerformUndoAction", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { action });
        }

        [Fact]
        public void HMIVisualizationEditorEditsUndoesRedoesAndStores()
        {
            using (var t = new TestHost())
            {
                var view = t.Open(t.Sample.HMIVisualization);
                var editor = (HMIVisualizationEditor)view;
                var startVisu = TestHost.Find<TextBox>(view.Control, "_tbStartVisu");
                // Together with the next three edits and the gateway action below, this gives five
                // undo steps in this order: start visu, isotropic, login type, user, gateway.
                startVisu.Text = "Main";
                TestHost.Find<RadioButton>(view.Control, "_rbIsotropic").Checked = true;
                TestHost.Find<ComboBox>(view.Control, "_cbLoginType").SelectedItem = HMISourceCommunicationLoginType.UseCredentials;
                TestHost.Find<TextBox>(view.Control, "_tbUser").Text = "op";

                // The communication path as the select device service answers it.
                var gateway = new Gateway(Guid.NewGuid(), "Gateway-T");
                // Assigns a gateway and device the way the device selection would, with the
                // current communication settings as the state to restore.
                Perform(view, new AssignHMICommUndoAction(editor, gateway, "Panel PLC", new DeviceAddress("0301.2002"), editor.HMIObjectToModify.HMICommunicationSettings));
                Assert.Equal("Gateway-T", TestHost.Find<TextBox>(view.Control, "_tbGateway").Text);

                // The first undo reverses the gateway assignment and empties the box.
                view.ExecuteStandardCommand(PlugInGuids.EditUndo);
                Assert.Equal("", TestHost.Find<TextBox>(view.Control, "_tbGateway").Text);
                view.ExecuteStandardCommand(PlugInGuids.EditUndo);
                view.ExecuteStandardCommand(PlugInGuids.EditUndo);
                // Undoing the user and the login type moves the editor to tab page 2, where those
                // fields are.
                Assert.Equal(2, editor.SelectedTabPageIndex);
                Assert.Equal(HMISourceCommunicationLoginType.NoLogin, TestHost.Find<ComboBox>(view.Control, "_cbLoginType").SelectedItem);
                view.ExecuteStandardCommand(PlugInGuids.EditUndo);
                view.ExecuteStandardCommand(PlugInGuids.EditUndo);
                // Two more undos restore the scaling and the start visu on tab page 0, leaving the
                // editor back at its opening state.
                Assert.Equal(0, editor.SelectedTabPageIndex);
                Assert.Equal("", startVisu.Text);
                Assert.True(TestHost.Find<RadioButton>(view.Control, "_rbFixed").Checked);
                // Redoing all five steps ends on the gateway assignment, which leaves tab page 1
                // selected.
                for (int i = 0; i < 5; i++)
                    view.ExecuteStandardCommand(PlugInGuids.EditRedo);
                Assert.Equal(1, editor.SelectedTabPageIndex);
                Assert.Equal("Main", startVisu.Text);
                ((IEditor)view).Save(true);

                // After the redo and the save, all five edits are expected in the stored object,
                // including the credentials and the communication path.
                var hmi = t.Read<IHMIVisualizationObject>(t.Sample.HMIVisualization);
                var viewSettings = (ICommonVisualizationClientViewSettings5)hmi.CommonViewSettings;
                Assert.Equal("Main", viewSettings.StartVisu);
                Assert.True(viewSettings.BestFit && viewSettings.ScaleTypeIsotropic);
                Assert.Equal(HMISourceCommunicationLoginType.UseCredentials, hmi.HMI2PlcCommunicationSettings.LoginSettings.LoginType);
                Assert.Equal("op", hmi.HMI2PlcCommunicationSettings.LoginSettings.Credentials.Username);
                Assert.Equal("Gateway-T", hmi.HMICommunicationSettings.GatewayName);
                Assert.Equal("Panel PLC", hmi.HMICommunicationSettings.DeviceName);
            }
        }

        [Fact]
        public void HMIVisualizationEditorShowsTheChosenDeviceTypeAndMasksTheScanFlags()
        {
            using (var t = new TestHost())
            {
                var view = t.Open(t.Sample.HMIVisualization);
                var editor = (HMIVisualizationEditor)view;
                // The device text sits in a rich text box nested inside the DeviceInfoControl;
                // Find with true searches all child levels.
                var info = (RichTextBox)TestHost.Find<DeviceInfoControl>(view.Control, "_deviceInfo").Controls.Find("_richTextBox", true)[0];
                // Keeps the text shown with no device type assigned, so the undo below can be
                // compared with it.
                string stNothing = info.Text;

                // The device type as the device catalogue answers it.
                Perform(view, new AssignDeviceTypeUndoAction(editor, t.Sample.HMIDeviceId, null));
                // The shown text carries both the device name and its category taken from the
                // device description.
                Assert.Contains("Stand-in HMI panel", info.Text);
                Assert.Contains("HMI panels", info.Text);
                view.ExecuteStandardCommand(PlugInGuids.EditUndo);
                Assert.Equal(stNothing, info.Text);
                view.ExecuteStandardCommand(PlugInGuids.EditRedo);
                // Redo puts the device back, and its order number shows again.
                Assert.Contains("SP-HMI-7", info.Text);

                // The target is identified by its type or by its id, never both; the other flags stay.
                TestHost.Find<ComboBox>(view.Control, "_cbCommunicationType").SelectedItem = HMISourceCommunicationType.NetworkScan;
                TestHost.Find<RadioButton>(view.Control, "_rbPlcTargetType").Checked = true;
                TestHost.Find<CheckBox>(view.Control, "_cbPlcTargetVersion").Checked = true;
                // Choosing the target id after the target type replaces the type flag and keeps
                // PlcName and PlcTargetVersion, because type and id exclude each other.
                TestHost.Find<RadioButton>(view.Control, "_rbPlcTargetId").Checked = true;
                var scan = (IHMISourceCommunicationNetworkScanSettings2)editor.HMIObjectToModify.HMI2PlcCommunicationSettings.ScanSettings;
                Assert.Equal(HMISourceCommunicationNetworkScanFlags.PlcName | HMISourceCommunicationNetworkScanFlags.PlcTargetId | HMISourceCommunicationNetworkScanFlags.PlcTargetVersion, scan.ScanFlags);
                Assert.False(TestHost.Find<RadioButton>(view.Control, "_rbPlcTargetType").Checked);
                // One undo reverses only the id choice, so the type button is checked again and
                // the id button cleared.
                view.ExecuteStandardCommand(PlugInGuids.EditUndo);
                Assert.True(TestHost.Find<RadioButton>(view.Control, "_rbPlcTargetType").Checked);
                Assert.False(TestHost.Find<RadioButton>(view.Control, "_rbPlcTargetId").Checked);
                ((IEditor)view).Save(true);

                var hmi = t.Read<IHMIVisualizationObject>(t.Sample.HMIVisualization);
                Assert.Equal(t.Sample.HMIDeviceId, hmi.HMIDeviceIdentification);
                // The stored flags follow the undone state, with PlcTargetType in place of
                // PlcTargetId and the other two flags kept.
                Assert.Equal(HMISourceCommunicationNetworkScanFlags.PlcName | HMISourceCommunicationNetworkScanFlags.PlcTargetType | HMISourceCommunicationNetworkScanFlags.PlcTargetVersion,
                    ((IHMISourceCommunicationNetworkScanSettings2)hmi.HMI2PlcCommunicationSettings.ScanSettings).ScanFlags);
            }
        }
    }
}
