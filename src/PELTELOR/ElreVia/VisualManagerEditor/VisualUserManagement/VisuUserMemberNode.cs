/*
 * A read-only leaf row of the tree table that stands for one user under a parent node. Only column
 * 0 has content. It shows an active or inactive user icon, chosen from the user's IsDeactivated
 * flag, next to the user name inserted into the localised HasUserMember text. The icons are loaded
 * once for the type in the static constructor, and every editing and child operation is disabled.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
    internal class VisuUserMemberNode : ITreeTableNode
    {
        #region Fields

        IVisuUser _user;
        /// <summary>
        /// Stored as given and may be null; only the user is required.
        /// </summary>
        ITreeTableNode _parentNode;

        #endregion  //Fields

        #region Constants

        public const int COLIDX_NAME                    = 0;

        #endregion  //Constants

        #region Constructors
        public VisuUserMemberNode(ITreeTableNode parentNode, IVisuUser user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            _parentNode = parentNode;
            _user = user;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Shared by all instances and set once by the static constructor.
        /// </summary>
        private static readonly System.Drawing.Image IMAGE_INACTIVE_USER;
        private static readonly System.Drawing.Image IMAGE_ACTIVE_USER;


        public bool HasChildren
        {
            get { return false; }
        }
        public int ChildCount
        {
            get { return 0; }
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_NAME:
                    if (_user.IsDeactivated == false)
                    {
                        // The resource string serves as a format pattern with the user name as
                        // {0}; for example a pattern "Member: {0}" and user "op1" give "Member:
                        // op1".
                        return new IconLabelTreeTableViewCellData(IMAGE_ACTIVE_USER, string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "HasUserMember"), _user.Name));
                    }
                    else
                    {
                        return new IconLabelTreeTableViewCellData(IMAGE_INACTIVE_USER, string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "HasUserMember"), _user.Name));
                    }
            }
            // Any column other than 0 shows an empty string.
            return string.Empty;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Every write throws, in line with IsEditable returning false for each column.
            throw new InvalidOperationException("This node is read-only.");
        }
        public int GetIndex(ITreeTableNode node)
        {
            // -1 because a leaf has no children to locate.
            return -1;
        }
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // Every index is out of range since ChildCount is 0.
            throw new ArgumentOutOfRangeException("nIndex");
        }
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        static VisuUserMemberNode()
        {
            // Icons are read from embedded resources located through the VisuUserNode type and
            // turned into bitmaps from their handles, since the cell data takes an Image.
            System.Drawing.Icon iconActUser = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VisuUserNode), "PELTELOR.ElreVia.VisualManagerEditor.Resources.UserSmall.ico");
            System.Drawing.Icon iconDeactUser = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VisuUserNode), "PELTELOR.ElreVia.VisualManagerEditor.Resources.UserInactiveSmall.ico");
            IMAGE_ACTIVE_USER = System.Drawing.Bitmap.FromHicon(iconActUser.Handle);
            IMAGE_INACTIVE_USER = System.Drawing.Bitmap.FromHicon(iconDeactUser.Handle);
        }

        public ITreeTableNode Parent
        {
            get { return _parentNode; }
        }

        #endregion
    }

}
