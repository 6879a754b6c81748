// Host stand-in: PELTELOR.ElreVia.VisualObject, the hotkeys editor (a plain list with add, change and remove) and the
// hotkeys part of the project compare.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using HostComponentModel = PELTELOR.ElreVia.Core.ComponentModel.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Lists the hotkeys of the configuration that the provider gives for the edited object. Add, Change and
    /// Remove (also the Delete command) write into the editor's modifiable object. A position is a hotkey
    /// position (IVisualSourcePosition7) whose value is the hotkey's id.
    /// </summary>
    public class HotkeysConfigurationEditor : UserControl, IHotkeysConfigurationEditor
    {
        private readonly ListView _list;
        private readonly ComboBox _cbKey;
        private readonly Button _btnAdd;
        private readonly Button _btnChange;
        private readonly Button _btnRemove;
        private IEditor _editor;
        private IHotkeysConfigurationProvider _configurationProvider;

        public HotkeysConfigurationEditor()
        {
            _list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
            _list.Columns.Add("Key", 200);
            _list.Columns.Add("Id", 80);
            _list.SelectedIndexChanged += (s, e) => UpdateButtons();

            _cbKey = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200, Location = new Point(4, 6) };
            _cbKey.SelectedIndexChanged += (s, e) => UpdateButtons();
            _btnAdd = new Button { Text = "Add", Location = new Point(212, 4), AutoSize = true };
            _btnAdd.Click += (s, e) => AddHotkey();
            _btnChange = new Button { Text = "Change", Location = new Point(296, 4), AutoSize = true };
            _btnChange.Click += (s, e) => ChangeHotkey();
            _btnRemove = new Button { Text = "Remove", Location = new Point(380, 4), AutoSize = true };
            _btnRemove.Click += (s, e) => RemoveHotkey();

            Panel buttons = new Panel { Dock = DockStyle.Top, Height = 34 };
            buttons.Controls.AddRange(new Control[] { _cbKey, _btnAdd, _btnChange, _btnRemove });
            Controls.Add(_list);
            Controls.Add(buttons);
            UpdateButtons();
        }

        public Control Control
        {
            get { return this; }
        }

        public void Initialize(IEditor editor, IHotkeysConfigurationProvider configurationProvider, IAvailableHotkeysProvider availableHotkeys)
        {
            _editor = editor ?? throw new ArgumentNullException(nameof(editor));
            _configurationProvider = configurationProvider ?? throw new ArgumentNullException(nameof(configurationProvider));
            _cbKey.Items.Clear();
            if (availableHotkeys != null)
            {
                foreach (Keys key in availableHotkeys.AvailableHotkeys)
                    _cbKey.Items.Add(new KeyItem(key));
            }
            RefreshList();
        }

        /// <summary>The hotkeys shown (of the editor's object to read).</summary>
        public IList<IHotkeyInput> Hotkeys
        {
            get
            {
                IMetaObject metaObject = _editor?.GetObjectToRead();
                return metaObject == null ? new List<IHotkeyInput>() : _configurationProvider.GetHotkeysConfiguration(metaObject.Object).ConfiguredHotkeys;
            }
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return commandGuid == Guids.EditDelete && SelectedHotkey != null;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == Guids.EditDelete)
                RemoveHotkey();
        }

        public void Select(long nPosition, int nLength)
        {
            int? nId = HotkeyIdOf(nPosition);
            _list.SelectedIndices.Clear();
            foreach (ListViewItem item in _list.Items)
            {
                if (nId.HasValue && IdOf((IHotkeyInput)item.Tag) == nId.Value)
                {
                    item.Selected = true;
                    item.Focused = true;
                    item.EnsureVisible();
                }
            }
        }

        public void GetSelection(out long nPosition, out int nLength)
        {
            IHotkeyInput hotkey = SelectedHotkey;
            nPosition = hotkey == null ? 0 : PositionOf(IdOf(hotkey));
            nLength = 0;
        }

        /// <summary>Orders positions by the rows of their hotkeys; positions of unknown hotkeys come last.</summary>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            return RowOf(nPosition1).CompareTo(RowOf(nPosition2));
        }

        public static long PositionOf(int nHotkeyId)
        {
            IVisualSourcePosition7 position = HostComponentModel.Singleton.Create<IVisualSourcePosition7>();
            position.HotkeyPosition = true;
            position.IsHotkeyKeyPosition = true;
            position.Position = (uint)nHotkeyId;
            return position.Position;
        }

        private static int? HotkeyIdOf(long nPosition)
        {
            IVisualSourcePosition7 position = HostComponentModel.Singleton.Create<IVisualSourcePosition7>();
            position.Position = nPosition;
            return position.HotkeyPosition ? (int)(uint)(nPosition & 0xFFFFFFFF) : (int?)null;
        }

        private int RowOf(long nPosition)
        {
            int? nId = HotkeyIdOf(nPosition);
            List<int> ids = Hotkeys.Select(IdOf).ToList();
            int nRow = nId.HasValue ? ids.IndexOf(nId.Value) : -1;
            return nRow < 0 ? int.MaxValue : nRow;
        }

        private static int IdOf(IHotkeyInput hotkey)
        {
            return hotkey is IHotkeyInput2 hotkey2 ? hotkey2.Id : -1;
        }

        private static Keys KeyOf(IHotkeyInput hotkey)
        {
            return hotkey is IHotkeyInput2 hotkey2 && hotkey2.Hotkey != null ? hotkey2.Hotkey.KeyData : Keys.None;
        }

        private IHotkeyInput SelectedHotkey
        {
            get { return _list.SelectedItems.Count == 0 ? null : (IHotkeyInput)_list.SelectedItems[0].Tag; }
        }

        private Keys? ChosenKey
        {
            get { return (_cbKey.SelectedItem as KeyItem)?.Key; }
        }

        private void RefreshList(int nSelectId = -1)
        {
            _list.BeginUpdate();
            _list.Items.Clear();
            foreach (IHotkeyInput hotkey in Hotkeys)
            {
                string stKey = hotkey is IHotkeyInput2 hotkey2 && hotkey2.Hotkey != null ? hotkey2.Hotkey.CanonicalKeyName : string.Empty;
                ListViewItem item = new ListViewItem(new[] { stKey, IdOf(hotkey).ToString() }) { Tag = hotkey };
                _list.Items.Add(item);
                if (nSelectId >= 0 && IdOf(hotkey) == nSelectId)
                    item.Selected = true;
            }
            _list.EndUpdate();
            UpdateButtons();
        }

        private bool ChosenKeyIsFree
        {
            get
            {
                Keys? key = ChosenKey;
                return key.HasValue && Hotkeys.All(h => KeyOf(h) != key.Value);
            }
        }

        private void UpdateButtons()
        {
            bool bKeyFree = ChosenKeyIsFree;
            _btnAdd.Enabled = bKeyFree;
            _btnChange.Enabled = bKeyFree && SelectedHotkey != null;
            _btnRemove.Enabled = SelectedHotkey != null;
        }

        /// <summary>Runs the change on the configuration of the editor's modifiable object, then shows the result.</summary>
        private void Modify(Action<IList<IHotkeyInput>> change, int nSelectId)
        {
            IMetaObject metaObject = _editor?.GetObjectToModify();
            if (metaObject == null)
                return;
            change(_configurationProvider.GetHotkeysConfiguration(metaObject.Object).ConfiguredHotkeys);
            RefreshList(nSelectId);
        }

        private void AddHotkey()
        {
            Keys? key = ChosenKey;
            if (!ChosenKeyIsFree)
                return;
            int nId = Hotkeys.Select(IdOf).DefaultIfEmpty(0).Max() + 1;
            Modify(hotkeys => hotkeys.Add(new HotkeyInput(nId, new Hotkey(key.Value))), nId);
        }

        private void ChangeHotkey()
        {
            Keys? key = ChosenKey;
            IHotkeyInput selected = SelectedHotkey;
            if (!ChosenKeyIsFree || selected == null)
                return;
            int nId = IdOf(selected);
            Modify(hotkeys =>
            {
                int nIndex = hotkeys.ToList().FindIndex(h => IdOf(h) == nId);
                if (nIndex < 0)
                    return;
                HotkeyInput changed = new HotkeyInput(nId, new Hotkey(key.Value));
                if (hotkeys[nIndex] is IHotkeyInput2 old && old.AccessRights != null)
                    changed.AccessRights.AddRange(old.AccessRights);
                hotkeys[nIndex] = changed;
            }, nId);
        }

        private void RemoveHotkey()
        {
            IHotkeyInput selected = SelectedHotkey;
            if (selected == null)
                return;
            int nId = IdOf(selected);
            Modify(hotkeys =>
            {
                IHotkeyInput toRemove = hotkeys.FirstOrDefault(h => IdOf(h) == nId);
                if (toRemove != null)
                    hotkeys.Remove(toRemove);
            }, -1);
        }

        private class KeyItem
        {
            public KeyItem(Keys key)
            {
                Key = key;
            }

            public Keys Key { get; }

            public override string ToString()
            {
                return new Hotkey(Key).CanonicalKeyName;
            }
        }
    }

    /// <summary>
    /// The hotkeys of an object as a compare list: one member per hotkey (equal when key and id are equal).
    /// Accepted insertions and deletions are written into the configuration of the modifiable object.
    /// </summary>
    public class HotkeysDiffSnippetProvider : IHotkeysDiffSnippetProvider
    {
        private IHotkeysConfigurationProvider _configurationProvider;
        private IDiffGenericModificationsTable _modifications;

        public IDiffGenericContentProviderBase Parent { get; set; }

        public void Initialize(IHotkeysConfigurationProvider configurationProvider)
        {
            _configurationProvider = configurationProvider ?? throw new ArgumentNullException(nameof(configurationProvider));
            _modifications = HostComponentModel.Singleton.Create<IDiffGenericModificationsTable>();
        }

        public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
        {
            HotkeysListNode list = new HotkeysListNode(this);
            IHotkeysConfiguration configuration = _configurationProvider.GetHotkeysConfiguration(obj);
            if (configuration != null)
            {
                for (int i = 0; i < configuration.ConfiguredHotkeys.Count; i++)
                    list.ChildNodes.Add(new HotkeyDiffNode(this, configuration.ConfiguredHotkeys[i], i));
            }
            return list;
        }

        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            return selection != null && (selection.Left == null) != (selection.Right == null)
                && (selection.Left ?? selection.Right) is HotkeyDiffNode;
        }

        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            if (!CanAcceptSingle(selection))
                throw new ArgumentException("Only a hotkey that exists on one side can be accepted", nameof(selection));
            IDiffGenericListNode list = Viewer?.GetParentNode(selection)?.Left as IDiffGenericListNode
                ?? throw new InvalidOperationException("The hotkey list of the left side is not known");
            if (selection.Left == null)
                _modifications.AcceptInsertionToList(list, (IDiffGenericListMemberNode)selection.Right);
            else
                _modifications.AcceptDeletionFromList(list, (IDiffGenericListMemberNode)selection.Left);
            return false;
        }

        public bool IsDirty()
        {
            return _modifications != null && _modifications.IsDirty();
        }

        public void Finish(IObject obj, bool commit)
        {
            if (commit && IsDirty())
                _modifications.AssignModifications(obj);
        }

        private IDiffGenericViewer Viewer
        {
            get
            {
                IDiffGenericContentProviderBase provider = Parent;
                while (provider is IDiffGenericSnippetProvider snippet)
                    provider = snippet.Parent;
                return (provider as IDiffGenericContentProvider)?.ParentViewer;
            }
        }

        private class HotkeysListNode : IDiffGenericListNode, IDiffGenericNodeWithProvider, IDiffGenericListModificationAdapter
        {
            private readonly HotkeysDiffSnippetProvider _provider;
            private IList<IHotkeyInput> _target;

            public HotkeysListNode(HotkeysDiffSnippetProvider provider)
            {
                _provider = provider;
            }

            public IList<IDiffGenericNode> ChildNodes { get; } = new List<IDiffGenericNode>();

            public Icon Icon
            {
                get { return null; }
            }

            public IDiffGenericContentProviderBase Provider
            {
                get { return _provider; }
            }

            public bool EqualsFlat(IDiffGenericNode other)
            {
                return other is HotkeysListNode;
            }

            public string GetString()
            {
                return "Hotkeys";
            }

            public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
            {
                _target = _provider._configurationProvider.GetHotkeysConfiguration(obj).ConfiguredHotkeys;
                HostComponentModel.Singleton.Create<IDiffGenericListModificationAlgorithm>().ExecuteListModifications(this, this, insertions, deletions);
                _target = null;
            }

            public object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember)
            {
                return _target[((HotkeyDiffNode)listMember).Index];
            }

            public void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList)
            {
                List<IHotkeyInput> result = new List<IHotkeyInput>();
                foreach (IDiffGenericListModificationAssignmentBase entry in resultingList)
                {
                    if (entry is IDiffGenericListModificationAssignmentValue value)
                        result.Add((IHotkeyInput)value.Value);
                    else if (entry is IDiffGenericListModificationAssignmentListMember member)
                        result.Add(ObjectCopier.Copy(((HotkeyDiffNode)member.ListMember).Hotkey));
                }
                _target.Clear();
                foreach (IHotkeyInput hotkey in result)
                    _target.Add(hotkey);
            }
        }

        private class HotkeyDiffNode : IDiffGenericListMemberNode, IDiffGenericNodeWithProvider
        {
            private readonly HotkeysDiffSnippetProvider _provider;

            public HotkeyDiffNode(HotkeysDiffSnippetProvider provider, IHotkeyInput hotkey, int nIndex)
            {
                _provider = provider;
                Hotkey = hotkey;
                Index = nIndex;
            }

            public IHotkeyInput Hotkey { get; }

            /// <summary>The hotkey's index in its configuration.</summary>
            public int Index { get; }

            public int VirtualIndex { get; set; }

            public IList<IDiffGenericNode> ChildNodes { get; } = new List<IDiffGenericNode>();

            public Icon Icon
            {
                get { return null; }
            }

            public IDiffGenericContentProviderBase Provider
            {
                get { return _provider; }
            }

            public bool EqualsFlat(IDiffGenericNode other)
            {
                return other is HotkeyDiffNode node && node.GetString() == GetString();
            }

            public string GetString()
            {
                if (Hotkey is IHotkeyInput2 hotkey2)
                    return (hotkey2.Hotkey != null ? hotkey2.Hotkey.CanonicalKeyName : string.Empty) + " (Id " + hotkey2.Id + ")";
                return Hotkey.GetType().Name;
            }
        }
    }
}
