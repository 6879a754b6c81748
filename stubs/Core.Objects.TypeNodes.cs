// Host stand-in: the type-node trees of the host namespace PELTELOR.ElreVia.Core.Objects (the typed
// description of a visual element's members), with plain data classes to build them.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IAttributeList
    {
        bool HasAttribute(string stName);

        /// <summary>The value of the attribute, or null when it is not there.</summary>
        string GetAttributeValue(string stName);
    }

    public interface ITypeNode
    {
        string Name { get; }

        IType Type { get; }

        IAttributeList Attributes { get; }

        int ChildCount { get; }

        ITypeNode GetChild(int index);
    }

    public interface IBasicTypeNode : ITypeNode
    {
        object Value { get; set; }

        uint CRCIdNumber { get; }

        short IdNumber { get; }
    }

    public interface IPointerTypeNode : ITypeNode
    {
    }

    public interface IStructuredTypeNode : ITypeNode
    {
    }

    public interface ITypeNodeTree
    {
        ITypeNode[] TypeNodes { get; }
    }

    public interface IDynamicArrayNode : ITypeNode
    {
        /// <summary>The node holding the number of used array items.</summary>
        IBasicTypeNode CounterNode { get; }
    }

    public interface IStructuredTypeNodeHasValue : IStructuredTypeNode
    {
        object Value { get; }
    }

    public class AttributeList : IAttributeList
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public AttributeList Set(string stName, string stValue)
        {
            _values[stName] = stValue;
            return this;
        }

        public bool HasAttribute(string stName)
        {
            return _values.ContainsKey(stName);
        }

        public string GetAttributeValue(string stName)
        {
            return _values.TryGetValue(stName, out string value) ? value : null;
        }
    }

    public class TypeNode : ITypeNode
    {
        private readonly List<ITypeNode> _children = new List<ITypeNode>();

        public TypeNode(string stName, IType type)
        {
            Name = stName;
            Type = type;
        }

        public string Name { get; }

        public IType Type { get; }

        public AttributeList Attributes { get; } = new AttributeList();

        IAttributeList ITypeNode.Attributes => Attributes;

        public int ChildCount => _children.Count;

        public ITypeNode GetChild(int index)
        {
            return index >= 0 && index < _children.Count ? _children[index] : null;
        }

        public TypeNode Add(ITypeNode child)
        {
            _children.Add(child);
            return this;
        }
    }

    public class BasicTypeNode : TypeNode, IBasicTypeNode
    {
        public BasicTypeNode(string stName, IType type, object value, uint nCRCId, short nId)
            : base(stName, type)
        {
            Value = value;
            CRCIdNumber = nCRCId;
            IdNumber = nId;
        }

        public object Value { get; set; }

        public uint CRCIdNumber { get; }

        public short IdNumber { get; }
    }

    public class PointerTypeNode : TypeNode, IPointerTypeNode
    {
        public PointerTypeNode(string stName, IType type)
            : base(stName, type)
        {
        }
    }

    public class StructuredTypeNode : TypeNode, IStructuredTypeNodeHasValue
    {
        public StructuredTypeNode(string stName, IType type, object value = null)
            : base(stName, type)
        {
            Value = value;
        }

        public object Value { get; set; }
    }

    public class DynamicArrayNode : TypeNode, IDynamicArrayNode
    {
        public DynamicArrayNode(string stName, IType type, IBasicTypeNode counterNode)
            : base(stName, type)
        {
            CounterNode = counterNode;
        }

        public IBasicTypeNode CounterNode { get; }
    }

    public class TypeNodeTree : ITypeNodeTree
    {
        public TypeNodeTree(params ITypeNode[] typeNodes)
        {
            TypeNodes = typeNodes;
        }

        public ITypeNode[] TypeNodes { get; }
    }
}
