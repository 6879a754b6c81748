using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
	/// <summary>
	/// Content provider (snippet variant) for the visualization clients instantiation diff viewer.
	/// </summary>
	class DiffGenericSnippetProvider : IDiffGenericSnippetProviderCombinedTreeCall
	{
		#region Customizing

		#region Internal interface

		internal DiffGenericSnippetProvider()
		{
			_modifications = APEnvironment.CreateDiffGenericModificationsTable();
			_nonDefaultHandlingModifications = new SimpleInsertDeleteModifications<DiffGenericNodeClientNonDefault>();
			_visuNodeModifications = new SimpleInsertDeleteModifications<DiffGenericNodeVisualization>();
		}

		/// <summary>
		/// Gets the visualization client instantiation storage out of an <see cref="IVisualManagerObject3"/> object.
		/// </summary>
		/// <param name="modifiableObject">The object to get the storage from.</param>
		/// <returns>Either an existing storage or a new one, created on demand.</returns>
		/// <remarks>
		/// See <see cref="IVisualManagerObject3"/> documentation for details why this must not be the
		/// input of <see cref="IObject.GetModifiableObject"/> but its output.
		/// </remarks>
		internal IVisualizationClientInstantiationStorage GetStorage(IObject modifiableObject)
		{
			IVisualManagerObject3 vmo = modifiableObject as IVisualManagerObject3;
			Debug.Assert(null != vmo, "vmo != null");

			// The storage is created on demand the first time it is needed, so Finish can write
			// into an object that had no table before.
			if (null != vmo.VisualizationInstantiationStorage)
				return vmo.VisualizationInstantiationStorage;

			return vmo.CreateVisualizationInstantiationStorage();
		}

		internal string GetVisualizationName(IVisualObjectIdentification visuIdent, int owningProjectHandle)
		{
			Debug.Assert(visuIdent != null, "visuIdent != null");

			// An empty library name means the visualization lives in the owning project. Otherwise
			// the library project is looked up, and -1 means it is not loaded.
			int projectHandle = visuIdent.LibraryDisplayName == string.Empty
				? owningProjectHandle
				: _projects.GetProjectHandle(visuIdent.LibraryDisplayName);

			IMetaObjectStub metaObjectStub = null;
			if (0 <= projectHandle && APEnvironment.ObjectMgr.ExistsObject(projectHandle, visuIdent.ObjectGuid))
				metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, visuIdent.ObjectGuid);

			if (null != metaObjectStub)
				return metaObjectStub.Name;

			IVisualObjectIdentification2 visuIdent2 = visuIdent as IVisualObjectIdentification2;
			if (null != visuIdent2 && visuIdent2.ObjectName != string.Empty)
				return visuIdent2.ObjectName;

			// very bad: no name whatsoever is available
			return string.Format("({0}) ({1}), ", visuIdent.ObjectGuid, visuIdent.LibraryDisplayName);
		}

		internal bool IsSimilarLibraryName(string libDisplay1, string libDisplay2)
		{
			return ProjectsTable.CompactLibIdent(libDisplay1) == ProjectsTable.CompactLibIdent(libDisplay2);
		}

		#endregion

		#region Implementation

		private class ProjectsTable
		{
			private Dictionary<string, int> _compactId2ProjectHandle = new Dictionary<string, int>();

			internal ProjectsTable()
			{
				foreach (var p in APEnvironment.Engine.Projects.Projects) {
					// Library projects are keyed by their compacted display name, which ignores
					// the version, so any loaded version of a library matches. Other projects are
					// keyed by their plain Id.
					if (p.Library)
						_compactId2ProjectHandle[CompactLibIdent(p.Id)] = p.Handle;
					else
						_compactId2ProjectHandle[p.Id] = p.Handle;
				}
			}

			/// <summary>
			/// Gets the project handle of the project record which belongs to <paramref name="projectId"/>.
			/// </summary>
			/// <param name="projectId">The project ID to look for.</param>
			/// <returns>Either the project handle or <c>-1</c> if not found.</returns>
			internal int GetProjectHandle(string projectId)
			{
				int resHandle;

				// The lookup key is always compacted. A non-library Id that cannot be parsed as a
				// library display name comes back unchanged, so it still matches its plain-Id key.
				if (_compactId2ProjectHandle.TryGetValue(CompactLibIdent(projectId), out resHandle))
					return resHandle;

				return -1;
			}

			internal static string CompactLibIdent(string st)
			{
				Debug.Assert(null != st, "st != null");

				string name, version, company;

				if (APEnvironment.LibraryLoader.ParseDisplayName(st, out name, out company, out version))
					return string.Format("{0}, {1}", name, company).ToLowerInvariant();

				return st;
			}
		}

		/// <summary>
		/// Helper class to collect insert and delete instructions.
		/// Adding a node which is already collected removes it again, so accepting
		/// the same modification twice undoes it.
		/// </summary>
		/// <typeparam name="T">The type of the node which is collected.</typeparam>
		private class SimpleInsertDeleteModifications<T>
			where T : DiffGenericNodeBase
		{
			private readonly List<T> _inserted = new List<T>();
			private readonly List<T> _deleted = new List<T>();

			internal IEnumerable<T> Inserted
			{
				get { return _inserted; }
			}

			internal IEnumerable<T> Deleted
			{
				get { return _deleted; }
			}

			internal void AddOrRemoveDeletion(T node)
			{
				AddOrRemove(_deleted, node);
			}

			internal void AddOrRemoveInsertion(T node)
			{
				AddOrRemove(_inserted, node);
			}

			internal bool IsDirty()
			{
				return _inserted.Count > 0 || _deleted.Count > 0;
			}

			private void AddOrRemove(List<T> list, T node)
			{
				Debug.Assert(null != list, "list != null");
				Debug.Assert(null != node, "node != null");

				// Toggle semantics: accepting the same node a second time cancels the first
				// acceptance. IsDirty then reports false again once both lists are empty.
				if (list.Contains(node))
					list.Remove(node);

				else
					list.Add(node);
			}
		}

		/// <summary>
		/// Helper class to navigate through the hierarchy of the diff viewer to get access
		/// to the root node and some "well known" subroot nodes
		/// </summary>
		private class NodeHierarchyNavigator
		{
			private IDiffGenericViewer _viewer;
			private IDiffGenericNodePair _root;

			internal NodeHierarchyNavigator(DiffGenericSnippetProvider provider, IDiffGenericNodePair current, uint numLayersUpToRoot)
			{
				Debug.Assert(null != provider, "provider != null");
				Debug.Assert(null != current, "current != null");

				_viewer = Utilities.GetParentViewer(provider);
				Debug.Assert(null != _viewer, "_viewer != null");

				// go up the node hierarchy until the root is found
				for (uint i = 0; i < numLayersUpToRoot; ++i)
					current = _viewer.GetParentNode(current);

				_root = current;
			}

			/// <summary>
			/// Gets the node which contains the "explicit configuration" entries
			/// </summary>
			/// <returns>The pair of Left and Right subroot.</returns>
			internal KeyValuePair<DiffGenericNodeCategory, DiffGenericNodeCategory> GetExplicitBehaviourNode()
			{
				// Child index 0 is the explicit-configuration category and index 1 is the
				// visualizations category, because GetTree adds them in that order.
				return GetRootChildNodeAsCategory(0);
			}

			/// <summary>
			/// Gets the node which contains all visualizations
			/// </summary>
			/// <returns>The pair of Left and Right subroot.</returns>
			internal KeyValuePair<DiffGenericNodeCategory, DiffGenericNodeCategory> GetVisualizationsRootNode()
			{
				return GetRootChildNodeAsCategory(1);
			}

			private KeyValuePair<DiffGenericNodeCategory, DiffGenericNodeCategory> GetRootChildNodeAsCategory(int index)
			{
				Debug.Assert(null != _root, "_root != null");

				IDiffGenericNodePair explicitRoot = GetRootChild(index);
				Debug.Assert(null != explicitRoot, "explicitRoot != null");
				DiffGenericNodeCategory left = explicitRoot.Left as DiffGenericNodeCategory;
				DiffGenericNodeCategory right = explicitRoot.Right as DiffGenericNodeCategory;

				Debug.Assert(null != left && null != right, "left != null && right != null");
				return new KeyValuePair<DiffGenericNodeCategory, DiffGenericNodeCategory>(left, right);
			}

			private IDiffGenericNodePair GetRootChild(int index)
			{
				IEnumerable<IDiffGenericNodePair> children = _viewer.GetChildren(_root);
				Debug.Assert(Fun.Count(children) > index, "Fun.Count(children) > index");

				return Fun.Nth(index, children);
			}
		}

		#endregion
        #endregion

		#region IDiffGenericSnippetProviderCombinedTreeCall implementation

		IDiffGenericContentProviderBase _parent;
		readonly IDiffGenericModificationsTable _modifications;
		readonly SimpleInsertDeleteModifications<DiffGenericNodeClientNonDefault> _nonDefaultHandlingModifications;
		readonly SimpleInsertDeleteModifications<DiffGenericNodeVisualization> _visuNodeModifications;

		public IDiffGenericContentProviderBase Parent
		{
			get { return _parent; }
			set { _parent = value; }
		}

		public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
		{
			throw new InvalidOperationException("Call to GetTree unexpected because we are implementing IDiffGenericSnippetProviderCombinedTreeCall");
		}

		public void Finish(IObject obj, bool commit)
		{
			if (!commit)
				return;

			// Simple value changes are written first. The default-behaviour flags and the explicit
			// entries are applied afterwards to the storage that belongs to the same object.
			_modifications.AssignModifications(obj);

			IVisualizationClientInstantiationStorage storage = GetStorage(obj);
			Debug.Assert(null != storage, "storage != null");

			// 1. assign default/non-default modifications.
			foreach (DiffGenericNodeClientNonDefault del in _nonDefaultHandlingModifications.Deleted)
				storage.SetUseDefaultBehaviourForClient(del.Clients, true);

			foreach (DiffGenericNodeClientNonDefault ins in _nonDefaultHandlingModifications.Inserted)
				storage.SetUseDefaultBehaviourForClient(ins.Clients, false);

			// 2. assign explicit instantiations / deletions
			foreach (DiffGenericNodeVisualization deletion in _visuNodeModifications.Deleted)
			{
				IVisualizationClientInstantiationExplicitEntry entry;
				if (storage.TryGetEntry(deletion.VisuIdent, out entry))
				{
					foreach (DiffGenericNodeClientEntry client in deletion.ClientEntryChildNodes)
						entry.SetBehaviourForClient(client.Clients, VisualizationClientInstantiationBehaviour.NoInstantiate);
				}
			}
			foreach (DiffGenericNodeVisualization insertion in _visuNodeModifications.Inserted)
			{
				IVisualizationClientInstantiationExplicitEntry entry;
				// An accepted insertion comes from a visualization that has no node on the left,
				// so the storage is expected to have no entry for it yet. CreateAndAddEntry is
				// called without a check, so a second entry for the same identification would not
				// be detected here.
				Debug.Assert(!storage.TryGetEntry(insertion.VisuIdent, out entry), "!storage.TryGetEntry(insertion.VisuIdent, out entry)");
				entry = storage.CreateAndAddEntry(insertion.VisuIdent);

				// add all _currently available_ clients which are in "insertion.ClientEntryChildNodes"
				// Thus new clients added to the storage after the visu table was loaded will be silently ignored.
				// The reason why we do NOT add all children of "insertion.ClientEntryChildNodes" is because
				// a client reference 
				// can be deleted from the tasks tree before this dialog is OK'ed and then the client reference program would no longer exist
				// and an error would be present upon project load. -> so we must not allow the visu table to be invalid
				// For the same reasons we must not get rid of missing client references inside the visu viewer.

				foreach (IVisualizationClientsReference avail in GetCurrentlyAvailableClients(obj.MetaObject))
				{
					foreach (var child in insertion.ClientEntryChildNodes)
					{
						if (AreEquivalentClientS(child.Clients, avail))
							entry.SetBehaviourForClient(avail, child.Behaviour);
					}
				}
			}
		}

		public bool CanAcceptSingle(IDiffGenericNodePair selection)
		{
			if (null == selection)
				throw new ArgumentNullException("selection");

			if (IsSimpleValueModification(selection))
			{
				DiffGenericNodeClientEntry left = selection.Left as DiffGenericNodeClientEntry;
				DiffGenericNodeClientEntry right = selection.Right as DiffGenericNodeClientEntry;

				// The change can be taken over if either side is missing. If both sides are
				// present, the right-side clients must exist in the left project, which receives
				// the change.
				return (null == left || null == right || DoClientsMakeSense(right.Clients, left.ProjectHandle));
			}

			DiffGenericNodeClientNonDefault leftNonDefault, rightNonDefault;
			if (IsDefaultBehaviourModification(selection, out leftNonDefault, out rightNonDefault))
			{
				// we have to navigate to the root node
				// need to know which two levels to go up
				// to reach root from the selection
				if (null != leftNonDefault)
					return true;

				Debug.Assert(null != rightNonDefault, "nonDefaultRight != null");
				// Two layers up from a non-default node or a visualization node is the root. The
				// path is: item, then its category, then the root. If the tree built by GetTree
				// gets deeper or shallower, this count must change.
				NodeHierarchyNavigator nav = new NodeHierarchyNavigator(this, selection, (uint)2);

				KeyValuePair<DiffGenericNodeCategory, DiffGenericNodeCategory> explicitNode = nav.GetExplicitBehaviourNode();

				return DoClientsMakeSense(rightNonDefault.Clients, explicitNode.Key.ProjectHandle);
			}

			DiffGenericNodeVisualization visuLeft, visuRight;
			if (IsVisuInsertionOrDeletion(selection, out visuLeft, out visuRight))
			{
				// A visualization that exists only on the left can always be deleted. A right-only
				// visualization can be inserted only if it exists for the left project and at
				// least one of its clients exists there too.
				if (null != visuLeft)
					return true;

				// we have to navigate to the root node
				// need to know which two levels to go up
				// to reach root from the selection
				NodeHierarchyNavigator nav = new NodeHierarchyNavigator(this, selection, (uint)2);

				KeyValuePair<DiffGenericNodeCategory, DiffGenericNodeCategory> visuRoot =
					nav.GetVisualizationsRootNode();

				if (DoesVisuMakeSense(visuRight.VisuIdent, visuRoot.Key.ProjectHandle))
				{
					bool anyClientsMakeSense = false;

					foreach (DiffGenericNodeClientEntry client in visuRight.ClientEntryChildNodes)
					{
						if (DoClientsMakeSense(client.Clients, visuRoot.Key.ProjectHandle))
						{
							anyClientsMakeSense = true;
							break;
						}
					}
					return anyClientsMakeSense;
				}
			}
			return false;
		}

		public bool AcceptSingle(IDiffGenericNodePair selection)
		{
			if (null == selection)
				throw new ArgumentNullException("selection");

			if (IsSimpleValueModification(selection))
			{
				_modifications.AcceptValueModification(selection);
				// Do not return, because we want add some extra modifications in "default client handling" below!
			}

			DiffGenericNodeClientNonDefault leftNonDefault, rightNonDefault;
			if (IsDefaultBehaviourModification(selection, out leftNonDefault, out rightNonDefault))
			{
				if (null != leftNonDefault)
					_nonDefaultHandlingModifications.AddOrRemoveDeletion(leftNonDefault);
				else
					_nonDefaultHandlingModifications.AddOrRemoveInsertion(rightNonDefault);
			}

			DiffGenericNodeVisualization visuLeft, visuRight;
			if (IsVisuInsertionOrDeletion(selection, out visuLeft, out visuRight))
			{
				if (null != visuLeft)
					_visuNodeModifications.AddOrRemoveDeletion(visuLeft);
				else
					_visuNodeModifications.AddOrRemoveInsertion(visuRight);

				// Only the visualization branch reports success to the viewer. Default-behaviour
				// and value acceptances are recorded but still return false.
				return true;
			}

			// the only valid configurations were covered by elder checks, everything else will return false
			return false;
		}

		public bool IsDirty()
		{
			return _modifications.IsDirty()
				|| _nonDefaultHandlingModifications.IsDirty()
				|| _visuNodeModifications.IsDirty();
		}

		#endregion

		#region Implementation

		// Members

		readonly ProjectsTable _projects = new ProjectsTable();

		/// <summary>
		/// Gets an equivalent tree of nodes <see cref="IDiffGenericNode"/> for the visualization instantiation table.
		/// </summary>
		/// <param name="objLeft">The object to display.</param>
		/// <param name="ctxLeft">Context information for the left pane.</param>
		/// <param name="objRight">The right object to compare against -needed to add artificial nodes</param>
		/// <param name="ctxRight">Context information for the right pane</param>
		/// <returns>The root nodes of the left and right tree.</returns>
		public KeyValuePair<IDiffGenericNode, IDiffGenericNode> GetTrees(IObject objLeft, IDiffGenericSnippetContext ctxLeft, IObject objRight, IDiffGenericSnippetContext ctxRight)
		{
			if (null == objLeft)
				throw new ArgumentNullException("objLeft");

			// Sometimes the left object does not reference visualizations while the right one does.
			// For the instantiation viewer this is very bad.
			// So provide stub clones of "missing" nodes in order to get a snippets which both have the same
			// composition of visualizations, and clients.
			Adjustments adjust = new Adjustments(objLeft);

			// 1. collect the visualizations, and their entries from Left
			adjust.LeftVisus.Collect(objLeft); 
			adjust.CollectLeftClients();

			// 2. build the left tree
			IDiffGenericNode left = GetTree(objLeft, adjust);

			// 3. build the right tree, injecting the missing left nodes
			if (null != objRight)
			{
				// Must be set only after the left tree is built. Otherwise the left tree would
				// also receive injected placeholders.
				adjust.SetHandleRight();
				IDiffGenericNode right = GetTree(objRight, adjust);

				// 4. return left and right node if dual-selection context
				return new KeyValuePair<IDiffGenericNode, IDiffGenericNode>(left, right);
			}

			return new KeyValuePair<IDiffGenericNode, IDiffGenericNode>(left, null);
		}

		/// <summary>
		/// Builds the node tree of one object, consisting of the "explicit configuration" category
		/// and the "visualizations" category.
		/// </summary>
		/// <param name="obj">The visual manager object to display.</param>
		/// <param name="adjustment">The options for adjustments.</param>
		/// <returns>The root node of the tree.</returns>
		private IDiffGenericNode GetTree(IObject obj, Adjustments adjustment)
		{
			Debug.Assert(null != obj, "obj != null");

			DiffGenericNodeRoot root = new DiffGenericNodeRoot(this);
			IVisualManagerObject3 vmo = obj as IVisualManagerObject3;
			IVisualizationClientInstantiationStorage storage = null != vmo ? vmo.VisualizationInstantiationStorage : null;
			// This cast does not check vmo for null. A non-visual-manager object would fail here,
			// even though the storage line above handles a null vmo.
			int projectHandle = ((IObject)vmo).MetaObject.ProjectHandle;
			ICollection<IVisualizationClientsReference> clients = GetCurrentlyAvailableClients(((IObject)vmo).MetaObject);

			DiffGenericNodeCategory explicitNode = new DiffGenericNodeCategory(this, Strings.ExplicitConfiguration, obj.MetaObject.ProjectHandle);
			root.AddChild(explicitNode);
			AddDefaultBehaviourNodes(explicitNode, storage, projectHandle, clients, adjustment);

			DiffGenericNodeCategory visusNode = new DiffGenericNodeCategory(this, Strings.Visualizations, obj.MetaObject.ProjectHandle);
			root.AddChild(visusNode);
			AddInstantiationNodes(visusNode, storage, projectHandle, clients, adjustment);

			return root;
		}

		private class VisualizationList
		{
			private List<IVisualObjectIdentification> _list = new List<IVisualObjectIdentification>();

			internal void Collect(IObject obj)
			{
				Debug.Assert(null != obj, "obj != null");
				IVisualManagerObject3 vmo = obj as IVisualManagerObject3;
				IVisualizationClientInstantiationStorage storage = null != vmo ? vmo.VisualizationInstantiationStorage : null;

				// extend the left visu list with missing visualizations because there may be clients which shall disabled while others shall be enabled.
				// Thus there must be observable one available but disabled entry in the left pane
				// otherwise the explicit entries with the enabled clients would not be recognized.
				if (null != storage)
				{
					foreach (long id in storage.GetEntryIds())
					{
						IVisualizationClientInstantiationExplicitEntry entry = storage.GetEntryById(id);
						Debug.Assert(null != entry, "entry != null");
						_list.Add(entry.Visualization);
					}
				}
			}

			internal IEnumerable<IVisualObjectIdentification> Visualizations
			{
				get { return _list; }
			}
		}

		/// <summary>
		/// Helper class to collect all visus and clients of some object.
		/// When visu viewers are doing the visual comparison then they need
		/// a symmetric structure in both panes.
		/// </summary>
		private class Adjustments
		{
			readonly VisualizationList _leftVisus = new VisualizationList();
			readonly IMetaObject _leftMetaObject;
			ICollection<IVisualizationClientsReference> _leftClients;
			bool _handleRight;

			internal Adjustments(IObject leftObject)
			{
				Debug.Assert(null != leftObject, "leftObject != null");
				_leftMetaObject = leftObject.MetaObject;
				Debug.Assert(null != _leftMetaObject, "_leftMetaObject != null");
			}

			internal int LeftProjectHandle
			{
				get { return _leftMetaObject.ProjectHandle; }
			}

			internal bool HandleRight
			{
				get { return _handleRight; }
			}

			internal void SetHandleRight()
			{
				_handleRight = true;
			}

			internal VisualizationList LeftVisus
			{
				get { return _leftVisus; }
			}

			internal ICollection<IVisualizationClientsReference> LeftClients
			{
				get { return _leftClients; }
			}

			internal void CollectLeftClients()
			{
				// this call replaces a MetaObject.GetClients() which relies on queries for each references
				// and thus cannot handle inconsistent files
				_leftClients = GetCurrentlyAvailableClients(_leftMetaObject);
			}
		}

		/// <summary>
		/// Gets all current clients of an object, without any delay.
		/// </summary>
		/// <param name="metaObject">The visual manager object to get the clients from.</param>
		/// <returns>As much clients as queries were successful.</returns>
		private static ICollection<IVisualizationClientsReference> GetCurrentlyAvailableClients(IMetaObject metaObject)
		{
			// Asks for the currently available clients directly, so references that cannot be
			// resolved are simply dropped instead of failing.
			IVisualizationClientInstantiation2 vci = APEnvironment.CreateVisualizationClientInstantiation();
			vci.Initialize(metaObject.ProjectHandle, metaObject.ObjectGuid);

			return vci.GetCurrentlyAvailableClients();
		}

		/// <summary>
		/// Adds the explicit visu instantiation nodes to a parent node.
		/// </summary>
		/// <param name="root">Root node where entries go to.</param>
		/// <param name="storage">The storage to read from.</param>
		/// <param name="projectHandle">The parent project handle, used for create nodes from state data.</param>
		/// <param name="clients">The clients which are currently available.</param>
		/// <param name="adjustment">The options for adjustments.</param>
		private void AddInstantiationNodes(DiffGenericNodeCategory root, IVisualizationClientInstantiationStorage storage, int projectHandle, ICollection<IVisualizationClientsReference> clients, Adjustments adjustment)
		{
			Debug.Assert(null != root, "root != null");
			Debug.Assert(null != clients, "clients != null");
			Debug.Assert(null != adjustment, "adjustment != null");

			if (null != storage)
			{
				foreach (long id in storage.GetEntryIds())
				{
					IVisualizationClientInstantiationExplicitEntry entry = storage.GetEntryById(id);

					Debug.Assert(null != entry, "entry != null");
					Debug.Assert(null != entry.Visualization, "entry.Visualization != null");

					// Existence is checked against the left project even when the right tree is
					// built. This keeps only visualizations that could be written into the left
					// object.
					if (DoesVisuMakeSense(entry.Visualization, adjustment.LeftProjectHandle))
					{
						DiffGenericNodeVisualization node = new DiffGenericNodeVisualization(this, entry.Visualization, projectHandle);
						root.AddChild(node);

						foreach (var client in clients)
						{
							VisualizationClientInstantiationBehaviour behav = entry.GetBehaviourForClient(client);

							// ignore all clients which are no longer available.
							// They will be shown as injected items when the right side is handled.
							if (DoClientsMakeSense(client, adjustment.LeftProjectHandle))
								node.AddChild(new DiffGenericNodeClientEntry(this, client, behav, id, projectHandle));
						}

						// Determine if the right side has clients which are not on the left
						// In this case add "artificial" client entry nodes
						// these nodes are recognizable because they have a custom identifying label text.
						if (adjustment.HandleRight)
							InjectMissingClients(adjustment, node);

						// sort all visu nodes of left hand side alphabetically
						// (because the enumeration over the storage is the "random dictionary enumeration" while elder versions sorted the table)
						// (We could have alphabetically sorted the GetEntryIds() instead, but that would've been less efficient than this)
						node.SortChildrenByName();
					}
				}
			}

			// Runs for the right tree only, where HandleRight is set. The root is sorted after the
			// injection so that injected nodes fall into place by name.
			InjectMissingVisualizations(adjustment, root);
			root.SortChildrenByName();
		}

		private void InjectMissingClients(Adjustments adjustment, DiffGenericNodeVisualization visuNode)
		{
			Debug.Assert(null != adjustment, "adjustment != null");
			Debug.Assert(null != visuNode, "visuNode != null");

			// Inject all _available_ left clients if not already in the node list
			// this step ignores any clients which are no longer present
			// because they were deleted from the task tree
			foreach (var client in adjustment.LeftClients)
			{
				bool exists = false;

				if (!DoClientsMakeSense(client, adjustment.LeftProjectHandle))
				{
					// Marking the client as existing skips the injection. This way a client that
					// is unavailable on the left never gets a placeholder node.
					exists = true; // suppress insertion if not available. It would only end
					// in inconsistent state otherwise in the visu table.
				}
				else
				{
					foreach (DiffGenericNodeClientEntry child in visuNode.ClientEntryChildNodes)
					{
						if (AreEquivalentClientS(child.Clients, client))
						{
							exists = true;
							break;
						}
					}
				}

				if (!exists)
				{
					DiffGenericNodeClientEntry nodeClient = new DiffGenericNodeClientEntry(this, client,
						VisualizationClientInstantiationBehaviour.NoInstantiate, -1, adjustment.LeftProjectHandle);

					visuNode.AddChild(nodeClient);
				}
			}
		}

		/// <summary>
		/// Gets whether the "right" visualization client reference is equivalent to the "left" client reference.
		/// </summary>
		/// <param name="left">The left client reference.</param>
		/// <param name="right">The right client reference.</param>
		/// <returns>True if they are equivalent, otherwise false.</returns>
		private static bool AreEquivalentClientS(IVisualizationClientsReference left, IVisualizationClientsReference right)
		{
			Debug.Assert(null != left, "left != null");
			Debug.Assert(null != right, "right != null");

			// check the "mandatory" client GUIDs
			// optional ones are ignored at the moment
			if (left.ClientObjectGuids.Length != right.ClientObjectGuids.Length)
				return false;

			for (int i = 0; i < left.ClientObjectGuids.Length; ++i)
				if (left.ClientObjectGuids[i] != right.ClientObjectGuids[i])
					return false;

			return true;
		}

		private void InjectMissingVisualizations(Adjustments adjustment, DiffGenericNodeBase parentNode)
		{
			Debug.Assert(null != adjustment, "adjustment != null");
			Debug.Assert(null != parentNode, "parentNode != null");

			if (!adjustment.HandleRight)
				return;

			// 1. we have to add the left visu as a subset of the right list (otherwise the right pane contains more visus than the left one)
			// 2. we shall inject all left visus into the right pane, and display them with all REAL clients of the right side plus the placeholder nodes of
			//    left-side clients.
			foreach (var visu in adjustment.LeftVisus.Visualizations)
			{
				bool exists = false;
				DiffGenericNodeVisualization visuNodeRight;

				// check if we need to inject a whole "left visu" node on the right side
				foreach (IDiffGenericNode node in parentNode.ChildNodes)
				{
					visuNodeRight = node as DiffGenericNodeVisualization;
					Debug.Assert(null != visuNodeRight, "visuNode != null");
					// Identity is the object GUID plus a library name compared without version.
					// For example, the same visualization from two versions of one library counts
					// as existing.
					exists = (visu.ObjectGuid == visuNodeRight.VisuIdent.ObjectGuid)
						&& IsSimilarLibraryName(visu.LibraryDisplayName, visuNodeRight.VisuIdent.LibraryDisplayName);

					if (exists)
					{
						break;
					}
				}
				
				if (!exists && DoesVisuMakeSense(visu, adjustment.LeftProjectHandle))
				{
					// inject the missing left-visu into the right snippet
					DiffGenericNodeVisualization visuNode = new DiffGenericNodeVisualization(this, visu, adjustment.LeftProjectHandle);

					foreach (IVisualizationClientsReference client in adjustment.LeftClients)
						visuNode.AddChild(new DiffGenericNodeClientEntry(this, client, VisualizationClientInstantiationBehaviour.NoInstantiate, -1, adjustment.LeftProjectHandle));

					visuNode.SortChildrenByName();

					parentNode.AddChild(visuNode);
				}
			}
		}

		private void AddDefaultBehaviourNodes(DiffGenericNodeCategory root, IVisualizationClientInstantiationStorage storage, int projectHandle, ICollection<IVisualizationClientsReference> clients, Adjustments adjustment)
		{
			Debug.Assert(null != root, "root != null");
			Debug.Assert(null != clients, "clients != null");
			Debug.Assert(null != adjustment, "adjustment != null");

			if (null != storage)
			{
				List<KeyValuePair<string, DiffGenericNodeClientNonDefault>> alphaSortedList = 
					new List<KeyValuePair<string, DiffGenericNodeClientNonDefault>>();

				foreach (IVisualizationClientsReference client in clients)
				{
					// Only clients that exist in the left project and are not on default behaviour
					// appear under explicit configuration.
					if (DoClientsMakeSense(client, adjustment.LeftProjectHandle) && !storage.UseDefaultBehaviourForClient(client))
					{
						alphaSortedList.Add(new KeyValuePair<string, DiffGenericNodeClientNonDefault>(client.GetResultingName(projectHandle),
							new DiffGenericNodeClientNonDefault(this, client, projectHandle)));
					}
				}

				// Sorted by resulting client name so both panes list non-default clients in the
				// same order.
				alphaSortedList.Sort((left, right) => { return string.Compare(left.Key, right.Key); });

				foreach (KeyValuePair<string, DiffGenericNodeClientNonDefault> client in alphaSortedList)
					root.AddChild(client.Value);
			}
		}

		private bool DoClientsMakeSense(IVisualizationClientsReference clients, int projectHandle)
		{
			Debug.Assert(null != clients, "clients != null");

			// the client makes sense if any of its client objects exists in the project
			foreach (Guid guid in clients.ClientObjectGuids)
			{
				if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, guid))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Gets whether the visualization reference IS contained in the current project
		/// </summary>
		/// <param name="visu">The visualization reference to check.</param>
		/// <param name="projectHandle">The project handle used if the visualization is not located in a library.</param>
		/// <returns>True if the visualization exists, otherwise false.</returns>
		private bool DoesVisuMakeSense(IVisualObjectIdentification visu, int projectHandle)
		{
			Debug.Assert(null != visu, "visu != null");

			if (visu.LibraryDisplayName == string.Empty)
				return APEnvironment.ObjectMgr.ExistsObject(projectHandle, visu.ObjectGuid);

			int libHandle = _projects.GetProjectHandle(visu.LibraryDisplayName);

			// A library visualization is valid only if its library is loaded (handle 0 or greater)
			// and contains the object.
			return 0 <= libHandle && APEnvironment.ObjectMgr.ExistsObject(libHandle, visu.ObjectGuid);
		}

		private bool IsSimpleValueModification(IDiffGenericNodePair selection)
		{
			Debug.Assert(null != selection, "selection != null");
			IDiffGenericNodeWithSimpleValue l = selection.Left as IDiffGenericNodeWithSimpleValue;
			IDiffGenericNodeWithSimpleValue r = selection.Right as IDiffGenericNodeWithSimpleValue;

			return null != l && null != r;
		}

		private bool IsDefaultBehaviourModification(IDiffGenericNodePair selection, out DiffGenericNodeClientNonDefault left, out DiffGenericNodeClientNonDefault right)
		{
			return IsInsertionOrDeletion(selection, out left, out right);
		}

		private bool IsVisuInsertionOrDeletion(IDiffGenericNodePair selection, out DiffGenericNodeVisualization left, out DiffGenericNodeVisualization right)
		{
			return IsInsertionOrDeletion(selection, out left, out right);
		}

		private bool IsInsertionOrDeletion<T>(IDiffGenericNodePair selection, out T left, out T right)
			where T : class
		{
			Debug.Assert(null != selection, "selection != null");

			left = selection.Left as T;
			right = selection.Right as T;

			// Exactly one side must be present: a node that exists on both sides is a value
			// change, and a pair with neither side is not an insertion or deletion. Either way
			// this returns false.
			return (null != left) ^ (null != right);
		}

		#endregion
	}
}
