/*
 * Orders user table nodes by login name or full name for column sorting, ascending or descending.
 */
using System;
using System.Collections.Generic;
using System.Collections;


namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
    class UsersColumnComparer : IComparer
    {
        int _iColumn = -1;
        bool _bAscending = true;
        
        public UsersColumnComparer(int iColumnIndex, bool bAscending)
        {
            _iColumn = iColumnIndex;
            _bAscending = bAscending;
        }

        public int Compare(object o1, object o2)
        {
            VisuUserNode item1 = (VisuUserNode)o1;
            VisuUserNode item2 = (VisuUserNode)o2;

            int iCompareResult = 0;
            // Only the login-name and full-name columns are compared; any other column index,
            // including the default -1, leaves the result at 0, so all rows compare equal.
            switch (_iColumn)
            {
                case VisuUserNode.COLIDX_LOGIN_NAME:
                    // String.CompareTo orders by the current culture.
                    iCompareResult = item1.User.Name.CompareTo(item2.User.Name);
                    break;
                case VisuUserNode.COLIDX_FULL_NAME:
                    iCompareResult = item1.User.FullName.CompareTo(item2.User.FullName);
                    break;
            }

            //if content is equal: used next row
            if (iCompareResult == 0) { return iCompareResult; }

            //otherwise using _bAscending
            if (!_bAscending && iCompareResult < 0)
            {
                iCompareResult = 1;
            }
            else if (!_bAscending && iCompareResult > 0)
            {
                iCompareResult = -1;
            }
            // Descending order flips the sign and reduces it to ±1: "Anna" against "Bert" compares
            // negative, giving 1 here. Ascending results are returned as CompareTo produced them.
            return iCompareResult;
        }
    }
}
