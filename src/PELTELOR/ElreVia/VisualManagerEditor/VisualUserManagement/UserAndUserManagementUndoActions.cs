/*
 * Undoable editor actions for a visualization user management, each pairing a DoRedo that applies
 * a change with a DoUndo that reverses it. User-level actions (changing a user's data, moving a
 * user) derive from SingleUserInputUndoAction and work on the list returned by GetUser.
 * Management-level actions derive from AbstractVisuUserMgmtAction, whose public Undo and Redo
 * delegate to the abstract DoUndo and DoRedo, and operate on the parent object's whole user
 * management. Each action alters the model through the parent object or the editor and then asks
 * the editor to reload or refresh its tables so the view matches.
 */
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{

    #region Classes ChangeUserUndo

    /// <summary>
    /// Swaps a user's data between the edited values and a snapshot taken on redo; DoRedo must run
    /// before DoUndo, because only DoRedo fills _storedOldUser.
    /// </summary>
    public class ChangeUserInputUndoAction : SingleUserInputUndoAction
    {
        /// <summary>
        /// Clone of the user as it was just before the last DoRedo; null until then.
        /// </summary>
        private IVisuUser _storedOldUser = null;
        /// <summary>
        /// The edited values to apply; only read, never modified here.
        /// </summary>
        private IVisuUser _changedUser = null;

        public ChangeUserInputUndoAction(VisuUserManagementPage editor, VisuUserNode node, IVisuUser changedUser) : base(editor, node) 
        {
            _changedUser = changedUser;
        }
        /// <summary>
        /// Restore the old User.
        /// </summary>
        protected override object DoUndo()
        {
            Debug.Assert(null != _storedOldUser);
            IVisuUserList users = GetUser();
            Debug.Assert(null != users);
            // The user is looked up by the name of the User property, so this list entry is the
            // object that gets modified.
            IVisuUser user = users[User.Name];
            Debug.Assert(null != user);

            // A rename is handled on its own: when the names differ only Name is restored and the
            // other fields stay as they are, e.g. current "Operator" and stored "Op" just turn the
            // name back to "Op".
            if (user.Name != _storedOldUser.Name)
            {
                user.Name = _storedOldUser.Name;
                Editor.RefreshGroupTable();
            }
            else
            {
                user.Name = _storedOldUser.Name;
                user.FullName = _storedOldUser.FullName;
                user.Password = _storedOldUser.Password;
                List<string> oldGroups = new List<string>();
                // Collects the memberships of the restored state, the single Group plus any Groups
                // entries, which UpdateGroupsFromUser receives alongside the user.
                if (!string.IsNullOrEmpty(_storedOldUser.Group))
                    oldGroups.Add(_storedOldUser.Group);
                if (_changedUser is IVisuUser2)
                {
                    IVisuUser2 user2 = _storedOldUser as IVisuUser2;
                    if (null != user2.Groups)
                        oldGroups.AddRange(user2.Groups);
                }
                user.Group = _storedOldUser.Group;
                if (user is IVisuUser2 && _storedOldUser is IVisuUser2)
                    ((IVisuUser2)user).Groups = ((IVisuUser2)_storedOldUser).Groups;
                user.Group = _storedOldUser.Group;
                user.IsDeactivated = _storedOldUser.IsDeactivated;
                user.Description = _storedOldUser.Description;
                // Group membership is synchronised after every field of the user is set, and the
                // group table is refreshed afterwards so it shows that result.
                Editor.UpdateGroupsFromUser(user, oldGroups);
                Editor.RefreshGroupTable();
            }
            Editor.RefreshUser(user);
            return null;
        }

        /// <summary>
        /// Stores the current user and applies the changed one.
        /// </summary>
        protected override object DoRedo()
        {
            IVisuUserList users = GetUser();
            Debug.Assert(null != users);
            IVisuUser user = users[User.Name];
            Debug.Assert(null != user);
            // The snapshot is taken before any field is overwritten, so a later DoUndo restores
            // the values that existed when this redo ran.
            _storedOldUser = (IVisuUser)user.Clone();

            // As in DoUndo, differing names mean a pure rename: only Name is applied and the rest
            // of _changedUser is ignored.
            if (user.Name != _changedUser.Name)
            {
                user.Name = _changedUser.Name;
                Editor.RefreshGroupTable();
            }
            else
            {
                user.Name = _changedUser.Name;
                user.FullName = _changedUser.FullName;
                user.Password = _changedUser.Password;
                // This list holds the groups of the applied user: the single
                // Group plus every entry of Groups, so UpdateGroupsFromUser sees all memberships,
                // e.g. Group "Service" and Groups {"Operator"} give {"Service", "Operator"}.
                List<string> newGroups = new List<string>();
                if (!string.IsNullOrEmpty(_changedUser.Group))
                    newGroups.Add(_changedUser.Group);
                if (_changedUser is IVisuUser2)
                {
                    IVisuUser2 user2 = _changedUser as IVisuUser2;
                    if (null != user2.Groups)
                        newGroups.AddRange(user2.Groups);
                }
                user.Group = _changedUser.Group;
                // The Groups list is copied only when both the stored user and the changed user
                // expose IVisuUser2; otherwise only the single Group is applied.
                if (user is IVisuUser2 && _changedUser is IVisuUser2)
                    ((IVisuUser2)user).Groups = ((IVisuUser2)_changedUser).Groups;
                user.IsDeactivated = _changedUser.IsDeactivated;
                user.Description = _changedUser.Description;
                Editor.UpdateGroupsFromUser(user, newGroups);
                Editor.RefreshGroupTable();
            }
            Editor.RefreshUser(user);
            return null;
        }
    }

    #endregion

    #region MoveUserNode

    /// <summary>
    /// Moving a user.
    /// </summary>
    public class MoveUserNodeUndoAction : SingleUserInputUndoAction
    {
        /// <summary>
        /// OldIndex
        /// </summary>
        private int _iOldIndex;

        /// <summary>
        /// NewIndex
        /// </summary>
        private int _iNewIndex;

        /// <summary>
        /// initializes a new instance of the UndoMove for a user node
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="node">the node.</param>
        /// <param name="iOffset">The number of rows needed to move the element. May be negative.</param>
        public MoveUserNodeUndoAction(VisuUserManagementPage editor, VisuUserNode node, int iOffset)
            : base(editor, node)
        {

            //Get the old Index.
            _iOldIndex = node.GetIndex(node);

            //Calculate the new Index.
            _iNewIndex = _iOldIndex + iOffset;
        }

        /// <summary>
        /// Moves the Item back.
        /// </summary>
        protected override object DoUndo()
        {
            // Undo is the same move with the indices swapped, e.g. old 3 and new 1 moves the user
            // from row 1 back to row 3.
            MoveUser(_iNewIndex, _iOldIndex);
            return null;
        }

        /// <summary>
        /// Move the Item to the new Position
        /// </summary>
        protected override object DoRedo()
        {
            // The indices were fixed in the constructor, so every redo repeats the same move
            // regardless of how often it is undone and redone.
            MoveUser(_iOldIndex, _iNewIndex);
            return null;
        }

        /// <summary>
        /// Move the User to the new Position in the object and the view.
        /// </summary>
        /// <param name="iOldIndex">Old Placement.</param>
        /// <param name="iNewIndex">New Placement.</param>
        private void MoveUser(int iOldIndex, int iNewIndex)
        {
            // The assertions only check that the list and this user still exist in debug builds;
            // the move itself works by index, not by name.
            IVisuUserList list = GetUser();
            Debug.Assert(null != list);
            Debug.Assert(null != list[User.Name]);
            // The model is moved before the view so the view's move mirrors the already updated
            // object.
            Editor.MoveUserInObject(iOldIndex, iNewIndex);
            Editor.MoveUserNodeinView(iOldIndex, iNewIndex);
        }
    }
    #endregion
    #region Classes UserMgmtUndo

    /// <summary>
    /// Abstract baseclass for actions on the user management.
    /// </summary>
    public abstract class AbstractVisuUserMgmtAction : IUndoableAction
    {
        // Members
 
        /// <summary>
        /// This is the VisualObject, the actions are performed on.
        /// It contains the actual UserMgmt.
        /// </summary>
        private IVisualManagerObject6 _parentObject;

        /// <summary>
        /// This is the editor used to edit the user management.
        /// </summary>
        private VisuUserManagementPage _editor;

        /// <summary>
        /// This abstract function has to implement the undo behaviour of subclasses.
        /// </summary>
        protected abstract object DoUndo();
        /// <summary>
        /// This abstract function has to implement the redo behaviour of subclasses.
        /// </summary>
        protected abstract object DoRedo();

        //Constructor 
        /// Constructor of AbstractVisuUserMgmtAction
        protected AbstractVisuUserMgmtAction(IVisualManagerObject6 parent, VisuUserManagementPage editor)
        {
            if (null == parent)
            {
                // The parameter name given in the exception is "VisualObject", not the name of the
                // constructor parameter.
                throw new System.ArgumentNullException("VisualObject");
            }

            if (null == editor)
            {
                throw new System.ArgumentNullException("editor");
            }

            //Initialize
            _editor = editor;

            _parentObject = parent;
        }

        #region IUndoableAction Members

        /// see IUndoableAction.Description
        public virtual string Description
        {
            get
            {
                // Subclasses override this text; the base value only applies to a subclass that
                // does not.
                return "DeleteUserMgmt";
            }
        }

        /// see IUndoableAction.Undo
        public virtual object Undo()
        {
            //Call abstract Function here
            return DoUndo();
        }
        /// see IUndoableAction.Redo
        public virtual object Redo()
        {
            //Call abstract Function here
            return DoRedo();
        }

        /// <summary>
        /// Always returning false keeps each action as a separate undo step.
        /// </summary>
        public virtual bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Gives subclasses the object that owns the user management; it is non-null because the
        /// constructor rejects null.
        /// </summary>
        protected IVisualManagerObject6 Object
        {
            get { return _parentObject; }
        }
        protected VisuUserManagementPage Editor
        {
            get { return _editor; }
        }
    }

    /// <summary>
    /// Deletes a user management; the deleted instance is kept so that undo can insert it again.
    /// </summary>
    public class UndoDeleteActionVisuUserMgmt : AbstractVisuUserMgmtAction
    {
        /// <summary>
        /// Held from construction on and reinserted on every undo, so repeated undo and redo reuse
        /// the same instance.
        /// </summary>
        private IVisuUserManagement _usermgmtToDelete;

        public UndoDeleteActionVisuUserMgmt(IVisualManagerObject6 parent, IVisuUserManagement usermgmt, VisuUserManagementPage editor) : base(parent, editor)
        {
            if (null == usermgmt)
            {
                throw new System.ArgumentNullException("UserMgmt");
            }

            _usermgmtToDelete = usermgmt;
        }

        public override string Description
        {
            get { return "DeleteUserMgmt"; }
        }

        protected override object DoUndo()
        {
            // The editor is reloaded before the group and user tables are refreshed, so the
            // refresh works on the reinserted management.
            Object.InsertVisuUserManagement(_usermgmtToDelete);
            Editor.Reload();
            Editor.RefreshGroupTable();
            Editor.RefreshUserTable();
            return null;
        }
        protected override object DoRedo()
        {
            // Redo only removes and reloads; the tables are not refreshed separately here.
            Object.RemoveVisuUserManagement();
            Editor.Reload();
            return null;
        }
    }

    /// <summary>
    /// Creates a management without groups or users and switches the editor to the non-RTS mode.
    /// </summary>
    public class UndoCreateActionEmptyVisuUserMgmt : AbstractVisuUserMgmtAction
    {
        public UndoCreateActionEmptyVisuUserMgmt(IVisualManagerObject6 parent, VisuUserManagementPage editor) : base(parent, editor)
        {
        }
        public override string Description
        {
            get { return "CreateEmptyUserMgmt"; }
        }

        protected override object DoUndo()
        {
            // Undo removes the management again but performs no editor refresh.
            Object.RemoveVisuUserManagement();
            return null;
        }
        protected override object DoRedo()
        {
            // The text list is checked before the management is created, matching the order used
            // by every other create action.
            Editor.CheckTextlistExists();
            Object.CreateVisuUserManagement();
            Editor.SetUseAsRtsBased(false);
            Editor.RefreshGroupTable();
            Editor.RefreshUserTable();
            return null;
        }
    }


    /// <summary>
    /// Creates a management filled with three groups, each with one user of the same name: Admin,
    /// Service and Operator.
    /// </summary>
    public class UndoCreateActionDefaultVisuUserMgmt : AbstractVisuUserMgmtAction
    {

        public UndoCreateActionDefaultVisuUserMgmt(IVisualManagerObject6 parent, VisuUserManagementPage editor) : base(parent, editor)
        {
        }
        public override string Description
        {
            get { return "CreateDefaultUserMgmt"; }
        }

        protected override object DoUndo()
        {
            Object.RemoveVisuUserManagement();
            return null;
        }
        protected override object DoRedo()
        {
            Editor.CheckTextlistExists();
            Object.CreateVisuUserManagement();
            // Gets the management just created so the default groups and users can be added to it.
            IVisuUserManagement mgmt = Editor.GetUserMgmt(true);
            IVisuGroup group = mgmt.GetGroups().Create("Admin", true, 1, TimeUnit.Days, true, "");
            mgmt.GetGroups().AddGroupToObject(group, -1, mgmt);
            // Each group's name is added to the global text list and the returned string is stored
            // as the group's GroupNameIndex; the same three steps repeat for each group.
            string groupIndex = Editor.AddGroupNameToGlobalTextList(group.Name);
            group.GroupNameIndex = groupIndex;
            IVisuUser user = mgmt.GetUser().Create("Admin", "Administrator", "Admin", "Admin", "", false, true);
            mgmt.GetUser().AddUserToObject(user, -1, mgmt);
            // Membership is added after the user is registered in the object, linking the user to
            // the group created just above.
            group.AddMember(user);
            group = mgmt.GetGroups().Create("Service", false, 1, TimeUnit.Days, false, "");
            mgmt.GetGroups().AddGroupToObject(group, -1, mgmt);
            groupIndex = Editor.AddGroupNameToGlobalTextList(group.Name);
            group.GroupNameIndex = groupIndex;
            user = mgmt.GetUser().Create("Service", "Service", "Service", "Service", "", false, true);
            mgmt.GetUser().AddUserToObject(user, -1, mgmt);
            group.AddMember(user);
            group = mgmt.GetGroups().Create("Operator", false, 1, TimeUnit.Days, false, "");
            mgmt.GetGroups().AddGroupToObject(group, -1, mgmt);
            groupIndex = Editor.AddGroupNameToGlobalTextList(group.Name);
            group.GroupNameIndex = groupIndex;
            user = mgmt.GetUser().Create("Operator", "Operator", "Operator", "Operator", "", false, true);
            mgmt.GetUser().AddUserToObject(user, -1, mgmt);
            group.AddMember(user);
            Editor.SetUseAsRtsBased(false);
            Editor.RefreshGroupTable();
            Editor.RefreshUserTable();
            return null;
        }
    }

    /// <summary>
    /// Creates an RTS-based management, either empty or with the three groups Administrator,
    /// Service and Operator, but never with users.
    /// </summary>
    public class UndoCreateActionVisuUserMgmtRts : AbstractVisuUserMgmtAction
    {
        /// <summary>
        /// Set once in the constructor; decides both the description and whether DoRedo creates the
        /// default groups.
        /// </summary>
        private readonly bool empty;

        public UndoCreateActionVisuUserMgmtRts(IVisualManagerObject6 parent, VisuUserManagementPage editor, bool empty) :
            base(parent, editor)
        {
            this.empty = empty;
        }

        public override string Description
        {
            get
            {
                // E.g. empty true yields "CreateEmptyUserMgmtRts", false yields
                // "CreateDefaultUserMgmtRts".
                return empty ? "CreateEmptyUserMgmtRts"
                    : "CreateDefaultUserMgmtRts";
            }
        }

        protected override object DoUndo()
        {
            Object.RemoveVisuUserManagement();
            return null;
        }

        protected override object DoRedo()
        {
            Editor.CheckTextlistExists();
            Object.CreateVisuUserManagement();
            // Only the groups are created in the non-empty case; no users are added and no members
            // are assigned.
            if (!empty)
            {
                IVisuUserManagement mgmt = Editor.GetUserMgmt(true);
                IVisuGroup group = mgmt.GetGroups().Create("Administrator", true, 1, TimeUnit.Days, false, "");
                mgmt.GetGroups().AddGroupToObject(group, -1, mgmt);
                string groupIndex = Editor.AddGroupNameToGlobalTextList(group.Name);
                group.GroupNameIndex = groupIndex;
                group = mgmt.GetGroups().Create("Service", false, 1, TimeUnit.Days, false, "");
                mgmt.GetGroups().AddGroupToObject(group, -1, mgmt);
                groupIndex = Editor.AddGroupNameToGlobalTextList(group.Name);
                group.GroupNameIndex = groupIndex;
                group = mgmt.GetGroups().Create("Operator", false, 1, TimeUnit.Days, false, "");
                mgmt.GetGroups().AddGroupToObject(group, -1, mgmt);
                groupIndex = Editor.AddGroupNameToGlobalTextList(group.Name);
                group.GroupNameIndex = groupIndex;
            }
            Editor.SetUseAsRtsBased(true);
            Editor.RefreshGroupTable();
            // In RTS mode the user table is removed instead of refreshed.
            Editor.RemoveUserTable();
            return null;
        }
    }

    /// <summary>
    /// Class UndoActionTransformLegacyToRtsVisuUserMgmt
    /// For this action the old UserManagement has to be stored.
    /// The new UserMgmt is automatically created by the transformation AND could have been edited already
    /// via the editor. Therefore the new mgmt cannot be recreated automatically.
    /// </summary>
    public class UndoActionTransformLegacyToRtsVisuUserMgmt : AbstractVisuUserMgmtAction
    {
        /// <summary>
        /// Clone of the management taken when the action is built, i.e. before the transformation
        /// is applied.
        /// </summary>
        private readonly IVisuUserManagement _usermgmtToRestore;

        public UndoActionTransformLegacyToRtsVisuUserMgmt(IVisualManagerObject6 parent, VisuUserManagementPage editor) : base(parent, editor)
        {
            // The snapshot is a clone, so later edits to the live management do not change what
            // undo and redo start from.
            _usermgmtToRestore = parent.VisuUserMgmt.Clone() as IVisuUserManagement;
        }
        public override string Description
        {
            get { return "CreateTransformedLegacyToRts"; }
        }

        protected override object DoUndo()
        {
            // Undo restores the pre-transform snapshot and clears the RTS flag, returning to the
            // legacy state.
            Editor.RestoreUserManagement(_usermgmtToRestore);
            Editor.SetUseAsRtsBased(false);
            Editor.Reload();
            return null;
        }
        protected override object DoRedo()
        {
            // Redo starts from the same snapshot every time and then converts it, so each redo
            // gives the same conversion result.
            Editor.RestoreUserManagement(_usermgmtToRestore);
            Editor.SetUseAsRtsBased(true);
            Editor.ConvertToRts();
            Editor.Reload();
            return null;
        }
    }


    /// <summary>
    /// Mirror of the legacy-to-RTS transformation: stores the RTS management and converts it to the
    /// legacy form.
    /// </summary>
    public class UndoActionTransformRtsToLegacyVisuUserMgmt : AbstractVisuUserMgmtAction
    {
        private readonly IVisuUserManagement _usermgmtToRestore;

        public UndoActionTransformRtsToLegacyVisuUserMgmt(IVisualManagerObject6 parent, VisuUserManagementPage editor) :
            base(parent, editor)
        {
            // Captured at construction, before ConvertToLegacy runs in DoRedo.
            _usermgmtToRestore = parent.VisuUserMgmt.Clone() as IVisuUserManagement;
        }
        public override string Description
        {
            get { return "CreateTransformedRtsToLegacy"; }
        }

        protected override object DoUndo()
        {
            // Undo restores the snapshot and sets the RTS flag again, undoing the conversion.
            Editor.RestoreUserManagement(_usermgmtToRestore);
            Editor.SetUseAsRtsBased(true);
            Editor.Reload();
            return null;
        }
        protected override object DoRedo()
        {
            // The snapshot is restored before the flag is cleared and ConvertToLegacy runs, so
            // conversion always works on the original RTS data.
            Editor.RestoreUserManagement(_usermgmtToRestore);
            Editor.SetUseAsRtsBased(false);
            Editor.ConvertToLegacy();
            Editor.Reload();
            return null;
        }
    }

    /// <summary>
    /// Import a new user managemen
    /// </summary>
    public class UndoImportVisuUserMgmtAction : IUndoableAction
    {
        // Members

        /// <summary>
        /// This is the VisualObject, the actions are performed on.
        /// It contains the actual UserMgmt.
        /// </summary>
        private IVisualManagerObject6 _parentObject;

        /// <summary>
        /// This is the editor used to edit the user management.
        /// </summary>
        private VisuUserManagementPage _editor;

        /// <summary>
        /// The imported management, inserted by every redo.
        /// </summary>
        private IVisuUserManagement _importMgmt;
        /// <summary>
        /// Management that was active before the import; filled only by DoRedo, so DoUndo depends
        /// on DoRedo having run first.
        /// </summary>
        private IVisuUserManagement _oldMgmt;

        /// complete Constructor of UndoImportVisuUserMgmtAction
        public UndoImportVisuUserMgmtAction(IVisualManagerObject6 parent, VisuUserManagementPage editor, IVisuUserManagement import)
        {
            // The same argument checks as in AbstractVisuUserMgmtAction, plus one for the imported
            // management.
            if (null == parent)
            {
                throw new System.ArgumentNullException("VisualObject");
            }

            if (null == editor)
            {
                throw new System.ArgumentNullException("editor");
            }

            if (null == import)
            {
                throw new System.ArgumentNullException("ImportMgmt");
            }

            //Initialize
            _editor = editor;

            _parentObject = parent;

            _importMgmt = import;
        }

        #region IUndoableAction Members

        /// see IUndoableAction.Description
        public virtual string Description
        {
            get
            {
                return "ImportUserMgmt";
            }
        }

        /// see IUndoableAction.Undo
        public virtual object Undo()
        {
            return DoUndo();
        }
        /// see IUndoableAction.Redo
        public virtual object Redo()
        {
            return DoRedo();
        }

        /// <summary>
        /// Returning false keeps each import as its own undo step.
        /// </summary>
        public virtual bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion

        protected object DoUndo()
        {
            // Removes the imported management and reinserts the one saved by DoRedo, then
            // refreshes both tables.
            _parentObject.RemoveVisuUserManagement();
            _parentObject.InsertVisuUserManagement(_oldMgmt);
            _editor.RefreshGroupTable();
            _editor.RefreshUserTable();
            return null;
        }
        protected object DoRedo()
        {
            // Whatever VisuUserMgmt returns is saved before removal, so a later DoUndo can
            // reinsert it.
            _oldMgmt = _parentObject.VisuUserMgmt;
            _parentObject.RemoveVisuUserManagement();
            // The imported management replaces the current one; only the group and user tables are
            // refreshed, without a full Reload.
            _parentObject.InsertVisuUserManagement(_importMgmt);
            _editor.RefreshGroupTable();
            _editor.RefreshUserTable();

            return null;
        }
    }
    #endregion
}
