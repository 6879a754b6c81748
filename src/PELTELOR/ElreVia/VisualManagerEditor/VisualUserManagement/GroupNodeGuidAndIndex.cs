/*
 * Two small holders capture, at construction, the numeric Id of a group or user and the position
 * of its tree node as reported by that node's own GetIndex. Both values are copied once, so a
 * later move or renumbering of the node is not reflected in them.
 */
using System;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
    public class GroupNodeGuidAndIndex
    {
        private int _lId;
        private int _iIndex;

        public GroupNodeGuidAndIndex(VisuGroupNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            _lId = node.Group.Id;
            _iIndex = node.GetIndex(node);
        }

        public int Id {
            get { return _lId; }
        }

        public int Index
        {
            get { return _iIndex;}
        }
    }

    public class UserNodeGuidAndIndex
    {
        private int _lId;
        private int _iIndex;

        public UserNodeGuidAndIndex(VisuUserNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            _lId = node.User.Id;
            // Same capture as for groups, with the Id taken from the node's user.
            _iIndex = node.GetIndex(node);
        }

        public int Id
        {
            get { return _lId; }
        }

        public int Index
        {
            get { return _iIndex; }
        }
    }
}
