namespace PELTELOR.ElreVia.VisualManagerEditor
{
    partial class VariableListView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvVariableList;
        private System.Windows.Forms.Panel panelTopLeft;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem _btnRefresh;
        private PELTELOR.ElreVia.Controls.Controls.TextBoxCue _filter;
        private System.Windows.Forms.ToolStripMenuItem _btnCollapseAll;
        private System.Windows.Forms.ToolStripMenuItem _btnExpandAll;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.Panel panelTopRight;
        private System.Windows.Forms.Label _labelTotalTags;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VariableListView));
            this._ttvVariableList = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.panelTopLeft = new System.Windows.Forms.Panel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this._btnRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this._btnCollapseAll = new System.Windows.Forms.ToolStripMenuItem();
            this._btnExpandAll = new System.Windows.Forms.ToolStripMenuItem();
            this._filter = new PELTELOR.ElreVia.Controls.Controls.TextBoxCue();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.panelTopRight = new System.Windows.Forms.Panel();
            this._labelTotalTags = new System.Windows.Forms.Label();
            this.panelTopLeft.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.panelTopRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ttvVariableList
            // 
            this._ttvVariableList.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvVariableList, "_ttvVariableList");
            this._ttvVariableList.AutoRestoreSelection = false;
            this._ttvVariableList.BackColor = System.Drawing.SystemColors.Window;
            this._ttvVariableList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvVariableList.DoNotShrinkColumnsAutomatically = false;
            this._ttvVariableList.ForceFocusOnClick = true;
            this._ttvVariableList.GridLines = true;
            this._ttvVariableList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._ttvVariableList.HideSelection = false;
            this._ttvVariableList.ImmediateEdit = true;
            this._ttvVariableList.Indent = 20;
            this._ttvVariableList.KeepColumnWidthsAdjusted = false;
            this._ttvVariableList.Model = null;
            this._ttvVariableList.MultiSelect = true;
            this._ttvVariableList.Name = "_ttvVariableList";
            this._ttvVariableList.NoSearchStrings = false;
            this._ttvVariableList.OnlyWhenFocused = false;
            this._ttvVariableList.OpenEditOnDblClk = true;
            this._ttvVariableList.ReadOnly = false;
            this._ttvVariableList.Scrollable = true;
            this._ttvVariableList.ShowLines = true;
            this._ttvVariableList.ShowPlusMinus = true;
            this._ttvVariableList.ShowRootLines = true;
            this._ttvVariableList.ToggleOnDblClk = false;
            this._ttvVariableList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnColumnClicked);
            this._ttvVariableList.DoubleClicked += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewMouseEventHandler(PELTELOR.ElreVia.VisualManagerEditor.VariableListViewUtilities.OnTtvDoubleClicked);
            this._ttvVariableList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseClickTtv);
            // 
            // panelTopLeft
            // 
            resources.ApplyResources(this.panelTopLeft, "panelTopLeft");
            this.panelTopLeft.Controls.Add(this.menuStrip1);
            this.panelTopLeft.Name = "panelTopLeft";
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btnRefresh,
            this._btnCollapseAll,
            this._btnExpandAll});
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.ShowItemToolTips = true;
            // 
            // _btnRefresh
            // 
            this._btnRefresh.AutoToolTip = true;
            resources.ApplyResources(this._btnRefresh, "_btnRefresh");
            this._btnRefresh.Name = "_btnRefresh";
            this._btnRefresh.Click += new System.EventHandler(this._btnRefresh_Click);
            // 
            // _btnCollapseAll
            // 
            this._btnCollapseAll.AutoToolTip = true;
            resources.ApplyResources(this._btnCollapseAll, "_btnCollapseAll");
            this._btnCollapseAll.Name = "_btnCollapseAll";
            this._btnCollapseAll.Click += new System.EventHandler(this._btnCollapseAll_Click);
            // 
            // _btnExpandAll
            // 
            this._btnExpandAll.AutoToolTip = true;
            resources.ApplyResources(this._btnExpandAll, "_btnExpandAll");
            this._btnExpandAll.Name = "_btnExpandAll";
            this._btnExpandAll.Click += new System.EventHandler(this._btnExpandAll_Click);
            // 
            // _filter
            // 
            resources.ApplyResources(this._filter, "_filter");
            this._filter.CueText = global::PELTELOR.ElreVia.VisualManagerEditor.Strings.VariableListView_FilterClueText;
            this._errorProvider.SetIconAlignment(this._filter, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_filter.IconAlignment"))));
            this._filter.Name = "_filter";
            this._filter.ShowEvenIfFocused = true;
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // panelTopRight
            // 
            resources.ApplyResources(this.panelTopRight, "panelTopRight");
            this.panelTopRight.Controls.Add(this._labelTotalTags);
            this.panelTopRight.Controls.Add(this._filter);
            this.panelTopRight.Name = "panelTopRight";
            // 
            // _labelTotalTags
            // 
            resources.ApplyResources(this._labelTotalTags, "_labelTotalTags");
            this._labelTotalTags.Name = "_labelTotalTags";
            // 
            // VariableListView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelTopRight);
            this.Controls.Add(this.panelTopLeft);
            this.Controls.Add(this._ttvVariableList);
            this.MinimizeBox = false;
            this.Name = "VariableListView";
            this.ShowInTaskbar = false;
            this.panelTopLeft.ResumeLayout(false);
            this.panelTopLeft.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.panelTopRight.ResumeLayout(false);
            this.panelTopRight.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
