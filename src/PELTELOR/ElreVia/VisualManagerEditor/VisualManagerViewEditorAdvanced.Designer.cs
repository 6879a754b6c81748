namespace PELTELOR.ElreVia.VisualManagerEditor
{
    partial class VisualManagerViewEditorAdvanced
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisualManagerViewEditorAdvanced));
            this._cbInternalVisualization = new System.Windows.Forms.CheckBox();
            this._lbPaintbuffer = new System.Windows.Forms.Label();
            this._gbFileMode = new System.Windows.Forms.GroupBox();
            this._rbUseLocalFiles = new System.Windows.Forms.RadioButton();
            this._rbTransferFilesToPlc = new System.Windows.Forms.RadioButton();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._lbMemorySize = new System.Windows.Forms.Label();
            this._tbVisMemSize = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._gbExtended = new System.Windows.Forms.GroupBox();
            this._panelExtended = new System.Windows.Forms.Panel();
            this._cbTransferSvgAndConvertedImages = new System.Windows.Forms.CheckBox();
            this._gbClientSettings = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this._tbMaxNumOfClients = new System.Windows.Forms.TextBox();
            this._gbMemory = new System.Windows.Forms.GroupBox();
            this._tbPaintBuffer = new System.Windows.Forms.TextBox();
            this._panelAll = new System.Windows.Forms.Panel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this._btnLoad = new System.Windows.Forms.Button();
            this._btnSave = new System.Windows.Forms.Button();
            this._gbArea = new System.Windows.Forms.GroupBox();
            this._txtTop = new System.Windows.Forms.TextBox();
            this._txtRight = new System.Windows.Forms.TextBox();
            this._cbLimit = new System.Windows.Forms.CheckBox();
            this._cbWarning = new System.Windows.Forms.CheckBox();
            this._lbTopL = new System.Windows.Forms.Label();
            this._txtBottom = new System.Windows.Forms.TextBox();
            this._txtLeft = new System.Windows.Forms.TextBox();
            this._lbBottomR = new System.Windows.Forms.Label();
            this._btnImageFromPool = new System.Windows.Forms.Button();
            this._btnImageFromFile = new System.Windows.Forms.Button();
            this._txtImageID = new System.Windows.Forms.TextBox();
            this._lbImage = new System.Windows.Forms.Label();
            this._controlStateUpdateTimer = new System.Windows.Forms.Timer(this.components);
            this._tooltip = new System.Windows.Forms.ToolTip(this.components);
            this._gbFileMode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._gbExtended.SuspendLayout();
            this._panelExtended.SuspendLayout();
            this._gbClientSettings.SuspendLayout();
            this._gbMemory.SuspendLayout();
            this._panelAll.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this._gbArea.SuspendLayout();
            this.SuspendLayout();
            // 
            // _cbInternalVisualization
            // 
            resources.ApplyResources(this._cbInternalVisualization, "_cbInternalVisualization");
            this._cbInternalVisualization.Name = "_cbInternalVisualization";
            this._cbInternalVisualization.UseVisualStyleBackColor = true;
            this._cbInternalVisualization.CheckedChanged += new System.EventHandler(this._cbInternalVisualization_CheckedChanged);
            // 
            // _lbPaintbuffer
            // 
            resources.ApplyResources(this._lbPaintbuffer, "_lbPaintbuffer");
            this._lbPaintbuffer.Name = "_lbPaintbuffer";
            // 
            // _gbFileMode
            // 
            this._gbFileMode.Controls.Add(this._rbUseLocalFiles);
            this._gbFileMode.Controls.Add(this._rbTransferFilesToPlc);
            resources.ApplyResources(this._gbFileMode, "_gbFileMode");
            this._gbFileMode.Name = "_gbFileMode";
            this._gbFileMode.TabStop = false;
            // 
            // _rbUseLocalFiles
            // 
            resources.ApplyResources(this._rbUseLocalFiles, "_rbUseLocalFiles");
            this._rbUseLocalFiles.Name = "_rbUseLocalFiles";
            this._rbUseLocalFiles.TabStop = true;
            this._rbUseLocalFiles.UseVisualStyleBackColor = true;
            this._rbUseLocalFiles.CheckedChanged += new System.EventHandler(this._rbUseLocalFiles_CheckedChanged);
            // 
            // _rbTransferFilesToPlc
            // 
            resources.ApplyResources(this._rbTransferFilesToPlc, "_rbTransferFilesToPlc");
            this._rbTransferFilesToPlc.Name = "_rbTransferFilesToPlc";
            this._rbTransferFilesToPlc.TabStop = true;
            this._rbTransferFilesToPlc.UseVisualStyleBackColor = true;
            this._rbTransferFilesToPlc.CheckedChanged += new System.EventHandler(this._rbTransferFilesToPlc_CheckedChanged);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _lbMemorySize
            // 
            resources.ApplyResources(this._lbMemorySize, "_lbMemorySize");
            this._lbMemorySize.Name = "_lbMemorySize";
            // 
            // _tbVisMemSize
            // 
            resources.ApplyResources(this._tbVisMemSize, "_tbVisMemSize");
            this._tbVisMemSize.Name = "_tbVisMemSize";
            this._tbVisMemSize.TextChanged += new System.EventHandler(this._tbVisMemSize_TextChanged);
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // _gbExtended
            // 
            this._gbExtended.Controls.Add(this._panelExtended);
            resources.ApplyResources(this._gbExtended, "_gbExtended");
            this._gbExtended.Name = "_gbExtended";
            this._gbExtended.TabStop = false;
            // 
            // _panelExtended
            // 
            this._panelExtended.Controls.Add(this._cbTransferSvgAndConvertedImages);
            this._panelExtended.Controls.Add(this._gbClientSettings);
            this._panelExtended.Controls.Add(this._gbMemory);
            this._panelExtended.Controls.Add(this._cbInternalVisualization);
            this._panelExtended.Controls.Add(this._gbFileMode);
            resources.ApplyResources(this._panelExtended, "_panelExtended");
            this._panelExtended.Name = "_panelExtended";
            // 
            // _cbTransferSvgAndConvertedImages
            // 
            resources.ApplyResources(this._cbTransferSvgAndConvertedImages, "_cbTransferSvgAndConvertedImages");
            this._cbTransferSvgAndConvertedImages.Name = "_cbTransferSvgAndConvertedImages";
            this._cbTransferSvgAndConvertedImages.UseVisualStyleBackColor = true;
            this._cbTransferSvgAndConvertedImages.CheckedChanged += new System.EventHandler(this._cbTransferSvgAndConvertedImages_CheckedChanged);
            // 
            // _gbClientSettings
            // 
            this._gbClientSettings.Controls.Add(this.label2);
            this._gbClientSettings.Controls.Add(this._tbMaxNumOfClients);
            resources.ApplyResources(this._gbClientSettings, "_gbClientSettings");
            this._gbClientSettings.Name = "_gbClientSettings";
            this._gbClientSettings.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _tbMaxNumOfClients
            // 
            resources.ApplyResources(this._tbMaxNumOfClients, "_tbMaxNumOfClients");
            this._tbMaxNumOfClients.Name = "_tbMaxNumOfClients";
            this._tbMaxNumOfClients.TextChanged += new System.EventHandler(this._tbMaxNumOfClients_TextChanged);
            // 
            // _gbMemory
            // 
            this._gbMemory.Controls.Add(this._lbPaintbuffer);
            this._gbMemory.Controls.Add(this._lbMemorySize);
            this._gbMemory.Controls.Add(this._tbVisMemSize);
            this._gbMemory.Controls.Add(this._tbPaintBuffer);
            resources.ApplyResources(this._gbMemory, "_gbMemory");
            this._gbMemory.Name = "_gbMemory";
            this._gbMemory.TabStop = false;
            // 
            // _tbPaintBuffer
            // 
            resources.ApplyResources(this._tbPaintBuffer, "_tbPaintBuffer");
            this._tbPaintBuffer.Name = "_tbPaintBuffer";
            this._tbPaintBuffer.TextChanged += new System.EventHandler(this._tbPaintBuffer_TextChanged);
            // 
            // _panelAll
            // 
            resources.ApplyResources(this._panelAll, "_panelAll");
            this._panelAll.Controls.Add(this.groupBox3);
            this._panelAll.Controls.Add(this._gbExtended);
            this._panelAll.Controls.Add(this.flowLayoutPanel1);
            this._panelAll.Name = "_panelAll";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this._btnLoad);
            this.groupBox3.Controls.Add(this._btnSave);
            this.groupBox3.Controls.Add(this._gbArea);
            this.groupBox3.Controls.Add(this._btnImageFromPool);
            this.groupBox3.Controls.Add(this._btnImageFromFile);
            this.groupBox3.Controls.Add(this._txtImageID);
            this.groupBox3.Controls.Add(this._lbImage);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // _btnLoad
            // 
            resources.ApplyResources(this._btnLoad, "_btnLoad");
            this._btnLoad.Name = "_btnLoad";
            this._btnLoad.Tag = "";
            this._tooltip.SetToolTip(this._btnLoad, resources.GetString("_btnLoad.ToolTip"));
            this._btnLoad.Click += new System.EventHandler(this._btnLoad_Click);
            // 
            // _btnSave
            // 
            resources.ApplyResources(this._btnSave, "_btnSave");
            this._btnSave.Name = "_btnSave";
            this._btnSave.Tag = "";
            this._tooltip.SetToolTip(this._btnSave, resources.GetString("_btnSave.ToolTip"));
            this._btnSave.Click += new System.EventHandler(this._btnSave_Click);
            // 
            // _gbArea
            // 
            this._gbArea.Controls.Add(this._txtTop);
            this._gbArea.Controls.Add(this._txtRight);
            this._gbArea.Controls.Add(this._cbLimit);
            this._gbArea.Controls.Add(this._cbWarning);
            this._gbArea.Controls.Add(this._lbTopL);
            this._gbArea.Controls.Add(this._txtBottom);
            this._gbArea.Controls.Add(this._txtLeft);
            this._gbArea.Controls.Add(this._lbBottomR);
            resources.ApplyResources(this._gbArea, "_gbArea");
            this._gbArea.Name = "_gbArea";
            this._gbArea.TabStop = false;
            // 
            // _txtTop
            // 
            resources.ApplyResources(this._txtTop, "_txtTop");
            this._txtTop.Name = "_txtTop";
            this._tooltip.SetToolTip(this._txtTop, resources.GetString("_txtTop.ToolTip"));
            this._txtTop.TextChanged += new System.EventHandler(this._txtTop_TextChanged);
            // 
            // _txtRight
            // 
            resources.ApplyResources(this._txtRight, "_txtRight");
            this._txtRight.Name = "_txtRight";
            this._tooltip.SetToolTip(this._txtRight, resources.GetString("_txtRight.ToolTip"));
            this._txtRight.TextChanged += new System.EventHandler(this._txtRight_TextChanged);
            // 
            // _cbLimit
            // 
            resources.ApplyResources(this._cbLimit, "_cbLimit");
            this._cbLimit.Name = "_cbLimit";
            this._tooltip.SetToolTip(this._cbLimit, resources.GetString("_cbLimit.ToolTip"));
            this._cbLimit.UseVisualStyleBackColor = true;
            this._cbLimit.CheckedChanged += new System.EventHandler(this._cbLimit_CheckedChanged);
            // 
            // _cbWarning
            // 
            resources.ApplyResources(this._cbWarning, "_cbWarning");
            this._cbWarning.Name = "_cbWarning";
            this._tooltip.SetToolTip(this._cbWarning, resources.GetString("_cbWarning.ToolTip"));
            this._cbWarning.UseVisualStyleBackColor = true;
            this._cbWarning.CheckedChanged += new System.EventHandler(this._cbWarning_CheckedChanged);
            // 
            // _lbTopL
            // 
            resources.ApplyResources(this._lbTopL, "_lbTopL");
            this._lbTopL.Name = "_lbTopL";
            // 
            // _txtBottom
            // 
            resources.ApplyResources(this._txtBottom, "_txtBottom");
            this._txtBottom.Name = "_txtBottom";
            this._tooltip.SetToolTip(this._txtBottom, resources.GetString("_txtBottom.ToolTip"));
            this._txtBottom.TextChanged += new System.EventHandler(this._txtBottom_TextChanged);
            // 
            // _txtLeft
            // 
            resources.ApplyResources(this._txtLeft, "_txtLeft");
            this._txtLeft.Name = "_txtLeft";
            this._tooltip.SetToolTip(this._txtLeft, resources.GetString("_txtLeft.ToolTip"));
            this._txtLeft.TextChanged += new System.EventHandler(this._txtLeft_TextChanged);
            // 
            // _lbBottomR
            // 
            resources.ApplyResources(this._lbBottomR, "_lbBottomR");
            this._lbBottomR.Name = "_lbBottomR";
            // 
            // _btnImageFromPool
            // 
            resources.ApplyResources(this._btnImageFromPool, "_btnImageFromPool");
            this._btnImageFromPool.Name = "_btnImageFromPool";
            this._btnImageFromPool.Tag = "";
            this._tooltip.SetToolTip(this._btnImageFromPool, resources.GetString("_btnImageFromPool.ToolTip"));
            this._btnImageFromPool.Click += new System.EventHandler(this._btnImageFromPool_Click);
            // 
            // _btnImageFromFile
            // 
            resources.ApplyResources(this._btnImageFromFile, "_btnImageFromFile");
            this._btnImageFromFile.Name = "_btnImageFromFile";
            this._btnImageFromFile.Tag = "";
            this._tooltip.SetToolTip(this._btnImageFromFile, resources.GetString("_btnImageFromFile.ToolTip"));
            this._btnImageFromFile.Click += new System.EventHandler(this._btnImageFromFile_Click);
            // 
            // _txtImageID
            // 
            resources.ApplyResources(this._txtImageID, "_txtImageID");
            this._txtImageID.Name = "_txtImageID";
            this._tooltip.SetToolTip(this._txtImageID, resources.GetString("_txtImageID.ToolTip"));
            this._txtImageID.TextChanged += new System.EventHandler(this._txtImageID_TextChanged);
            // 
            // _lbImage
            // 
            resources.ApplyResources(this._lbImage, "_lbImage");
            this._lbImage.Name = "_lbImage";
            // 
            // _controlStateUpdateTimer
            // 
            this._controlStateUpdateTimer.Interval = 1000;
            this._controlStateUpdateTimer.Tick += new System.EventHandler(this.OnUpdateControlStates);
            // 
            // VisualManagerViewEditorAdvanced
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._panelAll);
            resources.ApplyResources(this, "$this");
            this.Name = "VisualManagerViewEditorAdvanced";
            this._gbFileMode.ResumeLayout(false);
            this._gbFileMode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._gbExtended.ResumeLayout(false);
            this._panelExtended.ResumeLayout(false);
            this._panelExtended.PerformLayout();
            this._gbClientSettings.ResumeLayout(false);
            this._gbClientSettings.PerformLayout();
            this._gbMemory.ResumeLayout(false);
            this._gbMemory.PerformLayout();
            this._panelAll.ResumeLayout(false);
            this._panelAll.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this._gbArea.ResumeLayout(false);
            this._gbArea.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox _cbInternalVisualization;
        private System.Windows.Forms.Label _lbPaintbuffer;
        private System.Windows.Forms.GroupBox _gbFileMode;
        private System.Windows.Forms.RadioButton _rbUseLocalFiles;
        private System.Windows.Forms.RadioButton _rbTransferFilesToPlc;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.Panel _panelAll;
        private System.Windows.Forms.GroupBox _gbExtended;
        private System.Windows.Forms.Panel _panelExtended;
        private System.Windows.Forms.CheckBox _cbTransferSvgAndConvertedImages;
        private System.Windows.Forms.GroupBox _gbClientSettings;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox _tbMaxNumOfClients;
        private System.Windows.Forms.GroupBox _gbMemory;
        private System.Windows.Forms.Label _lbMemorySize;
        private System.Windows.Forms.TextBox _tbVisMemSize;
        private System.Windows.Forms.TextBox _tbPaintBuffer;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Timer _controlStateUpdateTimer;
        private System.Windows.Forms.ToolTip _tooltip;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button _btnLoad;
        private System.Windows.Forms.Button _btnSave;
        private System.Windows.Forms.GroupBox _gbArea;
        private System.Windows.Forms.TextBox _txtTop;
        private System.Windows.Forms.TextBox _txtRight;
        private System.Windows.Forms.CheckBox _cbLimit;
        private System.Windows.Forms.CheckBox _cbWarning;
        private System.Windows.Forms.Label _lbTopL;
        private System.Windows.Forms.TextBox _txtBottom;
        private System.Windows.Forms.TextBox _txtLeft;
        private System.Windows.Forms.Label _lbBottomR;
        private System.Windows.Forms.Button _btnImageFromPool;
        private System.Windows.Forms.Button _btnImageFromFile;
        private System.Windows.Forms.TextBox _txtImageID;
        private System.Windows.Forms.Label _lbImage;
    }
}
