// Host stand-in: PELTELOR.ElreVia.VisualObject, the variables that the visualizations of an application use (per element, through frames) and their tag counts.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// A node of the variable list: a visualization (root), a variable that an element uses (Var),
    /// or a frame instance of a referenced visualization (VarCopy) with that visualization's nodes
    /// below. Tags are distinct variable names.
    /// </summary>
    public class VisualizationVariableInfo : IVisualizationVariableInfo
    {
        private readonly List<VisualizationVariableInfo> _children = new List<VisualizationVariableInfo>();
        private readonly VisualizationVariableInfo _parent;

        public VisualizationVariableInfo(VisualizationVariableInfo parent, VisualizationVariableInfoType type, string stVariableName,
            int nElementId, string stInstanceName, IMetaObjectStub visualization, string stVisualizationPath, string stQualifiedPath)
        {
            _parent = parent;
            VariableType = type;
            VariableName = stVariableName;
            ElementId = nElementId;
            InstanceName = stInstanceName;
            VisualizationMetaObjectStub = visualization;
            VisualizationPath = stVisualizationPath;
            VisualizationQualifiedPath = stQualifiedPath;
        }

        public IVisualizationVariableInfo Parent
        {
            get { return _parent; }
        }

        public IEnumerable<IVisualizationVariableInfo> Children
        {
            get { return _children; }
        }

        public VisualizationVariableInfoType VariableType { get; }

        public string VariableName { get; }

        public int ElementId { get; }

        public string InstanceName { get; }

        /// <summary>Frame instances without any variable below are hidden.</summary>
        public bool HideNode
        {
            get { return VariableType == VisualizationVariableInfoType.VarCopy && GetAllTags() == 0; }
        }

        /// <summary>The position of the node among the shown (not hidden) nodes, from the root list down.</summary>
        public int[] IdxStack
        {
            get
            {
                if (_parent == null)
                    return new[] { RootIndex };
                int nIndex = _parent._children.Where(c => !c.HideNode).ToList().IndexOf(this);
                return _parent.IdxStack.Concat(new[] { nIndex }).ToArray();
            }
        }

        internal int RootIndex { get; set; }

        public IMetaObjectStub VisualizationMetaObjectStub { get; }

        public string VisualizationPath { get; }

        public string VisualizationQualifiedPath { get; }

        public int GetTags()
        {
            if (VariableType == VisualizationVariableInfoType.Var)
                return 1;
            return _children.Where(c => c.VariableType == VisualizationVariableInfoType.Var)
                .Select(c => c.VariableName).Distinct(StringComparer.OrdinalIgnoreCase).Count();
        }

        public int GetAllTags()
        {
            return GetVariableNames().Distinct(StringComparer.OrdinalIgnoreCase).Count();
        }

        internal IEnumerable<string> GetVariableNames()
        {
            if (VariableType == VisualizationVariableInfoType.Var)
                return new[] { VariableName };
            return _children.SelectMany(c => c.GetVariableNames());
        }

        internal void AddChild(VisualizationVariableInfo child)
        {
            _children.Add(child);
        }
    }

    public class UsedVariablesInfo : IUsedVariablesInfo
    {
        private readonly List<VisualizationVariableInfo> _usedVariables;

        public UsedVariablesInfo(List<VisualizationVariableInfo> usedVariables)
        {
            _usedVariables = usedVariables;
        }

        public IEnumerable<IVisualizationVariableInfo> UsedVariables
        {
            get { return _usedVariables; }
        }

        /// <summary>The distinct variables of all visualizations.</summary>
        public long TotalTags
        {
            get { return _usedVariables.SelectMany(v => v.GetVariableNames()).Distinct(StringComparer.OrdinalIgnoreCase).Count(); }
        }
    }

    /// <summary>Counts the variables that the visualizations of a visual manager's application use.</summary>
    public class VisualizationCountVariablesService : IVisualizationCountVariablesService
    {
        private static readonly string[] s_constants = { "TRUE", "FALSE" };

        private int _nProjectHandle;
        private Guid _applicationGuid;

        public void Initialize(IVisualManagerObject visualManager)
        {
            IMetaObject metaObject = visualManager?.MetaObject;
            if (metaObject == null)
                throw new ArgumentException("The visual manager is not in a project.", nameof(visualManager));
            _nProjectHandle = metaObject.ProjectHandle;
            _applicationGuid = VisualHost.GetApplicationGuid(metaObject.ProjectHandle, metaObject.ObjectGuid);
        }

        public IUsedVariablesInfo CountVisualizationVariables()
        {
            List<VisualizationVariableInfo> roots = new List<VisualizationVariableInfo>();
            VisualObjectSearchAlgorithms search = new VisualObjectSearchAlgorithms();
            foreach (IMetaObjectStub stub in VisualHost.GetVisualizations(_nProjectHandle, _applicationGuid).OrderBy(s => s.Name))
            {
                string stPath = search.GetVisualizationPathWithContext(stub.ProjectHandle, stub.ObjectGuid, _nProjectHandle, _applicationGuid);
                VisualizationVariableInfo root = new VisualizationVariableInfo(null, VisualizationVariableInfoType.Visualization,
                    stPath, -1, stub.Name, stub, stPath, stPath);
                root.RootIndex = roots.Count;
                roots.Add(root);
                AddElementNodes(root, stub, stPath, stPath, new List<Guid> { stub.ObjectGuid }, search);
            }
            return new UsedVariablesInfo(roots);
        }

        private void AddElementNodes(VisualizationVariableInfo parent, IMetaObjectStub visu, string stVisuPath, string stQualifiedPath,
            List<Guid> visusOnPath, VisualObjectSearchAlgorithms search)
        {
            IVisualObject visuObject = VisualHost.ReadVisualization(visu.ProjectHandle, visu.ObjectGuid);
            if (visuObject?.VisualElemList == null)
                return;
            foreach (VisualElement element in visuObject.VisualElemList.OfType<VisualElement>())
            {
                foreach (string stVariable in element.GetExpressions().SelectMany(GetVariables).Distinct(StringComparer.OrdinalIgnoreCase))
                {
                    parent.AddChild(new VisualizationVariableInfo(parent, VisualizationVariableInfoType.Var, stVariable,
                        element.Id, element.ElementName, visu, stVisuPath, stQualifiedPath));
                }
                foreach (string stReference in element.ReferencedVisualizations)
                {
                    if (!search.FindVisualization(stReference, visu.ProjectHandle, out int nHandle, out Guid guid)
                        && !search.FindVisualization(stReference, _nProjectHandle, out nHandle, out guid))
                        continue;
                    if (visusOnPath.Contains(guid))
                        continue;
                    IMetaObjectStub referenced = VisualHost.ObjectManager.GetMetaObjectStub(nHandle, guid);
                    string stInstancePath = stQualifiedPath + "." + element.ElementName;
                    VisualizationVariableInfo frame = new VisualizationVariableInfo(parent, VisualizationVariableInfoType.VarCopy, stReference,
                        element.Id, element.ElementName, visu, stVisuPath, stInstancePath);
                    parent.AddChild(frame);
                    AddElementNodes(frame, referenced, stReference, stInstancePath, visusOnPath.Concat(new[] { guid }).ToList(), search);
                }
            }
        }

        /// <summary>The variable access paths (a.b.c) of an expression; names called as functions are none.</summary>
        private static IEnumerable<string> GetVariables(string stExpression)
        {
            Scanner scanner = new Scanner(stExpression, false, false, false, false);
            List<string> variables = new List<string>();
            string stPath = null;
            bool bAfterDot = false;
            while (scanner.GetNext(out IToken token) != TokenType.EOF)
            {
                if (token.Type == TokenType.Identifier && (stPath == null || bAfterDot))
                {
                    stPath = stPath == null ? token.Text : stPath + "." + token.Text;
                    bAfterDot = false;
                    continue;
                }
                if (token.Type == TokenType.Operator && token.Text == "." && stPath != null && !bAfterDot)
                {
                    bAfterDot = true;
                    continue;
                }
                if (!(token.Type == TokenType.Operator && token.Text == "("))
                    AddPath(variables, stPath);
                stPath = token.Type == TokenType.Identifier ? token.Text : null;
                bAfterDot = false;
            }
            AddPath(variables, stPath);
            return variables;
        }

        private static void AddPath(List<string> variables, string stPath)
        {
            if (stPath != null && !s_constants.Contains(stPath, StringComparer.OrdinalIgnoreCase))
                variables.Add(stPath);
        }
    }
}
