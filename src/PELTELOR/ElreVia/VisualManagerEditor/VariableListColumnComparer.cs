/*
 * Orders variable-list nodes by a single column, so the tree-table view can sort them. Each column
 * compares a typed key: the path text for column 0, the numeric element id for column 1 (with -1
 * for roots), the cell data's own ordering for column 2, and the cached tag counts for columns 3
 * and 4. A descending sort negates the result. Any other column index compares every pair as
 * equal.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    internal sealed class VariableListColumnComparer : IComparer
    {
        private readonly int _iColumn;
        private readonly bool _bAscending;

        // Initialize the comparer.
        internal VariableListColumnComparer(int iColumnIndex, bool bAscending)
        {
            _iColumn = iColumnIndex;
            _bAscending = bAscending;
        }

        // Compare two nodes.
        public int Compare(object x, object y)
        {
            // Both casts throw if the view passes anything other than VariableListNodeBase.
            var nx = (VariableListNodeBase)x;
            var ny = (VariableListNodeBase)y;

            int iResult = 0;

            switch (_iColumn)
            {
                case 0:
                    var s1 = (string)nx.GetValue(_iColumn);
                    var s2 = (string)ny.GetValue(_iColumn);
                    iResult = s1.CompareTo(s2);
                    break;

                case 1:
                    // Compares the numbers, not the text from GetValue(1), so 9 sorts before 10;
                    // roots get -1 and come first in ascending order.
                    int id1 = GetVariableId(nx);
                    int id2 = GetVariableId(ny);
                    iResult = id1.CompareTo(id2);
                    break;

                case 2:
                    // ITreeTableCellData values.
                    var iw1 = (IconLabelTreeTableViewCellData)nx.GetValue(_iColumn);
                    var iw2 = (IconLabelTreeTableViewCellData)ny.GetValue(_iColumn);
                    iResult = iw1.CompareTo(iw2);
                    break;

                case 3:
                    int t1 = nx.CountedTags;
                    int t2 = ny.CountedTags;
                    iResult = t1.CompareTo(t2);
                    break;

                case 4:
                    int at1 = nx.CountedAllTags;
                    int at2 = ny.CountedAllTags;
                    iResult = at1.CompareTo(at2);
                    break;
            }

            if (!_bAscending)
            {
                // Reverses the order, e.g. a result of 1 becomes -1, while 0 stays 0.
                iResult *= -1;
            }

            return iResult;
        }

        private int GetVariableId(VariableListNodeBase node)
        {
            var variableInfo = node.VisualizationVariableInfo;
            // A root (no Parent) gets -1 whatever its ElementId is.
            return variableInfo.Parent == null ? -1 : variableInfo.ElementId;
        }
    }
}
