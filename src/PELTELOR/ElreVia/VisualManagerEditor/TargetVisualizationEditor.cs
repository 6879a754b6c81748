/*
 * A WinForms editor page that shows and edits the target-visualization view settings of one object
 * held by APEnvironment.ObjectMgr. SetObject stores the project handle and object guid, and Reload
 * fetches a read copy and fills the controls while _bDuringReload is set, so the change handlers
 * do not write back. Each handler compares its control with the read settings; only on a
 * difference does it ask for a modifiable copy and write to it, putting the control back when that
 * copy cannot be had. Save returns the modified object to the object manager and drops the cached
 * copy, so the next access fetches it again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
	/// <summary>
	/// Editor control for one target visualization object; it serves as both the editor and the
	/// docked view that shows it.
	/// </summary>
	[TypeGuid("{4C4922FD-0031-48d6-AE0A-EDACAA062BD0}")]
	// TargetVisualization
	[AssociatedOnlineHelpTopic( "core_visualization.chm::/_visu_obj_targetvisu.htm" )]
	// TargetVisualization
	[AssociatedOnlineHelpTopic( "core_Visualization.chm::/Target_Visualization.htm" )]
	// TargetVisualization
	[AssociatedOnlineHelpTopic( "ELREVIA.chm::/Target-Visualization.htm" )]
	public class TargetVisualizationEditor : System.Windows.Forms.UserControl, IEditor, IEditorView, IView
	{
		#region members

		/// <summary>
		/// Cached object, either a read copy or a modifiable one; null means the next accessor
		/// fetches it again from the object manager.
		/// </summary>
		private IMetaObject _metaObject = null;
		/// <summary>
		/// Stays -1 until SetObject is called.
		/// </summary>
		private int _nProjectHandle = -1;
		private Guid _objectGuid = Guid.Empty;
		/// <summary>
		/// Set while Save hands the object to the object manager, so a Reload that arrives during
		/// that call returns at once.
		/// </summary>
		bool _bDuringSave = false;
		/// <summary>
		/// Set while the controls are filled from the object, so the change events that raises do
		/// not write the loaded values back as edits.
		/// </summary>
		bool _bDuringReload = false;
		
		private System.Windows.Forms.Panel _panelAll;
		private System.Windows.Forms.Button _btStartVisu;
		private System.Windows.Forms.TextBox _tbStartVisu;
		private System.Windows.Forms.Label _lbStartVisu;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label _lbDisplayWidth;
		private System.Windows.Forms.CheckBox _cbAutoClientSize;
		private System.Windows.Forms.TextBox _tbClientWidth;
		private System.Windows.Forms.Label _lbDisplayHeight;
		private System.Windows.Forms.TextBox _tbClientHeight;
		private System.Windows.Forms.LinkLabel _llDownloadedVisus;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox _cbAntiAliasing;
		private System.Windows.Forms.ToolTip _toolTip;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.TextBox _tbUpdateRate;
		private System.Windows.Forms.Label _lbUpdateRate;
		private System.Windows.Forms.LinkLabel _llAdjustVisuTask;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox _gbInputEditor;
		private System.Windows.Forms.ComboBox _cbTargetClientType;
		private System.Windows.Forms.Label _labTargetVisu;
		private System.Windows.Forms.RadioButton _rbAnisotropic;
		private System.Windows.Forms.RadioButton _rbIsotropic;
		private System.Windows.Forms.RadioButton _rbFixed;
		private System.Windows.Forms.CheckBox _cbUseScalingOptionsForDialogs;
		private System.Windows.Forms.CheckBox _cbFillBackground;

		/// <summary>
		/// Created on the first load with the update-rate box and the adjust link. It is disposed
		/// when the window handle is destroyed.
		/// </summary>
		private VisuTaskAdjuster _taskAdjuster = null;
		
		#endregion

		#region ! c'tors


		//------------------------------------------------------------------------------
		public TargetVisualizationEditor()
		{
			InitializeComponent();
		}
		//------------------------------------------------------------------------------
		#endregion

		#region IEditor

		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		//------------------------------------------------------------------------------
		public Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}
		#endregion

		#region IEditor methods

		//------------------------------------------------------------------------------
		public void SetObject( int nProjectHandle, System.Guid objectGuid )
		{
			// Only drops the cache and stores the identity; the controls stay as they are until
			// Reload is called.
			_metaObject = null;
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;			
		}
		//------------------------------------------------------------------------------
		public void Reload()
		{
			// A reload caused by our own SetObject call in Save is ignored.
			if( _bDuringSave )
				return;

			try 
			{
				_bDuringReload = true;
				
				// A cached object is expected to be a read copy here, so reloading does not throw
				// away unsaved edits.
				if( _metaObject != null ) 
				{
					Debug.Assert( ! _metaObject.IsToModify );
					_metaObject = null;
				} 
				else 
				{
					GetObjectToRead();
				}
				// Both branches end with a fresh read copy, because ViewSettingsToRead fetches
				// again when the cache is null.
				LoadTargetVisualizationObject();
			} 
			finally 
			{
				_bDuringReload = false;
			}
		}

		//------------------------------------------------------------------------------
		public ITargetVisualizationViewSettings ViewSettingsToRead
		{
			get
			{
				// The cast assumes the stored object is an ITargetVisualizationObject.
				IMetaObject metaObject = GetObjectToRead();
				Debug.Assert( metaObject != null );
				return ( ( ITargetVisualizationObject ) metaObject.Object ).ViewSettings;
			}
		}

		//------------------------------------------------------------------------------
		public ITargetVisualizationViewSettings ViewSettingsToModify
		{
			get
			{
				// Returns null both when no modifiable copy can be had and on any exception. The
				// handlers treat null as a refused edit.
				try 
				{
					IMetaObject metaObject = GetObjectToModify();
					if( metaObject != null )
						return ( ( ITargetVisualizationObject ) metaObject.Object ).ViewSettings;
				} 
				catch 
				{
					return null;
				}
				return null;
			}
		}

		//------------------------------------------------------------------------------
		protected override void OnHandleDestroyed( EventArgs e )
		{
			base.OnHandleDestroyed ( e );
			// The adjuster is bound to controls of this page, so it is released together with the
			// window handle.
			if ( _taskAdjuster != null )
				_taskAdjuster.Dispose();
			_taskAdjuster = null;
		}
		//------------------------------------------------------------------------------
		void LoadTargetVisualizationObject()
		{
			// Both reads go through the same cached object. settings4 is null when the stored
			// settings lack the scale-type members, and then the isotropic and anisotropic buttons
			// keep their state.
			ITargetVisualizationViewSettings settings = ViewSettingsToRead;
			ITargetVisualizationViewSettings4 settings4 = ViewSettingsToRead as ITargetVisualizationViewSettings4;
			_tbStartVisu.Text = settings.StartVisu;

			// BestFit false means fixed scaling. The isotropic or anisotropic choice is applied
			// only when best fit is on.
			_rbFixed.Checked = ! settings.BestFit;
			if( settings4 != null && ! _rbFixed.Checked )
			{
				_rbIsotropic.Checked = settings4.ScaleTypeIsotropic;
				_rbAnisotropic.Checked = ! settings4.ScaleTypeIsotropic;
			}

			_cbAutoClientSize.Checked = settings.ClientSizeMode == VisualClientSizeMode.eAutoClientSize;

			_tbUpdateRate.Text = settings.UpdateRate.ToString();

			ICommonVisualizationClientViewSettings5 clientSettings5
				= settings as ICommonVisualizationClientViewSettings5;
			if( clientSettings5 != null )
			{
				_cbUseScalingOptionsForDialogs.Checked = clientSettings5.UseScalingOptionsForDialogs;
			}

			// _metaObject is not null here because ViewSettingsToRead has just filled the cache.
			if( _taskAdjuster == null )
				_taskAdjuster = new VisuTaskAdjuster( _metaObject.ProjectHandle, _metaObject.ObjectGuid, _tbUpdateRate, _llAdjustVisuTask );
			VisualizationTargetsettings targetSettings = new VisualizationTargetsettings( _metaObject );
			// When the target defines a display size, the size boxes show it, auto size is hidden
			// and forced off, and each dimension is editable only if the target does not mark it
			// read-only.
			if( targetSettings.TargetDisplaySize != Size.Empty )
			{
				_tbClientWidth.Text = settings.ClientSize.Width.ToString();
				_tbClientHeight.Text = settings.ClientSize.Height.ToString();

				_cbAutoClientSize.Checked = false;
				_cbAutoClientSize.Visible = false;

				_tbClientWidth.Enabled = ! targetSettings.TargetDisplaySizeWidthReadonly;
				_tbClientHeight.Enabled = ! targetSettings.TargetDisplaySizeHeightReadonly;
			}
			else
			{
				_cbAutoClientSize.Visible = true;
				_tbClientWidth.Text = settings.ClientSize.Width.ToString();
				_tbClientHeight.Text = settings.ClientSize.Height.ToString();

				// Applies the scaling-dependent enable rules only when the target sets no size,
				// since EnableBestFitFields itself does nothing otherwise.
				EnableBestFitFields( ! _rbFixed.Checked );
				EnableIsotropicFields( _rbIsotropic.Checked );
				_tbClientWidth.Enabled = ! _cbAutoClientSize.Checked;
				_tbClientHeight.Enabled = ! _cbAutoClientSize.Checked;
			}

			UpdateDisplaySizeLabels();

			ICommonVisualizationClientViewSettings2 settings2 = settings as ICommonVisualizationClientViewSettings2;
			if( settings2 != null )
			{
				// Anti-aliasing can be edited only if the target supports it, but it always shows
				// the stored value.
				_cbAntiAliasing.Enabled = (new VisualizationTargetsettings( _metaObject )).SupportsAntialiasingInTargetvisu;
				_cbAntiAliasing.Checked = settings2.AntiAliasing;
			}
			else
			{
				_cbAntiAliasing.Visible = false;
			}

			// NoKeyboardTarget and JoystickTarget both show as index 0 and PcKeyboard as index 1;
			// any other value also leaves index 0. The selection handler maps index 0 back to
			// NoKeyboardTarget.
			_cbTargetClientType.SelectedIndex = 0;
			ITargetVisualizationViewSettings3 settings3 = settings as ITargetVisualizationViewSettings3;


			if( settings3.ClientOperationType == eDefaultInputSetting.NoKeyboardTarget )
				_cbTargetClientType.SelectedIndex = 0;
			if( settings3.ClientOperationType == eDefaultInputSetting.PcKeyboard )
				_cbTargetClientType.SelectedIndex = 1;
			if( settings3.ClientOperationType == eDefaultInputSetting.JoystickTarget )
				_cbTargetClientType.SelectedIndex = 0;

			ITargetVisualizationViewSettings5 ts5 = settings as ITargetVisualizationViewSettings5;
			if( ts5 != null )
			{
				_cbFillBackground.Checked = ts5.FillBackground;
			}
		}

		/// <summary>
		/// The labels follow the enabled state of their text boxes, so this must run after every
		/// change to those boxes.
		/// </summary>
		private void UpdateDisplaySizeLabels()
		{
			_lbDisplayWidth.Enabled = _tbClientWidth.Enabled;
			_lbDisplayHeight.Enabled = _tbClientHeight.Enabled;
		}

		/// <summary>
		/// Takes effect only when the target sets no display size. With fixed scaling, auto size,
		/// dialog scaling and both size boxes are disabled. The size boxes are enabled only for
		/// best fit with auto size off.
		/// </summary>
		public void EnableBestFitFields( bool bBestFit )
		{
			VisualizationTargetsettings targetSettings = new VisualizationTargetsettings( _metaObject );
			if( targetSettings.TargetDisplaySize == Size.Empty )
			{
				_cbAutoClientSize.Enabled = bBestFit;
				_cbUseScalingOptionsForDialogs.Enabled = bBestFit;
				if( ! _cbAutoClientSize.Checked & bBestFit)
				{
					_tbClientWidth.Enabled = true;
					_tbClientHeight.Enabled = true;
				}
				else
				{
					_tbClientWidth.Enabled = false;
					_tbClientHeight.Enabled = false;
				}

				UpdateDisplaySizeLabels();
			}
		}

		/// <summary>
		/// Fill background is offered only for isotropic scaling.
		/// </summary>
		public void EnableIsotropicFields( bool bIso )
		{
			_cbFillBackground.Enabled = bIso;
		}

		//------------------------------------------------------------------------------
		public void Save( bool bCommit )
		{
			// Does nothing unless a modifiable copy is cached. After SetObject the cache is
			// cleared, so later reads see the stored state.
			try
			{
				_bDuringSave = true;

				if( _metaObject != null && _metaObject.IsToModify )
				{
					APEnvironment.ObjectMgr.SetObject( _metaObject, bCommit, this );
					_metaObject = null;
				}
			}
			finally
			{
				_bDuringSave = false;
			}
		}		
		
		//------------------------------------------------------------------------------
		public IMetaObject GetObjectToRead()
		{
			// Returns whatever is cached, so after an edit it returns the modifiable copy.
			// Read-versus-control comparisons then see the pending values.
			if( _metaObject == null )
			{
				_metaObject = APEnvironment.ObjectMgr.GetObjectToRead( _nProjectHandle, _objectGuid );
			}
			return _metaObject;
		}
		//------------------------------------------------------------------------------
		public IMetaObject GetObjectToModify()
		{
			try
			{
				// A cached modifiable copy is reused, so every edit between two saves goes into
				// the same object.
				if( _metaObject != null && _metaObject.IsToModify )
				{
					return _metaObject;
				}
				// Replaces a cached read copy. If the call throws, the assignment does not happen
				// and the old cache stays.
				_metaObject = APEnvironment.ObjectMgr.GetObjectToModify( _nProjectHandle, _objectGuid );
				return _metaObject;
			}
			catch
			{
				return null;
			}
		}

		//------------------------------------------------------------------------------
		public IEditor Editor
		{
			get
			{
				return this;
			}
		}

		// mark a sourceposition
		//------------------------------------------------------------------------------
		public void Mark( long nPosition, int nLength, object tag )
		{
		}
		// clear all marks
		//------------------------------------------------------------------------------
		public void UnmarkAll( object tag )
		{
		}
		// select a section
		//------------------------------------------------------------------------------
		public void Select( long nPosition, int nLength )
		{
			// Decodes the position through the visual source position object. Only the
			// start-visualization position has an effect: it focuses the start box and selects its
			// text.
			IVisualSourcePosition12 sourcePosition12 = APEnvironment.CreateVisualSourcePosition() as IVisualSourcePosition12;
			if( sourcePosition12 != null )
			{
				sourcePosition12.Position = nPosition;
				if( sourcePosition12.IsVisuClientPosition && sourcePosition12.VisuClientPosition == ( ushort ) VisuClientPosition.StartVisu )
				{
					this.ActiveControl = _tbStartVisu;
					_tbStartVisu.Focus();
					_tbStartVisu.SelectAll();
				}
			}
		}
		// get a section of selected text
		//----------------------------------------------------------------------
		public void GetSelection( out long nPosition, out int nLength )
		{
			// Reports zero position and length unless the start box has focus. In that case the
			// position is encoded from the start-visualization client position and the length is
			// the box's text length.
			nLength = 0;
			nPosition = 0;

			IVisualSourcePosition12 sourcePosition12 = APEnvironment.CreateVisualSourcePosition() as IVisualSourcePosition12;
			if( sourcePosition12 != null )
			{
				sourcePosition12.IsVisuClientPosition = true;
				if( ActiveControl == _tbStartVisu )
				{
					sourcePosition12.VisuClientPosition = ( ushort ) VisuClientPosition.StartVisu;
					nPosition = sourcePosition12.Position;
					nLength = _tbStartVisu.Text.Length;
				}
			}
		}
		// compare two positions in the object of the editor
		// needed in navigation history to remove doublings
		//----------------------------------------------------------------------
		public int ComparePositions( long nPosition1, long nPosition2 )
		{
			return 0;
		}

		// query, if standard command is supported
		//----------------------------------------------------------------------
		public bool CanExecuteStandardCommand( Guid commandGuid )
		{
			return false;
		}
		public Control[] Panes
		{
			get
			{
				// No extra panes; the editor consists of this control alone.
				return null;
			}
		}

		public Control Control
		{
			get
			{
				return this;
			}
		}

		#endregion

		#region IView
		public Icon LargeIcon
		{
			get
			{
				// The same icon serves for both sizes.
				return this.SmallIcon;
			}
		}

		public string Description
		{
			get
			{
				return APEnvironment.ObjectMgr.GetFullName( _nProjectHandle, _objectGuid );
			}
		}

		public string Caption
		{
			get
			{
				// Caption and description come from the object manager for the stored handle and
				// guid, not from the cached object.
				return APEnvironment.ObjectMgr.GetMetaObjectStub( _nProjectHandle, _objectGuid ).Name;
			}
		}
		public DockingPosition DefaultDockingPosition
		{
			get
			{
				return DockingPosition.Document;
			}
		}

		public void ExecuteStandardCommand( System.Guid commandGuid )
		{
		}

		public Icon SmallIcon
		{
			get
			{
				// Loaded from the icon resource embedded with this type.
				return APEnvironment.Engine.ResourceManager.GetIcon( GetType(), "PELTELOR.ElreVia.VisualManagerEditor.Resources.TargetVisualizationSmall.ico" );
			}
		}
		public DockingPosition PossibleDockingPositions
		{
			get
			{
				return DockingPosition.Document;
			}
		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region equals/GetHashCode

		//------------------------------------------------------------------------------
		public override bool Equals(object obj)
		{
			TargetVisualizationEditor editor = obj as TargetVisualizationEditor;
			// Two editors are equal when they edit the same object in the same project, whatever
			// control instance they are.
			return editor != null && _nProjectHandle == editor._nProjectHandle && _objectGuid == editor._objectGuid;
		}
		//------------------------------------------------------------------------------
		public override int GetHashCode()
		{
			// Combines the same two fields that Equals compares, so equal editors hash alike.
			return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
		}
		#endregion

		#region Windows generated code

		/// <summary>
		/// Designer layout. Texts, sizes and positions come from the resource file. The three
		/// scaling radio buttons share one handler, and every editable control is wired to its
		/// change handler here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TargetVisualizationEditor));
			this._panelAll = new System.Windows.Forms.Panel();
			this._gbInputEditor = new System.Windows.Forms.GroupBox();
			this._cbTargetClientType = new System.Windows.Forms.ComboBox();
			this._labTargetVisu = new System.Windows.Forms.Label();
			this._llAdjustVisuTask = new System.Windows.Forms.LinkLabel();
			this._tbUpdateRate = new System.Windows.Forms.TextBox();
			this._lbUpdateRate = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this._cbAntiAliasing = new System.Windows.Forms.CheckBox();
			this._llDownloadedVisus = new System.Windows.Forms.LinkLabel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._cbUseScalingOptionsForDialogs = new System.Windows.Forms.CheckBox();
			this._cbFillBackground = new System.Windows.Forms.CheckBox();
			this._rbFixed = new System.Windows.Forms.RadioButton();
			this._rbAnisotropic = new System.Windows.Forms.RadioButton();
			this._rbIsotropic = new System.Windows.Forms.RadioButton();
			this._lbDisplayWidth = new System.Windows.Forms.Label();
			this._cbAutoClientSize = new System.Windows.Forms.CheckBox();
			this._tbClientWidth = new System.Windows.Forms.TextBox();
			this._lbDisplayHeight = new System.Windows.Forms.Label();
			this._tbClientHeight = new System.Windows.Forms.TextBox();
			this._btStartVisu = new System.Windows.Forms.Button();
			this._tbStartVisu = new System.Windows.Forms.TextBox();
			this._lbStartVisu = new System.Windows.Forms.Label();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._panelAll.SuspendLayout();
			this._gbInputEditor.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _panelAll
			// 
			resources.ApplyResources(this._panelAll, "_panelAll");
			this._panelAll.Controls.Add(this._gbInputEditor);
			this._panelAll.Controls.Add(this._llAdjustVisuTask);
			this._panelAll.Controls.Add(this._tbUpdateRate);
			this._panelAll.Controls.Add(this._lbUpdateRate);
			this._panelAll.Controls.Add(this.groupBox2);
			this._panelAll.Controls.Add(this._llDownloadedVisus);
			this._panelAll.Controls.Add(this.groupBox1);
			this._panelAll.Controls.Add(this._btStartVisu);
			this._panelAll.Controls.Add(this._tbStartVisu);
			this._panelAll.Controls.Add(this._lbStartVisu);
			this._panelAll.Name = "_panelAll";
			// 
			// _gbInputEditor
			// 
			this._gbInputEditor.Controls.Add(this._cbTargetClientType);
			this._gbInputEditor.Controls.Add(this._labTargetVisu);
			resources.ApplyResources(this._gbInputEditor, "_gbInputEditor");
			this._gbInputEditor.Name = "_gbInputEditor";
			this._gbInputEditor.TabStop = false;
			// 
			// _cbTargetClientType
			// 
			this._cbTargetClientType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbTargetClientType.FormattingEnabled = true;
			this._cbTargetClientType.Items.AddRange(new object[] {
            resources.GetString("_cbTargetClientType.Items"),
            resources.GetString("_cbTargetClientType.Items1")});
			resources.ApplyResources(this._cbTargetClientType, "_cbTargetClientType");
			this._cbTargetClientType.Name = "_cbTargetClientType";
			this._cbTargetClientType.SelectedIndexChanged += new System.EventHandler(this._cbTargetClientType_SelectedIndexChanged);
			// 
			// _labTargetVisu
			// 
			resources.ApplyResources(this._labTargetVisu, "_labTargetVisu");
			this._labTargetVisu.Name = "_labTargetVisu";
			// 
			// _llAdjustVisuTask
			// 
			resources.ApplyResources(this._llAdjustVisuTask, "_llAdjustVisuTask");
			this._llAdjustVisuTask.Name = "_llAdjustVisuTask";
			this._llAdjustVisuTask.TabStop = true;
			// 
			// _tbUpdateRate
			// 
			resources.ApplyResources(this._tbUpdateRate, "_tbUpdateRate");
			this._tbUpdateRate.Name = "_tbUpdateRate";
			this._tbUpdateRate.TextChanged += new System.EventHandler(this._tbUpdateRate_TextChanged);
			// 
			// _lbUpdateRate
			// 
			resources.ApplyResources(this._lbUpdateRate, "_lbUpdateRate");
			this._lbUpdateRate.Name = "_lbUpdateRate";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this._cbAntiAliasing);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// _cbAntiAliasing
			// 
			resources.ApplyResources(this._cbAntiAliasing, "_cbAntiAliasing");
			this._cbAntiAliasing.Name = "_cbAntiAliasing";
			this._toolTip.SetToolTip(this._cbAntiAliasing, resources.GetString("_cbAntiAliasing.ToolTip"));
			this._cbAntiAliasing.UseVisualStyleBackColor = true;
			this._cbAntiAliasing.CheckedChanged += new System.EventHandler(this._cbAntiAliasing_CheckedChanged);
			// 
			// _llDownloadedVisus
			// 
			resources.ApplyResources(this._llDownloadedVisus, "_llDownloadedVisus");
			this._llDownloadedVisus.Name = "_llDownloadedVisus";
			this._llDownloadedVisus.TabStop = true;
			this._toolTip.SetToolTip(this._llDownloadedVisus, resources.GetString("_llDownloadedVisus.ToolTip"));
			this._llDownloadedVisus.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._llDownloadedVisus_LinkClicked);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this._cbUseScalingOptionsForDialogs);
			this.groupBox1.Controls.Add(this._cbFillBackground);
			this.groupBox1.Controls.Add(this._rbFixed);
			this.groupBox1.Controls.Add(this._rbAnisotropic);
			this.groupBox1.Controls.Add(this._rbIsotropic);
			this.groupBox1.Controls.Add(this._lbDisplayWidth);
			this.groupBox1.Controls.Add(this._cbAutoClientSize);
			this.groupBox1.Controls.Add(this._tbClientWidth);
			this.groupBox1.Controls.Add(this._lbDisplayHeight);
			this.groupBox1.Controls.Add(this._tbClientHeight);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// _cbUseScalingOptionsForDialogs
			// 
			resources.ApplyResources(this._cbUseScalingOptionsForDialogs, "_cbUseScalingOptionsForDialogs");
			this._cbUseScalingOptionsForDialogs.Name = "_cbUseScalingOptionsForDialogs";
			this._toolTip.SetToolTip(this._cbUseScalingOptionsForDialogs, resources.GetString("_cbUseScalingOptionsForDialogs.ToolTip"));
			this._cbUseScalingOptionsForDialogs.UseVisualStyleBackColor = true;
			this._cbUseScalingOptionsForDialogs.CheckedChanged += new System.EventHandler(this._cbUseScalingOptionsForDialogs_CheckedChanged);
			// 
			// _cbFillBackground
			// 
			resources.ApplyResources(this._cbFillBackground, "_cbFillBackground");
			this._cbFillBackground.Name = "_cbFillBackground";
			this._toolTip.SetToolTip(this._cbFillBackground, resources.GetString("_cbFillBackground.ToolTip"));
			this._cbFillBackground.UseVisualStyleBackColor = true;
			this._cbFillBackground.CheckedChanged += new System.EventHandler(this._cbFillBackground_CheckedChanged);
			// 
			// _rbFixed
			// 
			resources.ApplyResources(this._rbFixed, "_rbFixed");
			this._rbFixed.Name = "_rbFixed";
			this._rbFixed.TabStop = true;
			this._rbFixed.UseVisualStyleBackColor = true;
			this._rbFixed.CheckedChanged += new System.EventHandler(this.ScalingTypeRadioButtons_CheckedChanged);
			// 
			// _rbAnisotropic
			// 
			resources.ApplyResources(this._rbAnisotropic, "_rbAnisotropic");
			this._rbAnisotropic.Name = "_rbAnisotropic";
			this._rbAnisotropic.TabStop = true;
			this._rbAnisotropic.UseVisualStyleBackColor = true;
			this._rbAnisotropic.CheckedChanged += new System.EventHandler(this.ScalingTypeRadioButtons_CheckedChanged);
			// 
			// _rbIsotropic
			// 
			resources.ApplyResources(this._rbIsotropic, "_rbIsotropic");
			this._rbIsotropic.Name = "_rbIsotropic";
			this._rbIsotropic.TabStop = true;
			this._rbIsotropic.UseVisualStyleBackColor = true;
			this._rbIsotropic.CheckedChanged += new System.EventHandler(this.ScalingTypeRadioButtons_CheckedChanged);
			// 
			// _lbDisplayWidth
			// 
			resources.ApplyResources(this._lbDisplayWidth, "_lbDisplayWidth");
			this._lbDisplayWidth.Name = "_lbDisplayWidth";
			// 
			// _cbAutoClientSize
			// 
			resources.ApplyResources(this._cbAutoClientSize, "_cbAutoClientSize");
			this._cbAutoClientSize.Name = "_cbAutoClientSize";
			this._toolTip.SetToolTip(this._cbAutoClientSize, resources.GetString("_cbAutoClientSize.ToolTip"));
			this._cbAutoClientSize.UseVisualStyleBackColor = true;
			this._cbAutoClientSize.CheckedChanged += new System.EventHandler(this._cbAutoClientSize_CheckedChanged);
			// 
			// _tbClientWidth
			// 
			resources.ApplyResources(this._tbClientWidth, "_tbClientWidth");
			this._tbClientWidth.Name = "_tbClientWidth";
			this._tbClientWidth.TextChanged += new System.EventHandler(this._tbClientWidth_TextChanged);
			// 
			// _lbDisplayHeight
			// 
			resources.ApplyResources(this._lbDisplayHeight, "_lbDisplayHeight");
			this._lbDisplayHeight.Name = "_lbDisplayHeight";
			// 
			// _tbClientHeight
			// 
			resources.ApplyResources(this._tbClientHeight, "_tbClientHeight");
			this._tbClientHeight.Name = "_tbClientHeight";
			this._tbClientHeight.TextChanged += new System.EventHandler(this._tbClientHeight_TextChanged);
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
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// TargetVisualizationEditor
			// 
			this.Controls.Add(this._panelAll);
			resources.ApplyResources(this, "$this");
			this.Name = "TargetVisualizationEditor";
			this._panelAll.ResumeLayout(false);
			this._panelAll.PerformLayout();
			this._gbInputEditor.ResumeLayout(false);
			this._gbInputEditor.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void _tbStartVisu_TextChanged(object sender, System.EventArgs e)
		{
			// Fetches a modifiable copy only when the text really differs. Putting the old text
			// back raises this event again, which then finds no difference and stops.
			if( ! _bDuringReload )
			{
				ITargetVisualizationViewSettings settings = ViewSettingsToRead;
				if( settings == null )
					return;
				if( settings.StartVisu != _tbStartVisu.Text )
				{
					ITargetVisualizationViewSettings modSettings = ViewSettingsToModify;
					if( modSettings == null )
					{
						_tbStartVisu.Text = settings.StartVisu;
						return;
					}
					modSettings.StartVisu = _tbStartVisu.Text;
				}
			}
		}
		//------------------------------------------------------------------------------
		private void _btStartVisu_Click(object sender, System.EventArgs e)
		{
			try
			{
				IMetaObject parent = GetObjectToRead();
				// The start visualization is chosen from objects under the parent of this object,
				// so a parent guid is required.
				Debug.Assert( parent != null && parent.ParentObjectGuid != Guid.Empty );
				string name = Utilities.SelectStartVisualizationByInputAssistant( _nProjectHandle, parent.ParentObjectGuid, this );
				// A null or unchanged name leaves everything as it is. Setting the text raises
				// TextChanged, which already stores the name; the next line then writes the same
				// value again.
				if( name != null && name != _tbStartVisu.Text )
				{
					ITargetVisualizationViewSettings settings = ViewSettingsToModify;
					if( settings == null )
						return;
					_tbStartVisu.Text = name;
					settings.StartVisu = name;
				}
			}
			catch
			{
			}
		}
		
		//------------------------------------------------------------------------------
		private void _cbAutoClientSize_CheckedChanged(object sender, System.EventArgs e)
		{
			// The size boxes are enabled or disabled after this block even during reload, so
			// loading the checkbox also sets their state.
			if( ! _bDuringReload )
			{
				ITargetVisualizationViewSettings settings = ViewSettingsToRead;
				if( settings == null )
					return;
				if( settings.ClientSizeMode != ( _cbAutoClientSize.Checked ? VisualClientSizeMode.eAutoClientSize : VisualClientSizeMode.eClientSizeDefined ) )
				{
					ITargetVisualizationViewSettings modSettings = ViewSettingsToModify;
					if( modSettings == null )
					{
						// Putting the checkbox back raises this event again with a matching mode,
						// so no further write follows.
						_cbAutoClientSize.Checked = settings.ClientSizeMode == VisualClientSizeMode.eAutoClientSize;
					}
					else
					{
						modSettings.ClientSizeMode = _cbAutoClientSize.Checked ? VisualClientSizeMode.eAutoClientSize : VisualClientSizeMode.eClientSizeDefined;
					}
				}
			}
			
			// update control state
			_tbClientWidth.Enabled = ! _cbAutoClientSize.Checked;
			_tbClientHeight.Enabled = ! _cbAutoClientSize.Checked;
			UpdateDisplaySizeLabels();
		}
		
		//------------------------------------------------------------------------------
		private void _tbClientWidth_TextChanged(object sender, System.EventArgs e)
		{
			if( ! _bDuringReload )
			{
				ITargetVisualizationViewSettings settings = ViewSettingsToRead;
				if( settings == null )
					return;
				int value = 0;
				// Text that does not parse as an integer is ignored and shows no error; for
				// example "80x" leaves the stored width unchanged. The height is taken from the
				// modifiable copy, so a pending height edit is kept.
				if( Int32.TryParse( _tbClientWidth.Text, out value ) &&
					settings.ClientSize.Width != value )
				{
					ITargetVisualizationViewSettings modSettings = ViewSettingsToModify;
					if( modSettings == null )
					{
						_tbClientWidth.Text = settings.ClientSize.Width.ToString();
						return;
					}
					modSettings.ClientSize = new Size( value, modSettings.ClientSize.Height );
				}
			}
		}
		
		//------------------------------------------------------------------------------
		private void _tbClientHeight_TextChanged(object sender, System.EventArgs e)
		{
			if( ! _bDuringReload )
			{
				ITargetVisualizationViewSettings settings = ViewSettingsToRead;
				if( settings == null )
					return;
				int value = 0;
				// Mirrors the width handler: unparsable text is ignored, and the width is kept
				// from the modifiable copy.
				if( Int32.TryParse( _tbClientHeight.Text, out value ) &&
					settings.ClientSize.Height != value )
				{
					ITargetVisualizationViewSettings modSettings = ViewSettingsToModify;
					if( modSettings == null )
					{
						_tbClientHeight.Text = settings.ClientSize.Height.ToString();
						return;
					}
					modSettings.ClientSize = new Size( modSettings.ClientSize.Width, value );
				}
			}
		}
		//------------------------------------------------------------------------------
		private void _llDownloadedVisus_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try 
			{
				// Opens the manager editor of the parent object on its visualizations page. Any
				// failure is shown as an error message rather than thrown.
				if ( APEnvironment.ObjectMgr.ExistsObject( _nProjectHandle, _objectGuid ) )
				{
					IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub( _nProjectHandle, _objectGuid );
					Utilities.OpenVisuManagerEditorAndSelectVisualizationsPage( stub.ProjectHandle, stub.ParentObjectGuid );
				}
			}
			catch (Exception ex) 
			{
				APEnvironment.MessageService.Error( ex.Message, "VisualManagerEditor_DownloadedVisusLink_Error" );
			}
		}

		//------------------------------------------------------------------------------
		private void _cbAntiAliasing_CheckedChanged(object sender, System.EventArgs e)
		{
			if( ! _bDuringReload )
			{
				// Settings without anti-aliasing support are skipped entirely.
				ICommonVisualizationClientViewSettings2 settings = ViewSettingsToRead as ICommonVisualizationClientViewSettings2;
				if( settings == null )
					return;
				if( settings.AntiAliasing != _cbAntiAliasing.Checked )
				{
					ICommonVisualizationClientViewSettings2 modSettings = ViewSettingsToModify as ICommonVisualizationClientViewSettings2;
					if( modSettings == null )
					{
						_cbAntiAliasing.Checked = settings.AntiAliasing;
						return;
					}
					modSettings.AntiAliasing = _cbAntiAliasing.Checked;
				}
			}
		}

		private void _tbUpdateRate_TextChanged( object sender, EventArgs e )
		{
			if( _bDuringReload )
				return;

			int rate;
			// A value that does not parse or is below Common.MinimalUpdateRate_ms shows an error
			// and is not stored; for example, text "abc" is rejected. A valid value clears the
			// error. A refused edit leaves the text as typed.
			if( ! Int32.TryParse( _tbUpdateRate.Text, out rate ) || rate < Common.MinimalUpdateRate_ms )
			{
				_errorProvider.SetError( _tbUpdateRate, Strings.InvalidUpdateRateValue );
				return;
			}
			_errorProvider.SetError( _tbUpdateRate, null );

			ITargetVisualizationViewSettings settings = ViewSettingsToRead;
			if( settings == null )
				return;
			if( settings.UpdateRate != rate )
			{
				ITargetVisualizationViewSettings modSettings = ViewSettingsToModify;
				if( modSettings != null )
					modSettings.UpdateRate = rate;
			}
		}

		/// <summary>
		/// Memorize additional settings for the Target Visualization Client
		/// </summary>
		private void _cbTargetClientType_SelectedIndexChanged( object sender, EventArgs e )
		{
			if( !_bDuringReload )
			{
				// Any index other than 0 or 1, such as -1 for no selection, keeps the
				// JoystickTarget default.
				ITargetVisualizationViewSettings3 settings = ( ITargetVisualizationViewSettings3 ) ViewSettingsToRead;
				if( settings == null )
					return;

				eDefaultInputSetting setting = eDefaultInputSetting.JoystickTarget;
				if( _cbTargetClientType.SelectedIndex == 0 )
					setting = eDefaultInputSetting.NoKeyboardTarget;
				else if( _cbTargetClientType.SelectedIndex == 1 )
					setting = eDefaultInputSetting.PcKeyboard;

				if( settings.ClientOperationType != setting )
				{
					ITargetVisualizationViewSettings3 modSettings = ( ITargetVisualizationViewSettings3 ) ViewSettingsToModify;
					if( modSettings != null )
						modSettings.ClientOperationType = setting;
				}
			}
		}
		private void ScalingTypeRadioButtons_CheckedChanged( object sender, System.EventArgs e )
		{
			if( ! _bDuringReload )
			{
				// Shared by all three buttons, so one click runs it for the button being cleared
				// and for the one being checked. Both runs write the same values.
				ITargetVisualizationViewSettings4 viewSettingsToModify = ViewSettingsToModify as ITargetVisualizationViewSettings4;
				if( viewSettingsToModify == null )
				{
					// If no modifiable copy can be had, the buttons are reset from the stored
					// settings.
					ITargetVisualizationViewSettings4 viewSettingsToRead = ViewSettingsToRead as ITargetVisualizationViewSettings4;
					if( viewSettingsToRead == null )
						return;
					SetScalingTypeRadioButtonsState( viewSettingsToRead );
				}
				else
				{
					UpdateViewSettings( viewSettingsToModify );
				}
				// The dependent controls are updated in both branches, after the button state is
				// final.
				EnableBestFitFields( ! _rbFixed.Checked );
				EnableIsotropicFields( _rbIsotropic.Checked );
			}
		}

		private void UpdateViewSettings( ITargetVisualizationViewSettings4 viewSettings )
		{
			// Fixed scaling stores BestFit false and ScaleTypeIsotropic false. Isotropic stores
			// true and true. Anisotropic stores true and false.
			viewSettings.BestFit = ! _rbFixed.Checked;
			viewSettings.ScaleTypeIsotropic = _rbIsotropic.Checked;
		}

		private void SetScalingTypeRadioButtonsState( ITargetVisualizationViewSettings4 viewSettings )
		{
			// The reverse of UpdateViewSettings. All three buttons are set explicitly so that
			// exactly one stays checked.
			if( viewSettings.BestFit )
			{
				if( viewSettings.ScaleTypeIsotropic )
				{
					_rbIsotropic.Checked = true;
					_rbAnisotropic.Checked = false;
					_rbFixed.Checked = false;
				}
				else
				{
					_rbIsotropic.Checked = false;
					_rbAnisotropic.Checked = true;
					_rbFixed.Checked = false;
				}
			}
			else
			{
				_rbIsotropic.Checked = false;
				_rbAnisotropic.Checked = false;
				_rbFixed.Checked = true;
			}
		}

		private void _cbUseScalingOptionsForDialogs_CheckedChanged( object sender, EventArgs e )
		{
			if( !_bDuringReload )
			{
				// Writes without comparing to the stored value. On a refused edit the box is
				// unchecked, but only when the read settings have the scale-type members.
				ICommonVisualizationClientViewSettings5 settings = ViewSettingsToModify as ICommonVisualizationClientViewSettings5;
				if( settings == null )
				{
					if( ViewSettingsToRead is ITargetVisualizationViewSettings4 )
						_cbUseScalingOptionsForDialogs.Checked = false;
					return;
				}
				settings.UseScalingOptionsForDialogs = _cbUseScalingOptionsForDialogs.Checked;
			}
		}

		private void _cbFillBackground_CheckedChanged( object sender, EventArgs e )
		{
			if( !_bDuringReload )
			{
				// The same compare, write or revert pattern as the other checkboxes, skipped when
				// the settings lack fill-background support.
				ITargetVisualizationViewSettings5 settings = ViewSettingsToRead as ITargetVisualizationViewSettings5;
				if( settings == null )
					return;
				if( settings.FillBackground != _cbFillBackground.Checked )
				{
					ITargetVisualizationViewSettings5 modSettings = ViewSettingsToModify as ITargetVisualizationViewSettings5;
					if( modSettings == null )
					{
						_cbFillBackground.Checked = settings.FillBackground;
						return;
					}
					modSettings.FillBackground = _cbFillBackground.Checked;
				}
			}
		}
	}
}
