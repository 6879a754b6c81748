/*
 * Wraps one visualization variable as a node of the tree-table model. The constructor builds the
 * whole subtree recursively from the info's children, leaves out hidden ones, and appends every
 * node to one shared flat list. When FlattenView is set, the node reports no children, so the view
 * shows a flat list, and column 0 switches to the name plus the qualified path. Columns 0 to 4
 * return the path, the element id text, the icon-and-name cell data and the two tag counts; tag
 * counts are computed once, on first use. All columns are read-only, and Find sorts a node into
 * the prefix or substring match list.
 */
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    public class VariableListNodeBase : ITreeTableNode2
    {
        private readonly VariableListNodeBase _nodeParent;
        private readonly IVisualizationVariableInfo _variableInfo;
        private readonly List<VariableListNodeBase> _lstChildren = new List<VariableListNodeBase>();
        /// <summary>
        /// Lazy, so counting runs on the first read and the result is cached; later changes to the
        /// variable info are not reflected.
        /// </summary>
        private readonly System.Lazy<int> _tags;
        private readonly System.Lazy<int> _allTags;

        public VariableListNodeBase(IVisualizationVariableInfo varInfo, LList<VariableListNodeBase> allVisuVarNodes, VariableListNodeBase parent)
        {
            _nodeParent = parent;
            _variableInfo = varInfo;
            _tags = new System.Lazy<int>(() => _variableInfo.GetTags());
            _allTags = new System.Lazy<int>(() => _variableInfo.GetAllTags());
            // A hidden child is skipped together with its whole subtree, which then appears
            // neither in the tree nor in the flat list.
            foreach(var child in varInfo.Children)
            {
                if (!VariableListViewUtilities.IsHiddenNode(child))
                {
                    var row = new VariableListNodeBase(child, allVisuVarNodes, this);
                    _lstChildren.Add(row);
                }
            }
            // Added after its children, so the flat list is in post-order: a root with leaf
            // children A and B yields A, B, root.
            allVisuVarNodes.Add(this);
        }

        /// <summary>
        /// Flattening hides children from the view without dropping them from the node's list.
        /// </summary>
        public bool HasChildren => !FlattenView && ChildCount > 0;

        public int ChildCount => FlattenView ? 0 : _lstChildren.Count;

        public ITreeTableNode Parent => _nodeParent;

        public ITreeTableNode GetChild(int nIndex)
        {
            // Returns null while flattened; otherwise an index outside the list throws from List.
            return FlattenView ? null : _lstChildren[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            // Gives -1 for a node that is not a child or not of this type; FlattenView is not
            // taken into account here.
            return _lstChildren.IndexOf(node as VariableListNodeBase);
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                // Columns 0, 1, 3 and 4 return strings and column 2 returns cell data; the
                // comparer and the renderers cast to these types.
                case 0: return GetVisualizationPath();
                case 1: return GetElementId();
                case 2: return CreateVariableNameIconLabelCellData();
                case 3: return CountedTags.ToString();
                case 4: return CountedAllTags.ToString();
                default: throw new System.ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0: return false;
                case 1: return false;
                case 2: return false;
                case 3: return false;
                case 4: return false;
                default: throw new System.ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case 0: break;
                case 1: break;
                case 2: break;
                case 3: break;
                case 4: break;
                default: throw new System.ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        /// <summary>
        /// Swaps only the order of this node's own children; indexes outside the list throw from
        /// List.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            VariableListNodeBase swap = _lstChildren[nIndex1];
            _lstChildren[nIndex1] = _lstChildren[nIndex2];
            _lstChildren[nIndex2] = swap;
        }

        public int CountedTags => _tags.Value;
        public int CountedAllTags => _allTags.Value;

        /// <summary>
        /// Gets the path to show for this node.
        /// </summary>
        private string GetVisualizationPath()
        {
            // A flattened non-root shows, for example, "Speed (Drive.Speed)"; a root keeps its
            // VisualizationPath even when flattened.
            if (FlattenView && _variableInfo.Parent != null)
            {
                return $@"{_variableInfo.InstanceName} ({_variableInfo.VisualizationQualifiedPath})";
            }
            if (_variableInfo.Parent == null)
            {
                return _variableInfo.VisualizationPath ?? "";
            }
            return _variableInfo.InstanceName ?? "";
        }

        private string GetElementId()
        {
            // An id appears only for a non-root with a non-negative id; in every other case the
            // cell is empty.
            if (_variableInfo.Parent != null &&
                _variableInfo.ElementId >= 0)
            {
                return _variableInfo.ElementId.ToString();
            }
            return "";
        }

        public IVisualizationVariableInfo VisualizationVariableInfo => _variableInfo;

        public void Find(string toFind, LList<VariableListNodeBase> prefixMatches, LList<VariableListNodeBase> substringMatches)
        {
            // Roots are never search matches.
            if (_variableInfo.Parent == null)
            {
                return;
            }
            var matchIndex1 = (_variableInfo.InstanceName ?? "").IndexOf(toFind, System.StringComparison.OrdinalIgnoreCase);
            var matchIndex2 = (_variableInfo.VariableName ?? "").IndexOf(toFind, System.StringComparison.OrdinalIgnoreCase);
            // An empty search string makes IndexOf return 0, so every non-root node counts as a
            // prefix match.
            var matchIndex3 = _variableInfo.VisualizationQualifiedPath.IndexOf(toFind, System.StringComparison.OrdinalIgnoreCase);
            // A prefix match in any of the three texts wins, so a node lands in at most one of the
            // two lists.
            if (matchIndex1 == 0 || matchIndex2 == 0 || matchIndex3 == 0)
            {
                prefixMatches.Add(this);
            }
            else if (matchIndex1 > 0 || matchIndex2 > 0 || matchIndex3 > 0)
            {
                substringMatches.Add(this);
            }
        }

        private object CreateVariableNameIconLabelCellData()
        {
            return new IconLabelTreeTableViewCellData(GetVariableColumnIcon(), _variableInfo.VariableName ?? "");
        }

        private Image GetVariableColumnIcon()
        {
            // Roots show no icon; variable types other than the four listed below also get none.
            if (_variableInfo.Parent == null)
            {
                return null;
            }
            if (_variableInfo.VariableType == VisualizationVariableInfoType.TaskGroup ||
                _variableInfo.VariableType == VisualizationVariableInfoType.VarGlobal ||
                _variableInfo.VariableType == VisualizationVariableInfoType.VarCopy)
            {
                return Images.Visualization;
            }
            if(_variableInfo.VariableType == VisualizationVariableInfoType.Var)
            {
                return Images.Variable;
            }

            return null;
        }

        /// <summary>
        /// Tooltip text exists only for the two count columns; every other column gets an empty
        /// string.
        /// </summary>
        public string GetToolTipText(int nColumnIndex)
        {
            if (nColumnIndex == 3)
            {
                return Strings.VariableListView_TooltipColumnTags;
            }
            if (nColumnIndex == 4)
            {
                return Strings.VariableListView_TooltipColumnAllTags;
            }

            return "";
        }

        /// <summary>
        /// Changes what HasChildren, ChildCount, GetChild and column 0 report.
        /// </summary>
        public bool FlattenView { get; set; }
        /// <summary>
        /// Read by the renderers as the text to highlight.
        /// </summary>
        public string FindWhat { get; set; }
    }
}
