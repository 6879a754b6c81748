/*
 * Defines the rows of the instantiation editor tree and the nodes used to compare instantiation
 * data between projects. InstantiationEditorNodeBase maps a view column to its logical meaning
 * through the model and routes reads, edits and click cycling to virtual per-client hooks; by
 * default these hooks throw. The default-behaviour row keeps the set of clients that follow the
 * default. Each visualization row keeps three client sets and combines them with that default set
 * to produce a tri-state cell. Edits made through SetValue report back to the model so that it can
 * redraw rows and fire events. The DiffGeneric* nodes form a separate tree compared through
 * EqualsFlat, and a client entry can write a behaviour back into storage by its entry id.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
    /// <summary>
    /// Abstract base class for all TreeNodes that will be added to the
    /// model. Supports adding child nodes to this node.
    /// </summary>
    public abstract class InstantiationEditorNodeBase : ITreeTableNode
    {
        /// <summary>
        /// Set by the parent's AddChildNode; stays null for root nodes.
        /// </summary>
        private InstantiationEditorNodeBase _nodeParent;
        private List<InstantiationEditorNodeBase> _lstChildren = new List<InstantiationEditorNodeBase>();
        private InstantiationEditorModel _model;
        /// <summary>
        /// Defaults used when no stored data supplies a value: one instance and a scaling factor of
        /// 1000. Only the range-checked property setters below change them.
        /// </summary>
        private int _nInstances = 1;
        private int _iScalingFactor = 1000;
        #region Construction / Initialization
        protected InstantiationEditorNodeBase (InstantiationEditorModel model)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            _model = model;
        }
        #endregion
        #region Properties
        protected InstantiationEditorModel Model
        {
            get
            {
                return _model;
            }
        }
        #endregion
        #region ITreeTableNode Members
        public int ChildCount
        {
            get
            {
                return _lstChildren.Count;
            }
        }
        public ITreeTableNode GetChild (int nIndex)
        {
            return _lstChildren[nIndex];
        }
        public int GetIndex (ITreeTableNode node)
        {
            // Returns -1 for a node that is not a child, including any node of another type,
            // because the as cast gives null.
            return _lstChildren.IndexOf(node as InstantiationEditorNodeBase);
        }
        public bool HasChildren
        {
            get
            {
                return (ChildCount > 0);
            }
        }
        public ITreeTableNode Parent
        {
            get
            {
                return _nodeParent;
            }
        }
        #endregion
        /// <summary>
        /// Swaps by position without touching parent links; an invalid index makes the list throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            InstantiationEditorNodeBase nodeTemp = _lstChildren[nIndex1];
            _lstChildren[nIndex1] = _lstChildren[nIndex2];
            _lstChildren[nIndex2] = nodeTemp;
        }
        public virtual bool IsEditable (int nColumnIndex)
        {
            // GetLogicalColumnIndex already throws for unknown columns, so the default branch is
            // not normally reached.
            InstantiationColumnIndices colLogical = _model.GetLogicalColumnIndex(nColumnIndex);
            switch (colLogical)
            {
                case InstantiationColumnIndices.Name:
                    return false;        // never
                case InstantiationColumnIndices.ClientColumn:
                    // Client cells are editable only on node kinds that keep per-client state.
                    // Instances and scaling cells are editable only where
                    // SupportsMultipleInstances was set, which is on dialog visualizations.
                    return SupportsCheckingClients;
                case InstantiationColumnIndices.NumberOfInstancesColumn:
                case InstantiationColumnIndices.ScalingFactorColumn:
                    return SupportsMultipleInstances;
                default:
                    Debug.Fail("Should be caught by GetLogicalColumnIndex before");
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }
        public void SetValue (int nColumnIndex, object value)
        {
            InstantiationColumnIndices colLogical = _model.GetLogicalColumnIndex(nColumnIndex);
            switch (colLogical)
            {
                case InstantiationColumnIndices.ClientColumn:
                    // Client cells go to the virtual per-client overload. The base version throws,
                    // so only subclasses that override it accept edits.
                    SetValue(GetClientByColumn(nColumnIndex), value);
                    break;
                case InstantiationColumnIndices.NumberOfInstancesColumn:
                    // value must be a boxed int; anything else fails the cast with
                    // InvalidCastException.
                    SetNumberOfInstances((int)value);
                    break;
                case InstantiationColumnIndices.ScalingFactorColumn:
                    SetScalingFactor((int)value);
                    break;
                default:
                    // The Name column ends up here and is rejected.
                    Debug.Fail("Node is readonly");
                    throw new InvalidOperationException("Node is readonly");
            }
        }
        protected virtual void SetScalingFactor(int iScalingFactor)
        {
            throw new InvalidOperationException("Node is readonly");
        }
        protected virtual void SetNumberOfInstances(int nInstances)
        {
            throw new InvalidOperationException("Node is readonly");
        }
        protected virtual void SetValue (IVisualizationClientsReference client, object value)
        {
            throw new InvalidOperationException("Node is readonly");
        }
        public object GetValue (int nColumnIndex)
        {
            InstantiationColumnIndices colLogical = _model.GetLogicalColumnIndex(nColumnIndex);
            switch (colLogical)
            {
                case InstantiationColumnIndices.Name:
                    return NameData;
                case InstantiationColumnIndices.ClientColumn:
                    // Nodes without per-client state show Unchecked, and nodes without multiple
                    // instances show an empty string in the numeric columns instead of their
                    // stored defaults.
                    return SupportsCheckingClients ? GetClientCheckedValue(GetClientByColumn(nColumnIndex)) : SeveralCheckedStates.Unchecked;
                case InstantiationColumnIndices.NumberOfInstancesColumn:
                    return SupportsMultipleInstances ? (object)NumberOfInstances : "";
                case InstantiationColumnIndices.ScalingFactorColumn:
                    return SupportsMultipleInstances ? (object)ScalingFactor : "";
                default:
                    Debug.Fail("Should be caught by GetLogicalColumnIndex before");
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }
        protected virtual SeveralCheckedStates GetClientCheckedValue(IVisualizationClientsReference clientType)
        {
            throw new InvalidOperationException("The method GetClientCheckedValue must be overridden in a derived class.");
        }
        public SeveralCheckedStates GetNextCheckedState(int nColumnIndex)
        {
            // Returns the state a click should produce next; only client columns have one.
            if (_model.GetLogicalColumnIndex(nColumnIndex) == InstantiationColumnIndices.ClientColumn)
                return GetNextCheckedState(GetClientByColumn(nColumnIndex));

            Debug.Fail("Should be caught by GetLogicalColumnIndex before");
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }
        protected virtual SeveralCheckedStates GetNextCheckedState(IVisualizationClientsReference clientType)
        {
            throw new InvalidOperationException("The method GetNextCheckedState must be overridden in a derived class.");
        }
        private IVisualizationClientsReference GetClientByColumn(int nColumnIndex)
        {
            return _model.GetClientByColumnn(nColumnIndex);
        }
        public void AddChildNode (InstantiationEditorNodeBase child)
        {
            if (child == null)
                throw new ArgumentNullException("child");
            // The parent link is set before the child is appended, and children keep insertion
            // order until they are sorted or swapped.
            child._nodeParent = this;
            _lstChildren.Add(child);
        }
        public abstract bool SupportsCheckingClients
        {
            get;
        }
        /// <summary>
        /// True only for pure header rows such as InstantiationEditorNodeGrouping.
        /// </summary>
        public abstract bool GroupingNodeOnly
        {
            get;
        }
        /// <summary>
        /// Set in the visualization constructor; stays false on every other node kind.
        /// </summary>
        public bool SupportsMultipleInstances
        {
            get;
            protected set;
        }
        /// <summary>
        /// Icon and label for the Name column; a new cell-data object is created on each read.
        /// </summary>
        protected abstract IconLabelTreeTableViewCellData NameData
        {
            get;
        }
        internal int NumberOfInstances
        {
            get
            {
                return _nInstances;
            }
            set
            {
                // Example: assigning 0 or -3 keeps the previous count (initially 1) and raises no
                // exception.
                if (value > 0)
                    _nInstances = value;
            }
        }
        internal int ScalingFactor
        {
            get
            {
                return _iScalingFactor;
            }
            set
            {
                // Accepts 1..32767; for example 40000 or 0 keeps the previous factor.
                if (value > 0 && value <= short.MaxValue)
                    _iScalingFactor = value;
            }
        }
    } // class InstantiationEditorNodeBase

    /// <summary>
    /// Represents an editor item containing a name.
    /// Every InstantiationsEditorNodeNamed node requires a non-null name.
    /// </summary>
    public abstract class InstantiationEditorNodeNamed : InstantiationEditorNodeBase
    {
        private string _stName;
        protected InstantiationEditorNodeNamed (InstantiationEditorModel model, string stName)
            : base(model)
        {
            // Every named node needs a non-null name; an empty string is accepted.
            System.Diagnostics.Debug.Assert(stName != null, "stName != null");
            if (stName == null)
                throw new ArgumentNullException("stName");
            _stName = stName;
        }
        public string Name
        {
            get
            {
                return _stName;
            }
        }
    } // class InstantiationEditorNodeNamed

    /// <summary>
    /// Represents an editor item containing the default behaviour.
    /// </summary>
    public class InstantiationEditorNodeDefaultBehaviour  : InstantiationEditorNodeBase
    {
        /// <summary>
        /// Clients for which visualization rows follow the default behaviour. Contains here decides
        /// the checkbox of this row and, through the model, whether every visualization row shows
        /// the grayed default for a client.
        /// </summary>
        private VisualizationClientReferencesSet _activatedForClientsSet = new VisualizationClientReferencesSet();
        public InstantiationEditorNodeDefaultBehaviour (
                InstantiationEditorModel model,
                IEnumerable<IVisualizationClientsReference> availableClients,
                IVisualizationClientInstantiationStorage optStoredInformation)
                : base(model)
        {
            foreach (IVisualizationClientsReference client in availableClients)
            {
                // Without stored information every available client starts in the set; with it,
                // only the clients it reports as using default behaviour.
                if ((optStoredInformation == null) || optStoredInformation.UseDefaultBehaviourForClient(client))
                    _activatedForClientsSet.Add(client);
            }
        }
        public override bool GroupingNodeOnly
        {
            get
            {
                return false;
            }
        }
        public override bool SupportsCheckingClients
        {
            get
            {
                return true;
            }
        }
        public bool IsUsingDefaultForClientType (IVisualizationClientsReference client)
        {
            return _activatedForClientsSet.Contains(client);
        }
        public void SetUsingDefaultForClient (IVisualizationClientsReference client, bool bUseDefaultNow)
        {
            if (bUseDefaultNow)
                _activatedForClientsSet.Add(client);
            else
                _activatedForClientsSet.Remove(client);
        }
        protected override void SetValue (IVisualizationClientsReference client, object value)
        {
            // Only exactly Checked adds the client; any other state, including combined flags,
            // removes it. The model then redraws all rows and fires DefaultBehaviourChanged.
            if ((SeveralCheckedStates)value == SeveralCheckedStates.Checked)
            {
                _activatedForClientsSet.Add(client);
            }
            else
            {
                _activatedForClientsSet.Remove(client);
            }
            Model.RaiseDefaultBehaviourChanged(this, client);
        }
        protected override SeveralCheckedStates GetClientCheckedValue (IVisualizationClientsReference client)
        {
            if (IsUsingDefaultForClientType(client))
                return SeveralCheckedStates.Checked;
            else
                return SeveralCheckedStates.Unchecked;
        }
        protected override SeveralCheckedStates GetNextCheckedState (IVisualizationClientsReference client)
        {
            // A plain two-state toggle: Checked goes to Unchecked and anything else goes to
            // Checked.
            if (GetClientCheckedValue(client) == SeveralCheckedStates.Checked)
                return SeveralCheckedStates.Unchecked;        // the new state is opposite to the old one
            else
                return SeveralCheckedStates.Checked;
        }
        protected override IconLabelTreeTableViewCellData NameData
        {
            get
            {
                // Fixed label with no icon.
                return new IconLabelTreeTableViewCellData(null, Strings.DefaultBehaviour);
            }
        }
    } // class InstantiationEditorNodeDefaultBehaviour

    /// <summary>
    /// Represents an editor item containing the a set of visualization items
    /// which forms a grouping node.
    /// </summary>
    /// <remarks>
    /// The grouping nodes represent the library the visualization is located in.
    /// </remarks>
    public class InstantiationEditorNodeGrouping : InstantiationEditorNodeNamed
    {
        public InstantiationEditorNodeGrouping (InstantiationEditorModel model, string stGroupingText)
            : base(model, stGroupingText)
        {
        }
        public override bool GroupingNodeOnly
        {
            get
            {
                // Header row for the Visualizations or Dialogs group; it has no per-client state,
                // so its client cells stay Unchecked and read-only.
                return true;
            }
        }
        public override bool SupportsCheckingClients
        {
            get
            {
                return false;
            }
        }
        protected override IconLabelTreeTableViewCellData NameData
        {
            get
            {
                return new IconLabelTreeTableViewCellData(null, Name);
            }
        }
    }
    /// <summary>
    /// Represents an editor item containing the a set of visualization items
    /// which should be grouped below a shared library item
    /// </summary>
    /// <remarks>
    /// The grouping nodes represent the library the visualization is located in.
    /// </remarks>
    public class InstantiationEditorNodeLibrary : InstantiationEditorNodeNamed
    {
        /// <summary>
        /// Loaded once during static initialization and shared by every library node.
        /// </summary>
        private static readonly Image NamespaceIcon = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(InstantiationEditorNodeLibrary), "PELTELOR.ElreVia.VisualManagerEditor.Resources.NamespaceSmall.ico").Handle);

        public InstantiationEditorNodeLibrary (InstantiationEditorModel model, string stNamespace)
            : base(model, stNamespace)
        {
        }
        public override bool GroupingNodeOnly
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Library rows show only name and icon; their client cells read Unchecked and cannot be
        /// edited.
        /// </summary>
        public override bool SupportsCheckingClients
        {
            get
            {
                return false;
            }
        }
        protected override IconLabelTreeTableViewCellData NameData
        {
            get
            {
                return new IconLabelTreeTableViewCellData(NamespaceIcon, Name);
            }
        }
    }

    /// <summary>
    /// Represents an editor item containing the a set of visualization items
    /// which forms the visualization itself.
    /// </summary>
    public class InstantiationEditorNodeVisualization : InstantiationEditorNodeNamed
    {
        private static readonly Image VisualIcon = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(InstantiationEditorNodeLibrary), "PELTELOR.ElreVia.VisualManagerEditor.Resources.VisualSmallForTTV.ico").Handle);

        /// <summary>
        /// Compared in BelongsToVisualization when the model looks up a node for a Refresh* call.
        /// </summary>
        private IVisualObjectIdentification _visuIdentification;
        /// <summary>
        /// Clients whose default behaviour for this visualization is Enabled; filled in the
        /// constructor only.
        /// </summary>
        private VisualizationClientReferencesSet _activatedByDefault = new VisualizationClientReferencesSet();
        /// <summary>
        /// Clients explicitly set to Enabled. SetBehaviourForClient and
        /// AssignStoredBehaviourForClient keep it a subset of _dontUseDefaultBehaviour.
        /// </summary>
        private VisualizationClientReferencesSet _explicitlyActivated = new VisualizationClientReferencesSet();
        /// <summary>
        /// Clients with an explicit setting, Enabled or Disabled; a client not in this set is at
        /// UseDefault.
        /// </summary>
        private VisualizationClientReferencesSet _dontUseDefaultBehaviour = new VisualizationClientReferencesSet();
        internal InstantiationEditorNodeVisualization (
                InstantiationEditorModel model,
                VisuEntry entryInfo,
                ICollection<IVisualizationClientsReference> availableClients,
                IVisualizationClientInstantiationExplicitEntry storedData)
                : base(model, entryInfo.MetaObjectStub.Name)
        {
            System.Diagnostics.Debug.Assert(availableClients != null);
            _visuIdentification = entryInfo.AvailableEntry.Visualization;
            // Only dialog visualizations get editable instance and scaling cells.
            SupportsMultipleInstances = Utilities.IsDialogVisualization(entryInfo.MetaObjectStub);
            // The stored entry may implement the extended interfaces. Count and factor are read
            // only when it does, otherwise they stay 1 and 1000, and either way they pass through
            // the setters' range checks.
            if (storedData is IVisualizationClientInstantiationExplicitEntry2)
                NumberOfInstances = ((IVisualizationClientInstantiationExplicitEntry2)storedData).NumberOfInstances;
            if (storedData is IVisualizationClientInstantiationExplicitEntry3)
                ScalingFactor = ((IVisualizationClientInstantiationExplicitEntry3)storedData).ScalingFactor;

            foreach (IVisualizationClientsReference client in availableClients)
            {
                if (entryInfo.AvailableEntry.GetDefaultBehaviourForClient(client) == VisualizationClientInstantiationBehaviour.Enabled)
                    _activatedByDefault.Add(client);

                // Without stored data every client starts at UseDefault.
                if (storedData != null)
                    AssignStoredBehaviourForClient(client, storedData);
            }
        }
        internal bool BelongsToVisualization (IVisualObjectIdentification visuIdent)
        {
            if (visuIdent == null)
                throw new ArgumentNullException("visuIden");
            // Library display names are compared ignoring case; the object GUID must match
            // exactly.
            return _visuIdentification.LibraryDisplayName.Equals(visuIdent.LibraryDisplayName, StringComparison.OrdinalIgnoreCase)
                && _visuIdentification.ObjectGuid == visuIdent.ObjectGuid;
        }
        internal IVisualObjectIdentification VisualizationIdentification
        {
            get
            {
                return _visuIdentification;
            }
        }
        private void AssignStoredBehaviourForClient (IVisualizationClientsReference client, IVisualizationClientInstantiationExplicitEntry storedEntry)
        {
            Debug.Assert(client != null);
            Debug.Assert(storedEntry != null);
            switch (storedEntry.GetBehaviourForClient(client))
            {
                // Enabled goes into both sets, Disabled only into _dontUseDefaultBehaviour, and
                // any other value leaves the client at UseDefault.
                case VisualizationClientInstantiationBehaviour.Enabled:
                    {
                        _explicitlyActivated.Add(client);
                        _dontUseDefaultBehaviour.Add(client);
                        break;
                    }
                case VisualizationClientInstantiationBehaviour.Disabled:
                    {
                        _dontUseDefaultBehaviour.Add(client);
                        break;
                    }
                default:
                    {
                        /* no further action required */
                        break;
                    }
            }
        }
        public override bool GroupingNodeOnly
        {
            get
            {
                return false;
            }
        }
        public override bool SupportsCheckingClients
        {
            get
            {
                return true;
            }
        }

        public bool HasExplicitBehaviour (IVisualizationClientsReference client)
        {
            return _dontUseDefaultBehaviour.Contains(client);
        }
        protected override IconLabelTreeTableViewCellData NameData
        {
            get
            {
                return new IconLabelTreeTableViewCellData(VisualIcon, Name);
            }
        }
        protected override SeveralCheckedStates GetClientCheckedValue (IVisualizationClientsReference client)
        {
            // The default row takes precedence over anything stored here. While it covers the
            // client, the cell is grayed, plus Checked if this visualization enables the client by
            // default, even when an explicit setting exists.
            if (Model.UseDefaultForClientType(client))
            {
                return _activatedByDefault.Contains(client)
                    ? SeveralCheckedStates.Checked | SeveralCheckedStates.CheckGrayed
                    : SeveralCheckedStates.CheckGrayed;
            }

            // An explicit setting shows as plain Checked or Unchecked.
            if (HasExplicitBehaviour(client))
            {
                return _explicitlyActivated.Contains(client)
                    ? SeveralCheckedStates.Checked
                    : SeveralCheckedStates.Unchecked;
            }

            // With neither the default row nor an explicit setting, the cell shows the
            // visualization's own default without gray.
            return _activatedByDefault.Contains(client)
                ? SeveralCheckedStates.Checked
                : SeveralCheckedStates.Unchecked;
        }
        protected override SeveralCheckedStates GetNextCheckedState (IVisualizationClientsReference client)
        {
            // Each click alternates between the default and its opposite. Example with the default
            // Enabled: not explicit, so the next state maps to Disabled; once Disabled is
            // explicit, the next state is CheckGrayed | Checked, which SetValue maps back to
            // UseDefault.
            if (HasExplicitBehaviour(client))
            {
                return _explicitlyActivated.Contains(client)
                    ? SeveralCheckedStates.CheckGrayed
                    : SeveralCheckedStates.CheckGrayed | SeveralCheckedStates.Checked;
            }

            // If the default is disabled, the next state is Checked, which SetValue maps to an
            // explicit Enabled.
            return _activatedByDefault.Contains(client)
                ? SeveralCheckedStates.UserIntervened | SeveralCheckedStates.CheckGrayed | SeveralCheckedStates.Checked
                : SeveralCheckedStates.Checked;
        }
        protected override void SetValue (IVisualizationClientsReference client, object value)
        {
            SeveralCheckedStates newCheckState = (SeveralCheckedStates)value;
            bool bRaiseUseDefaultBehaviourChanged = false;
            switch (newCheckState)
            {
                case SeveralCheckedStates.Checked:
                    // The flag is set when the default row currently covers this client, so that
                    // the model redraws every row instead of only this one.
                    if (Model.UseDefaultForClientType(client))
                        bRaiseUseDefaultBehaviourChanged = true;
                    SetBehaviourForClient (client, VisualizationClientInstantiationBehaviour.Enabled);
                    break;
                case SeveralCheckedStates.CheckGrayed:
                case SeveralCheckedStates.CheckGrayed | SeveralCheckedStates.Checked:
                    // Both grayed variants mean the explicit setting is cleared.
                    SetBehaviourForClient (client, VisualizationClientInstantiationBehaviour.UseDefault);
                    break;
                case SeveralCheckedStates.UserIntervened | SeveralCheckedStates.CheckGrayed | SeveralCheckedStates.Checked:
                    if (Model.UseDefaultForClientType(client))
                        bRaiseUseDefaultBehaviourChanged = true;
                    // This combined flag value is the click-cycle encoding for an explicit
                    // Disabled.
                    SetBehaviourForClient (client, VisualizationClientInstantiationBehaviour.Disabled);
                    break;
                default:
                    // Plain Unchecked and other combinations are not produced by
                    // GetNextCheckedState and are rejected.
                    throw new InvalidOperationException("Unsupported value");
            }
            // bUseDefaultNow is always passed as false from this method.
            Model.RaiseClientUsageChanged(this, client, bRaiseUseDefaultBehaviourChanged, false);
        }
        protected override void SetNumberOfInstances(int nInstances)
        {
            // Listeners receive nInstances as passed, while the setter may have kept the old
            // count.
            NumberOfInstances = nInstances;
            Model.RaiseNumberOfInstancesChanged(this, nInstances);
        }
        protected override void SetScalingFactor(int iScalingFactor)
        {
            ScalingFactor = iScalingFactor;
            // Listeners receive the requested factor, while the setter may have kept the old one.
            Model.RaiseScalingFactorChanged(this, iScalingFactor);
        }

        internal void SetBehaviourForClient (IVisualizationClientsReference client, VisualizationClientInstantiationBehaviour newBehaviour)
        {
            Debug.Assert(client != null);
            // Keeps _explicitlyActivated a subset of _dontUseDefaultBehaviour; other enum values
            // leave both sets unchanged.
            switch (newBehaviour)
            {
                case VisualizationClientInstantiationBehaviour.UseDefault:
                    _dontUseDefaultBehaviour.Remove(client);
                    _explicitlyActivated.Remove(client);
                    break;
                case VisualizationClientInstantiationBehaviour.Enabled:
                    _dontUseDefaultBehaviour.Add(client);
                    _explicitlyActivated.Add(client);
                    break;
                case VisualizationClientInstantiationBehaviour.Disabled:
                    _dontUseDefaultBehaviour.Add(client);
                    _explicitlyActivated.Remove(client);
                    break;
            }
        }
        internal VisualizationClientInstantiationBehaviour GetBehaviourForClient (IVisualizationClientsReference client)
        {
            Debug.Assert(client != null);
            // Inverse of SetBehaviourForClient: membership in _dontUseDefaultBehaviour means
            // explicit, and _explicitlyActivated then decides Enabled or Disabled.
            if (_dontUseDefaultBehaviour.Contains(client))
                return _explicitlyActivated.Contains(client) ? VisualizationClientInstantiationBehaviour.Enabled : VisualizationClientInstantiationBehaviour.Disabled;
            else
                return VisualizationClientInstantiationBehaviour.UseDefault;
        }
    }

    internal class DiffGenericNodeRoot : DiffGenericNodeBase
    {
        internal DiffGenericNodeRoot (DiffGenericSnippetProvider provider)
            : base(provider)
        {
        }
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            // Any two root nodes count as equal; label and icon are fixed.
            return (other_ is DiffGenericNodeRoot);
        }
        public override string GetString()
        {
            return Strings.Visualizations;
        }
        public override Icon Icon
        {
            get
            {
                return Icons.VisualSmall;
            }
        }
    }

    internal class DiffGenericNodeCategory : DiffGenericNodeBase, IDiffGenericListComparisonChildrenNode, IDiffGenericListComparisonDisableOpposeChanges
    {
        private readonly string _category;
        private readonly int _projectHandle;

        internal DiffGenericNodeCategory (DiffGenericSnippetProvider provider, string category, int projectHandle)
            : base(provider)
        {
            _category = category;
            _projectHandle = projectHandle;
        }
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            DiffGenericNodeCategory other = other_ as DiffGenericNodeCategory;
            // Only the category text is compared; the project handle plays no part in equality.
            return other != null && other._category == _category;
        }
        public override string GetString()
        {
            return _category;
        }
        internal int ProjectHandle
        {
            get
            {
                return _projectHandle;
            }
        }
    }

    internal class DiffGenericNodeVisualization : DiffGenericNodeBase
    {
        private readonly IVisualObjectIdentification _ident;
        private readonly int _owningProject;
        private readonly string _text;

        internal DiffGenericNodeVisualization(DiffGenericSnippetProvider provider, IVisualObjectIdentification visuIdent, int projectHandle)
            : base(provider)
        {
            Debug.Assert(visuIdent != null, "visuIdent != null");
            _ident = visuIdent;
            _owningProject = projectHandle;
            // The display text is resolved once at construction; later name changes are not
            // reflected.
            _text = provider.GetVisualizationName(visuIdent, _owningProject);
        }
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            DiffGenericNodeVisualization other = other_ as DiffGenericNodeVisualization;
            // The GUID must match exactly, while library names only need to pass the provider's
            // similarity test.
            return other != null
                && _ident.ObjectGuid == other._ident.ObjectGuid
                && _provider.IsSimilarLibraryName(other._ident.LibraryDisplayName, _ident.LibraryDisplayName);
        }
        public override string GetString()
        {
            return _text;
        }
        public override Icon Icon
        {
            get
            {
                return Icons.VisualSmall;
            }
        }
        internal IVisualObjectIdentification VisuIdent
        {
            get
            {
                return _ident;
            }
        }
        internal IEnumerable<DiffGenericNodeClientEntry> ClientEntryChildNodes
        {
            get
            {
                // Enumerated lazily over ChildNodes; every child is expected to be a client entry,
                // and the assertion checks this only in debug builds.
                foreach (IDiffGenericNode clientNode in ChildNodes)
                {
                    DiffGenericNodeClientEntry clientEntry = clientNode as DiffGenericNodeClientEntry;
                    Debug.Assert(clientEntry != null, "clientNode != null");
                    yield return clientEntry;
                }
            }
        }
    }

    internal abstract class DiffGenericNodeClientBase : DiffGenericNodeBase
    {
        protected readonly IVisualizationClientsReference _clients;
        protected readonly int _projectHandle;
        internal DiffGenericNodeClientBase(DiffGenericSnippetProvider provider, IVisualizationClientsReference clients, int projectHandle)
            : base(provider)
        {
            Debug.Assert(clients != null, "clients != null");
            _clients = clients;
            _projectHandle = projectHandle;
        }
        protected bool EqualsClients(DiffGenericNodeClientBase other)
        {
            Debug.Assert(other != null, "other != null");
            // The comparison is order-sensitive and needs equal length: GUID lists [a, b] and [b,
            // a] are not equal.
            int nClientsCount = _clients.ClientObjectGuids.Length;
            if (nClientsCount != other._clients.ClientObjectGuids.Length)
                return false;
            for (int i = 0; i < nClientsCount; ++i)
            {
                if (_clients.ClientObjectGuids[i] != other._clients.ClientObjectGuids[i])
                    return false;
            }
            return true;
        }
        public override string GetString()
        {
            // Produces "name: suffix"; with the base suffix the text ends after the colon and
            // space.
            return string.Format("{0}: {1}", GetClientsName(), TextSuffix);
        }
        protected virtual string TextSuffix
        {
            get
            {
                return string.Empty;
            }
        }
        protected string GetClientsName()
        {
            return _clients.GetResultingName(_projectHandle);
        }
        internal IVisualizationClientsReference Clients
        {
            get
            {
                return _clients;
            }
        }
        internal int ProjectHandle
        {
            get
            {
                return _projectHandle;
            }
        }
    }

    internal class DiffGenericNodeClientEntry : DiffGenericNodeClientBase, IDiffGenericNodeWithSimpleValue
    {
        private readonly VisualizationClientInstantiationBehaviour _behaviour;
        private readonly long _entryId;
        internal DiffGenericNodeClientEntry(DiffGenericSnippetProvider provider, IVisualizationClientsReference clients,
            VisualizationClientInstantiationBehaviour behaviour, long entryId, int projectHandle)
            : base(provider, clients, projectHandle)
        {
            _entryId = entryId;
            _behaviour = behaviour;
        }
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            DiffGenericNodeClientEntry other = other_ as DiffGenericNodeClientEntry;
            if (other == null)
                return false;
            // Equality needs the same behaviour and the same client GUID list; the entry id and
            // project handle are ignored.
            if (_behaviour != other._behaviour)
                return false;
            if (!EqualsClients(other))
                return false;
            return true;
        }
        public override Icon Icon
        {
            get
            {
                // Enabled shows Checked and Disabled shows Unchecked; any other value, such as
                // UseDefault, shows UncheckedGrayed.
                if (_behaviour == VisualizationClientInstantiationBehaviour.Enabled)
                    return Icons.Checked;
                else if (_behaviour == VisualizationClientInstantiationBehaviour.Disabled)
                    return Icons.Unchecked;
                else
                    return Icons.UncheckedGrayed;
            }
        }
        protected override string TextSuffix
        {
            get
            {
                if (_behaviour == VisualizationClientInstantiationBehaviour.Enabled)
                    return Strings.Enabled;
                else if (_behaviour == VisualizationClientInstantiationBehaviour.Disabled)
                    return Strings.Disabled;
                else
                    return Strings.DefaultBehaviour;
            }
        }
        internal VisualizationClientInstantiationBehaviour Behaviour
        {
            get
            {
                return _behaviour;
            }
        }
        public void AssignValue(IObject modifiableObject, object value)
        {
            // Gets the storage of the given object from the provider, finds this node's entry by
            // id, and sets the client behaviour; value must be a
            // VisualizationClientInstantiationBehaviour or the cast throws.
            IVisualizationClientInstantiationStorage storage = GetStorage(modifiableObject);
            Debug.Assert(storage != null, "storage != null");
            IVisualizationClientInstantiationExplicitEntry entry = storage.GetEntryById(_entryId);
            Debug.Assert(entry != null, "entry != null");
            entry.SetBehaviourForClient(_clients, (VisualizationClientInstantiationBehaviour)value);
        }
        public object Value
        {
            get
            {
                // Returned as the boxed enum, the same type AssignValue casts its value to.
                return Behaviour;
            }
        }
    }

    internal class DiffGenericNodeClientNonDefault : DiffGenericNodeClientBase
    {
        internal DiffGenericNodeClientNonDefault(DiffGenericSnippetProvider provider, IVisualizationClientsReference clients, int projectHandle)
            : base(provider, clients, projectHandle)
        {
        }
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            DiffGenericNodeClientNonDefault other = other_ as DiffGenericNodeClientNonDefault;
            if (other == null)
                return false;
            return EqualsClients(other);
        }
        public override string GetString()
        {
            // Shows the client name alone, without the ": suffix" form of the base class.
            return GetClientsName();
        }
    }

    internal abstract class DiffGenericNodeBase : IDiffGenericNode, IDiffGenericNodeWithProvider
    {
        protected readonly DiffGenericSnippetProvider _provider;
        /// <summary>
        /// Insertion order is kept until SortChildrenByName runs.
        /// </summary>
        private readonly List<IDiffGenericNode> _children = new List<IDiffGenericNode>();
        internal DiffGenericNodeBase(DiffGenericSnippetProvider provider)
        {
            Debug.Assert(provider != null, "provider != null");
            _provider = provider;
        }
        internal void AddChild(IDiffGenericNode child)
        {
            Debug.Assert(child != null, "child != null");
            _children.Add(child);
        }
        internal void SortChildrenByName()
        {
            // Uses culture-sensitive string.Compare on each node's display text; List.Sort is not
            // stable, so children with equal text may change their relative order.
            _children.Sort(delegate(IDiffGenericNode left, IDiffGenericNode right) { return string.Compare(left.GetString(), right.GetString()); });
        }
        public IList<IDiffGenericNode> ChildNodes
        {
            get
            {
                // Returns the live list, so changes made by callers alter this node's children.
                return _children;
            }
        }
        public virtual Icon Icon
        {
            get
            {
                // No icon unless a subclass overrides this.
                return null;
            }
        }
        public IDiffGenericContentProviderBase Provider
        {
            get
            {
                return _provider;
            }
        }

        public abstract bool EqualsFlat(IDiffGenericNode other);
        public abstract string GetString();
        protected IVisualizationClientInstantiationStorage GetStorage(IObject modifiableObject)
        {
            // Delegates to the provider, which decides which storage belongs to the object.
            return _provider.GetStorage(modifiableObject);
        }
    }
}
