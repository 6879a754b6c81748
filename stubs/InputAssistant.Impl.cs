// Host stand-in: the input assistant of the host IDE: the categories of variables and POUs read from
// the stand-in language model, the completion list builder and the selection dialog.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    public class InputAssistantItem : IInputAssistantItem2
    {
        public InputAssistantItem(string stName, string stComment = null, Icon icon = null)
        {
            Name = stName;
            Comment = stComment;
            Icon = icon;
        }

        public string Name { get; }

        public Icon Icon { get; }

        public string Comment { get; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The variables an application's code can name: those of the calling object's own signature and
    /// the global ones at the top, the members of what the access path leads to below it.
    /// </summary>
    public class VariablesInputAssistantCategory : IVariablesInputAssistantCategory
    {
        private readonly LanguageModelManager _languageModel;

        public VariablesInputAssistantCategory(LanguageModelManager languageModel)
        {
            _languageModel = languageModel;
        }

        public string Name => "Variables";

        public AcceptVariableEventHandler CallbackVariable { get; set; }

        public IInputAssistantItem[] GetItems(string stAccessPath, int nProjectHandle, Guid gdObject)
        {
            var items = new List<IInputAssistantItem>();
            PreCompileContext pcc = _languageModel.GetContextOfObject(gdObject);
            if (pcc == null)
                return items.ToArray();
            ISignature current = pcc.GetSignature(gdObject);
            if (string.IsNullOrWhiteSpace(stAccessPath))
            {
                if (current != null)
                    items.AddRange(Accepted(pcc, current, current, current));
                foreach (Tuple<ISignature, IVariable> global in pcc.GlobalVariables())
                {
                    if (Accept(pcc, global.Item1, global.Item2, global.Item1, current))
                        items.Add(Item(global.Item2));
                }
                foreach (ISignature signature in pcc.Signatures.Where(s => s.POUType == Operator.PROGRAM || s.POUType == Operator.VAR_GLOBAL))
                    items.Add(new InputAssistantItem(signature.Name, signature.POUType.ToString()));
                return items.ToArray();
            }
            ISignature target = pcc.ResolvePath(gdObject, stAccessPath, out ISignature topLevel, out string stNamespace);
            if (stNamespace != null)
            {
                items.AddRange(pcc.Signatures.Where(s => string.Equals((s as Signature)?.Namespace, stNamespace, StringComparison.OrdinalIgnoreCase) &&
                                                         (s.POUType == Operator.PROGRAM || s.POUType == Operator.VAR_GLOBAL))
                                             .Select(s => new InputAssistantItem(s.Name, s.POUType.ToString())));
            }
            else if (target != null)
            {
                items.AddRange(Accepted(pcc, target, topLevel, current));
            }
            return items.ToArray();
        }

        private IEnumerable<IInputAssistantItem> Accepted(IPreCompileContext pcc, ISignature signature, ISignature topLevel, ISignature current)
        {
            return signature.All.Where(v => Accept(pcc, signature, v, topLevel, current)).Select(Item);
        }

        private bool Accept(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature topLevel, ISignature current)
        {
            return CallbackVariable == null || CallbackVariable(pcc, signature, variable, topLevel, current);
        }

        private static IInputAssistantItem Item(IVariable variable)
        {
            return new InputAssistantItem(variable.Name, (variable as Variable)?.Comment ?? variable.Type?.Name);
        }
    }

    /// <summary>The programs, function blocks, functions and methods of an application.</summary>
    public class POUsInputAssistantCategory : IPOUsInputAssistantCategory
    {
        private static readonly Operator[] s_pouTypes = { Operator.PROGRAM, Operator.FUNCTION_BLOCK, Operator.FUNCTION, Operator.METHOD };

        private readonly LanguageModelManager _languageModel;

        public POUsInputAssistantCategory(LanguageModelManager languageModel)
        {
            _languageModel = languageModel;
        }

        public string Name => "POUs";

        /// <summary>For an empty path all POUs (those of a namespace written as Namespace.Name); for a namespace its POUs.</summary>
        public IInputAssistantItem[] GetItems(string stAccessPath, int nProjectHandle, Guid gdObject)
        {
            PreCompileContext pcc = _languageModel.GetContextOfObject(gdObject);
            if (pcc == null)
                return new IInputAssistantItem[0];
            string stNamespace = (stAccessPath ?? string.Empty).Trim().TrimEnd('.');
            IEnumerable<ISignature> pous = pcc.Signatures.Where(s => s_pouTypes.Contains(s.POUType));
            if (stNamespace.Length == 0)
            {
                return pous.Select(s => (IInputAssistantItem)new InputAssistantItem(
                               (s as Signature)?.Namespace is string ns ? ns + "." + s.Name : s.Name, s.POUType.ToString()))
                           .ToArray();
            }
            return pous.Where(s => string.Equals((s as Signature)?.Namespace, stNamespace, StringComparison.OrdinalIgnoreCase))
                       .Select(s => (IInputAssistantItem)new InputAssistantItem(s.Name, s.POUType.ToString()))
                       .ToArray();
        }
    }

    /// <summary>Merges the items of its categories into one list sorted by name, without repeated names.</summary>
    public class IntelliSenseBuilder : IIntelliSenseBuilder
    {
        public IInputAssistantCategory[] Categories { get; set; }

        public IInputAssistantItem[] GetItems(string stAccessPath, int nProjectHandle, Guid gdObject)
        {
            if (Categories == null)
                return new IInputAssistantItem[0];
            return Categories.Where(c => c != null)
                             .SelectMany(c => c.GetItems(stAccessPath, nProjectHandle, gdObject) ?? new IInputAssistantItem[0])
                             .GroupBy(i => i.Name, StringComparer.OrdinalIgnoreCase)
                             .Select(g => g.First())
                             .OrderBy(i => i.Name, StringComparer.OrdinalIgnoreCase)
                             .ToArray();
        }
    }

    public class InputAssistantService : IInputAssistantService
    {
        public string Invoke(IInputAssistantCategory[] categories, IInputAssistantCategory initialCategory, string stInitialSelection, string stFilterText, string stCaption, Predicate<IInputAssistantItem> itemFilter, int nProjectHandle, Guid gdApplication, IWin32Window owner)
        {
            using (var dialog = new InputAssistantDialog(categories ?? new IInputAssistantCategory[0], itemFilter, nProjectHandle, gdApplication))
            {
                if (stCaption != null)
                    dialog.Text = stCaption;
                dialog.SelectCategory(initialCategory);
                dialog.FilterText = stFilterText ?? string.Empty;
                dialog.SelectEntry(stInitialSelection);
                return dialog.ShowDialog(owner) == DialogResult.OK ? dialog.SelectedText : null;
            }
        }
    }

    /// <summary>
    /// Lists the categories on the left and the chosen category's items on the right: each top-level
    /// item followed by its members (Item.Member). OK or a double click chooses the selected entry.
    /// </summary>
    public class InputAssistantDialog : Form
    {
        private readonly IInputAssistantCategory[] _categories;

        private readonly Predicate<IInputAssistantItem> _itemFilter;

        private readonly int _nProjectHandle;

        private readonly Guid _gdApplication;

        private readonly ListBox _categoryList = new ListBox { Dock = DockStyle.Left, Width = 160, IntegralHeight = false };

        private readonly TextBox _filter = new TextBox { Dock = DockStyle.Top };

        private readonly ListView _items = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };

        public InputAssistantDialog(IInputAssistantCategory[] categories, Predicate<IInputAssistantItem> itemFilter, int nProjectHandle, Guid gdApplication)
        {
            _categories = categories;
            _itemFilter = itemFilter;
            _nProjectHandle = nProjectHandle;
            _gdApplication = gdApplication;

            Text = "Input Assistant";
            Size = new Size(640, 420);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;

            _items.Columns.Add("Name", 260);
            _items.Columns.Add("Description", 200);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            var right = new Panel { Dock = DockStyle.Fill };
            right.Controls.Add(_items);
            right.Controls.Add(_filter);
            Controls.Add(right);
            Controls.Add(new Splitter { Dock = DockStyle.Left });
            Controls.Add(_categoryList);
            Controls.Add(buttons);

            foreach (IInputAssistantCategory category in _categories)
                _categoryList.Items.Add(category.Name ?? category.GetType().Name);
            _categoryList.SelectedIndexChanged += (s, e) => FillItems();
            _filter.TextChanged += (s, e) => FillItems();
            _items.DoubleClick += (s, e) =>
            {
                if (SelectedText != null)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            };
            if (_categories.Length > 0)
                _categoryList.SelectedIndex = 0;
        }

        public string FilterText
        {
            get => _filter.Text;
            set => _filter.Text = value;
        }

        /// <summary>The text of the selected entry, or null.</summary>
        public string SelectedText => _items.SelectedItems.Count == 0 ? null : _items.SelectedItems[0].Text;

        public void SelectCategory(IInputAssistantCategory category)
        {
            int index = Array.IndexOf(_categories, category);
            if (index >= 0)
                _categoryList.SelectedIndex = index;
        }

        public void SelectEntry(string stText)
        {
            foreach (ListViewItem item in _items.Items)
            {
                if (string.Equals(item.Text, stText, StringComparison.OrdinalIgnoreCase))
                {
                    item.Selected = true;
                    item.EnsureVisible();
                    return;
                }
            }
        }

        private void FillItems()
        {
            _items.BeginUpdate();
            _items.Items.Clear();
            int index = _categoryList.SelectedIndex;
            if (index >= 0)
            {
                IInputAssistantCategory category = _categories[index];
                foreach (IInputAssistantItem item in category.GetItems(string.Empty, _nProjectHandle, _gdApplication) ?? new IInputAssistantItem[0])
                {
                    AddEntry(item.Name, item);
                    foreach (IInputAssistantItem member in category.GetItems(item.Name, _nProjectHandle, _gdApplication) ?? new IInputAssistantItem[0])
                        AddEntry(item.Name + "." + member.Name, member);
                }
            }
            if (_items.Items.Count > 0)
                _items.Items[0].Selected = true;
            _items.EndUpdate();
        }

        private void AddEntry(string stText, IInputAssistantItem item)
        {
            if (_itemFilter != null && !_itemFilter(item))
                return;
            if (_filter.Text.Length > 0 && stText.IndexOf(_filter.Text, StringComparison.OrdinalIgnoreCase) < 0)
                return;
            var entry = new ListViewItem(stText);
            entry.SubItems.Add((item as IInputAssistantItem2)?.Comment ?? string.Empty);
            _items.Items.Add(entry);
        }
    }
}
