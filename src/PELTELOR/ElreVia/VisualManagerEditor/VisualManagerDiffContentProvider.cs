/*
 * Builds a side-by-side comparison tree for two visual manager objects and writes accepted
 * differences back into the left one. GetTrees reads both objects, gets both visualization
 * subtrees from the instantiation snippet provider together, and then builds one sentinel root per
 * side. Each root has five children in a fixed order: settings, hotkeys, visualizations, user
 * management and language fonts. Setting nodes share one modifications table, which AcceptSingle
 * fills, while the four snippet providers each track their own changes. Finish applies the table
 * and all four providers to a single object taken from the left provider, then hands that object
 * back to the object manager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualManagerEditor.FontSettings;
using PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor;
using PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualObject.Visualization;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    /// <summary>
    /// Implements the combined-tree interface, so both trees come from GetTrees in one call and the
    /// single-side getters below only throw.
    /// </summary>
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Editor classes can have multiple dependencies.")]
    internal class VisualManagerDiffContentProvider
        : IDiffGenericContentProvider
        , IDiffGenericContentProviderCombinedTreeCall
    {
        /// <summary>
        /// The left side is the one that gets changed: Finish asks only this provider for an object
        /// to modify.
        /// </summary>
        private readonly IObjectProvider _leftProvider;
        /// <summary>
        /// The right side is only read, in GetTrees.
        /// </summary>
        private readonly IObjectProvider _rightProvider;

        /// <summary>
        /// Has no default and stays null until a viewer assigns it through ParentViewer.
        /// </summary>
        private IDiffGenericViewer _parentViewer;

        /// <summary>
        /// Each of the four sub-providers gets this instance as Parent and keeps its own dirty
        /// state, so IsDirty and Finish must consult every one of them alongside the modifications
        /// table.
        /// </summary>
        private readonly IHotkeysDiffSnippetProvider _hotkeysDiff;
        private readonly DiffGenericSnippetProvider _instantiationDiff;
        private readonly DiffProvider _userMgmtDiff;
        private readonly FontsEditorDiffProvider _langFontsDiff;

        /// <summary>
        /// Holds value changes recorded by AcceptSingle and is also handed to every
        /// SettingDiffNode; Finish copies its contents onto the modifiable object through
        /// AssignModifications.
        /// </summary>
        private readonly IDiffGenericModificationsTable _modifications;

        /// <summary>
        /// Both providers are required; the asserts check this only in debug builds, so a null
        /// slips through in release and fails later in GetTrees or Finish.
        /// </summary>
        internal VisualManagerDiffContentProvider(IObjectProvider leftProvider, IObjectProvider rightProvider)
        {
            System.Diagnostics.Debug.Assert(leftProvider != null, "leftProvider != null");
            System.Diagnostics.Debug.Assert(rightProvider != null, "rightProvider != null");

            _leftProvider = leftProvider;
            _rightProvider = rightProvider;

            _modifications = APEnvironment.CreateDiffGenericModificationsTable();

            // The hotkeys provider comes from the environment and must be initialized with a
            // configuration provider before it can build a tree.
            _hotkeysDiff = APEnvironment.CreateHotkeysDiffSnippetProvider();
            _hotkeysDiff.Initialize(new VisualManagerObjectHotkeyConfigurationProvider());
            _hotkeysDiff.Parent = this;

            _instantiationDiff = new DiffGenericSnippetProvider();
            _instantiationDiff.Parent = this;

            _userMgmtDiff = new DiffProvider();
            _userMgmtDiff.Parent = this;

            _langFontsDiff = new FontsEditorDiffProvider();
            _langFontsDiff.Parent = this;
        }

        public IDiffGenericViewer ParentViewer
        {
            get { return _parentViewer; }
            // Rejects null, so once a viewer is assigned the property can no longer be reset to
            // null.
            set { _parentViewer = value ?? throw new ArgumentNullException(nameof(value), "ContainingViewer"); }
        }

        public IDiffGenericNode GetLeftTree()
        {
            // Unreachable under the combined-tree contract; trees are delivered only as a pair by
            // GetTrees.
            throw new InvalidOperationException(
                "Call to GetLeftTree unexpected because IDiffGenericContentProviderCombinedTreeCall is implemented");
        }

        public IDiffGenericNode GetRightTree()
        {
            throw new InvalidOperationException(
                "Call to GetRightTree unexpected because IDiffGenericContentProviderCombinedTreeCall is implemented");
        }

        /// <summary>
        /// Only leaf value pairs can be accepted one at a time; category, sentinel or
        /// snippet-provider nodes on either side give false. A null selection throws instead of
        /// returning false.
        /// </summary>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException(nameof(selection));
            }

            var vLeft = selection.Left as ValueDiffNode;
            var vRight = selection.Right as ValueDiffNode;
            return vLeft != null && vRight != null;
        }

        /// <summary>
        /// Expects a selection that CanAcceptSingle approved; the asserts enforce this only in
        /// debug builds, and the change goes to the table whether or not the casts succeeded.
        /// </summary>
        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException(nameof(selection));
            }

            var vLeft = selection.Left as ValueDiffNode;
            var vRight = selection.Right as ValueDiffNode;
            System.Diagnostics.Debug.Assert(vLeft != null, "vLeft != null");
            System.Diagnostics.Debug.Assert(vRight != null, "vRight != null");
            _modifications.AcceptValueModification(selection);

            // Returns false on every call, after the change has been recorded.
            return false;
        }

        public bool IsDirty()
        {
            // Short-circuits, so the first dirty source ends the check; any single source being
            // dirty is enough for Finish to write.
            return _modifications.IsDirty() ||
                   _hotkeysDiff.IsDirty() ||
                   _instantiationDiff.IsDirty() ||
                   _userMgmtDiff.IsDirty() ||
                   _langFontsDiff.IsDirty();
        }

        public void Finish(bool commit)
        {
            // A cancel, or a commit with nothing changed, returns before GetToModify is called, so
            // the object manager is never touched.
            if (!commit || !IsDirty())
            {
                return;
            }

            IObject objectToModify = null;
            try
            {
                // The table is applied first and the snippet providers follow in a fixed order,
                // all on this same object.
                objectToModify = _leftProvider.GetToModify();
                _modifications.AssignModifications(objectToModify);
                _hotkeysDiff.Finish(objectToModify, commit);
                _instantiationDiff.Finish(objectToModify, commit);
                _userMgmtDiff.Finish(objectToModify, commit);
                _langFontsDiff.Finish(objectToModify, commit);
            }
            finally
            {
                // Runs even when a step above throws, so the fetched object is still handed back.
                // If GetToModify itself threw, nothing was fetched and nothing is set.
                if (objectToModify != null)
                {
                    // The commit flag is always true here, because the early return above handles
                    // the false case.
                    APEnvironment.ObjectMgr.SetObject(objectToModify.MetaObject, commit, this);
                }
            }
        }

        public KeyValuePair<IDiffGenericNode, IDiffGenericNode> GetTrees()
        {
            // Both providers must yield an IVisualManagerObject; any other object type throws
            // InvalidCastException on these casts.
            var vmoLeft = (IVisualManagerObject) _leftProvider.GetToRead();
            System.Diagnostics.Debug.Assert(vmoLeft != null, "vmoLeft != null");
            var vmoRight = (IVisualManagerObject) _rightProvider.GetToRead();
            System.Diagnostics.Debug.Assert(vmoRight != null, "vmoRight != null");

            // Both visualization subtrees are built in one call: Key belongs to the left object
            // and Value to the right one.
            var visusRoots = VisusNode(vmoLeft, vmoRight);

            return new KeyValuePair<IDiffGenericNode, IDiffGenericNode>(
                GetTree(vmoLeft, visusRoots.Key),
                GetTree(vmoRight, visusRoots.Value)
            );
        }

        /// <summary>
        /// Builds one side's tree. When no visualization subtree is supplied, one is built for this
        /// object alone, with null for the other side, and only its Key is used.
        /// </summary>
        internal IDiffGenericNode GetTree(IVisualManagerObject vmo, IDiffGenericNode visusRoot)
        {
            System.Diagnostics.Debug.Assert(vmo != null, "vmo != null");
            if (visusRoot == null)
            {
                visusRoot = VisusNode(vmo, null).Key;
            }

            System.Diagnostics.Debug.Assert(visusRoot != null, "visusRoot != null");

            // The sentinel is an invisible root. Children are always added in the same five-slot
            // order, so corresponding categories sit at the same index on both sides.
            var res = new SentinelDiffNode(this);
            res.AddChild(SettingsNode(vmo));
            res.AddChild(HotkeysNode(vmo));
            res.AddChild(visusRoot);
            res.AddChild(UsermgmtNode(vmo));
            res.AddChild(LangFont(vmo));

            return res;
        }

        private VisualManagerDiffNodeBase SettingsNode(IVisualManagerObject vmo)
        {
            // Builds the settings category. Each optional settings interface is tested with a type
            // check, and its nodes are added only when the object implements it, so two objects of
            // different interface levels can have settings lists of different lengths.
            var root = new CategoryDiffNode(this, Strings.ViewPageName, Icons.VisualSmall);
            var vs = vmo.ViewSettings;
            _ = vmo.ViewSettings;
            var vs3 = vs as IVisualManagerViewSettings3;
            var vs4 = vs as IVisualManagerViewSettings4;
            var vs5 = vs as IVisualManagerViewSettings5;
            var vs6 = vs as IVisualManagerViewSettings6;
            var vs7 = vs as IVisualManagerViewSettings7;
            var vs8 = vs as IVisualManagerViewSettings8;
            var vs9 = vs as IVisualManagerViewSettings9;
            var vs10 = vs as IVisualManagerViewSettings10;
            var vs11 = vs as IVisualManagerViewSettings11;
            var vs14 = vs as IVisualManagerViewSettings14;
            var vs17 = vs as IVisualManagerViewSettings17;
            var vmo9 = vmo as IVisualManagerObject9;

            if (vs3 != null)
            {
                // Each SettingDiffNode takes a label, the current value and a setter. The setter
                // receives the object being modified, not the one read here, so it casts that
                // object's ViewSettings again before assigning the converted value.
                root.AddChild(new SettingDiffNode(this, _modifications, Strings.CurrentVisu,
                    vs3.UseCurrentVisuGlobally,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerViewSettings3)vmoModify.ViewSettings).UseCurrentVisuGlobally = (bool) value;
                    }
                ));
            }

            if (vs5 != null)
            {
                root.AddChild(new SettingDiffNode(this, _modifications, Strings.SelectedStyle,
                    vs5.VisualizationStyle,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerViewSettings5)vmoModify.ViewSettings).VisualizationStyle = (string) value;
                    }
                ));
            }

            if (vs7 != null)
            {
                root.AddChild(new SettingDiffNode(this, _modifications, Strings.SelectedLanguage,
                    vs7.Language,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerViewSettings7)vmoModify.ViewSettings).Language = (string) value;
                    }
                ));
            }

            if (vs8 != null)
            {
                root.AddChild(new SettingDiffNode(this, _modifications, Strings.Numpad,
                    vs8.NumpadDialog,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerViewSettings8)vmoModify.ViewSettings).NumpadDialog = (string) value;
                    }
                ));
                root.AddChild(new SettingDiffNode(this, _modifications, Strings.Keypad,
                    vs8.KeypadDialog,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerViewSettings8)vmoModify.ViewSettings).KeypadDialog = (string) value;
                    }
                ));
                root.AddChild(new SettingDiffNode(this, _modifications, Strings.UseTextInputWithLimits,
                    vs8.UseInputWithLimits,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerViewSettings8)vmoModify.ViewSettings).UseInputWithLimits = (bool) value;
                    }
                ));
                root.AddChild(new SettingDiffNode(this, _modifications, Strings.TextInputWithLimits,
                    vs8.InputWithLimitsDialog,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerViewSettings8)vmoModify.ViewSettings).InputWithLimitsDialog = (string) value;
                    }
                ));
            }

            if (vs9 != null)
            {
                root.AddChild(new SettingDiffNode(this, _modifications, Strings.SupportTouchInput,
                    vs9.TouchHandlingActive,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerViewSettings9)vmoModify.ViewSettings).TouchHandlingActive = (bool) value;
                    }
                ));
            }

            if (vs10 != null)
            {
                root.AddChild(new SettingDiffNode(this, _modifications, Strings.SupportSemiTransparency,
                    vs10.SemiTransparentDrawingActive,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerViewSettings10)vmoModify.ViewSettings).SemiTransparentDrawingActive =
                            (bool) value;
                    }
                ));
            }

            // This value lives on the manager object itself rather than on its ViewSettings, so
            // the setter casts the object being modified instead.
            if (vmo9 != null)
            {
                root.AddChild(new SettingDiffNode(this, _modifications, Strings.NotificationAfterVisuInitialization,
                    vmo9.VisuInitializationCode,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerObject9)vmoModify).VisuInitializationCode = (string) value;
                    }
                ));
            }

            if (vs11 != null)
            {
                root.AddChild(new SettingDiffNode(this, _modifications, Strings.LoginDialog,
                    vs11.LoginDialog,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerViewSettings11)vmoModify.ViewSettings).LoginDialog = (string) value;
                    }
                ));
                root.AddChild(new SettingDiffNode(this, _modifications, Strings.ChangePasswordDialog,
                    vs11.ChangePasswordDialog,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerViewSettings11)vmoModify.ViewSettings).ChangePasswordDialog =
                            (string) value;
                    }
                ));
                root.AddChild(new SettingDiffNode(this, _modifications, Strings.ChangeConfigDialog,
                    vs11.ChangeConfigDialog,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerViewSettings11)vmoModify.ViewSettings).ChangeConfigDialog = (string) value;
                    }
                ));
            }

            // These three base settings need no optional interface and appear for every object,
            // between the optional groups above and below.
            root.AddChild(new SettingDiffNode(this, _modifications, Strings.AdvancedSettings,
                vs.ExtendedSettings,
                (vmoModify, value) => { vmoModify.ViewSettings.ExtendedSettings = (bool) value; }
            ));
            root.AddChild(new SettingDiffNode(this, _modifications, Strings.SizeOfVisuMemory,
                vs.MemoryBufferSize,
                (vmoModify, value) => { vmoModify.ViewSettings.MemoryBufferSize = (int) value; }
            ));
            root.AddChild(new SettingDiffNode(this, _modifications, Strings.SizeOfPaintbuffer,
                vs.PaintBufferSize,
                (vmoModify, value) => { vmoModify.ViewSettings.PaintBufferSize = (int) value; }
            ));
            if (vs4 != null)
            {
                // The boolean is shown as one of two localized labels. The setter maps it back by
                // comparing with the TransferFilesToPlc label: accepting Strings.LocalFiles gives
                // false, and any label other than TransferFilesToPlc also gives false.
                root.AddChild(new SettingDiffNode(this, _modifications, Strings.FileTransferMode,
                    vs4.TransferFilesToPlc ? Strings.TransferFilesToPlc : Strings.LocalFiles,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerViewSettings4)vmoModify.ViewSettings).TransferFilesToPlc =
                            (string) value == Strings.TransferFilesToPlc;
                    }
                ));
            }

            if (vs6 != null)
            {
                // The setter unboxes with an int cast, so the accepted value must be a boxed int
                // or the cast throws.
                root.AddChild(new SettingDiffNode(this, _modifications, Strings.MaxNumOfVisuClients,
                    vs6.MaxNumOfClients,
                    (vmoModify, value) => { ((IVisualManagerViewSettings6)vmoModify.ViewSettings).MaxNumOfClients = (int) value; }
                ));
            }

            // A second check of the same interface adds a later setting at this position, so it
            // appears after the client limit rather than next to semi-transparency.
            if (vs10 != null)
            {
                root.AddChild(new SettingDiffNode(this, _modifications, Strings.TransferSvgAndConvertedImages,
                    vs10.TransferSvgAndConvertedImages,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerViewSettings10)vmoModify.ViewSettings).TransferSvgAndConvertedImages =
                            (bool) value;
                    }
                ));
            }

            if (vs14 != null)
            {
                // The setter casts the accepted value back to the enum type, so it must be a boxed
                // value of that enum.
                root.AddChild(new SettingDiffNode(this, _modifications, Strings.GlobalNumpadKeypadOpenType,
                    vs14.GlobalOpenNumpadKeypadType,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerViewSettings14)vmoModify.ViewSettings).GlobalOpenNumpadKeypadType =
                            (PELTELOR.ElreVia.VisualObject.GlobalOpenNumpadKeypadType) value;
                    }
                ));
                root.AddChild(new SettingDiffNode(this, _modifications, Strings.GlobalNumpadKeypadPositionX,
                    vs14.PositionX,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerViewSettings14)vmoModify.ViewSettings).PositionX = (string) value;
                    }
                ));
                root.AddChild(new SettingDiffNode(this, _modifications, Strings.GlobalNumpadKeypadPositionY,
                    vs14.PositionY,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerViewSettings14)vmoModify.ViewSettings).PositionY = (string) value;
                    }
                ));
            }

            if (vs17 != null)
            {
                // The background nodes are appended last, as a nested category inside the settings
                // category.
                CreateBackgroundConfigurationDiffNodes(root, vs17);
            }

            return root;
        }

        /// <summary>
        /// Groups the seven background-image settings under one sub-category that has no icon. The
        /// four position values are ints, and the warning and limit flags are bools.
        /// </summary>
        private void CreateBackgroundConfigurationDiffNodes(CategoryDiffNode rootCategoryNode,
            IVisualManagerViewSettings17 viewSettings17)
        {
            var backgroundConfigurationCategoryNode =
                new CategoryDiffNode(this, Strings.BackgroundConf_Title, null);

            backgroundConfigurationCategoryNode.AddChild(
                new SettingDiffNode(this, _modifications, Strings.BackgroundConf_ImageId,
                    viewSettings17.BackImage,
                    (vmoModify, value) => { ((IVisualManagerViewSettings17)vmoModify.ViewSettings).BackImage = (string) value; }
                ));
            backgroundConfigurationCategoryNode.AddChild(
                new SettingDiffNode(this, _modifications, Strings.BackgroundConf_LeftX,
                    viewSettings17.BackImageLeft,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerViewSettings17)vmoModify.ViewSettings).BackImageLeft = (int) value;
                    }
                ));
            backgroundConfigurationCategoryNode.AddChild(
                new SettingDiffNode(this, _modifications, Strings.BackgroundConf_TopY,
                    viewSettings17.BackImageTop,
                    (vmoModify, value) => { ((IVisualManagerViewSettings17)vmoModify.ViewSettings).BackImageTop = (int) value; }
                ));
            backgroundConfigurationCategoryNode.AddChild(
                new SettingDiffNode(this, _modifications, Strings.BackgroundConf_RightX,
                    viewSettings17.BackImageRight,
                    (vmoModify, value) =>
                    {
                        ((IVisualManagerViewSettings17)vmoModify.ViewSettings).BackImageRight = (int) value;
                    }
                ));
            backgroundConfigurationCategoryNode.AddChild(new SettingDiffNode(this, _modifications,
                Strings.BackgroundConf_BottomY,
                viewSettings17.BackImageBot,
                (vmoModify, value) => { ((IVisualManagerViewSettings17)vmoModify.ViewSettings).BackImageBot = (int) value; }
            ));
            backgroundConfigurationCategoryNode.AddChild(new SettingDiffNode(this, _modifications,
                Strings.BackgroundConf_CompileWarning,
                viewSettings17.BackImageWarning,
                (vmoModify, value) =>
                {
                    ((IVisualManagerViewSettings17)vmoModify.ViewSettings).BackImageWarning = (bool) value;
                }
            ));
            backgroundConfigurationCategoryNode.AddChild(new SettingDiffNode(this, _modifications,
                Strings.BackgroundConf_LimitPos,
                viewSettings17.BackImageLimit,
                (vmoModify, value) =>
                {
                    ((IVisualManagerViewSettings17)vmoModify.ViewSettings).BackImageLimit = (bool) value;
                }
            ));

            rootCategoryNode.AddChild(backgroundConfigurationCategoryNode);
        }

        /// <summary>
        /// The hotkeys category is always created. It is filled only when the object implements
        /// IVisualManagerObject2 and has a non-null Hotkeys collection, so otherwise the category
        /// is left empty.
        /// </summary>
        private VisualManagerDiffNodeBase HotkeysNode(IVisualManagerObject vmo)
        {
            var root = new ListCategoryNodeWrapper(this, Strings.DefaultKeysPageName, Icons.KeyboardUsageSmall);

            var vmoExt = vmo as IVisualManagerObject2;
            if (vmoExt?.Hotkeys != null)
            {
                // The subtree returned by the hotkeys provider must be a list node. The wrapper
                // keeps it so that list insertions and deletions can be forwarded to it, and
                // copies its children across so the viewer sees them under the wrapper.
                var subTree = _hotkeysDiff.GetTree((IObject) vmo, null);
                System.Diagnostics.Debug.Assert(subTree != null, "subTree != null");
                var listNode = subTree as IDiffGenericListNode;
                System.Diagnostics.Debug.Assert(listNode != null, "listNode != null");

                root.SetBaseList(listNode);
                foreach (var child in subTree.ChildNodes)
                {
                    root.AddChild(child);
                }
            }

            return root;
        }

        /// <summary>
        /// Prefers the combined call, which receives both objects at once. The per-side path builds
        /// each subtree independently with the same provider.
        /// </summary>
        private KeyValuePair<IDiffGenericNode, IDiffGenericNode> VisusNode(IVisualManagerObject vmoLeft,
            IVisualManagerObject vmoRight)
        {
            IDiffGenericSnippetProviderCombinedTreeCall asCombined = _instantiationDiff;
            if (asCombined != null)
            {
                return asCombined.GetTrees(vmoLeft, null, vmoRight, null);
            }

            var subTreeLeft = _instantiationDiff.GetTree(vmoLeft, null);
            System.Diagnostics.Debug.Assert(subTreeLeft != null, "subTreeLeft != null");
            var subTreeRight = _instantiationDiff.GetTree(vmoRight, null);
            System.Diagnostics.Debug.Assert(subTreeRight != null, "subTreeRight != null");

            return new KeyValuePair<IDiffGenericNode, IDiffGenericNode>(subTreeLeft, subTreeRight);
        }

        private IDiffGenericNode UsermgmtNode(IVisualManagerObject vmo)
        {
            // Delegates to the user management provider; it must return a subtree, which is
            // checked only in debug builds.
            var sub = _userMgmtDiff.GetTree(vmo, null);
            System.Diagnostics.Debug.Assert(sub != null, "subTree != null");

            return sub;
        }

        private IDiffGenericNode LangFont(IVisualManagerObject vmo)
        {
            // Delegates to the language-font provider in the same way; this subtree becomes the
            // last child of the root.
            var sub = _langFontsDiff.GetTree(vmo, null);
            System.Diagnostics.Debug.Assert(sub != null, "subTree != null");

            return sub;
        }
    }
}
