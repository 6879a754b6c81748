// Host stand-in: the host's visualization editor, plain: a read-only list of a visualization's elements with
// their expressions and description values; Select(position) selects the element that the position names.
// Its context menu opens the input assistant with the plug-in's categories for the visualization's expressions.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using HostComponents = PELTELOR.ElreVia.Core.ComponentModel.ComponentModel;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class VisualEditorViewFactory : IEditorViewFactory
    {
        public string Name => "Visualization editor";

        public string Description => "Shows the elements of a visualization";

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return typeof(IVisualObject).IsAssignableFrom(objectType);
        }

        public IEditorView Create()
        {
            return new VisualEditorView();
        }
    }

    /// <summary>
    /// The view and its editor in one. It changes nothing, so Save stores nothing; it reloads when its
    /// object is stored by somebody else.
    /// </summary>
    public class VisualEditorView : UserControl, ICompoundVisualEditor, IVisualEditor
    {
        private readonly ListView _elements = new ListView { Name = "_elements", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
        private readonly Label _chosen = new Label { Name = "_chosen", Dock = DockStyle.Bottom };
        private readonly IObjectManager _objectManager = HostComponents.Singleton.Create<IObjectManager>();

        public VisualEditorView()
        {
            _elements.Columns.Add("Id", 50);
            _elements.Columns.Add("Element", 160);
            _elements.Columns.Add("Type", 100);
            _elements.Columns.Add("Expressions and values", 700);
            _elements.ContextMenuStrip = new ContextMenuStrip();
            _elements.ContextMenuStrip.Items.Add("Input assistant...", null, (s, e) => ShowInputAssistant());
            Controls.Add(_elements);
            Controls.Add(_chosen);
            _objectManager.ObjectModified += OnObjectModified;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _objectManager.ObjectModified -= OnObjectModified;
            base.Dispose(disposing);
        }

        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (e.ProjectHandle == ProjectHandle && e.ObjectGuid == ObjectGuid && e.Editor != this)
                Reload();
        }

        public int ProjectHandle { get; private set; } = -1;

        public Guid ObjectGuid { get; private set; }

        public IEditor Editor => this;

        public Control Control => this;

        public Control[] Panes => null;

        public string Caption => ObjectGuid == Guid.Empty ? "Visualization" : _objectManager.GetMetaObjectStub(ProjectHandle, ObjectGuid).Name;

        public string Description => "The elements of the visualization";

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public DockingPosition DefaultDockingPosition => DockingPosition.Document;

        public DockingPosition PossibleDockingPositions => DockingPosition.Document;

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        /// <summary>Opens the input assistant with the plug-in's categories for this visualization and shows the chosen text.</summary>
        private void ShowInputAssistant()
        {
            IInputAssistantCategory[] categories = HostComponents.Singleton.Create<ICommonInputAssistantCategories>().GetExpressionCategoriesWithContext(ProjectHandle, ObjectGuid);
            string stChosen = HostComponents.Singleton.Create<IInputAssistantService>().Invoke(categories, null, null, null, null, null, ProjectHandle, ObjectGuid, this);
            if (stChosen != null)
                _chosen.Text = stChosen;
        }

        public void Reload()
        {
            _elements.BeginUpdate();
            _elements.Items.Clear();
            IVisualObject visualization = (IVisualObject)GetObjectToRead().Object;
            foreach (VisualElement element in visualization.VisualElemList)
            {
                IEnumerable<string> values = element.GetExpressions()
                    .Concat(BasicNodes(element.DescriptionTree?.TypeNodes ?? new ITypeNode[0]).Select(n => n.Name + " = " + Format(n.Value)));
                ListViewItem item = new ListViewItem(new[] { element.Id.ToString(), element.ElementName, element.TypeName, string.Join("; ", values) }) { Tag = element.Id };
                _elements.Items.Add(item);
            }
            _elements.EndUpdate();
        }

        public void Save(bool bCommit)
        {
        }

        public IMetaObject GetObjectToRead()
        {
            return _objectManager.GetObjectToRead(ProjectHandle, ObjectGuid);
        }

        public IMetaObject GetObjectToModify()
        {
            return _objectManager.GetObjectToModify(ProjectHandle, ObjectGuid);
        }

        /// <summary>Selects the element whose id the position's element number names.</summary>
        public void Select(long nPosition, int nLength)
        {
            VisualSourcePosition position = new VisualSourcePosition { Position = nPosition };
            _elements.SelectedItems.Clear();
            if (!position.IsElementPosition)
                return;
            ListViewItem item = _elements.Items.Cast<ListViewItem>().FirstOrDefault(i => (int)i.Tag == position.ElementNumber);
            if (item == null)
                return;
            item.Selected = true;
            item.Focused = true;
            item.EnsureVisible();
        }

        public void GetSelection(out long nPosition, out int nLength)
        {
            nPosition = -1;
            nLength = 0;
            if (_elements.SelectedItems.Count == 0)
                return;
            VisualSourcePosition position = new VisualSourcePosition();
            position.SetElementNumber((short)(int)_elements.SelectedItems[0].Tag);
            nPosition = position.Position;
        }

        public int ComparePositions(long nPosition1, long nPosition2)
        {
            return nPosition1.CompareTo(nPosition2);
        }

        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void UnmarkAll(object tag)
        {
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        private static string Format(object value)
        {
            return value is uint color ? "16#" + color.ToString("X8") : Convert.ToString(value);
        }

        private static IEnumerable<IBasicTypeNode> BasicNodes(IEnumerable<ITypeNode> nodes)
        {
            foreach (ITypeNode node in nodes.Where(n => n != null))
            {
                if (node is IBasicTypeNode basic)
                    yield return basic;
                for (int i = 0; i < node.ChildCount; i++)
                {
                    foreach (IBasicTypeNode child in BasicNodes(new[] { node.GetChild(i) }))
                        yield return child;
                }
            }
        }
    }
}
