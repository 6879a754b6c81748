/*
 * Builds the two node collections an instantiation editor shows, one for regular visualizations
 * and one for dialog visualizations, from the entries that
 * `IVisualizationInstantiationAvailableObjects` reports. The first call to either getter runs
 * `Fill`. `Fill` resolves each entry to an existing object stub through a project-id-to-handle map
 * built in the constructor, and drops internal visualizations that live outside the primary
 * project. It groups the rest into per-library lists and records each library's namespace segments
 * in a `NamespaceTable`. `CreateEntries` then turns each grouping into root nodes, hanging
 * visualization nodes under library folder nodes that a `LibrariesTable` derives from those
 * namespaces. `VisuEntry` pairs an available entry with its resolved stub.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core;
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
  /// <summary>
  /// Type which inserts the entries to the model.
  /// </summary>
  internal class InstantiationTreeBuilder
  {
    /// <summary>
    /// Source of the entries to place, and of the currently available clients that every
    /// visualization node receives.
    /// </summary>
    private IVisualizationInstantiationAvailableObjects _availableObjects;
    /// <summary>
    /// May be null; then no stored explicit entry is looked up and every visualization node gets a
    /// null explicit entry.
    /// </summary>
    private IVisualizationClientInstantiationStorage _optStoredInformation;
    private int _nProjectHandleApplication;
    private Guid _gdApplication;
    /// <summary>
    /// Project id to project handle, compared case-insensitively. The primary project is stored
    /// under the empty string, so an entry whose LibraryDisplayName is empty resolves to the
    /// primary project.
    /// </summary>
    private Dictionary<string, int> _dictProjectId2Handle = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Both collections stay null until Fill runs; the public getters trigger it lazily.
    /// </summary>
    private ICollection<InstantiationEditorNodeBase> _visualizationNodes;
    private ICollection<InstantiationEditorNodeBase> _dialogNodes;
    private InstantiationEditorModel _model;
    /// <summary>
    /// Set only after both collections are built, so Fill runs at most once per builder and both
    /// results come from the same pass.
    /// </summary>
    private bool _bFilled;

    //==============================================================================
    public InstantiationTreeBuilder(InstantiationEditorModel model,
      IVisualizationInstantiationAvailableObjects availableObjects, 
      IVisualizationClientInstantiationStorage optStoredInfo,
      int nProjectHandleApplication, 
      Guid gdApplication)
    {
      // model and availableObjects are required; optStoredInfo is deliberately not checked because
      // it is optional.
      Debug.Assert(availableObjects != null, "availableObjects != null");
      if (availableObjects == null)
        throw new ArgumentNullException("availableObjects");
      Debug.Assert(model != null, "model != null");
      if (model == null)
        throw new ArgumentNullException("model");

      _availableObjects = availableObjects;
      _optStoredInformation = optStoredInfo;
      _nProjectHandleApplication = nProjectHandleApplication;
      _gdApplication = gdApplication;
      _model = model;

      // The map is a snapshot taken at construction, so projects opened later are not resolved by
      // this builder.
      FillProjectHandleDictionary();
    }

    //==============================================================================
    public ICollection<InstantiationEditorNodeBase> GetVisualizationNodes()
    {
      // Whichever getter is called first builds both collections.
      if (!_bFilled)
        Fill();
      return _visualizationNodes;
    }

    //==============================================================================
    public ICollection<InstantiationEditorNodeBase> GetDialogNodes()
    {
      if (!_bFilled)
        Fill();
      return _dialogNodes;
    }

    #region Private methods
    
    //==============================================================================
    private void FillProjectHandleDictionary()
    {
      // Uses the indexer rather than Add, so a repeated key overwrites the earlier handle instead
      // of throwing.
      foreach (IProject project in APEnvironment.Engine.Projects.Projects)
      {
        if (project.Primary)
          _dictProjectId2Handle[string.Empty] = project.Handle;
        else
          _dictProjectId2Handle[project.Id] = project.Handle;
      }
    }

    //==============================================================================
    private IMetaObjectStub GetMosIfExisting(IVisualizationClientInstantiationEntryBase entry)
    {
      Debug.Assert(entry != null);

      int nProjectHandle;
      // Yields a stub only when the library display name maps to a known project and the object
      // exists there; otherwise null, and Fill then drops the entry.
      if (_dictProjectId2Handle.TryGetValue(entry.Visualization.LibraryDisplayName, out nProjectHandle) &&
          APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, entry.Visualization.ObjectGuid))
      {
        return APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, entry.Visualization.ObjectGuid);
      }
      return null;
    }

    //==============================================================================
    private ICollection<InstantiationEditorNodeBase> CreateEntries(Dictionary<string, List<VisuEntry>> dictLib2Entries,
                                                                   NamespaceTable nsTable)
    {
      Debug.Assert(dictLib2Entries != null);
      Debug.Assert(nsTable != null);

      // Collects the top-level nodes returned to the getter: library root folders and any
      // visualization nodes without a library.
      List<InstantiationEditorNodeBase> lstRootVisuNodes = new List<InstantiationEditorNodeBase>();
      // Built fresh on each call, so the visualization tree and the dialog tree each get their own
      // folder node instances.
      LibrariesTable libTable = nsTable.CreateLibrariesTable();
      // Used only as a set of root folder nodes already added to the result.
      Dictionary<InstantiationEditorNodeLibrary, object> dictRootLibNodes = new Dictionary<InstantiationEditorNodeLibrary, object>();

      foreach (KeyValuePair<string, List<VisuEntry>> kvp in dictLib2Entries)
      {
        string stLibId = kvp.Key;
        List<VisuEntry> lstVisuEntry = kvp.Value;

        InstantiationEditorNodeBase lastAddedNode = null;

        // An empty library id means the entries have no library folder, so lastAddedNode stays
        // null and their nodes become roots.
        if (stLibId != string.Empty)
        {
          //Add namespace
          lastAddedNode = libTable.GetLibNode(stLibId);

          InstantiationEditorNodeLibrary rootLibNode = libTable.GetRootLibNode(stLibId);

          // Several library ids can share one top-level folder. For example, namespaces A.B and
          // A.C both have root A, which must appear only once in the result.
          if (!dictRootLibNodes.ContainsKey(rootLibNode))
          {
            lstRootVisuNodes.Add(rootLibNode);
            dictRootLibNodes.Add(rootLibNode, null);
          }
        }

        //Add Visu nodes
        foreach (VisuEntry entry in lstVisuEntry)
        {
          // Stays null when there is no storage or the storage holds no entry for this
          // visualization.
          IVisualizationClientInstantiationExplicitEntry explicitEntry = null;

          if (_optStoredInformation != null)
          {
            _optStoredInformation.TryGetEntry(entry.AvailableEntry.Visualization, out explicitEntry);
          }

          InstantiationEditorNodeVisualization visuNode =
            new InstantiationEditorNodeVisualization(_model, entry, _availableObjects.CurrentlyAvailableClients, explicitEntry);
          // Either nest the node under the library's deepest folder or add it at top level when
          // there is no library.
          if (lastAddedNode != null)
          {
            lastAddedNode.AddChildNode(visuNode);
          }
          else
          {
            lstRootVisuNodes.Add(visuNode);
          }
        } //foreach visu entry
      } //foreach libId2Entries
      return lstRootVisuNodes;
    }

    //==============================================================================
    private void Fill()
    {
      ICollection<IVisualizationClientInstantiationAvailableEntry> availableVisus = _availableObjects.AvailableEntries;

      // Separate groupings for regular and dialog visualizations, keyed by library id
      // case-insensitively to match the other tables.
      Dictionary<string, List<VisuEntry>> dictLibId2VisuEntries_Visu = new Dictionary<string, List<VisuEntry>>(StringComparer.OrdinalIgnoreCase);
      Dictionary<string, List<VisuEntry>> dictLibId2VisuEntries_Dialog = new Dictionary<string, List<VisuEntry>>(StringComparer.OrdinalIgnoreCase);

      // One namespace table is filled from both kinds of entries and then shared by both
      // CreateEntries calls.
      NamespaceTable nsTable = new NamespaceTable(_model, _nProjectHandleApplication, _gdApplication);

      foreach (IVisualizationClientInstantiationAvailableEntry entryInfo in availableVisus)
      {
        string stLibId = entryInfo.Visualization.LibraryDisplayName;
        Debug.Assert(stLibId != null);
        Dictionary<string, List<VisuEntry>> destTable = null;
        
        // Entries whose object cannot be found leave destTable null and are silently skipped.
        IMetaObjectStub mos = GetMosIfExisting(entryInfo);
        VisuEntry visu = null;
        if (mos != null)
        {
          IVisualProperty3 propVisu =
            APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).GetProperty(Guids.VisualProperty) as IVisualProperty3;

          // Skips visualizations marked internal when they come from a project other than the
          // primary one. The check is made only when a primary project exists.
          if (propVisu != null && APEnvironment.Engine.Projects.PrimaryProject != null
            && propVisu.Internal && mos.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
          {
            continue;
          }

          // Chooses the grouping by inspecting the stub, so one library can appear in both trees.
          destTable = Utilities.IsDialogVisualization(mos) ? dictLibId2VisuEntries_Dialog : dictLibId2VisuEntries_Visu;
          visu = new VisuEntry(entryInfo, mos);
          // Only the first visualization seen for a library determines that library's namespace;
          // NamespaceTable ignores later calls.
          nsTable.AddEntry(stLibId, mos);
        }

        // destTable is non-null only when a stub was found and the entry was not skipped, which is
        // why visu is asserted here.
        if (destTable != null)
        {
          Debug.Assert(visu != null);
          List<VisuEntry> lstVisus;
          if (!destTable.TryGetValue(stLibId, out lstVisus))
          {
            lstVisus = new List<VisuEntry>();
            destTable.Add(stLibId, lstVisus);
          }
          lstVisus.Add(visu);
        }
      }

      // Both calls must come after the loop, because CreateEntries reads the namespaces that the
      // loop gathered.
      _visualizationNodes = CreateEntries(dictLibId2VisuEntries_Visu, nsTable);
      _dialogNodes = CreateEntries(dictLibId2VisuEntries_Dialog, nsTable);

      _bFilled = true;
    }

    #endregion

    #region Private types
    
    /// <summary>
    /// Table used to sort the entries into the model.
    /// It saves the links between libraries and corresponding library nodes.
    /// </summary>
    private class LibrariesTable
    {
      /// <summary>
      /// Library id to the deepest folder node of its namespace, the node that receives the
      /// visualization nodes.
      /// </summary>
      private Dictionary<string, InstantiationEditorNodeLibrary> _dictLibId2LibNode = new Dictionary<string, InstantiationEditorNodeLibrary>(StringComparer.OrdinalIgnoreCase);
      //Maps a LibraryId to its last (in display name direction) semgent library node
      private Dictionary<string, InstantiationEditorNodeLibrary> _dictLibId2RootLibNode = new Dictionary<string, InstantiationEditorNodeLibrary>(StringComparer.OrdinalIgnoreCase);

      //============================================================================
      public void AddEntry(string stLibId, InstantiationEditorNodeLibrary rootLibNode ,InstantiationEditorNodeLibrary libNode)
      {
        // Each library id may be registered once, and always in both dictionaries together, so the
        // two lookups stay in step.
        Debug.Assert(stLibId != null);
        Debug.Assert(rootLibNode != null);
        Debug.Assert(libNode != null);
        Debug.Assert(!_dictLibId2LibNode.ContainsKey(stLibId));
        Debug.Assert(!_dictLibId2RootLibNode.ContainsKey(stLibId));

        _dictLibId2RootLibNode.Add(stLibId, rootLibNode);
        _dictLibId2LibNode.Add(stLibId, libNode);
      }

      //============================================================================
      /// <summary>
      /// Gets the root library node with LibraryId equal stLibId 
      /// (the last part of the dot notated namespace).
      /// </summary>
      /// <param name="stLibId">Library ID of lib.</param>
      /// <returns>Root node with ID equal stLibId.</returns>
      public InstantiationEditorNodeLibrary GetRootLibNode(string stLibId)
      {
        Debug.Assert(stLibId != null);
        Debug.Assert(_dictLibId2RootLibNode.ContainsKey(stLibId));
        // Callers may pass only ids registered through AddEntry; the dictionary indexer throws
        // KeyNotFoundException for any other id.
        return _dictLibId2RootLibNode[stLibId];
      }

      //============================================================================
      /// <summary>
      /// Gets the library node with LibId = stLibId
      /// </summary>
      /// <param name="stLibId">Library ID of lib.</param>
      /// <returns>Node with ID equal stLibId.</returns>
      public InstantiationEditorNodeLibrary GetLibNode(string stLibId)
      {
        Debug.Assert(stLibId != null);
        Debug.Assert(_dictLibId2LibNode.ContainsKey(stLibId));
        return _dictLibId2LibNode[stLibId];
      }
    }

    //==============================================================================
    /// <summary>
    /// Table used to sort the visualizations into the tree of library folders.
    /// It saves the links between the Library Ids and its namespaces.
    /// </summary>
    private class NamespaceTable
    {
      private IVisualObjectSearchAlgorithms2 _pathAlgorithms;
      /// <summary>
      /// Library id to its namespace segments, with the visualization's own name removed.
      /// </summary>
      private Dictionary<string, string[]> _dictLibId2Namespace = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
      private int _nProjectHandleApp;
      private Guid _gdApplication;
      private InstantiationEditorModel _model;

      //==============================================================================
      public NamespaceTable(InstantiationEditorModel model, int nProjectHandle, Guid gdApplication)
      {
        Debug.Assert(model != null);
        _model = model;
        _nProjectHandleApp = nProjectHandle;
        _gdApplication = gdApplication;
        // A caching helper, created per table and used to resolve each library's visualization
        // path in the application's context.
        _pathAlgorithms = APEnvironment.CreateCompatibilityCachingVisualizationAlgorithmHelper();
      }

      //==============================================================================
      public void AddEntry(string stLibId, IMetaObjectStub mosVisuFromLib)
      {
        Debug.Assert(stLibId != null);
        Debug.Assert(mosVisuFromLib != null);

        // Empty ids have no folder and already-known ids keep their first namespace, so both
        // return early.
        if (stLibId == string.Empty || _dictLibId2Namespace.ContainsKey(stLibId))
          return;

        // The path is expected to be dot-separated, with the visualization name as the last
        // segment.
        string stLongVisuName = _pathAlgorithms.GetVisualizationPathWithContext(
          mosVisuFromLib.ProjectHandle, mosVisuFromLib.ObjectGuid, _nProjectHandleApp, _gdApplication);
        Debug.Assert(stLongVisuName != null);
        // Example: "Lib.Folder.Visu" splits into three segments, and the stored namespace is
        // "Lib", "Folder".
        string[] rgSeg = stLongVisuName.Split('.');
        //Should be on top level of visu library => no namespace
        if (rgSeg.Length == 1)
          return;

        //remove last element (=visu)
        string[] rgNamespaceWithoutVisu = new string[rgSeg.Length - 1];
        // Copies every segment except the last one.
        Array.Copy(rgSeg, rgNamespaceWithoutVisu, rgSeg.Length - 1);
        _dictLibId2Namespace.Add(stLibId, rgNamespaceWithoutVisu);
      }

      //==============================================================================
      /// <summary>
      /// Creates the dictionary which is used as the building lookup table for
      /// the libraries.
      /// </summary>
      /// <returns>Libraries lookup table.</returns>
      public LibrariesTable CreateLibrariesTable()
      {
        
        LibrariesTable libTable = new LibrariesTable();
        // Keyed by the joined prefix, such as "Lib" or "Lib.Folder", so libraries sharing a prefix
        // reuse the same folder nodes.
        Dictionary<string, InstantiationEditorNodeLibrary> dictPart2LibNode =
          new Dictionary<string, InstantiationEditorNodeLibrary>(StringComparer.OrdinalIgnoreCase);

        //Sort so that nested libraries are added in the correct order
        List<KeyValuePair<string, string[]>> lstNamespace = GetNamespacesSortedByNamespaceLength();

        foreach (KeyValuePair<string, string[]> kvp in lstNamespace)
        {
          string stLibId = kvp.Key;
          string[] rgNamespace = kvp.Value;
          // AddEntry stores only namespaces with at least one segment, which this assertion relies
          // on.
          Debug.Assert(rgNamespace.Length >= 1);

          InstantiationEditorNodeLibrary parentNode = null;
          InstantiationEditorNodeLibrary rootLibNode = null;

          // Walks the namespace prefixes from top to bottom. For "A", "B": at i=0 prefix "A"
          // creates or reuses node A and makes it the root; at i=1 prefix "A.B" creates B under A.
          // parentNode ends on the deepest node.
          for (int i = 0; i < rgNamespace.Length; i++)
          {
            string[] rgPrefix = new string[i + 1];
            Array.Copy(rgNamespace, rgPrefix, i + 1);
            string stPrefix = string.Join(".", rgPrefix);
            InstantiationEditorNodeLibrary node;

            // A new node is attached under the previous segment's node; an existing node is
            // reused, and the walk continues below it.
            if (!dictPart2LibNode.TryGetValue(stPrefix, out node))
            {
              InstantiationEditorNodeLibrary addedNode = new InstantiationEditorNodeLibrary(_model, rgNamespace[i]);
              if (parentNode != null)
              {
                parentNode.AddChildNode(addedNode);
              }
              parentNode = addedNode;
              dictPart2LibNode.Add(stPrefix, addedNode);
            }
            else
            {
              parentNode = node;
            }
            // The first segment's node is the top-level folder that CreateEntries adds to its
            // result list.
            if (i == 0)
            {
              rootLibNode = parentNode;
            }
          }
          // parentNode now holds the deepest folder for this library id.
          libTable.AddEntry(stLibId, rootLibNode, parentNode);
        }
        return libTable;
      }

      //==============================================================================
      private List<KeyValuePair<string, string[]>> GetNamespacesSortedByNamespaceLength()
      {
        List<KeyValuePair<string, string[]>> lstNamespaces = new List<KeyValuePair<string, string[]>>();
        foreach (KeyValuePair<string, string[]> kvp in _dictLibId2Namespace)
        {
          lstNamespaces.Add(kvp);
        }
        // Orders shorter namespaces before longer ones. List.Sort is not stable, so namespaces of
        // equal length keep no defined order.
        lstNamespaces.Sort(delegate(KeyValuePair<string, string[]> kvp1, KeyValuePair<string, string[]> kvp2)
        {
          // Subtracting segment counts gives the sign the comparison needs; these counts are
          // small, so the difference cannot overflow.
          return kvp1.Value.Length - kvp2.Value.Length;
        });
        return lstNamespaces;
      }
    }
    #endregion
  }

  //==============================================================================
  /// <summary>
  /// Merges the information of the Visualization (which might exist) and the
  /// available visualization client reference (to get the information regarding
  /// the visualization.
  /// </summary>
  internal class VisuEntry
  {
    /// <summary>
    /// Resolved stub of the visualization object; never null after construction.
    /// </summary>
    private IMetaObjectStub _mos;
    private IVisualizationClientInstantiationAvailableEntry _entryInformation;

    //==============================================================================
    public VisuEntry(IVisualizationClientInstantiationAvailableEntry entryInformation, IMetaObjectStub mos)
    {
      // Both arguments are required. The text passed to ArgumentNullException is used as its
      // parameter name.
      Debug.Assert(entryInformation != null, "entryInformation != null");
      if (entryInformation == null)
      {
        throw new ArgumentNullException("entryInformation == null");
      }
      Debug.Assert(mos != null, "mos != null");
      if (mos == null)
      {
        throw new ArgumentNullException("mos == null");
      }


      _entryInformation = entryInformation;
      _mos = mos;
    }

    //==============================================================================
    public IMetaObjectStub MetaObjectStub
    {
      // Used by Fill to look up the object and decide between the dialog and regular trees.
      get { return _mos; }
    }

    //==============================================================================
    public IVisualizationClientInstantiationAvailableEntry AvailableEntry
    {
      // CreateEntries reads its Visualization to look up a stored explicit entry.
      get { return _entryInformation; }
    }
  }
}
