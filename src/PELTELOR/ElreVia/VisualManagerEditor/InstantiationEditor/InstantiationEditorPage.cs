/*
 * Shows, in a tree-table view, which visualizations each client instantiates, and turns the user's
 * edits into undoable actions. DoReload reads the manager object from the parent editor, builds an
 * InstantiationEditorModel over its instantiation storage and binds it to the view. The model's
 * change events arrive in the On...Changed handlers, which wrap them in undo actions that
 * PerformUndoAction applies and records. Each handler first asks for a writable instantiation
 * storage and reloads instead when none is available. Handle creation and destruction attach and
 * detach model handlers and an InstantiationEventWatcher, and Saving writes pending changes back
 * through the storage on commit.
 */
using PELTELOR.ElreVia.VisualObject;

using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor
{
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_obj_manager_visualizations.html")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_manager_visualizations.htm")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_manager_visualizations.htm")]
	public class InstantiationEditorPage : UserControl, IVisualManagerEditorPage2, IVisualManagerEditorPage, IVisualManagerEditorPageNotifySaving, IInstantiationEditorPage
	{
		/// <summary>
		/// Each page creates its own undo manager, so undo history belongs to this page alone and
		/// is wiped by every DoReload.
		/// </summary>
		public InstantiationEditorPage(IEditor parentEditor)
		{
			if (parentEditor == null)
			{
				throw new ArgumentNullException("parentEditor");
			}

			_parentEditor = parentEditor;
			_undoMgr = APEnvironment.CreateUndoMgr();

			InitializeComponent();
		}

		#region StandardCommands
		/// <summary>
		/// Only Undo and Redo are supported, enabled exactly when the undo manager can perform
		/// them; every other command reports false.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == Guids.EditUndo)
			{
				return _undoMgr.CanUndo;
			}
			else if (commandGuid == Guids.EditRedo)
			{
				return _undoMgr.CanRedo;
			}

			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == Guids.EditUndo)
			{
				this.Undo();
			}
			else if (commandGuid == Guids.EditRedo)
			{
				this.Redo();
			}
		}

		private void Redo()
		{
			// The undo manager changes storage, so a writable storage is requested first (creating
			// it if absent); without one the redo is skipped.
			if (GetInstantiationObject(true) != null)
			{
				try
				{
					// BeginUpdate and EndUpdate bracket the change so the view refreshes once, and
					// the finally re-enables updates even if the redo throws.
					_ttv.BeginUpdate();
					_undoMgr.Redo();
				}
				finally
				{
					_ttv.EndUpdate();
				}
			}
		}

		private void Undo()
		{
			// Same guard as in Redo: without a writable storage the undo step is not performed.
			if (GetInstantiationObject(true) != null)
			{
				try
				{
					_ttv.BeginUpdate();
					_undoMgr.Undo();
				}
				finally
				{
					_ttv.EndUpdate();
				}
			}
		}
		#endregion

		#region ILibmanEditorPage Members
		/// <summary>
		/// The page has no text selection, so Select ignores its input and GetSelection reports
		/// position 0 and length 0.
		/// </summary>
		public void Select(long nPosition, int nLength)
		{ }

		public void GetSelection(out long nPosition, out int nLength)
		{
			nPosition = 0;
			nLength = 0;
		}

		public string PageName
		{
			get
			{
				return Strings.Visualizations;
			}
		}

		public Icon Icon
		{
			get
			{
				// The icon is loaded from an embedded resource looked up through this page's type.
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualManagerEditor.Resources.VisualSmall.ico");
			}
		}

		public System.Windows.Forms.Control Control
		{
			get
			{
				return this;
			}
		}

		public void Reload()
		{
			// Before the first handle is created there is no model yet; OnHandleCreated fills the
			// view then, so an early Reload does nothing.
			if (_model != null)
			{
				DoReload();
			}
		}
		#endregion

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			// With no model yet this is the first activation and a full reload builds one;
			// otherwise the handle was re-created and only the handlers removed in
			// OnHandleDestroyed are re-attached.
			if (_model == null)
			{
				DoReload(); // fill on first activation
			}
			else
			{
				// Detaching first means handlers end up attached once even if they were still
				// present, because removing an absent handler has no effect.
				DetachFromModel();
				_model.ClientUsageChanged += OnClientUsageChanged;
				_model.DefaultBehaviourChanged += OnDefaultBehaviourChanged;
			}

			// A new watcher is made for each handle and released in OnHandleDestroyed, so
			// object-manager events reach the page only while it has a handle.
			_eventWatcher = new InstantiationEventWatcher(this);
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);

			if (_eventWatcher != null)
			{
				_eventWatcher.Release();
				_eventWatcher = null;
			}

			DetachFromModel();
		}

		internal void SaveIfNecessary()
		{
			// Called by the event watcher right before DoReload so that the parent editor saves
			// before the view is rebuilt.
			_parentEditor.Save(true);
		}

		internal void DoReload()
		{
			// The undo history and change flag are reset because the recorded actions belong to
			// the model about to be discarded.
			_undoMgr.Clear();
			_bChangesDone = false;

			IProgressCallback callback = null;
			try
			{
				callback = APEnvironment.Engine.StartLengthyOperation();
				callback.NextTask(Strings.FillingVisualizationsView, -1, string.Empty);

				SetCursor(Cursors.WaitCursor);

				_ttv.BeginUpdate();

				// The old model is unbound from the view and its handlers removed before the
				// replacement is built.
				if (_model != null)
				{
					DetachFromModel();
					_model = null;
					_ttv.Model = null;
				}

				// The manager object is fetched for reading only, so a reload never requests
				// modification or creates storage.
				IVisualManagerObject3 vis = GetManagerObject(false);

				if (vis != null)
				{
					// A separate client instantiation is initialized from the manager's project
					// handle and object guid and passed to the model with the stored settings and
					// the parent object guid.
					IVisualizationClientInstantiation alwaysInRam = APEnvironment.CreateVisualizationClientInstantiation();
					alwaysInRam.Initialize(vis.MetaObject.ProjectHandle, vis.MetaObject.ObjectGuid);

					_model = new InstantiationEditorModel(
						alwaysInRam,
						vis.VisualizationInstantiationStorage,
						vis.MetaObject.ProjectHandle,
						vis.MetaObject.ParentObjectGuid
					);

					// All four model events are wired here; OnHandleCreated later re-attaches only
					// the first two.
					_model.ClientUsageChanged += OnClientUsageChanged;
					_model.DefaultBehaviourChanged += OnDefaultBehaviourChanged;
					_model.NumberOfInstancesChanged += OnNumberOfInstancesChanged;
					_model.ScalingFactorChanged += OnScalingFactorChanged;

					_ttv.Model = _model;

					_ttv.ExpandAll();
				}
			}
			catch (Exception e)
			{
				// Failures are reported to the user and not rethrown; the finally still ends the
				// view update, restores the cursor and finishes the progress callback.
				APEnvironment.MessageService.Error(
					string.Format(Strings.FillVisualizationsViewProblem_Error, e.Message),
					"VisualManagerEditor_FillVisualizationsViewProblem_Error"
					);
			}
			finally
			{
				_ttv.EndUpdate();
				SetCursor(Cursors.Default);

				if (callback != null)
				{
					callback.Finish();
				}
			}
		}

		private void SetCursor(Cursor cursor)
		{
			// The cursor is set on the top-level form so the whole window shows it; a page without
			// a parent form sets its own cursor.
			Control ctrl = TopLevelControl;
			if (ctrl == null) ctrl = this;
			ctrl.Cursor = cursor;
		}

		private void DetachFromModel()
		{
			// Only the client-usage and default-behaviour handlers are removed; the instance-count
			// and scaling-factor handlers stay until DoReload drops the model.
			if (_model != null)
			{
				_model.ClientUsageChanged -= OnClientUsageChanged;
				_model.DefaultBehaviourChanged -= OnDefaultBehaviourChanged;
			}
		}

		private void OnDefaultBehaviourChanged(InstantiationEditorNodeDefaultBehaviour node, IVisualizationClientsReference client)
		{
			if (GetInstantiationObject(true) != null)
			{
				// The node's current default setting for this client is read back and recorded as
				// an action; if no writable storage is found, the reload replaces the model.
				PerformUndoAction(new SetDefaultBehaviourForClientUndoAction(this, client, node.IsUsingDefaultForClientType(client)));
			}
			else
			{
				DoReload();
			}
		}

		private void OnClientUsageChanged(InstantiationEditorNodeVisualization node, IVisualizationClientsReference client, bool bDefaultBehaviourChanging, bool bUseDefaultNow)
		{
			if (GetInstantiationObject(true) != null)
			{
				try
				{
					// Both steps go into one compound action, so a single undo reverts the default
					// change and the explicit behaviour together.
					_undoMgr.BeginCompoundAction("ClientUsageChange"); // not localized because is special undo operation

					_ttv.BeginUpdate();

					// When the explicit change also switches the client off its default, that
					// switch is recorded before the explicit behaviour.
					if (bDefaultBehaviourChanging)
					{
						PerformUndoAction(new SetDefaultBehaviourForClientUndoAction(this, client, bUseDefaultNow));
					}

					PerformUndoAction(
						new SetExplicitClientBehaviourUndoAction(
							this,
							client,
							node.VisualizationIdentification,
							node.GetBehaviourForClient(client)
						)
					);
				}
				finally
				{
					_ttv.EndUpdate();
					// The compound action is closed in the finally so the undo manager is not left
					// open when an action throws.
					_undoMgr.EndCompoundAction();
				}
			}
			else
			{
				DoReload();
			}
		}

		private void OnNumberOfInstancesChanged(InstantiationEditorNodeVisualization node, int nInstancesNew)
		{
			if (GetInstantiationObject(true) != null)
			{
				// The new instance count becomes an undoable action keyed by the node's
				// visualization identification.
				PerformUndoAction(
					new SetNumberOfInstancesUndoAction(
						this,
						node.VisualizationIdentification,
						nInstancesNew
					)
				);
			}
			else
			{
				DoReload();
			}
		}

		private void OnScalingFactorChanged(InstantiationEditorNodeVisualization node, int iScalingFactorNew)
		{
			if (GetInstantiationObject(true) != null)
			{
				// The new scaling factor is recorded the same way as the instance count.
				PerformUndoAction(
					new SetScalingFactorUndoAction(
						this,
						node.VisualizationIdentification,
						iScalingFactorNew
					)
				);
			}
			else
			{
				DoReload();
			}
		}

		/// <summary>
		/// For the client in column 1, sets every visualization under the grouping node at child
		/// index 1 that is missing from the used list to Never, in one compound undo step. Matched
		/// entries are removed from the caller's list, so the list is changed by this call.
		/// </summary>
		public void DeactivateUnusedVisualizations(System.Collections.Generic.IList<IVisualObjectId> ListUsedVisus)
		{
			if (ListUsedVisus == null)
			{
				throw new ArgumentNullException(nameof(ListUsedVisus));
			}

			if (GetInstantiationObject(true) != null)
			{
				try
				{
					_undoMgr.BeginCompoundAction("CommandDeactivateUnusedVisualizations"); // not localized because is special undo operation
					_ttv.BeginUpdate();
					bool bDefaultBehaviourChanging = false;
					// Column 1 is the only client column this command acts on, matching the column
					// that offers the context menu.
					IVisualizationClientsReference client = _model.GetClientByColumnn(1);
					
					//Look in every useable Visualization (useable means: "within a project". The model can find different visualizations
					//that are no helpers, library elements or something, because those are found in a totally different way.
					if (_model.Sentinel.GetChild(1) is InstantiationEditorNodeGrouping)
					{
						// Only child index 1 of the sentinel is scanned, and only when it is a
						// grouping node; other top-level children are left unchanged.
						InstantiationEditorNodeGrouping nodeGroup = _model.Sentinel.GetChild(1) as InstantiationEditorNodeGrouping;
						if (nodeGroup.HasChildren)
						{
							for (int iChild = 0; iChild < nodeGroup.ChildCount; iChild++)
							{
								GetInformationOfNodeAndReact(nodeGroup.GetChild(iChild) as InstantiationEditorNodeBase, ListUsedVisus, ref bDefaultBehaviourChanging, client);
							}
						}
					}
					//When new explicit behaviour was set for a visualization, then the default must be set to false for the client
					if (bDefaultBehaviourChanging && _model.UseDefaultForClientType(client))
					{
						PerformUndoAction(new SetDefaultBehaviourForClientUndoAction(this,client,false));
					}
				}
				finally
				{
					_ttv.EndUpdate();
					_undoMgr.EndCompoundAction();
				}
			}
			else
			{
				DoReload();
			}
		}

		/// <summary>
		/// Walks the tree recursively: visualization nodes are compared with the used list, library
		/// nodes are descended into, and any other node type is ignored. The flag is only ever set
		/// to true, so after the walk it tells whether any visualization anywhere was set to Never.
		/// </summary>
		private void GetInformationOfNodeAndReact(InstantiationEditorNodeBase node, IList<IVisualObjectId> ListUsedVisus, ref bool bDefaultBehaviourChanging, IVisualizationClientsReference client)
		{
			if (node is InstantiationEditorNodeVisualization)
			{
				InstantiationEditorNodeVisualization nodeVis = node as InstantiationEditorNodeVisualization;
				// Only identifications of type IVisualObjectIdentification2 carry the object guid
				// and library name used for matching; others are left unchanged.
				if (nodeVis.VisualizationIdentification is IVisualObjectIdentification2)
				{
					IVisualObjectIdentification2 VisuObjIdent = nodeVis.VisualizationIdentification as IVisualObjectIdentification2;
					Guid guidNodeObjectGuid = VisuObjIdent.ObjectGuid;
					string sNodeLibraryDisplayName = VisuObjIdent.LibraryDisplayName;
					if (ReactToInformationOfNode(node, ListUsedVisus, guidNodeObjectGuid, sNodeLibraryDisplayName, VisuObjIdent, client))
					{
						//If the changes have been made, the boolean must be trued for later handling the default behaviour
						bDefaultBehaviourChanging = true;
						return;
					}
				}
			}
			else if (node is InstantiationEditorNodeLibrary)
			{
				InstantiationEditorNodeLibrary nodeLib = node as InstantiationEditorNodeLibrary;
				if (nodeLib.HasChildren)
				{
					for (int iChild = 0; iChild < nodeLib.ChildCount; iChild++)
					{
						GetInformationOfNodeAndReact(nodeLib.GetChild(iChild) as InstantiationEditorNodeBase, ListUsedVisus, ref bDefaultBehaviourChanging, client);
					}
				}
			}
		}

		/// <summary>
		/// A node matches a used entry when both the object guid and the library name agree; the
		/// name of a used entry is its project's Id for a library project and empty otherwise.
		/// Example: list [G1 in project, G2 in library X], node G2/X matches at index 1 and the
		/// list becomes [G1]; node G3 finds no match, is set to Never, and true is returned.
		/// </summary>
		private bool ReactToInformationOfNode(InstantiationEditorNodeBase node, IList<IVisualObjectId> ListUsedVisus, Guid NodeObjectGuid, string NodeLibraryDisplayName, IVisualObjectIdentification2 NodeVisuObjIdent, IVisualizationClientsReference client)
		{
			bool bNodeInUse = false;
			bool bDefaultBehaviourChanging = false;
			
			//Go through every visualization used in the project and compare identification data
			for (int i = 0; i < ListUsedVisus.Count; i++)
			{

				if (ListUsedVisus[i].VisualObject == NodeObjectGuid)
				{
					IProject ProjectWithNameFound;
					ProjectWithNameFound = APEnvironment.Engine.Projects.GetProjectByHandle(ListUsedVisus[i].ProjectHandle);
					if (ProjectWithNameFound == null)
					{
						// An unknown project handle aborts the whole command; actions already done
						// stay in the compound action closed by the caller's finally.
						throw new InvalidOperationException(string.Format(Strings.VisuManager_InstantiationPage_Error, ListUsedVisus[i].ProjectHandle));
					}
					string sCurrentProjectLibName = ProjectWithNameFound.Library ? ProjectWithNameFound.Id : string.Empty;
					//True if the object guid exists, and the display name of the project
					if (sCurrentProjectLibName == NodeLibraryDisplayName)
					{
						//If exact identification can be found, the visualization is in use
						bNodeInUse = true;
						//Remove the found identification object because it's already in use (there can be several same objects,
						//so when one is found, it has to be removed)
						ListUsedVisus.RemoveAt(i);
						// Breaking right after RemoveAt consumes exactly one used entry per node
						// and keeps the shifted indexes from being read.
						break;
					}
				}
			}
				
			//If the visualization is not used, set the client behaviour to never instantiate it
			if (!bNodeInUse)
			{
				// The explicit Never is recorded as an undoable action against the node's
				// identification for this client.
				PerformUndoAction(new SetExplicitClientBehaviourUndoAction(this, client, NodeVisuObjIdent, VisualizationClientInstantiationBehaviour.Never));
				bDefaultBehaviourChanging = true;
			}
			return bDefaultBehaviourChanging;
		}

		/// <summary>
		/// For modification, missing storage is created on demand; for reading the result may be
		/// null even when the manager object exists. It is null whenever no manager object is
		/// available.
		/// </summary>
		internal IVisualizationClientInstantiationStorage GetInstantiationObject(bool bToModify)
		{
			IVisualManagerObject3 vis = GetManagerObject(bToModify);

			if (vis == null)
				return null;

			if (vis.VisualizationInstantiationStorage == null & bToModify)
				vis.CreateVisualizationInstantiationStorage();

			return vis.VisualizationInstantiationStorage;
		}

		#region used by actions
		/// <summary>
		/// These methods are called by the undo actions to push values back into the model; they
		/// require a model to exist.
		/// </summary>
		internal void RefreshDefaultBehaviour(IVisualizationClientsReference client, bool bUseDefaultNow)
		{
			_model.RefreshDefaultBehaviour(client, bUseDefaultNow);
		}

		internal void RefreshNode(IVisualObjectIdentification visuId, IVisualizationClientsReference client, VisualizationClientInstantiationBehaviour newBehaviour)
		{
			_model.RefreshNode(visuId, client, newBehaviour);
		}

		internal void RefreshNumberOfInstances(IVisualObjectIdentification visuId, int nInstances)
		{
			_model.RefreshNumberOfInstances(visuId, nInstances);
		}

		internal void RefreshScalingFactor(IVisualObjectIdentification visuId, int iScalingFactor)
		{
			_model.RefreshScalingFactor(visuId, iScalingFactor);
		}
		#endregion

		/// <summary>
		/// Returns null when the parent editor supplies no meta object or when its object is not an
		/// IVisualManagerObject3.
		/// </summary>
		private IVisualManagerObject3 GetManagerObject(bool bToModify)
		{
			IMetaObject metaObj;
			if (bToModify)
			{
				metaObj = _parentEditor.GetObjectToModify();
			}
			else
			{
				metaObj = _parentEditor.GetObjectToRead();
			}
			if (metaObj == null)
			{
				return null;
			}
			return metaObj.Object as IVisualManagerObject3;
		}

		/// <summary>
		/// Marks the page as changed, applies the action through its Redo for the first execution
		/// and only then records it; an action whose Redo throws is not recorded.
		/// </summary>
		private void PerformUndoAction(AbstractUndoAction action)
		{
			System.Diagnostics.Debug.Assert(action != null);
			_bChangesDone = true;

			try
			{
				_ttv.BeginUpdate();
				action.Redo();
				_undoMgr.AddAction(action);
			}
			finally
			{
				_ttv.EndUpdate();
			}
		}

		#region IVisualManagerEditorPageNotifySaving Members
		public void Saving(bool bCommit)
		{
			// Storage is written back only on a committing save after changes were made through
			// PerformUndoAction; errors are shown, not rethrown.
			if (bCommit && _bChangesDone)
			{
				IVisualizationClientInstantiationStorage storage = GetInstantiationObject(true);
				System.Diagnostics.Debug.Assert(storage != null);

				IProgressCallback callback = null;
				try
				{
					SetCursor(Cursors.WaitCursor);

					storage.UpdateEntries();
				}
				catch (Exception e)
				{
					APEnvironment.MessageService.Error(
						e.Message,
						"VisualManagerEditor_InstantiationSaving_Error" // not localized because is error that should not occur
					);
				}
				finally
				{
					if (callback != null)
					{
						callback.Finish();
					}

					SetCursor(Cursors.Default);
				}
			}
		}
		#endregion

		/// <summary>
		/// Provides support for the context menu which contains some common commands.
		/// </summary>
		private void _ttv_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The context menu opens only on a right click while the focused cell is in column 1,
			// at the mouse position in page coordinates.
			if (e.Button == MouseButtons.Right)
			{
				int nFocusedCol = 0;
				_ttv.GetFocusedNode(out nFocusedCol);
				if (nFocusedCol == 1)
				{
					APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, this, this.PointToClient(System.Windows.Forms.Control.MousePosition));
				}
			}
		}

		#region Designer Code
		protected override void Dispose(bool disposing)
		{
			// Designer components are disposed only on explicit disposal, not from a finalizer.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstantiationEditorPage));
			this._ttv = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.SuspendLayout();
			// 
			// _ttv
			// 
			this._ttv.AllowColumnReorder = false;
			this._ttv.AutoRestoreSelection = false;
			this._ttv.BackColor = System.Drawing.SystemColors.Window;
			this._ttv.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttv.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this._ttv, "_ttv");
			this._ttv.DoNotShrinkColumnsAutomatically = true;
			this._ttv.ForceFocusOnClick = false;
			this._ttv.GridLines = true;
			this._ttv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._ttv.ImmediateEdit = true;
			this._ttv.Indent = 20;
			this._ttv.KeepColumnWidthsAdjusted = true;
			this._ttv.Model = null;
			this._ttv.MultiSelect = false;
			this._ttv.Name = "_ttv";
			this._ttv.NoSearchStrings = false;
			this._ttv.OnlyWhenFocused = false;
			this._ttv.OpenEditOnDblClk = true;
			this._ttv.ReadOnly = false;
			this._ttv.Scrollable = true;
			this._ttv.ShowLines = false;
			this._ttv.ShowPlusMinus = true;
			this._ttv.ShowRootLines = true;
			this._ttv.ToggleOnDblClk = false;
			this._ttv.MouseUp += new System.Windows.Forms.MouseEventHandler(this._ttv_MouseUp);
			// 
			// InstantiationEditorPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._ttv);
			this.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.Name = "InstantiationEditorPage";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
		}
		#endregion

		private readonly IUndoManager _undoMgr;
		private readonly IEditor _parentEditor;

		/// <summary>
		/// Set by PerformUndoAction and cleared by DoReload; undoing does not clear it, so Saving
		/// may still write after all edits were undone.
		/// </summary>
		private bool _bChangesDone;
		/// <summary>
		/// Null until the first DoReload, and stays null while no manager object can be read.
		/// </summary>
		private InstantiationEditorModel _model;
		private InstantiationEventWatcher _eventWatcher;

		private System.ComponentModel.IContainer components;
		private TreeTableView _ttv;
	}
}
