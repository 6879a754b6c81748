// Host stand-in: PELTELOR.ElreVia.VisualObject, the visualization object (plain data for the object manager) and its property.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>The property of a visualization's meta object (set with the object manager under the visual property guid).</summary>
    public class VisualProperty : IVisualProperty3
    {
        public static readonly Guid PropertyGuid = new Guid("{477D844B-9B2A-407E-90A4-D36FD6DDE2FC}");

        public VisualProperty(VisualUsageType usageType, bool bInternal)
        {
            UsageType = usageType;
            Internal = bInternal;
        }

        public VisualUsageType UsageType { get; }

        public bool Internal { get; }
    }

    public class VisualInterfaceVariable : IVisualInterfaceVariable
    {
        /// <param name="bExternal">Whether the variable is passed in from outside (an input or in-out parameter).</param>
        public VisualInterfaceVariable(string stName, string stType, bool bExternal)
        {
            Name = stName;
            Type = stType;
            IsExternal = bExternal;
        }

        public string Name { get; }

        public string Type { get; }

        public bool IsExternal { get; }
    }

    public class VisualizationHotkeys : IHotkeysConfiguration
    {
        public IList<IHotkeyInput> ConfiguredHotkeys { get; } = new List<IHotkeyInput>();
    }

    /// <summary>A visualization: its elements, hotkeys and interface variables.</summary>
    public class VisualizationObject : ObjectBase, IVisualObject4, ILanguageModelProvider
    {
        private readonly VisualElementList _elements = new VisualElementList();
        private readonly VisualizationHotkeys _hotkeys = new VisualizationHotkeys();
        private readonly List<VisualInterfaceVariable> _interfaceVariables = new List<VisualInterfaceVariable>();

        /// <summary>The elements, each told which visualization holds it.</summary>
        public IVisualElemList VisualElemList
        {
            get
            {
                if (MetaObject != null)
                {
                    foreach (VisualElement element in _elements)
                        SetOwner(element, MetaObject.ObjectGuid);
                }
                return _elements;
            }
        }

        public IHotkeysConfiguration Hotkeys
        {
            get { return _hotkeys; }
        }

        public IEnumerable<VisualInterfaceVariable> InterfaceVariables
        {
            get { return _interfaceVariables; }
        }

        public VisualizationObject AddElement(VisualElement element)
        {
            _elements.Add(element);
            return this;
        }

        public VisualizationObject AddInterfaceVariable(string stName, string stType, bool bExternal)
        {
            _interfaceVariables.Add(new VisualInterfaceVariable(stName, stType, bExternal));
            return this;
        }

        public Guid LanguageModelApplicationGuid
        {
            get { return ApplicationOfObject.Find(MetaObject); }
        }

        /// <summary>The visualization's interface as a function block named after the visualization.</summary>
        public ISignature[] GetLanguageModel()
        {
            if (MetaObject == null)
                return new ISignature[0];
            Signature signature = new Signature(MetaObject.Name, Operator.FUNCTION_BLOCK, MetaObject.ObjectGuid);
            foreach (VisualInterfaceVariable variable in _interfaceVariables)
                signature.AddVariable(variable.Name, variable.Type);
            return new ISignature[] { signature };
        }

        private static void SetOwner(VisualElement element, Guid owner)
        {
            element.OwningObjectGuid = owner;
            foreach (VisualElement sub in element.SubElements)
                SetOwner(sub, owner);
        }
    }
}
