// Host stand-in: PELTELOR.ElreVia.VisualElem, the visual elements of a visualization (plain data kept in the visualization object), their access rights and the hotkeys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
    public class VisuAccessRightInfo : IVisuAccessRightInfo
    {
        public VisuAccessRightInfo()
        {
        }

        public VisuAccessRightInfo(string stGroupName, int nGroupId, VisuAccessRightType accessRight)
        {
            GroupName = stGroupName;
            GroupId = nGroupId;
            AccessRight = accessRight;
        }

        public string GroupName { get; set; }

        public int GroupId { get; set; }

        public VisuAccessRightType AccessRight { get; set; }
    }

    /// <summary>A configured hotkey: its key and the groups that may operate it.</summary>
    public class HotkeyInput : IHotkeyInput2
    {
        public HotkeyInput(int nId, Hotkey hotkey)
        {
            Id = nId;
            Hotkey = hotkey;
        }

        public int Id { get; }

        public Hotkey Hotkey { get; }

        public List<IVisuAccessRightHotkeyInfo> AccessRights { get; } = new List<IVisuAccessRightHotkeyInfo>();
    }

    /// <summary>A named member value of an element: a constant, or an expression (a variable or a formula, as text).</summary>
    public class VisualElementMemberValue
    {
        public VisualElementMemberValue(string stName, object value, bool bExpression)
        {
            Name = stName;
            Value = value;
            IsExpression = bExpression;
        }

        public string Name { get; }

        public object Value { get; set; }

        public bool IsExpression { get; }
    }

    /// <summary>
    /// A visual element: id, type, name, member values, access rights, the visualizations it
    /// references (frames, dialogs), sub elements, and its description tree with the colour blocks
    /// (constants as uint, expressions as string).
    /// </summary>
    public class VisualElement : IVisualElem19
    {
        private readonly List<VisualElementMemberValue> _members = new List<VisualElementMemberValue>();
        private readonly List<ITypeNode> _typeNodes = new List<ITypeNode>();
        private readonly List<VisualElement> _subElements = new List<VisualElement>();
        private short _nLastNodeId;

        public VisualElement(int nId, string stTypeName, string stElementName)
        {
            Id = nId;
            TypeName = stTypeName;
            ElementName = stElementName;
        }

        public int Id { get; }

        public string TypeName { get; }

        public string ElementName { get; }

        /// <summary>The visualization that holds the element; the visualization sets it.</summary>
        public Guid OwningObjectGuid { get; set; }

        public ArrayList UserMgmtAccesRights { get; } = new ArrayList();

        /// <summary>The names of the visualizations that the element shows or opens (frame references, dialogs).</summary>
        public List<string> ReferencedVisualizations { get; } = new List<string>();

        public IList<VisualElement> SubElements
        {
            get { return _subElements; }
        }

        public ITypeNodeTree DescriptionTree
        {
            get { return _typeNodes.Count == 0 ? null : new TypeNodeTree(_typeNodes.ToArray()); }
        }

        /// <summary>Sets a constant member value (e.g. the shape type).</summary>
        public VisualElement SetMember(string stName, object value)
        {
            return SetMember(stName, value, false);
        }

        /// <summary>Sets a member to an expression, e.g. "PLC_PRG.bLamp" or "GVL.nValue * 2".</summary>
        public VisualElement SetExpression(string stName, string stExpression)
        {
            return SetMember(stName, stExpression, true);
        }

        public IVisualElemMember GetVisualElemMember(string stMemberName)
        {
            VisualElementMemberValue member = FindMember(stMemberName);
            return member == null ? null : new NamedMember(member);
        }

        public IVisualElemMember GetVisualElemMember(uint nCRCId)
        {
            IBasicTypeNode node = AllNodes(_typeNodes).OfType<IBasicTypeNode>().FirstOrDefault(n => n.CRCIdNumber == nCRCId);
            return node == null ? null : new TypeNodeMember(node);
        }

        public IVisualElem GetOwningElement(ITypeNode typeNode)
        {
            foreach (VisualElement sub in _subElements)
            {
                if (AllNodes(sub._typeNodes).Contains(typeNode))
                    return sub.GetOwningElement(typeNode);
            }
            return this;
        }

        /// <summary>
        /// Adds a colour block of the kind VisuFbAnalyzeColorVars: the colours of the normal and the
        /// alarm state, each a frame and a fill colour.
        /// </summary>
        public VisualElement AddColorVariables(string stName, object normalFrameColor, object normalFillColor, object alarmFrameColor, object alarmFillColor)
        {
            string stPath = stName + ".ColorVars";
            TypeNode colorVars = new TypeNode("ColorVars", new DataType("VisuStructColorVars"))
                .Add(ColorContainer(stPath, "Normal", normalFrameColor, normalFillColor))
                .Add(ColorContainer(stPath, "Alarm", alarmFrameColor, alarmFillColor));
            _typeNodes.Add(AnalyzeBlock(stName, "VisuFbAnalyzeColorVars", colorVars));
            return this;
        }

        /// <summary>Adds a colour block of the kind VisuFbAnalyzeSingleColorVar holding one colour.</summary>
        public VisualElement AddSingleColorVariable(string stName, object color)
        {
            TypeNode colorVars = new TypeNode("ColorVars", new DataType("VisuStructSingleColorVar"))
                .Add(ColorNode(stName + ".ColorVars", "Color", color));
            _typeNodes.Add(AnalyzeBlock(stName, "VisuFbAnalyzeSingleColorVar", colorVars));
            return this;
        }

        /// <summary>Adds a text property block (VisuFbAnalyzeTextPropertyVars) whose font properties hold a colour.</summary>
        public VisualElement AddTextColor(string stName, object color)
        {
            TypeNode fontProperties = new TypeNode("FontProperties", new DataType("VisuStructFontProperties"))
                .Add(ColorNode(stName + ".FontProperties", "Color", color));
            _typeNodes.Add(AnalyzeBlock(stName, "VisuFbAnalyzeTextPropertyVars", fontProperties));
            return this;
        }

        /// <summary>
        /// Makes the element a table: the column templates become sub elements, and a structured
        /// node with the attribute TableColumns holds their description trees in a dynamic array.
        /// </summary>
        public VisualElement AddTableColumns(string stName, params VisualElement[] columnTemplates)
        {
            BasicTypeNode counter = new BasicTypeNode("ColumnCount", new DataType("DINT"), columnTemplates.Length,
                Crc(stName + ".Columns.ColumnCount"), ++_nLastNodeId);
            DynamicArrayNode columns = new DynamicArrayNode("Columns", new DataType("ARRAY [*] OF VisuStructTableColumn"), counter);
            for (int i = 0; i < columnTemplates.Length; i++)
            {
                TypeNode template = new TypeNode("Template", new DataType("VisuStructTableColumnTemplate"));
                foreach (ITypeNode node in columnTemplates[i]._typeNodes)
                    template.Add(node);
                columns.Add(new TypeNode("[" + i + "]", new DataType("VisuStructTableColumn")).Add(template));
                _subElements.Add(columnTemplates[i]);
            }
            StructuredTypeNode table = new StructuredTypeNode(stName, new DataType("VisuStructTable"));
            table.Attributes.Set("TableColumns", columnTemplates.Length.ToString());
            table.Add(columns);
            _typeNodes.Add(table);
            return this;
        }

        /// <summary>The expressions of the element: its expression members and string colour values, sub elements included.</summary>
        public IEnumerable<string> GetExpressions()
        {
            IEnumerable<object> values = _members.Where(m => m.IsExpression).Select(m => m.Value)
                .Concat(AllNodes(_typeNodes).OfType<IBasicTypeNode>().Select(n => n.Value));
            return values.OfType<string>().Concat(_subElements.SelectMany(e => e.GetExpressions())).Distinct();
        }

        private VisualElement SetMember(string stName, object value, bool bExpression)
        {
            _members.RemoveAll(m => string.Equals(m.Name, stName, StringComparison.OrdinalIgnoreCase));
            _members.Add(new VisualElementMemberValue(stName, value, bExpression));
            return this;
        }

        private VisualElementMemberValue FindMember(string stName)
        {
            return _members.FirstOrDefault(m => string.Equals(m.Name, stName, StringComparison.OrdinalIgnoreCase));
        }

        private static PointerTypeNode AnalyzeBlock(string stName, string stBlockType, TypeNode content)
        {
            PointerTypeNode pointer = new PointerTypeNode(stName, new DataType("POINTER TO " + stBlockType));
            pointer.Add(new TypeNode(stName + "^", new DataType(stBlockType)).Add(content));
            return pointer;
        }

        private TypeNode ColorContainer(string stPath, string stName, object frameColor, object fillColor)
        {
            return new TypeNode(stName, new DataType("VisuStructColors"))
                .Add(ColorNode(stPath + "." + stName, "FrameColor", frameColor))
                .Add(ColorNode(stPath + "." + stName, "FillColor", fillColor));
        }

        private BasicTypeNode ColorNode(string stPath, string stName, object color)
        {
            return new BasicTypeNode(stName, new DataType("DWORD"), color, Crc(stPath + "." + stName), ++_nLastNodeId);
        }

        private uint Crc(string stPath)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(Id + ":" + stPath))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }

        private static IEnumerable<ITypeNode> AllNodes(IEnumerable<ITypeNode> nodes)
        {
            foreach (ITypeNode node in nodes)
            {
                yield return node;
                List<ITypeNode> children = new List<ITypeNode>();
                for (int i = 0; i < node.ChildCount; i++)
                {
                    if (node.GetChild(i) != null)
                        children.Add(node.GetChild(i));
                }
                foreach (ITypeNode child in AllNodes(children))
                    yield return child;
            }
        }

        private class NamedMember : IVisualElemMember
        {
            private readonly VisualElementMemberValue _member;

            public NamedMember(VisualElementMemberValue member)
            {
                _member = member;
            }

            public object Value
            {
                get { return _member.Value; }
                set { _member.Value = value; }
            }
        }

        private class TypeNodeMember : IVisualElemMember
        {
            private readonly IBasicTypeNode _node;

            public TypeNodeMember(IBasicTypeNode node)
            {
                _node = node;
            }

            public object Value
            {
                get { return _node.Value; }
                set { _node.Value = value; }
            }
        }
    }

    public class VisualElementList : IVisualElemList
    {
        private readonly List<VisualElement> _elements = new List<VisualElement>();

        public int Count
        {
            get { return _elements.Count; }
        }

        public IVisualElem this[int nIndex]
        {
            get { return _elements[nIndex]; }
        }

        public void Add(VisualElement element)
        {
            _elements.Add(element);
        }

        public IEnumerator GetEnumerator()
        {
            return _elements.GetEnumerator();
        }
    }
}
