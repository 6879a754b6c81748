/*
 * Builds the data model behind the instantiation editor's tree table. The constructor first
 * creates the columns: a name column, one checkbox column for each available client that has a
 * resulting name, then a number-of-instances column and a scaling-factor column. It then adds the
 * default-behaviour row and, when present, the grouped visualization and dialog rows. Nodes call
 * back into the Raise* methods after a user edit; these redraw the affected rows and then fire the
 * public events. The Refresh* methods apply changes made outside the editor: they find the node by
 * visualization identity, update it and redraw it without firing events.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
  //******************************************************************************
  public class InstantiationEditorModel : AbstractTreeTableModel
  {
    /// <summary>
    /// Passed to GetResultingName when client columns are named, so it must be assigned before
    /// CreateColumns runs.
    /// </summary>
    private int _nProjectHandleApp;
    private Guid _gdApp;

    /// <summary>
    /// The single default-behaviour row; every visualization row asks it through
    /// UseDefaultForClientType whether a client cell should show the grayed default state.
    /// </summary>
    private InstantiationEditorNodeDefaultBehaviour _defaultBehaviourNode;
    /// <summary>
    /// Column index of the number-of-instances column as returned by AddColumn; the scaling-factor
    /// column is taken to be the next index, _nInstances + 1.
    /// </summary>
    private int _nInstances;
    /// <summary>
    /// Holds entries for client columns only; keys run from 1 without gaps, because a client that
    /// is skipped gets neither a column nor an entry.
    /// </summary>
    private Dictionary<int, IVisualizationClientsReference> _dictColumnIndex2Client = new Dictionary<int, IVisualizationClientsReference>();

    private static readonly Color LIGHT_GRAY = Color.Gainsboro;
    private static readonly Color VERY_LIGHT_GRAY = Color.WhiteSmoke;

    //==============================================================================
    public InstantiationEditorModel(IVisualizationClientInstantiation instantiationInfo, 
       IVisualizationClientInstantiationStorage optStoredInformation, int nProjectHandleApp, Guid gdApp)
    {
      Debug.Assert(instantiationInfo != null, "instantiationInfo != null");
      if (instantiationInfo == null)
      {
        throw new ArgumentNullException("instantiationInfo");
      }

      _nProjectHandleApp = nProjectHandleApp;
      _gdApp = gdApp;

      // Columns must exist before Refill adds nodes, because node cells resolve their meaning
      // through GetLogicalColumnIndex and the dictionary filled by CreateColumns.
      IVisualizationInstantiationAvailableObjects availObjects = instantiationInfo.GetCurrentlyAvailableObjects();
      CreateColumns(availObjects);

      Refill(availObjects, optStoredInformation);
    }

    //==============================================================================

    #region internal methods
    
    //==============================================================================

    internal InstantiationColumnIndices GetLogicalColumnIndex(int nColumnIndex)
    {
      // Resolves a view column in fixed order. Example with two named clients: 0 is Name, 1 and 2
      // are client columns, and if AddColumn returned 3 for the instances column, 3 is instances
      // and 4 is scaling factor; any other index throws.
      if (nColumnIndex == 0)
        return InstantiationColumnIndices.Name;

      if (_dictColumnIndex2Client.ContainsKey(nColumnIndex))
        return InstantiationColumnIndices.ClientColumn;
      

      if (nColumnIndex == _nInstances)
        return InstantiationColumnIndices.NumberOfInstancesColumn;

      if (nColumnIndex == _nInstances + 1)
        return InstantiationColumnIndices.ScalingFactorColumn;

      //Not exists
      throw new System.ArgumentOutOfRangeException("nColumnIndex");
    }

    #endregion
    
    //----------------------------------------------------------- PRIVATE METHODS ----

    #region private methods

    //==============================================================================
    private void CreateColumns(IVisualizationInstantiationAvailableObjects availableObjects)
    {
      Debug.Assert(availableObjects != null);

      UnderlyingModel.AddColumn(Strings.Name,
                                HorizontalAlignment.Left,
                                new OptionallyColoredIconLabelTreeTableViewRenderer(LIGHT_GRAY),
                                IconTextBoxTreeTableViewEditor.TextBox,
                                false);
      // Client columns start at 1 because column 0 holds the name.
      int nColIndex = 1;
      foreach (IVisualizationClientsReference clientRef in availableObjects.CurrentlyAvailableClients)
      {
        string stResultingName = clientRef.GetResultingName(_nProjectHandleApp);
        // A client with no resulting name for this project gets no column and does not advance
        // nColIndex, so the next client takes its place.
        if (stResultingName == null)
          continue;
        UnderlyingModel.AddColumn(stResultingName,
                                  HorizontalAlignment.Left,
                                  new OptionalColoredSeveralCheckedStatesTreeTableViewRenderer(LIGHT_GRAY),
                                  LocalSeveralCheckStatesEditor.Singleton,
                                  true);
        _dictColumnIndex2Client[nColIndex] = clientRef;
        nColIndex++;
      }

      // The value AddColumn returns is kept and later compared against view column indices in
      // GetLogicalColumnIndex.
      _nInstances = UnderlyingModel.AddColumn(Strings.Visu_InstantiationEditor_NumberOfInstances,
                                              HorizontalAlignment.Left,
                                              new OptionallyColoredLabelTreeTableViewRenderer(LIGHT_GRAY, VERY_LIGHT_GRAY),
                                              new CustomAlignmentTextBoxTreeTableViewEditor(HorizontalAlignment.Right),
                                              true);
      // No index is stored here; GetLogicalColumnIndex relies on this column coming directly after
      // the instances column.
      UnderlyingModel.AddColumn(Strings.Visu_InstantiationEditor_ScalingFactor,
                                              HorizontalAlignment.Left,
                                              new OptionallyColoredLabelTreeTableViewRenderer(LIGHT_GRAY, VERY_LIGHT_GRAY),
                                              new CustomAlignmentTextBoxTreeTableViewEditor(HorizontalAlignment.Right),
                                              true);

    }

    //==============================================================================
    private void Refill(IVisualizationInstantiationAvailableObjects availableObjects, IVisualizationClientInstantiationStorage optStoredData)
    {
      Debug.Assert(availableObjects != null);

      // The default row is added as the first root. Its client set comes from the stored
      // information or, when there is none, covers every available client.
      _defaultBehaviourNode = new InstantiationEditorNodeDefaultBehaviour(this, availableObjects.CurrentlyAvailableClients, optStoredData);
      UnderlyingModel.AddRootNode(_defaultBehaviourNode);

      InstantiationTreeBuilder builder = new InstantiationTreeBuilder(this, availableObjects, optStoredData, _nProjectHandleApp, _gdApp);

      ICollection<InstantiationEditorNodeBase> visuNodes = builder.GetVisualizationNodes();
      // Visualizations and dialogs each get their own grouping root, and only when the builder
      // returned nodes, so an empty category leaves no header row.
      AddGroupedVisuNodesIfNecessary(visuNodes, Strings.Visualizations);

      ICollection<InstantiationEditorNodeBase> dialogNodes = builder.GetDialogNodes();
      AddGroupedVisuNodesIfNecessary(dialogNodes, Strings.Dialogs);
    }

    //==============================================================================
    private void AddGroupedVisuNodesIfNecessary(ICollection<InstantiationEditorNodeBase> nodes, string stGroupTitle)
    {
       Debug.Assert(nodes != null);
      if (nodes.Count > 0)
      {
        InstantiationEditorNodeGrouping node = new InstantiationEditorNodeGrouping(this, stGroupTitle);
        foreach (InstantiationEditorNodeBase nodeChild in nodes)
        {
          node.AddChildNode(nodeChild);
        }
        UnderlyingModel.AddRootNode(node);
        // Sorting runs after the group is attached, using VisuLibNodeComparer.
        UnderlyingModel.Sort(node, true, new VisuLibNodeComparer());
      }
    }
    #endregion

    #region Raising events

    //==============================================================================
    internal void RaiseDefaultBehaviourChanged(InstantiationEditorNodeDefaultBehaviour node, IVisualizationClientsReference client)
    {
      Debug.Assert(node != null, "node != null");
      if (node == null)
      {
        throw new ArgumentNullException("node");
      }
      Debug.Assert(client != null, "client != null");
      if (client == null)
      {
        throw new ArgumentNullException("client");
      }

      // Every visualization row's client cells depend on the default row, so all rows are redrawn
      // before listeners are told of the change.
      RaiseChanged(CreateEventArgs(node));
      RaiseAllNodesChanged();

      if (DefaultBehaviourChanged != null)
      {
        DefaultBehaviourChanged(node, client);
      }
    }
    
    //==============================================================================
    internal void RaiseClientUsageChanged(InstantiationEditorNodeVisualization node, IVisualizationClientsReference client, bool bDefaultBehaviourChanging, bool bUseDefaultNow)
    {
      Debug.Assert(node != null, "node != null");
      if (node == null)
      {
        throw new ArgumentNullException("node");
      }

      RaiseChanged(CreateEventArgs(node));

      // The node sets this flag when the edited client was covered by the default row. Only then
      // are all rows redrawn; otherwise only the edited row is.
      if (bDefaultBehaviourChanging)
      {
        RaiseAllNodesChanged();
      }
      if (ClientUsageChanged != null)
      {
        ClientUsageChanged(node, client, bDefaultBehaviourChanging, bUseDefaultNow);
      }
    }

    //==============================================================================
    internal void RaiseNumberOfInstancesChanged(InstantiationEditorNodeVisualization node, int nInstancesNew)
    {
      Debug.Assert(node != null, "node != null");
      if (node == null)
      {
        throw new ArgumentNullException("node");
      }

      // Only the edited row is redrawn, and listeners get the count the node passed in.
      RaiseChanged(CreateEventArgs(node));

      if (NumberOfInstancesChanged != null)
      {
        NumberOfInstancesChanged(node, nInstancesNew);
      }
    }

    //==============================================================================
    internal void RaiseScalingFactorChanged(InstantiationEditorNodeVisualization node, int iScalingFactorNew)
    {
      Debug.Assert(node != null, "node != null");

      RaiseChanged(CreateEventArgs(node));

      if (ScalingFactorChanged != null)
      {
        ScalingFactorChanged(node, iScalingFactorNew);
      }
    }

    //==============================================================================
    private void RaiseAllVisuNodesChanged()
    {
      // Nodes are collected first and then announced one by one. The walk starts at Sentinel so
      // that the subtree of every root is covered.
      List<InstantiationEditorNodeVisualization> lstVisuNodes = new List<InstantiationEditorNodeVisualization>();
      CollectAllVisuNodes(Sentinel, lstVisuNodes);
      foreach (InstantiationEditorNodeVisualization node in lstVisuNodes)
      {
        RaiseChanged(CreateEventArgs(node));
      }
    }

    //==============================================================================
    private void RaiseAllNodesChanged()
    {
      // Redraws the default row and then every visualization node; grouping and library rows are
      // not refreshed.
      RaiseChanged(CreateEventArgs(_defaultBehaviourNode));
      RaiseAllVisuNodesChanged();
    }

    //==============================================================================
    private void CollectAllVisuNodes(ITreeTableNode nodeRoot, List<InstantiationEditorNodeVisualization> lstVisuNodes)
    {
      // Pre-order depth-first walk that also descends below visualization nodes.
      InstantiationEditorNodeVisualization nodeVisu = nodeRoot as InstantiationEditorNodeVisualization;
      if (nodeVisu != null)
      {
        lstVisuNodes.Add(nodeVisu);
      }
      for (int i = 0; i < nodeRoot.ChildCount; i ++)
      {
        CollectAllVisuNodes(nodeRoot.GetChild(i), lstVisuNodes);
      }
    }

    //==============================================================================
    private InstantiationEditorNodeVisualization FindNodeByVisuId(IVisualObjectIdentification visuIdent, ITreeTableNode currentNode)
    {
      Debug.Assert(visuIdent != null);
      Debug.Assert(currentNode != null);
      // Depth-first search that returns the first node whose BelongsToVisualization matches, or
      // null when nothing in the subtree matches.
      InstantiationEditorNodeVisualization node = currentNode as InstantiationEditorNodeVisualization;
      if (node != null)
      {

        if (node.BelongsToVisualization(visuIdent))
        {
          return node;
        }
      }
      for (int i = 0; i < currentNode.ChildCount; i++)
      {
        node = FindNodeByVisuId(visuIdent, currentNode.GetChild(i));
        if (node != null)
        {
          return node;
        }
      }
      return null;
    }

    //==============================================================================
    private InstantiationEditorNodeVisualization FindNodeByVisuId(IVisualObjectIdentification visuIdent)
    {
      Debug.Assert(visuIdent != null);
      return FindNodeByVisuId(visuIdent, Sentinel);
    }

    //==============================================================================
    private TreeTableModelEventArgs CreateEventArgs(InstantiationEditorNodeBase node)
    {
      Debug.Assert(node != null, "node != null");
      if (node == null)
      {
        throw new ArgumentNullException("node");
      }

      // Root nodes have no Parent, so their change arguments use Sentinel as the parent; the child
      // index is looked up in that parent.
      ITreeTableNode parentNode = (node.Parent != null) ? node.Parent : Sentinel;
      return new TreeTableModelEventArgs(parentNode, parentNode.GetIndex(node), node);
    }
    #endregion

    //==============================================================================
    public event DefaultBehaviourChangedEventHandler DefaultBehaviourChanged;
    public event ClientUsageChangedEventHandler ClientUsageChanged;
    public event NumberOfInstancesChangedEventHandler NumberOfInstancesChanged;
    public event ScalingFactorChangedEventHandler ScalingFactorChanged;

    //==============================================================================
    internal bool UseDefaultForClientType(IVisualizationClientsReference client)
    {
      // Valid only after Refill has created the default row, which means after the constructor has
      // finished.
      Debug.Assert(_defaultBehaviourNode != null);
      return _defaultBehaviourNode.IsUsingDefaultForClientType(client);
    }

    //==============================================================================
    internal IVisualizationClientsReference GetClientByColumnn(int nColumnIndex)
    {
      IVisualizationClientsReference client;
      // Throws for column 0, for the instances and scaling columns, and for any index without a
      // client.
      if (!_dictColumnIndex2Client.TryGetValue(nColumnIndex, out client))
      {
        throw new ArgumentOutOfRangeException("Invalid Columnindex");
      }
      return client;
    }

    //==============================================================================
    internal void RefreshDefaultBehaviour(IVisualizationClientsReference client, bool bUseDefaultNow)
    {
      // Applies a default-behaviour change made outside the editor. It updates the set and redraws
      // every row but, unlike an edit in the default row, fires no DefaultBehaviourChanged.
      _defaultBehaviourNode.SetUsingDefaultForClient(client, bUseDefaultNow);
      RaiseAllNodesChanged();
    }

    //==============================================================================
    internal void RefreshNode(IVisualObjectIdentification visuId, IVisualizationClientsReference client, VisualizationClientInstantiationBehaviour newBehaviour)
    {
      // Expects visuId to match a node in the tree; it updates that node and redraws only its row,
      // without firing ClientUsageChanged.
      InstantiationEditorNodeVisualization node = FindNodeByVisuId(visuId);
      Debug.Assert(node != null);
      node.SetBehaviourForClient(client, newBehaviour);
      RaiseChanged(CreateEventArgs(node));
    }

    //==============================================================================
    internal void RefreshNumberOfInstances(IVisualObjectIdentification visuId, int nInstances)
    {
      InstantiationEditorNodeVisualization node = FindNodeByVisuId(visuId);
      Debug.Assert(node != null);
      // The property setter ignores values below 1, but the row is redrawn in either case.
      node.NumberOfInstances = nInstances;
      RaiseChanged(CreateEventArgs(node));
    }

    //==============================================================================
    internal void RefreshScalingFactor(IVisualObjectIdentification visuId, int iScalingFactor)
    {
      InstantiationEditorNodeVisualization node = FindNodeByVisuId(visuId);
      Debug.Assert(node != null);
      // The property setter ignores values outside 1..32767, but the row is redrawn in either
      // case.
      node.ScalingFactor = iScalingFactor;
      RaiseChanged(CreateEventArgs(node));
    }

    //==============================================================================
    #region private class

    //==============================================================================
    /// <summary>
    /// Comparer which sorts the visu/group nodes alphabetically and orders
    /// visu nodes relative to group nodes
    /// </summary>
    private class VisuLibNodeComparer : IComparer 
    {
      //==============================================================================
      public int Compare(Object x, Object y)
      {
        // Ordering rules: the same reference is equal, null sorts before non-null, libraries and
        // visualizations sort by name within their own kind, and visualizations come before
        // libraries.
        if (x == y)
        {
          return 0;
        }
        if (x != null && y == null)
        {
          return 1;
        }
        if (x == null && y != null)
        {
          return -1;
        }

        Debug.Assert(x != null);
        Debug.Assert(y != null);

        InstantiationEditorNodeLibrary xLib = x as InstantiationEditorNodeLibrary;
        InstantiationEditorNodeLibrary yLib = y as InstantiationEditorNodeLibrary;
        InstantiationEditorNodeVisualization xVisu = x as InstantiationEditorNodeVisualization;
        InstantiationEditorNodeVisualization yVisu = y as InstantiationEditorNodeVisualization;

        
        if (xLib == null && yLib == null && xVisu == null && yVisu == null)
        {
          // Two nodes of neither kind are ordered by the difference of their hash codes.
          return x.GetHashCode() - y.GetHashCode();
        }

        if (xLib != null && yLib != null)
        {
          // string.Compare is culture-sensitive and case-insensitive in ordering, so library
          // "alpha" sorts before "Beta".
          return string.Compare(xLib.Name, yLib.Name);
        }
        if (xVisu != null && yVisu != null)
        {
          return string.Compare(xVisu.Name, yVisu.Name);
        }

        // A visualization named "Zeta" sorts ahead of a library named "Alpha".
        if (xVisu != null && yLib != null)
        {
          return -1;
        }
        if (xLib != null && yVisu != null)
        {
          return 1;
        }
        // Reached when only one side is a library or a visualization and the other is of another
        // type; such pairs count as equal.
        Debug.Fail("Unexpected sorting operation");
        return 0;
      }
    }
    #endregion
  }
}
