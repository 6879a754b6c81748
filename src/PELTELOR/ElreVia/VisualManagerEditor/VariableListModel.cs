using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    /// <summary>"VariableListModel" handles the content of the "VariableListView" and thus the variables visualization
    /// visualization information. For this it handles data node hierarchy. In addition to that also the search in the
    /// variable list take places here and handling the behavior of the table (sorting etc.).</summary>
    /// <seealso cref="VariableListView"/>
    public class VariableListModel : AbstractTreeTableModel
    {
        #region Field

        /// <summary>The all visualisation variable nodes</summary>
        private readonly LList<VariableListNodeBase> _allVisuVarNodes = new LList<VariableListNodeBase>();
        /// <summary>The tree nodes</summary>
        private readonly LList<VariableListNodeBase> _treeNodes = new LList<VariableListNodeBase>();
        /// <summary>Index of the last sorted column</summary>
        private int _iLastSortedColumn = -1;
        /// <summary>Flag whether it was sorted lastly ascending</summary>
        private bool _bLastSortedAscending;
        /// <summary>What was to search?</summary>
        private string _findWhat;
        /// <summary>The visu variable node table view</summary>
        private VariableListView _view;

        #endregion


        #region Methods

        #region Constructor

        /// <summary>Constructor for "VariableListModel"</summary>
        public VariableListModel()
        {
            CreateColumns();
        }

        #endregion

        #region Public

        /// <summary>Updates the content of the tree table view.</summary>
        /// <param name="view">the variable list view</param>
        /// <param name="lsVariableInfo">the variables config visualization variable info list</param>
        /// <seealso cref="IVisualizationVariableInfo"/>
        public void Update(VariableListView view, List<IVisualizationVariableInfo> lsVariableInfo)
        {
            // Refill runs before the view is stored, so the view is still the previous one while
            // the nodes are rebuilt.
            Refill(lsVariableInfo);
            _view = view;
        }

        #endregion

        #region Private

        /// <summary>Creates the columns for the variable list view.</summary>
        private void CreateColumns()
        {
            UnderlyingModel.AddColumn(Strings.VariableListView_ttv_VisualizationPath, HorizontalAlignment.Left,
                                      new LabelOwnColumnSizeViewRenderer(false),
                                      TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.VariableListView_ttv_ElementId, HorizontalAlignment.Left,
                                      new LabelOwnColumnSizeViewRenderer(false),
                                      TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.VariableListView_ttv_VariableName, HorizontalAlignment.Left,
                                      new IconLabelOwnColumnSizeViewRenderer(false),
                                      TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.VariableListView_ttv_Tags, HorizontalAlignment.Left,
                                      new LabelOwnColumnSizeViewRenderer(false),
                                      TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.VariableListView_ttv_AllTags, HorizontalAlignment.Left,
                                      new LabelOwnColumnSizeViewRenderer(false),
                                      TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>Refills the variable list tree table view.</summary>
        /// <param name="lsVarsInfo">variables configuration info list</param>
        private void Refill(List<IVisualizationVariableInfo> lsVarsInfo)
        {
            // Both lists are rebuilt from scratch; hidden entries are left out of the search list
            // as well as the tree.
            _allVisuVarNodes.Clear();
            _treeNodes.Clear();
            UnderlyingModel.ClearRootNodes();
            foreach (IVisualizationVariableInfo varInfo in lsVarsInfo)
            {
                if (VariableListViewUtilities.IsHiddenNode(varInfo)) continue;
                VariableListNodeBase varListNode = new VariableListNodeBase(varInfo, _allVisuVarNodes, null);
                _allVisuVarNodes.Add(varListNode);
                _treeNodes.Add(varListNode);
                UnderlyingModel.AddRootNode(varListNode);
            }
        }

        /// <summary>Sorts all nodes of the current active data vis model by clicking the column</summary>
        /// <param name="iColumnIndex">Index of the column to sort.</param>
        internal void SortByColumn(int iColumnIndex)
        {
            // A negative column index is ignored; clicking the same column again flips the
            // direction, a new column always starts ascending.
            if (0 <= iColumnIndex)
            {
                if (_iLastSortedColumn == iColumnIndex)
                    _bLastSortedAscending = !_bLastSortedAscending;
                else
                    _bLastSortedAscending = true;

                UnderlyingModel.Sort(UnderlyingModel.Sentinel, true,
                                     new VariableListColumnComparer(iColumnIndex, _bLastSortedAscending));
                _iLastSortedColumn = iColumnIndex;
            }
        }

        #endregion

        #region Internal

        /// <summary>Finds a node with the given substring.</summary>
        /// <param name="substring">The substring.</param>
        internal void Find(string substring)
        {
            // A blank search leaves the current rows untouched and returns before the root nodes
            // are cleared.
            Debug.Assert(substring != null, "substring != null");
            _findWhat = substring;
            if (_findWhat.Trim().Length == 0)
                return;
            UnderlyingModel.ClearRootNodes();
            string toFind = _findWhat.ToLowerInvariant();
            LList<VariableListNodeBase> matches = new LList<VariableListNodeBase>();
            LList<VariableListNodeBase> matchesCont = new LList<VariableListNodeBase>();
            foreach (VariableListNodeBase varNode in _allVisuVarNodes)
                varNode.Find(toFind, matches, matchesCont);

            // More than 1000 hits shows an error on the filter, but the first 1000 are still
            // listed.
            if (matches.Count + matchesCont.Count > VariableListViewUtilities.VariableViewMaximumNumberNodes)
                _view.SetError(VariableListViewUtilities.GeneralEditorPosition.Filter,
                              String.Format(Strings.VariableListView_ErrorMaximumNodesFlattenView, VariableListViewUtilities.VariableViewMaximumNumberNodes));
            else
                _view.SetError(VariableListViewUtilities.GeneralEditorPosition.Filter, null);

            // Direct matches are added before matches from contained nodes, and both share one
            // count so at most 1000 rows appear in total.
            int count = 0;
            AddNodesForMatches(matches, ref count);
            AddNodesForMatches(matchesCont, ref count);
        }

        #endregion

        #region Public

        /// <summary>Moves a visualization element to target.</summary>
        /// <param name="node">The source node.</param>
        /// <param name="idxTarget">The target index.</param>
        public void MoveNode(TreeTableViewNode node, int idxTarget)
        {
            // get inherited node
            ITreeTableNode treeNode = node.View.GetModelNode(node);

            // Remove root node from model. Removing from node.Siblings is not supported.
            base.UnderlyingModel.RemoveRootNode(node.Index);
            base.UnderlyingModel.InsertRootNode(idxTarget, treeNode);
        }

        /// <summary>
        /// Adding nodes for the tree table view
        /// </summary>
        public void AddNodesForTreeTableView()
        {
            // Clears the search state on every node before the original roots are restored, so
            // nodes do not keep the flat rendering.
            UnderlyingModel.ClearRootNodes();
            foreach (VariableListNodeBase visuVarNode in _allVisuVarNodes)
            {
                visuVarNode.FindWhat = "";
                visuVarNode.FlattenView = false;
            }
            foreach (VariableListNodeBase varListNode in _treeNodes)
                UnderlyingModel.AddRootNode(varListNode);
        }
        #endregion

        #region Private

        /// <summary>Helper method for adding nodes found to be displayed in the table</summary>
        /// <param name="matches">List of nodes that match the search.</param>
        /// <param name="count">The match count counter.</param>
        private void AddNodesForMatches(LList<VariableListNodeBase> matches, ref int count)
        {
            // Sorting by variable name is skipped once the list would reach the limit, so a
            // cut-off list keeps its found order.
            if (count >= VariableListViewUtilities.VariableViewMaximumNumberNodes) return;

            if (count + matches.Count < VariableListViewUtilities.VariableViewMaximumNumberNodes)
                matches.Sort(delegate (VariableListNodeBase left, VariableListNodeBase right)
                    {
                        return left.VisualizationVariableInfo.VariableName.CompareTo(right.VisualizationVariableInfo.VariableName);
                    });

            foreach (VariableListNodeBase node in matches)
            {
                node.FlattenView = true;
                node.FindWhat = _findWhat;
                UnderlyingModel.AddRootNode(node);
                count++;
                if (count >= VariableListViewUtilities.VariableViewMaximumNumberNodes) return;
            }
        }

        #endregion
        #endregion
    }
}
