/*
 * Supplies a view factory and an editor view for a remote target visualization object, whose one
 * editable setting is the start visualization name held in a text box. The factory accepts any
 * type assignable to IRemoteTargetVisualizationObject and creates a fresh editor. The host calls
 * SetObject, then Reload, which fills the text box from a copy obtained through the object
 * manager. Edits typed in the box, or picked through the input-assistant button, go into a
 * modifiable copy, which Save hands back to the object manager before dropping it. One cached meta
 * object serves both the reading and the modifying paths. The reload and save flags keep text
 * changes made by Reload from being written back, and make Reload do nothing while a save runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.VisualObject;
namespace PELTELOR.ElreVia.VisualManagerEditor
{
    #region class RemoteTargetVisualizationViewFactory

  ///////////////////////////////////////////////////////////////////////////////////////////////////////////
  //
  //
  ///\brief Factory class to manufacture instances of {@link PELTELOR.ElreVia.VisualManagerEditor.RemoteTargetVisualizationEditor}
  ///\ingroup visual
  [TypeGuid("{390EDF36-15F7-46FA-8B8A-7006C3025AA2}")]
  public class RemoteTargetVisualizationViewFactory : IModelessEditorViewFactory, IEditorViewFactory
  {
    #region interface IEditorViewFactory

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    ///\brief See {@link PELTELOR.ElreVia.Core.Views.IEditorViewFactory.Create()}
    //
    public IEditorView Create()
    {
      // Each call returns a new editor with no object set; SetObject has to follow before it can
      // load anything.
      return new RemoteTargetVisualizationEditor();
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    ///\brief See {@link PELTELOR.ElreVia.Core.Views.IEditorViewFactory.AcceptsObjectType()}
    //
    public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
    {
      // Only the main object type decides acceptance; embedded object types are ignored.
      return typeof(IRemoteTargetVisualizationObject).IsAssignableFrom(objectType);
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    ///\brief See {@link PELTELOR.ElreVia.Core.Views.IEditorViewFactory.LargeIcon}
    //
    public System.Drawing.Icon LargeIcon    { get { return SmallIcon; } }

    #endregion interface IEditorViewFactory

    #region interface IViewFactory

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    ///\brief See {@link PELTELOR.ElreVia.Core.Views.IViewFactory.Description}
    //
    public string Description   { get { return Strings.RemoteTargetVisualizationEditor_Description; } }

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    ///\brief See {@link PELTELOR.ElreVia.Core.Views.IViewFactory.Name}
    //
    public string Name          { get { return Strings.RemoteTargetVisualization_Name; } }

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    ///\brief See {@link PELTELOR.ElreVia.Core.Views.IViewFactory.SmallIcon}
    //
    public System.Drawing.Icon SmallIcon
    {
      get
      {
        // The icon is fetched again from the embedded resource on every read.
        System.Drawing.Icon guiIcon = ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualManagerEditor.Resources.HMITargetVisualizationSmall.ico");
        return guiIcon;
      }
    }

    #endregion interface IViewFactory
  }

  #endregion class RemoteTargetVisualizationViewFactory

  #region class RemoteTargetVisualizationEditor

  ///////////////////////////////////////////////////////////////////////////////////////////////////////////
  //
  //
  /// \brief  Editor to edit settings for the remote target visualization object.
  ///\ingroup visual
  [TypeGuid("{BFF818F1-7B55-4918-A175-AB00BC7919EF}")]
  public class RemoteTargetVisualizationEditor : System.Windows.Forms.UserControl, IEditor, IEditorView, IView
  {
    #region fields

    /// <summary>
    /// Cached meta object, holding either a read copy or a modify copy. It is cleared by SetObject,
    /// by Save after writing, and by Reload when something was already cached.
    /// </summary>
    private IMetaObject                   _metaObject;
    private int                           _nProjectHandle;
    private Guid                          _objectGuid;

    /// <summary>
    /// Reentrancy flags: the save flag makes Reload skip, and the reload flag stops the
    /// text-changed handler from writing.
    /// </summary>
    private bool                          _bDuringSave;
    private bool                          _bDuringReload;

    private System.Windows.Forms.Panel    _panelAll;
    private System.Windows.Forms.Button   _btStartVisu;
    private System.Windows.Forms.TextBox  _tbStartVisu;
    private System.Windows.Forms.Label    _lbStartVisu;

    #endregion fields

    #region constructor / destructor

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    /// <summary>Constructor</summary>
    public RemoteTargetVisualizationEditor()
    {
      InitializeComponent();
    }

    #endregion constructor / destructor
    
		#region interface IEditorView

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Views.IEditorView.ProjectHandle"/></summary>
        public int ProjectHandle        
		{ 
			get { return _nProjectHandle; }
		}

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Views.IEditorView.ObjectGuid"/></summary>
        public Guid ObjectGuid          
		{
      get { return _objectGuid; }
		}

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Views.IEditorView.SetObject"/></summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
    {
      // Dropping the cache makes the next access fetch the newly assigned object.
      _metaObject     = null;
      _nProjectHandle = nProjectHandle;
      _objectGuid     = objectGuid;
    }

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Views.IEditorView.Reload"/></summary>
        public void Reload()
    {
      // A Reload that arrives while Save is running is skipped entirely.
      if (!_bDuringSave)
      {
        try
        {
          // Set before the text box is filled, so the TextChanged event this raises is not taken
          // as a user edit.
          _bDuringReload = true;

          // With nothing cached, a read copy is fetched now and reused by the load below. With a
          // copy cached, it must not be a modify copy; it is dropped so the load fetches a fresh
          // one.
          if (_metaObject == null)
          {
            GetObjectToRead();
          }
          else
          {
            Debug.Assert(!_metaObject.IsToModify);
            _metaObject = null;
          }

          LoadRemoteTargetVisualizationObject();
        }
        finally
        {
          _bDuringReload = false;
        }
      }
    }
    #endregion interface IEditorView

    #region else
    private IRemoteTargetVisualizationViewSettings ViewSettingsToRead
    {
      get
      {
        IMetaObject metaObject = this.GetObjectToRead();
        Debug.Assert(metaObject != null);
        // Returns the settings of whatever is cached, which after an edit is the modify copy. The
        // cast assumes the object type the factory accepts.
        return ((IRemoteTargetVisualizationObject)metaObject.Object).ViewSettings;
      }
    }

    private IRemoteTargetVisualizationViewSettings ViewSettingsToModify
    {
      get
      {

        // Null means the settings cannot be modified. That covers both the object manager
        // returning no object and any exception on the way, and callers treat it as a refusal.
        try
        {
        IMetaObject metaObject = this.GetObjectToModify();
        if (metaObject != null)
        {
          return ((IRemoteTargetVisualizationObject)metaObject.Object).ViewSettings;
        }
          return null;
      }
        catch
        {
          return null;
        }
    }
    }

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    /// <summary>Load the settings and display.</summary>
    private void LoadRemoteTargetVisualizationObject()
    {

      IRemoteTargetVisualizationViewSettings settings = ViewSettingsToRead;
      if (settings != null)
      {
        // If there are no settings, the text box keeps its current text.
        this._tbStartVisu.Text = settings.StartVisu;
      }

    }

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Views.IEditorView.Save"/></summary>
        public void Save(bool bCommit)
    {
      try
      {
        _bDuringSave = true;

        // Only a modify copy is written back, with bCommit passed through, and the cache is then
        // cleared. A cached read copy is left in place and nothing is saved.
        if (_metaObject != null && _metaObject.IsToModify)
        {
          APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this);
          _metaObject = null;
        }
      }
      finally
      {
        _bDuringSave = false;
      }
    }

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Views.IEditorView.GetObjectToRead"/></summary>
        public IMetaObject GetObjectToRead()
    {
      // Fetches lazily, and returns the cached object even when it is a modify copy.
      if (_metaObject == null)
      {
        _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
      }

      return _metaObject;
    }

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Views.IEditorView.GetObjectToModify"/></summary>
        public IMetaObject GetObjectToModify()
    {
      try
      {
      // Reuses a cached modify copy. Otherwise a fresh modify copy replaces the cache, read copy
      // included. If the fetch throws, the result is null and the cache is left as it was.
      if (_metaObject != null && _metaObject.IsToModify)
      {
        return _metaObject;
      }

      _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
      return _metaObject;
    }
      catch
      {
        return null;
      }
    }
    #endregion  else

    #region interface IEditor
    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    /// <summary>implements <see cref="PELTELOR.ElreVia.Core.Objects.IEditor.Editor"/></summary>
        public IEditor Editor
    {
      get { return this; }
    } 

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Objects.IEditor.Mark"/></summary>
        public void Mark(long nPosition, int nLength, object tag)
    {}

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Objects.IEditor.UnmarkAll"/></summary>
		public void UnmarkAll(object tag)
	  {}

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Objects.IEditor.Select"/></summary>
        public void Select(long nPosition, int nLength)
    {
        // Decodes the position through a visual source position object. Only visu client position
        // 0, which stands for the start visualization box, is acted on: the box gets focus with
        // all its text selected. The length argument and every other position are ignored.
        IVisualSourcePosition12 pos = APEnvironment.CreateVisualSourcePosition() as IVisualSourcePosition12;
        if (pos != null)
        {
            pos.Position = nPosition;

            if (pos.IsVisuClientPosition && pos.VisuClientPosition == 0)
            {
                this.ActiveControl = _tbStartVisu;
                _tbStartVisu.Focus();
                _tbStartVisu.SelectAll();
            }
        }
    }

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Objects.IEditor.GetSelection"/></summary>
        public void GetSelection(out long nPosition, out int nLength)
    {
      // Reports position 0 with length 0 unless the start visualization box is the active control.
      // In that case it reports the encoded client position 0 and the box's full text length,
      // matching what Select accepts.
      nLength = 0;
      nPosition = 0L;
        
        IVisualSourcePosition12 pos = APEnvironment.CreateVisualSourcePosition() as IVisualSourcePosition12;
        if (pos != null)
        {
            pos.IsVisuClientPosition = true;

            if (this.ActiveControl == this._tbStartVisu)
            {
                pos.VisuClientPosition = 0;
                nPosition = pos.Position;
                nLength = _tbStartVisu.Text.Length;
            }

        }
      
    }

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Objects.IEditor.ComparePositions"/></summary>
        public int ComparePositions(long nPosition1, long nPosition2)
    {
      // Every pair of positions compares as equal.
      return 0;
    } 

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Objects.IEditor.CanExecuteStandardCommand"/></summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
	  {
		  // No standard command is enabled for this view, and ExecuteStandardCommand below does
		  // nothing.
		  return false;
	  }

    #endregion

    #region interface IView

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    /// <summary>implements <see cref="PELTELOR.ElreVia.Core.Views.IView.Panes"/></summary>
        public Control[] Panes
    {
      // The view has no extra panes.
      get { return null; }
    }

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Views.IView.Control"/></summary>
		public Control Control
	  {
		  get { return this; }
	  }

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Views.IView.LargeIcon"/></summary>
        public System.Drawing.Icon LargeIcon
    {
      get { return SmallIcon; }
    }

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Views.IView.Description"/></summary>
		public string Description
	  {
		  // The description is the object's full name; the caption below is its short stub name.
		  // Both are looked up on each read.
		  get { return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid); }
	  }

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Views.IView.Caption"/></summary>
        public string Caption
    {
      get
      {
            return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name;
      }
    }

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Views.IView.DefaultDockingPosition"/></summary>
		public DockingPosition DefaultDockingPosition
	  {
      // Floating is both the default and the only possible docking position.
      get { return DockingPosition.Floating; }
	  }

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Views.IView.ExecuteStandardCommand"/></summary>
		public void ExecuteStandardCommand(Guid commandGuid)
	  {
	  }

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Views.IView.SmallIcon"/></summary>
        public System.Drawing.Icon SmallIcon
    {
      get
      {
        System.Drawing.Icon guiIcon = ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualManagerEditor.Resources.HMITargetVisualizationSmall.ico");
        return guiIcon;
      }
    }

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>implements <see cref="PELTELOR.ElreVia.Core.Views.IView.PossibleDockingPositions"/></summary>
		public DockingPosition PossibleDockingPositions
	  {
      get { return DockingPosition.Floating; 
	  }
    }
    #endregion interface IView

    #region UserControl overrides

    ///////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //
    //
    /// <summary>See base documentation and explicit interface documentation.</summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
    }

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>invokes base method</summary>
		protected override void OnHandleDestroyed(EventArgs e)
	  {
		  base.OnHandleDestroyed (e);
	  }

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>see Control.Equals</summary>
		public override bool Equals(object obj)
	  {
		  // Two editors are equal when they show the same object, identified by project handle and
		  // object guid. Any other argument, including null, is unequal.
		  RemoteTargetVisualizationEditor editor = obj as RemoteTargetVisualizationEditor;
		  if (editor == null)
		  {
			  return false;
		  }

		  return this._nProjectHandle == editor._nProjectHandle && this._objectGuid == editor._objectGuid;
	  }

		///////////////////////////////////////////////////////////////////////////////////////////////////////////
		//
		//
		/// <summary>see Control.GetHashCode</summary>
		public override int GetHashCode()
	  {
		  // XOR of the two hashes, consistent with Equals: editors on the same object hash alike.
		  return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
	  }
    #endregion UserControl overrides

    #region private functions

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteTargetVisualizationEditor));
      this._panelAll = new System.Windows.Forms.Panel();
      this._btStartVisu = new System.Windows.Forms.Button();
      this._tbStartVisu = new System.Windows.Forms.TextBox();
      this._lbStartVisu = new System.Windows.Forms.Label();
      this._panelAll.SuspendLayout();
      this.SuspendLayout();
      // 
      // _panelAll
      // 
      resources.ApplyResources(this._panelAll, "_panelAll");
      this._panelAll.Controls.Add(this._btStartVisu);
      this._panelAll.Controls.Add(this._tbStartVisu);
      this._panelAll.Controls.Add(this._lbStartVisu);
      this._panelAll.Name = "_panelAll";
      // 
      // _btStartVisu
      // 
      resources.ApplyResources(this._btStartVisu, "_btStartVisu");
      this._btStartVisu.Name = "_btStartVisu";
      this._btStartVisu.UseVisualStyleBackColor = true;
      this._btStartVisu.Click += new System.EventHandler(this._btStartVisu_Click);
      // 
      // _tbStartVisu
      // 
      resources.ApplyResources(this._tbStartVisu, "_tbStartVisu");
      this._tbStartVisu.Name = "_tbStartVisu";
      this._tbStartVisu.TextChanged += new System.EventHandler(this._tbStartVisu_TextChanged);
      // 
      // _lbStartVisu
      // 
      resources.ApplyResources(this._lbStartVisu, "_lbStartVisu");
      this._lbStartVisu.Name = "_lbStartVisu";
      // 
      // RemoteTargetVisualizationEditor
      // 
      this.Controls.Add(this._panelAll);
      resources.ApplyResources(this, "$this");
      this.Name = "RemoteTargetVisualizationEditor";
      this._panelAll.ResumeLayout(false);
      this._panelAll.PerformLayout();
      this.ResumeLayout(false);

    } 


    private void _tbStartVisu_TextChanged(object sender, EventArgs e)
    {     
        
        // Text assigned by Reload is display only and is not written back.
        if (_bDuringReload) return;
        
        IRemoteTargetVisualizationViewSettings settingsToRead = ViewSettingsToRead;
        // Writes only when the box differs from the stored value. After the first edit the cached
        // copy is the modify copy, so the comparison is against the latest edit. For example,
        // stored "Main" and typed "Main2" writes "Main2", and the next keystroke compares against
        // "Main2".
        if (settingsToRead != null && settingsToRead.StartVisu != _tbStartVisu.Text)
        {
            IRemoteTargetVisualizationViewSettings settings = ViewSettingsToModify;
            if (settings == null)
            { //  couldn't get to modify: then set text back
                // Reverting the box raises TextChanged again, but the text then equals the stored
                // value, so the handler stops there.
                _tbStartVisu.Text = settingsToRead.StartVisu;
                return;
            }
            settings.StartVisu = _tbStartVisu.Text;
        }
    }

    private void _btStartVisu_Click(object sender, EventArgs e)
    {
        try
        {
            IMetaObject metaObject = this.GetObjectToRead();
            // Visualizations are offered from the object's parent, so a parent guid is expected.
            Debug.Assert(metaObject != null && metaObject.ParentObjectGuid != Guid.Empty);

            string stSelection = Utilities.SelectStartVisualizationByInputAssistant(this._nProjectHandle, metaObject.ParentObjectGuid, this);
            // A null selection or an unchanged name does nothing. The box and settings change only
            // when a modify copy is obtained. Setting Text first raises TextChanged, which already
            // stores the value; the assignment after it repeats the same name. Exceptions are
            // swallowed, so a failed pick leaves the editor unchanged.
            if (stSelection != null && stSelection != _tbStartVisu.Text)
            {
                IRemoteTargetVisualizationViewSettings settings = ViewSettingsToModify;
                if (settings != null)
                {
                    _tbStartVisu.Text = stSelection;
                    settings.StartVisu = stSelection;
                }
            }
        }
        catch
        {
        }
    }

    #endregion private functions
  }

  #endregion class RemoteTargetVisualizationEditor
}
