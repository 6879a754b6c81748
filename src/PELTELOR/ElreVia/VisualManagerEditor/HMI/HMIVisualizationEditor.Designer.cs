using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.HMI
{
	partial class HMIVisualizationEditor
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._tabControl = new TabControl();
			this._tpVisualization = new TabPage(Strings.HMI_TabVisualization);
			this._tpDevice = new TabPage(Strings.HMI_TabDevice);
			this._tpCommunication = new TabPage(Strings.HMI_TabCommunication);
			this.SuspendLayout();

			// Tab 0: visualization settings
			this._tbStartVisu = AddTextBox(this._tpVisualization, "_tbStartVisu", Strings.HMI_StartVisu, 12, this._tbStartVisu_TextChanged);
			this._btStartVisu = AddButton(this._tpVisualization, "_btStartVisu", "...", new Point(480, 12), this._btStartVisu_Click);
			GroupBox gbScaling = AddGroupBox(this._tpVisualization, "_gbScaling", Strings.HMI_Scaling, 44, 110);
			this._rbFixed = AddRadioButton(gbScaling, "_rbFixed", Strings.HMI_ScalingFixed, 20, this.ScaleType_CheckedChanged);
			this._rbIsotropic = AddRadioButton(gbScaling, "_rbIsotropic", Strings.HMI_ScalingIsotropic, 46, this.ScaleType_CheckedChanged);
			this._rbAnisotropic = AddRadioButton(gbScaling, "_rbAnisotropic", Strings.HMI_ScalingAnisotropic, 72, this.ScaleType_CheckedChanged);
			this._cbAntialiasing = AddCheckBox(this._tpVisualization, "_cbAntialiasing", Strings.HMI_Antialiasing, 162, this._cbAntialiasing_CheckedChanged);
			GroupBox gbBuild = AddGroupBox(this._tpVisualization, "_gbBuild", Strings.HMI_Build, 194, 136);
			this._cbBuildAfterDownload = AddCheckBox(gbBuild, "_cbBuildAfterDownload", Strings.HMI_BuildAfterDownload, 20, this.BuildTime_CheckedChanged);
			this._cbBuildForBootProject = AddCheckBox(gbBuild, "_cbBuildForBootProject", Strings.HMI_BuildForBootProject, 46, this.BuildTime_CheckedChanged);
			this._cbDownloadApplication = AddCheckBox(gbBuild, "_cbDownloadApplication", Strings.HMI_DownloadApplication, 72, this.BuildType_CheckedChanged);
			this._cbStartAfterDownload = AddCheckBox(gbBuild, "_cbStartAfterDownload", Strings.HMI_StartAfterDownload, 98, this.BuildType_CheckedChanged);
			this._lbStyle = AddLabel(this._tpVisualization, Strings.SelectedStyle, 342);
			this._cbStyle = new ComboBoxUndoRedoByEditor();
			this._cbStyle.Name = "_cbStyle";
			this._cbStyle.DropDownStyle = ComboBoxStyle.DropDownList;
			this._cbStyle.SetBounds(180, 340, 290, 22);
			this._cbStyle.SelectedIndexChanged += new System.EventHandler(this._cbStyle_SelectedIndexChanged);
			this._tpVisualization.Controls.Add(this._cbStyle);

			// Tab 1: device type and communication path
			GroupBox gbDeviceType = AddGroupBox(this._tpDevice, "_gbDeviceType", Strings.HMI_DeviceType, 8, 230);
			this._btSelectDeviceType = AddButton(gbDeviceType, "_btSelectDeviceType", Strings.HMI_SelectDeviceType, new Point(12, 20), this._btSelectDeviceType_Click);
			this._btSelectDeviceType.Width = 200;
			this._deviceInfo = new DeviceInfoControl();
			this._deviceInfo.Name = "_deviceInfo";
			this._deviceInfo.SetBounds(12, 50, 560, 170);
			gbDeviceType.Controls.Add(this._deviceInfo);
			GroupBox gbCommPath = AddGroupBox(this._tpDevice, "_gbCommPath", Strings.HMI_CommunicationPath, 246, 140);
			this._tbGateway = AddTextBox(gbCommPath, "_tbGateway", Strings.HMI_Gateway, 20, null);
			this._tbDeviceName = AddTextBox(gbCommPath, "_tbDeviceName", Strings.HMI_DeviceName, 48, null);
			this._tbDeviceAddress = AddTextBox(gbCommPath, "_tbDeviceAddress", Strings.HMI_DeviceAddress, 76, null);
			this._tbGateway.ReadOnly = this._tbDeviceName.ReadOnly = this._tbDeviceAddress.ReadOnly = true;
			this._btSelectDevice = AddButton(gbCommPath, "_btSelectDevice", Strings.HMI_SelectDevice, new Point(12, 104), this._btSelectDevice_Click);
			this._btSelectDevice.Width = 200;

			// Tab 2: communication with the PLC
			this._cbCommunicationType = AddComboBox(this._tpCommunication, "_cbCommunicationType", Strings.HMI_CommunicationType, 12, typeof(HMISourceCommunicationType), this._cbCommunicationType_SelectedIndexChanged);
			this._cbLoginType = AddComboBox(this._tpCommunication, "_cbLoginType", Strings.HMI_LoginType, 42, typeof(HMISourceCommunicationLoginType), this._cbLoginType_SelectedIndexChanged);
			this._tbUser = AddTextBox(this._tpCommunication, "_tbUser", Strings.HMI_User, 72, this._tbUser_TextChanged);
			this._tbPassword = AddTextBox(this._tpCommunication, "_tbPassword", Strings.Password, 102, this._tbPassword_TextChanged);
			this._tbPassword.UseSystemPasswordChar = true;
			this._gbNetworkScan = AddGroupBox(this._tpCommunication, "_gbNetworkScan", Strings.HMI_NetworkScan, 134, 180);
			this._cbPlcName = AddCheckBox(this._gbNetworkScan, "_cbPlcName", Strings.HMI_PlcName, 20, this.ScanFlag_CheckedChanged);
			this._tbPlcName = AddTextBox(this._gbNetworkScan, "_tbPlcName", null, 20, this._tbPlcName_TextChanged);
			this._rbPlcTargetType = AddRadioButton(this._gbNetworkScan, "_rbPlcTargetType", Strings.HMI_PlcTargetType, 48, this.ScanFlag_CheckedChanged);
			this._tbPlcTargetType = AddTextBox(this._gbNetworkScan, "_tbPlcTargetType", null, 48, this._tbPlcTargetType_TextChanged);
			this._rbPlcTargetId = AddRadioButton(this._gbNetworkScan, "_rbPlcTargetId", Strings.HMI_PlcTargetId, 76, this.ScanFlag_CheckedChanged);
			this._tbPlcTargetId = AddTextBox(this._gbNetworkScan, "_tbPlcTargetId", null, 76, this._tbPlcTargetId_TextChanged);
			this._cbPlcTargetVersion = AddCheckBox(this._gbNetworkScan, "_cbPlcTargetVersion", Strings.HMI_PlcTargetVersion, 104, this.ScanFlag_CheckedChanged);
			this._tbPlcTargetVersion = AddTextBox(this._gbNetworkScan, "_tbPlcTargetVersion", null, 104, this._tbPlcTargetVersion_TextChanged);
			this._cbPlcChildOf = AddCheckBox(this._gbNetworkScan, "_cbPlcChildOf", Strings.HMI_PlcChildOf, 132, this.ScanFlag_CheckedChanged);
			this._tbPlcChildOf = AddTextBox(this._gbNetworkScan, "_tbPlcChildOf", null, 132, this._tbPlcChildOf_TextChanged);

			this._tabControl.Name = "_tabControl";
			this._tabControl.Dock = DockStyle.Fill;
			this._tabControl.TabPages.Add(this._tpVisualization);
			this._tabControl.TabPages.Add(this._tpDevice);
			this._tabControl.TabPages.Add(this._tpCommunication);
			this.Controls.Add(this._tabControl);
			this.Name = "HMIVisualizationEditor";
			this.Size = new Size(640, 460);
			this.ResumeLayout(false);
		}

		private static Label AddLabel(Control parent, string stText, int nTop)
		{
			Label label = new Label();
			label.Text = stText;
			label.SetBounds(12, nTop + 3, 165, 20);
			parent.Controls.Add(label);
			return label;
		}

		private static TextBox AddTextBox(Control parent, string stName, string stLabel, int nTop, System.EventHandler textChanged)
		{
			if (stLabel != null)
				AddLabel(parent, stLabel, nTop);
			TextBox textBox = new TextBoxUndoRedoByEditor();
			textBox.Name = stName;
			textBox.SetBounds(180, nTop, 290, 22);
			if (textChanged != null)
				textBox.TextChanged += textChanged;
			parent.Controls.Add(textBox);
			return textBox;
		}

		private static ComboBox AddComboBox(Control parent, string stName, string stLabel, int nTop, System.Type enumType, System.EventHandler selectedIndexChanged)
		{
			AddLabel(parent, stLabel, nTop);
			ComboBox comboBox = new ComboBoxUndoRedoByEditor();
			comboBox.Name = stName;
			comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBox.SetBounds(180, nTop, 290, 22);
			foreach (object value in System.Enum.GetValues(enumType))
				comboBox.Items.Add(value);
			comboBox.SelectedIndexChanged += selectedIndexChanged;
			parent.Controls.Add(comboBox);
			return comboBox;
		}

		private static CheckBox AddCheckBox(Control parent, string stName, string stText, int nTop, System.EventHandler checkedChanged)
		{
			CheckBox checkBox = new CheckBox();
			checkBox.Name = stName;
			checkBox.Text = stText;
			checkBox.SetBounds(12, nTop, 165, 24);
			checkBox.CheckedChanged += checkedChanged;
			parent.Controls.Add(checkBox);
			return checkBox;
		}

		private static RadioButton AddRadioButton(Control parent, string stName, string stText, int nTop, System.EventHandler checkedChanged)
		{
			RadioButton radioButton = new RadioButton();
			radioButton.Name = stName;
			radioButton.Text = stText;
			radioButton.SetBounds(12, nTop, 165, 24);
			radioButton.CheckedChanged += checkedChanged;
			parent.Controls.Add(radioButton);
			return radioButton;
		}

		private static Button AddButton(Control parent, string stName, string stText, Point location, System.EventHandler click)
		{
			Button button = new Button();
			button.Name = stName;
			button.Text = stText;
			button.SetBounds(location.X, location.Y, 30, 23);
			button.Click += click;
			parent.Controls.Add(button);
			return button;
		}

		private static GroupBox AddGroupBox(Control parent, string stName, string stText, int nTop, int nHeight)
		{
			GroupBox groupBox = new GroupBox();
			groupBox.Name = stName;
			groupBox.Text = stText;
			groupBox.SetBounds(8, nTop, 590, nHeight);
			parent.Controls.Add(groupBox);
			return groupBox;
		}

		#endregion

		private TabControl _tabControl;
		private TabPage _tpVisualization;
		private TabPage _tpDevice;
		private TabPage _tpCommunication;
		private TextBox _tbStartVisu;
		private Button _btStartVisu;
		private RadioButton _rbFixed;
		private RadioButton _rbIsotropic;
		private RadioButton _rbAnisotropic;
		private CheckBox _cbAntialiasing;
		private CheckBox _cbBuildAfterDownload;
		private CheckBox _cbBuildForBootProject;
		private CheckBox _cbDownloadApplication;
		private CheckBox _cbStartAfterDownload;
		private Label _lbStyle;
		private ComboBoxUndoRedoByEditor _cbStyle;
		private Button _btSelectDeviceType;
		private DeviceInfoControl _deviceInfo;
		private TextBox _tbGateway;
		private TextBox _tbDeviceName;
		private TextBox _tbDeviceAddress;
		private Button _btSelectDevice;
		private ComboBox _cbCommunicationType;
		private ComboBox _cbLoginType;
		private TextBox _tbUser;
		private TextBox _tbPassword;
		private GroupBox _gbNetworkScan;
		private CheckBox _cbPlcName;
		private TextBox _tbPlcName;
		private RadioButton _rbPlcTargetType;
		private TextBox _tbPlcTargetType;
		private RadioButton _rbPlcTargetId;
		private TextBox _tbPlcTargetId;
		private CheckBox _cbPlcTargetVersion;
		private TextBox _tbPlcTargetVersion;
		private CheckBox _cbPlcChildOf;
		private TextBox _tbPlcChildOf;
	}
}
