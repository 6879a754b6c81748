/*
 * Shows the visualization variables (tags) counted for one visualization manager object in a
 * tree-table bound to a VariableListModel. Update saves open visual editors, runs the count
 * service, rebuilds the model, sets the total label, then either re-applies or clears the filter
 * and moves the requested object's node to the top. Filter text of two or more characters replaces
 * the tree with a flat search result, and shorter text restores the tree. The static
 * OneInstanceVisible and GetInstance properties describe the live window between handle creation
 * and destruction. Two flags stop nested model rebuilds and column resizing while an update runs.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    [AssociatedOnlineHelpTopic(@"core_Visualization.chm::/_visu_cmd_tags_view.htm")]
    public partial class VariableListView : Form
    {
        /// <summary>
        /// True while the tree-table is being rebuilt; UpdateTreeTableViewModel does nothing while
        /// it is set, and both Show methods set it too.
        /// </summary>
        private bool _ttvDuringUpdate;

        /// <summary>
        /// True for the whole of Update, so OnTreeTableViewSizeChanged skips column resizing while
        /// Update sets Size and restores the stored column widths.
        /// </summary>
        private bool _duringUpdate;

        /// <summary>
        /// Still false during the constructor's call to Update, so RestorageColumnsWidth gets true
        /// only on that first call.
        /// </summary>
        private readonly bool _bInitialized;

        private VariableListModel _model;

        /// <summary>
        /// Kept so the refresh button can repeat Update and so nodes can be matched to an object in
        /// this project.
        /// </summary>
        private int _projectHandle;
        private Guid _vmGuid;
        
        /// <summary>
        /// InitializeComponent must run first because InitializeAdditonalComponent hooks events on
        /// its controls and creates _model, which Update then fills.
        /// </summary>
        public VariableListView(int projectHandle, Guid vmGuid, Guid objectGuid)
        {
            InitializeComponent();
            InitializeAdditonalComponent();
            Update(projectHandle, vmGuid, objectGuid, false);
            _bInitialized = true;
        }
        
        private void InitializeAdditonalComponent()
        {
            Icon = Icons.VisualSmall;
            _btnRefresh.Image = Images.Refresh;
            _btnCollapseAll.Image = Images.CollapseAll;
            _btnExpandAll.Image = Images.ExpandAll;
            
            _filter.TextChanged += OnFilterTextChanged;
            _ttvVariableList.SizeChanged += OnTreeTableViewSizeChanged;
            _ttvVariableList.GotFocus += VariableTagsViewFocusHelper.ViewGotFocus;
            _ttvVariableList.LostFocus += VariableTagsViewFocusHelper.ViewLostFocus;
            _ttvVariableList.ColumnWidthChanged += OnColumnWidthChanged;
            
            _model = new VariableListModel();
        }

        /// <summary>
        /// Rebuilds the whole view. With refreshBtn true the current filter text is applied again;
        /// with false the filter is cleared, which raises TextChanged only if the text actually
        /// changes.
        /// </summary>
        public void Update(int projectHandle, Guid vmGuid, Guid objectGuid, bool refreshBtn)
        {
            _duringUpdate = true;
            try
            {
                _projectHandle = projectHandle;
                _vmGuid = vmGuid;
                this.Size = VariableTagsViewSizeHelper.ViewSize;
                // save files if can
                foreach (var editorView in APEnvironment.Engine.Frame.GetEditorViews())
                {
                    var editor = editorView.Editor;
                    if (editor is IVisualEditor || editor is ICompoundVisualEditor)
                    {
                        editor.Save(true);
                    }
                }
                var countVariablesService = APEnvironment.CreateVisualizationCountVariablesService();
                countVariablesService.Initialize(VariableListViewUtilities.GetVisuManagerObject(projectHandle, vmGuid));
                var usedVariablesInfo = countVariablesService.CountVisualizationVariables();

                // When the service returns null, the model keeps its old contents and the label
                // shows 0 tags.
                if (usedVariablesInfo != null)
                {
                    UpdateTreeTableViewModel(usedVariablesInfo);
                }
                UpdateTotalTags((ulong)(usedVariablesInfo != null ? (long)usedVariablesInfo.TotalTags : 0L));
                
                if (refreshBtn)
                {
                    ShowFilter();
                }
                else
                {
                    _filter.Text = "";
                }

                // Refresh passes Guid.Empty, so no node is moved or selected.
                BringObjectInTtvToUpAndExpand(objectGuid);
                VariableTagsViewSizeHelper.RestorageColumnsWidth(_ttvVariableList, !_bInitialized);
            }
            finally
            {
                _duringUpdate = false;
            }
        }

        /// <summary>
        /// The BeginUpdate/EndUpdate pair sits in try/finally so the control always leaves update
        /// mode, even if the model update throws.
        /// </summary>
        public void UpdateTreeTableViewModel(IUsedVariablesInfo usedVariablesInfo)
        {
            if (!_ttvDuringUpdate)
            {
                _ttvDuringUpdate = true;
                try
                {
                    _ttvVariableList.BeginUpdate();
                    _model.Update(this, usedVariablesInfo.UsedVariables.ToList());
                    _ttvVariableList.Model = _model;
                    _ttvVariableList.Visible = true;
                }
                finally
                {
                    _ttvVariableList.EndUpdate();
                }
                _ttvDuringUpdate = false;
            }
        }

        /// <summary>
        /// Subscribes to primary project switches, which close this window, and publishes this form
        /// through the static properties.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            OneInstanceVisible = true;
            GetInstance = this;
        }

        /// <summary>
        /// Reverses the subscriptions made in OnHandleCreated and the filter and size handlers, and
        /// clears the static instance.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            _filter.TextChanged -= OnFilterTextChanged;
            _ttvVariableList.SizeChanged -= OnTreeTableViewSizeChanged; 
            APEnvironment.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
            OneInstanceVisible = false;
            GetInstance = null;
        }

        private void OnColumnClicked(object sender, ColumnClickEventArgs e)
        {
            SortingChanged(e.Column);
        }

        /// <summary>
        /// Only the Filter position maps to a control, so any other position hits the assert; a
        /// null message clears the error icon, as ShowFilter does.
        /// </summary>
        internal void SetError(VariableListViewUtilities.GeneralEditorPosition generalEditorPosition, string stError)
        {
            var editor = GetEditor(generalEditorPosition);
            Debug.Assert(editor != null);
            _errorProvider.SetError(editor, stError);
        }

        private Control GetEditor(VariableListViewUtilities.GeneralEditorPosition generalEditorPosition)
        {
            if (generalEditorPosition == VariableListViewUtilities.GeneralEditorPosition.Filter)
            {
                return _filter;
            }
            return null;
        }

        /// <summary>
        /// Searches the top-level nodes for one whose meta object stub has objectGuid and this
        /// project handle. A match is moved to index 0, expanded, selected and focused; with no
        /// match the object's name is put into the filter, which starts a search through
        /// TextChanged. An empty list or Guid.Empty does nothing.
        /// </summary>
        private void BringObjectInTtvToUpAndExpand(Guid objectGuid)
        {
            if (this._ttvVariableList.Nodes.Count <= 0)
            {
                return;
            }

            if (objectGuid != Guid.Empty)
            {
                TreeTableViewNode ttvNode = null;
                foreach (TreeTableViewNode node in this._ttvVariableList.Nodes)
                {
                    VariableListNodeBase model = (VariableListNodeBase) node.View.GetModelNode(node);
                    var metaObjectStub = model?.VisualizationVariableInfo.VisualizationMetaObjectStub;
                    if (objectGuid == metaObjectStub?.ObjectGuid && _projectHandle == metaObjectStub.ProjectHandle)
                    {
                        ttvNode = node;
                        break;
                    }
                }

                if (ttvNode != null)
                {
                    this._model.MoveNode(ttvNode, 0);
                }
                else
                {
                    var objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, objectGuid);
                    this._filter.Text = objectStub.Name;
                    return;
                }

                // Node 0 is read again after MoveNode and is expanded only if it really is the
                // requested object.
                VariableListNodeBase model1 =
                    (VariableListNodeBase) this._ttvVariableList.Nodes[0].View.GetModelNode(
                        this._ttvVariableList.Nodes[0]);
                var metaObjectStub1 = model1.VisualizationVariableInfo.VisualizationMetaObjectStub;
                if (objectGuid == metaObjectStub1.ObjectGuid && _projectHandle == metaObjectStub1.ProjectHandle)
                {
                    this._ttvVariableList.Nodes[0].View.GetViewNode(model1).Expand();
                }
                // The tree allows multi-select, so existing selections are cleared first to leave
                // only node 0 selected.
                VariableListViewUtilities.RemoveSelection(this._ttvVariableList);
                this._ttvVariableList.Nodes[0].Selected = true;
                this._ttvVariableList.Nodes[0].Focus(0);
            }
        }

        /// <summary>
        /// Set in OnHandleCreated and cleared in OnHandleDestroyed.
        /// </summary>
        internal static bool OneInstanceVisible { get; set; }

        internal static VariableListView GetInstance { get; set; }

        /// <summary>
        /// The context menu appears only on a right click in the flat search view.
        /// </summary>
        private void OnMouseClickTtv(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && FlattenView)
            {
                APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, ContextMenuCallback,
                    this._ttvVariableList, new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// Returns true only for the switch-to-tree command.
        /// </summary>
        private bool ContextMenuCallback(Guid gdCmd)
        {
            return gdCmd == Guids.SWITCH_TO_TREE_VIEW;
        }

        private void UpdateTotalTags(ulong totalTags)
        {
            _labelTotalTags.Text = string.Format(Strings.VariableListView_totalTags, totalTags);
        }

        /// <summary>
        /// Expanded and selected nodes are stored before the model re-sorts and restored
        /// afterwards, so sorting keeps what the user had open and selected.
        /// </summary>
        private void SortingChanged(int iSortColumn)
        {
            _ttvVariableList.StoreExpandedNodes();
            _ttvVariableList.StoreSelectedNodes();
            _model.SortByColumn(iSortColumn);
            _ttvVariableList.RestoreExpandedNodes();
            _ttvVariableList.RestoreSelectedNodes();
        }

        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            this.Close();
        }

        /// <summary>
        /// Keeps the current filter and focuses no object.
        /// </summary>
        private void _btnRefresh_Click(object sender, EventArgs e)
        {
            Update(_projectHandle, _vmGuid, Guid.Empty, true);
        }

        private void OnFilterTextChanged(object sender, EventArgs e)
        {
            ShowFilter();
        }

        /// <summary>
        /// Column widths are stored together with the current form size.
        /// </summary>
        private void OnColumnWidthChanged(object sender, EventArgs e)
        {
            VariableTagsViewSizeHelper.StorageColumnsWidth(_ttvVariableList, this.Size);
        }

        /// <summary>
        /// At least two characters are needed for a search; for example, "a" clears the filter
        /// error and shows the tree, while "ab" shows the flat results for "ab".
        /// </summary>
        private void ShowFilter()
        {
            if (_filter.TextLength >= 2)
            {
                ShowFlattenStilView(_filter.Text);
            }
            else
            {
                SetError(VariableListViewUtilities.GeneralEditorPosition.Filter, null);
                ShowVariableTreeView();
            }
        }

        /// <summary>
        /// setFocus is false when SwitchFromFlattenViewToTreeView picks its own node. The finally
        /// block restores the cursor, ends the update, clears the flag and sets FlattenView to
        /// false, even if building the nodes throws.
        /// </summary>
        private void ShowVariableTreeView(bool setFocus = true)
        {
            _ttvDuringUpdate = true;
            try
            {
                _ttvVariableList.BeginUpdate();
                _ttvVariableList.ShowPlusMinus = true;
                Cursor = Cursors.WaitCursor;
                _model.AddNodesForTreeTableView();
                if (setFocus && _ttvVariableList.Nodes.Count > 0)
                {
                    _ttvVariableList.Nodes[0].Selected = true;
                    _ttvVariableList.Nodes[0].Focus(0);
                }
            }
            finally
            {
                Cursor = Cursors.Default;
                _ttvVariableList.EndUpdate();
                _ttvDuringUpdate = false;
                FlattenView = false;
            }
        }

        /// <summary>
        /// ShowFilter passes text of at least two characters, which meets the assert. Plus/minus
        /// signs are hidden because the results are shown as a flat list; FlattenView becomes true
        /// even if the search throws.
        /// </summary>
        private void ShowFlattenStilView(string searchString)
        {
            Debug.Assert(!string.IsNullOrEmpty(searchString), "!string.IsNullOrEmpty(searchString)");
            _ttvDuringUpdate = true;
            try
            {
                _ttvVariableList.BeginUpdate();
                _ttvVariableList.ShowPlusMinus = false;
                Cursor = Cursors.WaitCursor;
                _model.Find(searchString);
                if (_ttvVariableList.Nodes.Count > 0)
                {
                    _ttvVariableList.Nodes[0].Selected = true;
                    _ttvVariableList.Nodes[0].Focus(0);
                }
            }
            finally
            {
                Cursor = Cursors.Default;
                _ttvVariableList.EndUpdate();
                _ttvDuringUpdate = false;
                FlattenView = true;
            }
        }

        /// <summary>
        /// Uses the first selected flat node, reads its IdxStack and rebuilds the tree.
        /// NodeExpandVisitor then walks down from the top-level node at idxStack[0]. For example,
        /// an IdxStack starting with 2 needs at least 3 top-level nodes, or nothing is selected. If
        /// no node is selected nothing happens.
        /// </summary>
        public void SwitchFromFlattenViewToTreeView()
        {
            TreeTableViewNode ttvNode = null;
            foreach (TreeTableViewNode viewNode in _ttvVariableList.Nodes)
            {
                if (viewNode.Selected)
                {
                    ttvNode = viewNode;
                    break;
                }
            }

            if (ttvNode != null)
            {
                VariableListNodeBase model = (VariableListNodeBase) ttvNode.View.GetModelNode(ttvNode);
                var idxStack = model.VisualizationVariableInfo.IdxStack;
                ShowVariableTreeView(false);
                if (idxStack.Length != 0 && _ttvVariableList.Nodes.Count >= idxStack[0] + 1)
                {
                    TreeTableViewNode selNode =
                        VariableListViewUtilities.NodeExpandVisitor(idxStack, 0, _ttvVariableList.Nodes[idxStack[0]]);
                    if (selNode != null)
                    {
                        selNode.Selected = true;
                        selNode.Focus(0, true);
                        selNode.EnsureVisible(0);
                    }
                }
            }
        }

        /// <summary>
        /// True after a flat search and false after the tree is rebuilt; it decides whether the
        /// context menu is offered.
        /// </summary>
        public bool FlattenView { get; set; }

        /// <summary>
        /// Columns are refitted on a resize unless Update is running.
        /// </summary>
        private void OnTreeTableViewSizeChanged(object sender, EventArgs e)
        {
            if (!_duringUpdate)
            {
                VariableTagsViewSizeHelper.ResizeColumnsWidth(_ttvVariableList);
            }
        }

        private void _btnCollapseAll_Click(object sender, EventArgs e)
        {
            _ttvVariableList.CollapseAll();
        }

        private void _btnExpandAll_Click(object sender, EventArgs e)
        {
            _ttvVariableList.ExpandAll();
        }
    }
}
