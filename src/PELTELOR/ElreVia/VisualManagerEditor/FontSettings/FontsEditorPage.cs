/*
 * Edits per-language font settings and the font download configuration of a visual manager object,
 * as one WinForms page of the visual manager editor. ReloadEditor reads the language fonts
 * configuration from the parent editor's meta object, or creates a temporary one. It merges in the
 * languages used by text lists in all open projects and builds a FontsEditorModel for the tree
 * table. Table edits, buttons and clipboard commands become undo actions run by PerformUndoAction
 * and stored in this page's own undo manager; those actions call back into the Refresh and Raise
 * methods to update the model. The font download part is handled by a FontDownloadEditor that is
 * rebuilt on each reload and drives the radios, range field and available fonts table through the
 * internal methods here. _metaObject is shared state that GetLanguageFontsConfig,
 * LoadMetaObjVisuManager and CreateLanguageFontsConfig overwrite on every call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
	/// <summary>
	/// Serves as a visual manager editor page and as a target for the standard edit commands (undo,
	/// redo, copy, paste, delete), which it routes to its own undo manager.
	/// </summary>
	public class FontsEditorPage : System.Windows.Forms.UserControl, IVisualManagerEditorPage2
	{
		#region Private Fields

		/// <summary>
		/// Cast to VisualManagerEditor in ReloadEditor and RefreshFontDownloadRadios, so it must be
		/// that type at run time.
		/// </summary>
		private IEditor _parentEditor;
		/// <summary>
		/// Holds the meta object fetched most recently from the parent editor, whether for reading
		/// or for modifying.
		/// </summary>
		private IMetaObject _metaObject;
		/// <summary>
		/// Stays null until a non-empty configuration has been loaded; SelectedLanguage,
		/// FontRowCount and the Refresh methods dereference it without a check.
		/// </summary>
		private FontsEditorModel _model;
		/// <summary>
		/// Undo manager local to this page; every action it holds receives this page so it can
		/// refresh the view on undo and redo.
		/// </summary>
		private IUndoManager _undoMgr = APEnvironment.CreateUndoMgr();

		/// <summary>
		/// Set on a right mouse-down in the table, so a right mouse-up opens the context menu only
		/// when the click also started there.
		/// </summary>
		private bool _bRightMouseButtonDownInTable;

		/// <summary>
		/// Clipboard format name under which CopyToClipboard stores a serialized language setting
		/// and PasteFromClipboard looks it up.
		/// </summary>
		private const string KeyWord = "FontsEditorValues";

		/// <summary>
		/// Created by ReloadEditor only when the object has no configuration;
		/// CreateLanguageFontsConfig later hands it to the object once the first edit needs real
		/// data.
		/// </summary>
		private ILanguageFontsConfiguration _TempFontsConfig;

		/// <summary>
		/// True while a TextChanged handler assigns a numeric value from the clipboard, so the
		/// matching ValueChanged handler leaves the preview alone.
		/// </summary>
		private bool _bOnPasteValue = false;

		/// <summary>
		/// True while the add-range button writes the range text, so _FontSelection_TextChanged
		/// does not validate that text again.
		/// </summary>
		private bool _bOnAddRange = false;

		/// <summary>
		/// Replaced by a new instance on every ReloadEditor call.
		/// </summary>
		private FontDownloadEditor _FontDownloadEditor;

		/// <summary>
		/// Layout values in unscaled pixels: range panel height, Y of the full download radio, Y of
		/// the available fonts group, and extra height added to the download group.
		/// </summary>
		private const int _iOrgFontRangeHeight = 54;
		private const int _iOrgRadioFullDownloadPosY = 144;
		private const int _iOrgGroupBoxCurrentFontsY = 323;
		private const int _iFactorAdditionalSpace = 40;

		/// <summary>
		/// DPI-scaled copies of the layout constants; ScaleControl updates them and
		/// SetFontRangeVisibility reads them.
		/// </summary>
		private int _iOrgFontRangeHeightDPI = _iOrgFontRangeHeight;
		private int _iOrgRadioFullDownloadPosYDPI = _iOrgRadioFullDownloadPosY;
		private int _iOrgGroupBoxCurrentFontsYDPI = _iOrgGroupBoxCurrentFontsY;
		private int _iFactorAdditionalSpaceDPI = _iFactorAdditionalSpace;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox _groupFonts;
		private TreeTableView _ttvFonts;
		private System.Windows.Forms.Label _labelInfo;
		private System.Windows.Forms.GroupBox _groupDownloadFonts;
		private System.Windows.Forms.RadioButton _radio4_FullSelection;
		private System.Windows.Forms.RadioButton _radio3_RangeSelection;
		private System.Windows.Forms.RadioButton _radio2_MinSelection;
		private System.Windows.Forms.ToolTip _toolTipFontRadio1;
		private System.Windows.Forms.ToolTip _toolTipFontRadio2;
		private System.Windows.Forms.ToolTip _toolTipFontRadio3;
		private System.Windows.Forms.Panel _panelFontRange;
		private System.Windows.Forms.Button _ButtonFontAddRange;
		private System.Windows.Forms.Label _labelFontSelection;
		private System.Windows.Forms.TextBox _FontSelectionRangeTextfield;
		private System.Windows.Forms.TextBox _FontToPreview;
		private System.Windows.Forms.Label _labelFontBis;
		private System.Windows.Forms.NumericUpDown _FontToValue;
		private System.Windows.Forms.TextBox _FontFromPreview;
		private System.Windows.Forms.Label _labelFontVon;
		private System.Windows.Forms.NumericUpDown _FontFromValue;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton _radio1_NoDownload;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ErrorProvider _errorProviderFontDownload;
		private System.Windows.Forms.ErrorProvider _infoProviderFontDownload;
		private System.Windows.Forms.GroupBox _groupAvailableFonts;
		private TreeTableView _ttvCurrentFonts;
		private System.Windows.Forms.CheckBox _checkAutoFontSizeReduction;
		private System.Windows.Forms.Button _buttonAddFontRow;
		private System.Windows.Forms.Button _buttonDeleteFontRow;
		private System.Windows.Forms.Button _buttonMoveFontUp;
		private System.Windows.Forms.Button _buttonMoveFontDown;

		/// <summary>
		/// True while Refresh_AutoAdjustSize sets the checkbox from stored data, so CheckedChanged
		/// does not record an undo action for it.
		/// </summary>
		private bool _bRefreshAutoAdjustSize = false;
		
		#endregion

		#region Public Methods / Properties

		//constructor
		public FontsEditorPage(IEditor parentEditor)
		{
			InitializeComponent();

			_parentEditor = parentEditor;
		}

		//IVisualManagerEditorPage members
		public string PageName
		{
			get{
				return Strings.Fonts_EditorPage;
			}
		}

		public System.Drawing.Icon Icon
		{
			get{
				return Icons.FontsSmall;
			}
		}

		public System.Windows.Forms.Control Control
		{
			get{
				return this;
			}
		}

		/// <summary>
		/// Refreshes the language list from the text lists but leaves the font download data as it
		/// is.
		/// </summary>
		public void Reload()
		{
			ReloadEditor(true, false);
		}

		//reloads only the fonts editor, if the first flag is true, the language configuration is also reloaded
		internal void ReloadEditor(bool bRefreshLanguageFontData, bool bRefreshFontDownloadData)
		{
			// Any exception during the reload is swallowed; EndUpdate runs in its own try inside
			// finally so the page stays usable.
			try
			{
                //if the device belongs to a TargetVisuLight, the user is not allowed to handle these settings
                if (!((VisualManagerEditor)_parentEditor).IsTargetVisuLight)
                {

                    // Suppresses repainting while the table's model is swapped.
                    _ttvFonts.BeginUpdate();

                    // Unhooks the object manager handler first; it is hooked again only when a new
                    // model is built, so it is never registered twice.
                    DetachFromObjectManager();
                    if (_model != null)
                    {
                        // Unhooks the old model's events before it is dropped, so it cannot raise
                        // changes into this page any more.
                        DetachFromModel();
                        _model = null;
                        _ttvFonts.Model = null;
                    }

                    //load the settings
                    ILanguageFontsConfiguration config = GetLanguageFontsConfig(false);


                    // Tells UpdateFontsConfigWithAllCurrentLanguages to add new languages to the
                    // temporary object instead of fetching the object for modification.
                    bool bTempObjCreated = false;
                    if (config == null)
                    {
                        _TempFontsConfig = APEnvironment.CreateLanguageFontsConfiguration();
                        config = _TempFontsConfig;
                        bTempObjCreated = true;
                    }

                    //update config with all current languages (for the case that a loaded project is renamed)
                    List<string> oldLanguages = new List<string>();
                    // When false, oldLanguages stays empty and the configuration is shown as
                    // loaded, without any merge.
                    if (bRefreshLanguageFontData)
                    {
                        //updates the language configuration with existing textlist languages and returns configuration only if deleted languages exist
                        config = UpdateFontsConfigWithAllCurrentLanguages(config, out oldLanguages, bTempObjCreated);
                    }


                    //fill the model

                    //model fills multy arrays (for not existing languages the default languages are added)
                    if (config != null && config.Configuration != null && config.Configuration.Count() > 0)
                    {
                        // oldLanguages holds configured languages that no text list uses any more.
                        // A configuration without ILanguageFontsConfiguration2 has one font per language.
                        short iInitalFontRows = (config is ILanguageFontsConfiguration2) ? ((ILanguageFontsConfiguration2)config).NumberDisplayedFontRows : (short)1;
                        // The model is built from the read-only object; later edits come back
                        // through its events, which turn them into undo actions.
                        _model = new FontsEditorModel(config.Configuration, _parentEditor.GetObjectToRead(), oldLanguages, iInitalFontRows);

                        _ttvFonts.Model = _model;
                        _ttvFonts.Visible = true;
                        _labelInfo.Visible = false;

                        AttachToModel();
                        AttachToObjectManager();
                    }
                    else
                    {
                        // A missing or empty configuration, for example when no text list has
                        // languages, shows the info label instead of the table.
                        _ttvFonts.Visible = false;
                        _labelInfo.Visible = true;
                    }

                    IVisualManagerObject10 visuMgrObj10 = _parentEditor.GetObjectToRead().Object as IVisualManagerObject10;
                    // Objects without IVisualManagerObject10 or without font settings show the
                    // checkbox unchecked; the refresh flag keeps this from becoming an undo
                    // action.
                    Refresh_AutoAdjustSize(visuMgrObj10 != null && visuMgrObj10.FontSettings != null && visuMgrObj10.FontSettings.AutoFontSizeReduction);
                }
                else
                {
                    // For TargetVisuLight only the fonts group is hidden; the font download part
                    // below is still reloaded.
                    _groupFonts.Visible = false;
                }

				//necessary for FontDownloadEditor
				if (_metaObject == null)
				{
					LoadMetaObjVisuManager(false);
				}

                // Removes the option handler before creating the new download editor, so at most
                // one subscription exists at a time.
                DetachFromFontDownloadEvents();

				_FontDownloadEditor = new FontDownloadEditor();

				// Returns whether the download editor is enabled; bRefreshFontDownloadData is
				// passed through to it.
				bool EditorEnabled = _FontDownloadEditor.ReloadFontDownload(_metaObject, _parentEditor, this, bRefreshFontDownloadData);
				//reload also if the control is visible (only in this case editor is enabled)
				ReloadFontDownloadControl(EditorEnabled);
				if (EditorEnabled)
				{
					AttachToFontDownloadEvents();
				}

			}
			catch
			{
			}
			finally
			{
				try
				{
					_ttvFonts.EndUpdate();
				}
				catch{}
			}

		}

		//IStandardCommandTarget methods
		public bool CanExecuteStandardCommand(Guid gdCommand)
		{
			// Delete and Copy need exactly one selected node focused outside column 0; Paste is
			// always offered, and PasteFromClipboard checks the clipboard itself.
			if (gdCommand == Guids.EditUndo)
				return _undoMgr.CanUndo;
			if (gdCommand == Guids.EditRedo)
				return _undoMgr.CanRedo;
			if (gdCommand == Guids.EditDelete )
				return SelectionIsInLanguageColumn();
			if (gdCommand == Guids.EditCopy)
				return SelectionIsInLanguageColumn();
			if (gdCommand == Guids.EditPaste)
				return true;

			return false;
		}


		public void ExecuteStandardCommand(Guid gdCommand)
		{
			// Delete has no return; the checks that follow do not match its Guid, so nothing else
			// runs.
			if (gdCommand == Guids.EditDelete)
				DeleteLanguage();

			if (gdCommand == Guids.EditUndo)
			{
				UndoSettings();
				return;
			}
			if (gdCommand == Guids.EditRedo)
			{
				RedoSettings();
				return;
			}
			if (gdCommand == Guids.EditCopy)
			{
				CopyToClipboard();
				return;
			}
			if (gdCommand == Guids.EditPaste)
				PasteFromClipboard();
		}

		//IVisualManagerEditorPage methods
		public void Select(long nPosition, int nLength)
		{
			//avoid reload if textlist doesnt exist
			if (GetLanguageFontsConfig(false) == null)
			{
				return;
			}

			// An early return inside this try still reaches the finally, so BeginUpdate and
			// EndUpdate stay paired.
			try
			{
				_ttvFonts.BeginUpdate();


				if (nPosition <= 0)
				{
					//nothing to select
					return;
				}

				long lPage;
				short sPropertyIndex;
				// Only the page part lPage decides which row is selected; the node is then focused
				// at column 0.
				PositionHelper.SplitPosition(nPosition, out lPage, out sPropertyIndex);

				IVisualSourcePosition7 pos = APEnvironment.CreateVisualSourcePosition();
				pos.Position = lPage;
				// Positions that are not text list positions leave the table as it is.
				if (pos.VisuManagerTextlistPosition)
				{
					_ttvFonts.Focus();
					_ttvFonts.DeselectAll();

					TreeTableViewNode ttvNode = null;
					if (pos.IsTextlistFontPosition)
					{
						// Font row 1 is the first font row; row 0 holds the size factor.
						FontsEditorNodeBase modelNode = _model.GetFontNode(1);
						ttvNode = _ttvFonts.GetViewNode(modelNode);
					}
					else if(pos.IsTextlistSizePosition)
					{
						FontsEditorNodeBase modelNode = _model.GetSizeFactorNode();
						ttvNode = _ttvFonts.GetViewNode(modelNode);
					}

					if (ttvNode != null)
					{
						ttvNode.Selected = true;
						ttvNode.Focus(0);
					}
				}

			}
			finally
			{
				_ttvFonts.EndUpdate();
			}
		}

		/// <summary>
		/// Reports the focused table cell as an encoded position, or -1 when nothing is focused,
		/// column 0 is focused or the node has no model node.
		/// </summary>
		public void GetSelection(out long nPosition, out int nLength)
		{
			nPosition = -1;
			nLength = 0;

			int iColumnIndex = -1;

			IVisualSourcePosition7 pos = APEnvironment.CreateVisualSourcePosition();
			TreeTableViewNode ttvNode = _ttvFonts.GetFocusedNode(out iColumnIndex);
			FontsEditorNodeBase modelNode = ttvNode == null ? null : (FontsEditorNodeBase)_ttvFonts.GetModelNode(ttvNode);
			if (ttvNode == null || iColumnIndex == 0 || pos == null || modelNode == null)
			{
				nPosition = -1;
				nLength = 0;
				return;
			}
			else
			{
                // Example: focus on row 2, column 3 marks a font position, and nPosition becomes
                // CombinePosition(pos.Position, 3).
                pos.VisuManagerTextlistPosition = true;

				// Row 0 is the size factor row and rows 1 and up are font rows, matching the nodes
				// Select looks up (it selects font row 1).
				if ( ttvNode.Index == 0 )
                    pos.IsTextlistSizePosition = true;
				else if ( ttvNode.Index >= 1 )
                    pos.IsTextlistFontPosition = true;

                nPosition = PositionHelper.CombinePosition(pos.Position, (short)iColumnIndex);
			}
		}

		//methods for standard command target
		private bool SelectionIsInLanguageColumn()
		{
			// True only for a single selected node whose focused column is not 0; the loop returns
			// on its first element.
			if (_ttvFonts.SelectedNodes.Count == 1)
			{
				TreeTableViewNode[] nodeArr = new TreeTableViewNode[_ttvFonts.SelectedNodes.Count];
				_ttvFonts.SelectedNodes.CopyTo(nodeArr, 0);

				foreach (TreeTableViewNode selItem in nodeArr)
				{
					int iIndex = -1;
					selItem.IsFocused(out iIndex);
					if (iIndex == 0)
						return false;
					else
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Requires the same selection as Delete and Copy, plus a byte array stored under KeyWord
		/// on the clipboard.
		/// </summary>
		private bool CanPaste()
		{
			if (!SelectionIsInLanguageColumn())
				return false;
			System.Windows.Forms.IDataObject clipboard = Clipboard.GetDataObject();

			return clipboard != null && clipboard.GetData(KeyWord) is byte[];
		}

		//method to load the actual language fonts configuration of the metaobject visualisation manager
		internal ILanguageFontsConfiguration GetLanguageFontsConfig(bool bToModify)
		{
			// Also sets _metaObject as a side effect. Returns null when the parent editor has no
			// meta object, and throws ArgumentException when the object is not
			// IVisualManagerObject7.
			if (bToModify)
				_metaObject = _parentEditor.GetObjectToModify();
			else
				_metaObject = _parentEditor.GetObjectToRead();

			if (_metaObject != null)
			{
				IVisualManagerObject7 visuMgrObj = (_metaObject.Object as IVisualManagerObject7);
				if (visuMgrObj == null)
					throw new ArgumentException("Wrong object type in VisualManagerEditorVisuUserManagementPage");

				return visuMgrObj.LanguageFontsConfig;
			}

			return null;
		}

		//loads only the metaobject, because this editor must always have one
		internal void LoadMetaObjVisuManager(bool bToModify)
		{
			if (bToModify)
				_metaObject = _parentEditor.GetObjectToModify();
			else
				_metaObject = _parentEditor.GetObjectToRead();
		}

		//loads the metaobject as LoadMetaObjVisuManager does and returns it
		internal IMetaObject GetObjectMetaObjVisuManager(bool bToModify)
		{
			LoadMetaObjVisuManager(bToModify);
			return _metaObject;
		}

		//creates a new Language fonts configuration with the temporary stored date
		//this method is called if a change was done to the fonts editor or fontdownload
		internal void CreateLanguageFontsConfig()
		{
			// _TempFontsConfig is set only by ReloadEditor when the object had no configuration;
			// otherwise it holds whatever it held from before, possibly null.
			_metaObject = _parentEditor.GetObjectToModify();

			if (_metaObject != null)
			{
				IVisualManagerObject7 visuMgrObj = (_metaObject.Object as IVisualManagerObject7);
				if (visuMgrObj == null)
					throw new ArgumentException("Wrong object type in VisualManagerEditorVisuUserManagementPage");

				visuMgrObj.CreateLanguageFontsConfigWithTempData(_TempFontsConfig);
			}
		}

		internal IMetaObject GetMetaObject()
		{
			return _metaObject;
		}

		/// <summary>
		/// Example: the configuration holds de and en, and the text lists use en and fr. de goes
		/// into deletedLanguages, fr is added, and de stays in the configuration; it only reaches
		/// the model as an old language.
		/// </summary>
		internal ILanguageFontsConfiguration UpdateFontsConfigWithAllCurrentLanguages(ILanguageFontsConfiguration config, out List<string> deletedLanguages, bool bUseTempObj)
		{
			try
			{
				// The wait cursor is reset in finally, also on the early return.
				Cursor = Cursors.WaitCursor;

				List<string> lActualLanguage = GetAllCurrentLanguages();

				deletedLanguages = new List<string>();
				// With no text list languages, the result is null and deletedLanguages is empty;
				// ReloadEditor then hides the table.
				if (lActualLanguage.Count == 0)
				{
					//there are no textlists, so there cannot be languages to update
					return null;
				}

				//first: delete configuration languages that are no longer available
				foreach (ISingleLanguageFont setting in config.Configuration)
				{
					if (!lActualLanguage.Contains(setting.Language))
					{
						deletedLanguages.Add(setting.Language);
					}
					else
					{
						//remove the existing languages from "newLanguages"
						lActualLanguage.Remove(setting.Language);
					}
				}

				bool bModifiedObject = false;
				//second: adding of new languages
				foreach (string sLang in lActualLanguage)
				{
					// ContainsLanguage keeps a language from being added twice.
					if (!config.ContainsLanguage(sLang))
					{
						// The first new language switches config to the modifiable object, once;
						// later additions go to the same object. If no modifiable object is
						// returned, languages are added to the read copy.
						if (!bModifiedObject && !bUseTempObj)
						{
							//if not called in constructor, the language is added to real config object
							ILanguageFontsConfiguration newConfig = GetLanguageFontsConfig(true);

							if (newConfig != null)
							{
								config = newConfig;
								bModifiedObject = true;
							}
						}

						config.AddLanguage(sLang);
					}
				}

				//the original configuration is overwritten with the new data, this also informs all textlists, plcprjs etc. that they have to update
				if (bModifiedObject)
				{
					//because this dialog is an async dialog, we need to do this outside of an undo action
					APEnvironment.ObjectMgr.SetObject(GetMetaObject(), true, this);
				}
					

				// Returns the modifiable object if it was fetched, otherwise the config passed in.
				return config;
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Collects distinct text list languages, first from the primary project and then from
		/// every other project, in order of first occurrence. List.Contains compares the strings
		/// ordinally, so the match is case-sensitive.
		/// </summary>
		internal List<string> GetAllCurrentLanguages()
		{
			List<string> actualLanguages = new List<string>();

			//look for textlists and 4cplc files
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			foreach (Guid gdGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdGuid);

				if (typeof(PELTELOR.ElreVia.TextList.ITextListObject).IsAssignableFrom(stub.ObjectType))
				{
					IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid);
					PELTELOR.ElreVia.TextList.ITextListObject txObj = (PELTELOR.ElreVia.TextList.ITextListObject)mo.Object;
					foreach(string sLang in txObj.Languages)
					{
						if (!actualLanguages.Contains(sLang))
							actualLanguages.Add(sLang);
					}
				}
			}

			foreach (IProject project in APEnvironment.Engine.Projects.Projects)
			{
				if (!project.Primary)
				{
					foreach (Guid gdGuid in APEnvironment.ObjectMgr.GetAllObjects(project.Handle))
					{
						IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, gdGuid);

						if (typeof(PELTELOR.ElreVia.TextList.ITextListObject).IsAssignableFrom(stub.ObjectType))
						{
							IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid);
							PELTELOR.ElreVia.TextList.ITextListObject txObj = (PELTELOR.ElreVia.TextList.ITextListObject)mo.Object;
							foreach(string sLang in txObj.Languages)
							{
								if (!actualLanguages.Contains(sLang))
									actualLanguages.Add(sLang);
							}
						}
					}
				}
			}
			return actualLanguages;
		}

		private void AttachToModel()
		{
			// These handlers turn each edit made in the table into an undo action.
			_model.FontSettingWithIndexChanged += new FontSettingWithIndexEventHandler(OnFontSettingChanged);
			_model.SizeFactorChanged += new SizeFactorEventHandler(OnSizeFactorChanged);
		}

		private void DetachFromModel()
		{
			// Removing with new delegate instances works because delegate equality compares target
			// and method.
			_model.FontSettingWithIndexChanged -= new FontSettingWithIndexEventHandler(OnFontSettingChanged);
			_model.SizeFactorChanged -= new SizeFactorEventHandler(OnSizeFactorChanged);
		}

		private void AttachToObjectManager()
		{
			// ObjectModified belongs to the global object manager, so Dispose must detach from it
			// as well.
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(ObjectMgr_ObjectModified);
		}

		private void DetachFromObjectManager()
		{
			APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(ObjectMgr_ObjectModified);
		}

		/// <summary>
		/// The three type checks are independent, so one object can trigger several reloads. Text
		/// list and library manager changes reload only while the page is visible; device changes
		/// always reload the download data.
		/// </summary>
		private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

			if (typeof(PELTELOR.ElreVia.TextList.ITextListObject).IsAssignableFrom(stub.ObjectType))
			{
				//a textlist will most probably contain new or renamed languages, therefore the editor will be reloaded
				if (this.Visible)
				{
					//reload the settings
					ReloadEditor(true, false);
				}
			}

			if (typeof(PELTELOR.ElreVia.LibManObject.ILibManObject).IsAssignableFrom(stub.ObjectType))
			{
				//a project may be removed and therefore one language less exists
				if (this.Visible)
				{
					//reload the settings
					ReloadEditor(true, false);
				}
			}

			if (typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(stub.ObjectType))
			{
				//if the system config changed, activate the fontdownload radios or allow at least the range selection (for targetvisulight)
				ReloadEditor(false, true);
			}
		}

		//reload of the editor forced by UI
		private delegate void VoidDelegate();

		/// <summary>
		/// Runs through InvokeInPrimaryThread when an edit finds no configuration, so the table is
		/// rebuilt from the stored data.
		/// </summary>
		private void SmartReload()
		{
			//reload without language list for deletion/add of languages
			ReloadEditor(false, false);
		}

		//model events for changing settings
		private void OnFontSettingChanged(string language, string FontName, int FontRowIndex, bool bUpdateTtv)
		{
			// Fetches the object for modification; if it has no configuration, one is created from
			// the temporary data and fetched again.
			ILanguageFontsConfiguration config = GetLanguageFontsConfig(true);
			if (config == null)
			{
				CreateLanguageFontsConfig();
				config = GetLanguageFontsConfig(true);
			}

			if (config != null)
			{
				// The action's Redo applies the new font to the object through PerformUndoAction.
				PerformUndoAction(new EditFontNameWithRowIndexUndoAction(this, language, FontName, FontRowIndex, bUpdateTtv));
			}
			else
			{
				APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(this.SmartReload), new object[0], true);
			}
		}

		private void OnSizeFactorChanged(string language,  float sizefactor)
		{
			// Uses the same create-then-refetch sequence as OnFontSettingChanged before recording
			// the size factor change.
			ILanguageFontsConfiguration config = GetLanguageFontsConfig(true);
			if (config == null)
			{
				CreateLanguageFontsConfig();
				config = GetLanguageFontsConfig(true);
			}

			if (config != null)
			{
				PerformUndoAction(new EditSizeFactorUndoAction(this, language, sizefactor));
			}
			else
			{
				APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(this.SmartReload), new object[0], true);
			}
		}

		//undo/redo

		internal object PerformUndoAction(AbstractUndoAction action)
		{
			// The action is applied before it is recorded, so if Redo throws, nothing is added to
			// the undo stack.
			object result = action.Redo();
			_undoMgr.AddAction(action);
			return result;
		}

		////////////////undo//////

		private void UndoSettings()
		{
			// Font download actions are undone only while the download configuration can be
			// modified, and their exceptions are swallowed. All other actions need the language
			// fonts configuration and run inside BeginUpdate and EndUpdate.
			if(_undoMgr.NextUndoAction.Equals("ChangeFontDownloadtype"))
			{
				if (_FontDownloadEditor != null && _FontDownloadEditor.GetFontDownloadConfiguration(true) != null)
				{
					try
					{
						_undoMgr.Undo();
					}catch{}
				}
			}
			else
			{
				if (GetLanguageFontsConfig(true) != null)
				{
					try
					{
						_ttvFonts.BeginUpdate();			
						_undoMgr.Undo();
					}
					finally
					{
						_ttvFonts.EndUpdate();
					}
				}
			}
		}

		private void RedoSettings()
		{
			// Mirrors UndoSettings for the action that would be redone next.
			if(_undoMgr.NextRedoAction.Equals("ChangeFontDownloadtype"))
			{
				if (_FontDownloadEditor != null && _FontDownloadEditor.GetFontDownloadConfiguration(true) != null)
				{
					try
					{
						_undoMgr.Redo();
					}catch{}
				}
			}
			else
			{
				if (GetLanguageFontsConfig(true) != null)
				{
					try
					{
						_ttvFonts.BeginUpdate();
						_undoMgr.Redo();
					}
					finally
					{
						_ttvFonts.EndUpdate();
					}
				}
			}
		}

		/// <summary>
		/// Removes the language of the focused column through an undoable action; SelectedLanguage
		/// is an empty string when nothing is selected.
		/// </summary>
		internal void DeleteLanguage()
		{
			if (GetLanguageFontsConfig(true) == null)
				return;

			try
			{
				_ttvFonts.BeginUpdate();

				PerformUndoAction(new RemoveLanguageUndoAction(this, SelectedLanguage));
			}
			finally
			{
				_ttvFonts.EndUpdate();
			}
		}

		/// <summary>
		/// Serializes the selected language's setting with the binary archive writer in Unicode and
		/// puts the bytes on the clipboard under KeyWord. The copy flag keeps the data after the
		/// application closes, and errors go to the message service.
		/// </summary>
		internal void CopyToClipboard()
		{
			ILanguageFontsConfiguration config = GetLanguageFontsConfig(true);
			if (config == null)
				return;

			try
			{
				Cursor = Cursors.WaitCursor;
				ISingleLanguageFont setting = config.GetLanguageSetting(SelectedLanguage);
				IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
				System.Diagnostics.Debug.Assert(writer != null);

				ChunkedMemoryStream stream = new ChunkedMemoryStream();

				writer.Initialize(stream, Encoding.Unicode);

				writer.Save(setting);

				stream.Close();

				// The stream is closed before ToArray is called; this still returns the bytes
				// written.
				byte[] bytes = (byte[])stream.ToArray();
			
				System.Windows.Forms.Clipboard.SetDataObject(new System.Windows.Forms.DataObject(KeyWord, bytes), true);
			}
			catch(Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "VisualManagerEditor_FontsCopyToClipboard_Error", new object[0]);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// The data must load as IAdditionalFontsForLanguage; anything else is ignored. The setting
		/// is applied to the currently selected language, not to the one it was copied from.
		/// </summary>
		internal void PasteFromClipboard()
		{
			ILanguageFontsConfiguration config = GetLanguageFontsConfig(true);
			if (config == null)
				return;

			try
			{
				Cursor = Cursors.WaitCursor;
				System.Windows.Forms.IDataObject clipboard = Clipboard.GetDataObject();

				byte[] bV = clipboard == null ? null : clipboard.GetData(KeyWord) as byte[];
				if (bV != null && config != null)
				{
					ChunkedMemoryStream stream = new ChunkedMemoryStream(bV);
					IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
					System.Diagnostics.Debug.Assert(reader != null);
					reader.Initialize(stream);
					IAdditionalFontsForLanguage setting = reader.Load() as IAdditionalFontsForLanguage;

					if (setting != null)
					{
						try
						{
							// The paste is wrapped in a compound action named Paste, so a single
							// undo reverts all of it.
							_undoMgr.BeginCompoundAction("Paste");
							_ttvFonts.BeginUpdate();
							PerformUndoAction(new EditSettingUndoAction(this, SelectedLanguage, setting));
						}
						finally
						{
							_ttvFonts.EndUpdate();
							_undoMgr.EndCompoundAction();
						}
					}
				}
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Maps the focused column of the first selected node to a language through the model; with
		/// no selection it returns an empty string.
		/// </summary>
		private string SelectedLanguage
		{
			get
			{
				TreeTableViewNode[] nodeArr = new TreeTableViewNode[_ttvFonts.SelectedNodes.Count];
				_ttvFonts.SelectedNodes.CopyTo(nodeArr, 0);

				foreach (TreeTableViewNode selItem in nodeArr)
				{
					int iIndex = -1;
					selItem.IsFocused(out iIndex);
					return _model.GetLanguageByColumnn(iIndex);
				}
				return String.Empty;
			}
		}

		//methods for refreshing data called from undo/redo actions

		public void RefreshFontNodeWithIndex(IAdditionalFontsForLanguage changedFontSetting, int iFontRowIndex)
		{
			_model.RefreshFontSetting(changedFontSetting, iFontRowIndex);
		}

		public void RefreshSizeNode(ISingleLanguageFont changedSizeSetting)
		{
			_model.RefreshSizeSetting(changedSizeSetting);
		}

		public void RefreshLanguageSettingsWithAllFonts(IAdditionalFontsForLanguage changedSettings)
		{
			_model.RefreshWholeSetting(changedSettings);
		}

		internal void RaiseUpdateTableAfterRowIsAdded(int iIndexOfNewFontRow, ITreeTableNode ttvNode, bool bAddEmptyRow)
		{
			_model.UpdateTableAfterRowIsAdded(iIndexOfNewFontRow, ttvNode, bAddEmptyRow);
		}

		internal void RaiseUpdateTableAfterRowIsDeleted(int iRowIndexToDelete)
		{
			_model.UpdateTableAfterRowIsDeleted(iRowIndexToDelete);
		}

		/// <summary>
		/// The flag brackets the assignment so that CheckedChanged does not record it as a user
		/// edit.
		/// </summary>
		internal void Refresh_AutoAdjustSize(bool bAutoFontSizeReduction)
		{
			_bRefreshAutoAdjustSize = true;
			_checkAutoFontSizeReduction.Checked = bAutoFontSizeReduction;
			_bRefreshAutoAdjustSize = false;
		}

		//the language column of the selection can be deleted, as with the standard delete command
		internal bool CanDeleteLanguageColumn()
		{
			return _model != null && SelectionIsInLanguageColumn();
		}

		#endregion
		
		#region Methods for Table Events

		private void _ttvFonts_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only the state at mouse-down matters; mouse-up clears it again.
			_bRightMouseButtonDownInTable = (e.Button == System.Windows.Forms.MouseButtons.Right);
		}

		private void _ttvFonts_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Right && _bRightMouseButtonDownInTable)
			{
				APEnvironment.Engine.Frame.DisplayContextMenu(
					Guid.Empty,
					new Guid[] {ElreVia.VisualManagerEditor.FontSettings.VisualManagerCommandCategory.Guid}, 
					new ContextMenuFilterCallback(ContextMenuCallback),
					_ttvFonts,
					new System.Drawing.Point(e.X, e.Y));
			}
			_bRightMouseButtonDownInTable = false;
		}

		/// <summary>
		/// Lets only commands of the font settings category into the context menu, and reads the
		/// category from ICommandManager3 when that interface is available.
		/// </summary>
		private bool ContextMenuCallback(Guid gdCmd)
		{
			ICommand cmd = APEnvironment.Engine.CommandManager.GetCommand(gdCmd);
			if (cmd == null)
				return false;
			Guid gdCategory;
			if (APEnvironment.Engine.CommandManager is ICommandManager3)
				gdCategory = ((ICommandManager3)APEnvironment.Engine.CommandManager).GetCommandCategory(gdCmd);
			else
				gdCategory = cmd.Category;
			return gdCategory == ElreVia.VisualManagerEditor.FontSettings.VisualManagerCommandCategory.Guid;
		}

		private void _checkAutoFontSizeReduction_CheckedChanged(object sender, System.EventArgs e)
		{
			// Undo and redo of the page need the language fonts configuration.
			if (!_bRefreshAutoAdjustSize && EnsureLanguageFontsConfig())
				PerformUndoAction(new GeneralFontSizeReductionUndoAction(this, _checkAutoFontSizeReduction.Checked));
		}

		/// <summary>
		/// Passes -1 as the row index and the current row count to the action.
		/// </summary>
		private void _buttonAddFontRow_Click(object sender, System.EventArgs e)
		{
			// The model shows at most ten font rows.
			if (_model == null || FontRowCount >= 10 || !EnsureLanguageFontsConfig())
				return;
			PerformUndoAction(new AddDeleteFontRowUndoAction(this, -1, true, FontRowCount, null));
		}

		private void _buttonDeleteFontRow_Click(object sender, System.EventArgs e)
		{
			// One font row always stays.
			int iRow = SelectedFontRow;
			// iRow below 1 covers both no selection and the size factor row. Example: with 3 font
			// rows and row 2 selected, the action gets row 2 and count 3.
			if (iRow < 1 || FontRowCount < 2 || !EnsureLanguageFontsConfig())
				return;
			PerformUndoAction(new AddDeleteFontRowUndoAction(this, iRow, false, FontRowCount, _model.GetFontNode(iRow)));
		}

		private void _buttonMoveFontUp_Click(object sender, System.EventArgs e)
		{
			MoveSelectedFont(false);
		}

		private void _buttonMoveFontDown_Click(object sender, System.EventArgs e)
		{
			MoveSelectedFont(true);
		}

		/// <summary>
		/// Example: moving row 1 up gives iOtherRow 0, and moving row 3 down with 3 rows gives 4;
		/// both return without an action. The focused column is read first so focus can go back to
		/// the same column.
		/// </summary>
		private void MoveSelectedFont(bool bDown)
		{
			int iRow = SelectedFontRow;
			int iOtherRow = bDown ? iRow + 1 : iRow - 1;
			if (iRow < 1 || iOtherRow < 1 || iOtherRow > FontRowCount || !SelectionIsInLanguageColumn() || !EnsureLanguageFontsConfig())
				return;
			int iColumn;
			_ttvFonts.GetFocusedNode(out iColumn);
			PerformUndoAction(new FontCellMoveUndoAction(this, bDown, SelectedLanguage, iRow));

			// The selection follows the moved font.
			TreeTableViewNode ttvNode = _ttvFonts.GetViewNode(_model.GetFontNode(iOtherRow));
			_ttvFonts.DeselectAll();
			ttvNode.Selected = true;
			ttvNode.Focus(iColumn);
		}

		private int FontRowCount
		{
			// Child count minus the size factor row; valid only while _model is not null.
			get { return _model.Sentinel.ChildCount - 1; }
		}

		//font row of the single selected node, -1 without one (row 0 is the size factor row)
		private int SelectedFontRow
		{
			get
			{
				if (_model == null || _ttvFonts.SelectedNodes.Count != 1)
					return -1;
				TreeTableViewNode[] nodeArr = new TreeTableViewNode[1];
				_ttvFonts.SelectedNodes.CopyTo(nodeArr, 0);
				// The node index is the row: 0 for the size factor and 1 and up for fonts.
				return nodeArr[0].Index;
			}
		}

		/// <summary>
		/// Creates the configuration from the temporary data when the object has none, and returns
		/// whether one exists afterwards.
		/// </summary>
		private bool EnsureLanguageFontsConfig()
		{
			if (GetLanguageFontsConfig(true) == null)
				CreateLanguageFontsConfig();
			return GetLanguageFontsConfig(true) != null;
		}

		#endregion

		#region Methods for FontDownload Control

		private void AttachToFontDownloadEvents()
		{
			APEnvironment.OptionStorage.OptionChanged += new ElreVia.Core.Options.OptionEventHandler(OnOptionChanged);
		}

		private void DetachFromFontDownloadEvents()
		{
			APEnvironment.OptionStorage.OptionChanged -= new ElreVia.Core.Options.OptionEventHandler(OnOptionChanged);
		}

		//when the font download information option is changed, the available fonts table is reloaded
		private void OnOptionChanged(object sender, ElreVia.Core.Options.OptionEventArgs e)
		{
			// Reacts only to this single option key and value; all other option changes are
			// ignored.
			if (e.OptionKey.Name == "{246001F4-279D-43AC-B241-948EB31120E1}")
			{
				if (e.Value != null && e.Value.Equals("Fontdownloadinformation"))
					ReloadFontDownloadControl(true);
			}
		}

		//Method to reload Fontdownload Control
		private void ReloadFontDownloadControl(bool bVisible)
		{
			// Nothing is rebuilt while the download editor reports a table edit in progress. The
			// info icon on the add-range button is set even when the table is not visible.
			if (_FontDownloadEditor == null)
				return;

			if (_FontDownloadEditor.TableInEdit)
				return;

			_infoProviderFontDownload.SetError(this._ButtonFontAddRange, Strings.FontSettings_DownloadRangeInfo);

			//it is important that the control is visible before adding the rows. otherwise an access error takes place
			if (bVisible)
			{
				try
				{
					_ttvCurrentFonts.BeginUpdate();

					// The old model is detached from the editor and the table before the new one
					// is assigned.
					if (_FontDownloadEditor.FontModel != null)
					{
						_FontDownloadEditor.FontModel = null;
						_ttvCurrentFonts.Model = null;
					}
					_FontDownloadEditor.FontModel = new CurrentFontsTableModel(_FontDownloadEditor);
					_ttvCurrentFonts.Model = _FontDownloadEditor.FontModel;

				}
				catch
				{
				}
				finally
				{
					try
					{
						_ttvCurrentFonts.EndUpdate();
					}
					catch{}
				}
			}
		}


		//Method for every checked changed event for FontDownloadSetting radios
		
		private void _radio1_NoDownload_CheckedChanged(object sender, System.EventArgs e)
		{
			// CheckedChanged also fires for the radio being unchecked, so only the newly checked
			// radio acts; IsDuringReload skips changes made by RefreshFontDownloadRadios.
			if (_radio1_NoDownload.Checked && !_FontDownloadEditor.IsDuringReload()) _FontDownloadEditor.HandleDownloadUserCheckChange(FontDownloadSetting.DownloadNotPossible);
		}

		private void _radio2_MinSelection_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_radio2_MinSelection.Checked && !_FontDownloadEditor.IsDuringReload()) _FontDownloadEditor.HandleDownloadUserCheckChange(FontDownloadSetting.Download);
		}

		private void _radio3_RangeSelection_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_radio3_RangeSelection.Checked && !_FontDownloadEditor.IsDuringReload()) _FontDownloadEditor.HandleDownloadUserCheckChange(FontDownloadSetting.DownloadInRange);
		}

		private void _radio4_FullSelection_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_radio4_FullSelection.Checked && !_FontDownloadEditor.IsDuringReload()) _FontDownloadEditor.HandleDownloadUserCheckChange(FontDownloadSetting.ResetFontDownloading);

		}

		//Methods for converting numerics into letters

		private void _FontFromValue_ValueChanged(object sender, System.EventArgs e)
		{
			// Shows the character for the hexadecimal value. The strict comparison excludes only
			// 0xFFFF itself, because Maximum is 65535.
			if (!_bOnPasteValue)
			{
				//to avoid exception
				if (UInt16.MaxValue >  Convert.ToInt32(_FontFromValue.Value))
				{
					char cUC = Convert.ToChar(Convert.ToInt32(_FontFromValue.Value));
					_FontFromPreview.Text = Convert.ToString(cUC);
					_FontFromPreview.Update();
				}
			}
		}

		private void _FontFromValue_TextChanged(object sender, System.EventArgs e)
		{
			// When the clipboard holds exactly one character, its code becomes the value and the
			// character becomes the preview; _bOnPasteValue keeps ValueChanged from redrawing the
			// preview.
			if (Clipboard.GetDataObject() != null)
			{
				string testString = Clipboard.GetText();
				if (testString != null && testString.Length == 1)
				{
					char cUC = Convert.ToChar(testString);
					_FontFromPreview.Text = Convert.ToString(cUC);
					_bOnPasteValue = true;
					_FontFromValue.Value = Convert.ToInt32(cUC);
					_bOnPasteValue = false;
				}
			}
		}

		private void _FontToValue_ValueChanged(object sender, System.EventArgs e)
		{
			if (!_bOnPasteValue)
			{
				//to avoid exception
				if (UInt16.MaxValue >  Convert.ToInt32(_FontToValue.Value))
				{
					char cUC = Convert.ToChar(Convert.ToInt32(_FontToValue.Value));
					_FontToPreview.Text = Convert.ToString(cUC);
					_FontToPreview.Update();
				}

			}
		}

		/// <summary>
		/// Same clipboard handling as _FontFromValue_TextChanged, applied to the upper bound.
		/// </summary>
		private void _FontToValue_TextChanged(object sender, System.EventArgs e)
		{
			if (Clipboard.GetDataObject() != null)
			{
				string testString = Clipboard.GetText();
				if (testString != null && testString.Length == 1)
				{
					char cUC = Convert.ToChar(testString);
					_FontToPreview.Text = Convert.ToString(cUC);
					_bOnPasteValue = true;
					_FontToValue.Value = Convert.ToInt32(cUC);
					_bOnPasteValue = false;
				}
			}
		}

		//operations for adding ranges

		private void _ButtonFontAddRange_Click(object sender, System.EventArgs e)
		{
			// The download editor merges the from and to values into its range string and returns
			// the combined text.
			string newRangeString = _FontDownloadEditor.RangeSelectionAddRange(_FontFromValue.Value, _FontToValue.Value);

			_bOnAddRange = true;

			_FontSelectionRangeTextfield.Text = newRangeString;

			_bOnAddRange = false;
		}

		private void _FontSelection_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bOnAddRange)
			{
				// The string returned by the download editor is shown next to the range field by
				// the error provider.
				string stError = _FontDownloadEditor.RangeSelectionTextChanged(_FontSelectionRangeTextfield.Text);

				_errorProviderFontDownload.SetError(this._FontSelectionRangeTextfield, stError);
			}
		}

		//for targetvisulight and visumgrproject, the download configuration is not editable
		internal void HideFontDownloadControl(bool bHide)
		{
			// Shows or hides the download group and the available fonts group together.
			if (bHide)
			{
				_groupDownloadFonts.Visible = false;
				_groupAvailableFonts.Visible = false;
			}
			else
			{
				_groupDownloadFonts.Visible = true;
				_groupAvailableFonts.Visible = true;
			}
		}
		#endregion

		#region Methods used by FontDownloadEditor

		//gets the font download config from the parent editor
		//nearly the same as GetLanguageFonts config but without dealing with temporary data
		internal IFontDownloadConfig GetFontDownloadConfiguration(bool bToModify)
		{
			return _FontDownloadEditor.GetFontDownloadConfiguration(bToModify);
		}

		internal void RefreshFontDownloadRadios(FontDownloadSetting selType, bool bDuringReload)
		{
            //no support of enhancedvisucontrol in targetvisulight
            if (((VisualManagerEditor)_parentEditor).IsTargetVisuLight)
            {
                _radio2_MinSelection.Enabled = true;

            }
            else
            {
                // Outside TargetVisuLight the minimal option (Download) is disabled, and a stored
                // Download setting is shown as the full option (ResetFontDownloading).
                _radio2_MinSelection.Enabled = false;

                if (selType == FontDownloadSetting.Download)
                {
                    selType = FontDownloadSetting.ResetFontDownloading;
                }
            }

			//clean up
			_FontDownloadEditor.SetReloadFlag(bDuringReload);

			//important: check the correct radiobutton
			switch (selType)
			{
				case FontDownloadSetting.Download:
					_radio2_MinSelection.Checked = true;
					break;
				case FontDownloadSetting.DownloadInRange:
					_radio3_RangeSelection.Checked = true;
					break;
				case FontDownloadSetting.ResetFontDownloading:
					_radio4_FullSelection.Checked = true;
					break;
				case FontDownloadSetting.DownloadNotPossible:
					_radio1_NoDownload.Checked = true;
					break;
			}

			// The range panel is visible only while the range radio is checked; a setting that
			// matches no case leaves the radios unchanged.
			SetFontRangeVisibility(_radio3_RangeSelection.Checked);

			//reset the flag
			_FontDownloadEditor.SetReloadFlag(false);
		}

		/// <summary>
		/// The same reload-flag bracket as RefreshFontDownloadRadios, around writing the range
		/// text.
		/// </summary>
		internal void RefreshFontRangeValue(string stRange, bool bDuringReload)
		{
			//clean up
			_FontDownloadEditor.SetReloadFlag(bDuringReload);

			_FontSelectionRangeTextfield.Text = stRange;

			//reset the flag
			_FontDownloadEditor.SetReloadFlag(false);
		}

        /// <summary>
        /// Example at factor 1.5: 54 becomes 81, 144 becomes 216, 40 becomes 60, and 323 gives
        /// 484.5, which Math.Round rounds to the even value 484.
        /// </summary>
        override protected void ScaleControl(SizeF factor, System.Windows.Forms.BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);

            _iOrgFontRangeHeightDPI =  (int)Math.Round((double)(_iOrgFontRangeHeight * factor.Height));
            _iOrgRadioFullDownloadPosYDPI =  (int)Math.Round((double)(_iOrgRadioFullDownloadPosY * factor.Height));
            _iOrgGroupBoxCurrentFontsYDPI =  (int)Math.Round((double)(_iOrgGroupBoxCurrentFontsY * factor.Height));
            _iFactorAdditionalSpaceDPI =  (int)Math.Round((double)(_iFactorAdditionalSpace * factor.Height));
        }

		//method for visibility of fontranges

		internal void SetFontRangeVisibility(bool bVisible)
		{

			// Example at scale 1: hidden gives the full radio Y 90 and the group Y 269; visible
			// gives 144 and 323. The download group is 4 radio heights plus 40, plus the panel
			// height when the panel is shown.
			try
			{
				this.SuspendLayout();
				_panelFontRange.Visible = bVisible;

				//just hide the controls, do not delete tehm!
				if (bVisible)
				{
					//show the controls
					_panelFontRange.Height = _iOrgFontRangeHeightDPI;

					Point actualFullPos = _radio4_FullSelection.Location;
					actualFullPos.Y = _iOrgRadioFullDownloadPosYDPI;
					_radio4_FullSelection.Location = actualFullPos;

					Point actualAvailable = _groupAvailableFonts.Location;
					actualAvailable.Y = _iOrgGroupBoxCurrentFontsYDPI;
					_groupAvailableFonts.Location = actualAvailable;
				}
				else
				{
					//hide the controls
					_panelFontRange.Height = 0;

					Point actualFullPos = _radio4_FullSelection.Location;
					actualFullPos.Y = _iOrgRadioFullDownloadPosYDPI - _iOrgFontRangeHeightDPI;
					_radio4_FullSelection.Location = actualFullPos;

					Point actualAvailable = _groupAvailableFonts.Location;
					actualAvailable.Y = _iOrgGroupBoxCurrentFontsYDPI - _iOrgFontRangeHeightDPI;
					_groupAvailableFonts.Location = actualAvailable;
				}

				_groupDownloadFonts.Height = bVisible ? (_radio2_MinSelection.Height * 4 + _panelFontRange.Height + _iFactorAdditionalSpaceDPI) : 
				(_radio2_MinSelection.Height * 4 + _iFactorAdditionalSpaceDPI);
			}
			finally
			{
				this.ResumeLayout();
			}
			
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Detaches the global object manager and option handlers, so a disposed page is no longer
		/// called.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DetachFromObjectManager();
				DetachFromFontDownloadEvents();
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Most sizes and texts come from the resources; the two hexadecimal numeric fields are
		/// limited to 0 through 65535.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FontsEditorPage));
			this._groupFonts = new System.Windows.Forms.GroupBox();
			this._labelInfo = new System.Windows.Forms.Label();
			this._ttvFonts = new TreeTableView();
			this._groupDownloadFonts = new System.Windows.Forms.GroupBox();
			this._radio1_NoDownload = new System.Windows.Forms.RadioButton();
			this._panelFontRange = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this._labelFontSelection = new System.Windows.Forms.Label();
			this._FontSelectionRangeTextfield = new System.Windows.Forms.TextBox();
			this._FontToPreview = new System.Windows.Forms.TextBox();
			this._labelFontBis = new System.Windows.Forms.Label();
			this._FontToValue = new System.Windows.Forms.NumericUpDown();
			this._FontFromPreview = new System.Windows.Forms.TextBox();
			this._labelFontVon = new System.Windows.Forms.Label();
			this._FontFromValue = new System.Windows.Forms.NumericUpDown();
			this._ButtonFontAddRange = new System.Windows.Forms.Button();
			this._radio4_FullSelection = new System.Windows.Forms.RadioButton();
			this._radio3_RangeSelection = new System.Windows.Forms.RadioButton();
			this._radio2_MinSelection = new System.Windows.Forms.RadioButton();
			this._groupAvailableFonts = new System.Windows.Forms.GroupBox();
			this._ttvCurrentFonts = new TreeTableView();
			this._toolTipFontRadio1 = new System.Windows.Forms.ToolTip(this.components);
			this._toolTipFontRadio2 = new System.Windows.Forms.ToolTip(this.components);
			this._toolTipFontRadio3 = new System.Windows.Forms.ToolTip(this.components);
			this._errorProviderFontDownload = new System.Windows.Forms.ErrorProvider(this.components);
			this._infoProviderFontDownload = new System.Windows.Forms.ErrorProvider(this.components);
			this._checkAutoFontSizeReduction = new System.Windows.Forms.CheckBox();
			this._buttonAddFontRow = new System.Windows.Forms.Button();
			this._buttonDeleteFontRow = new System.Windows.Forms.Button();
			this._buttonMoveFontUp = new System.Windows.Forms.Button();
			this._buttonMoveFontDown = new System.Windows.Forms.Button();
			this._groupFonts.SuspendLayout();
			this._groupDownloadFonts.SuspendLayout();
			this._panelFontRange.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._FontToValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._FontFromValue)).BeginInit();
			this._groupAvailableFonts.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProviderFontDownload)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._infoProviderFontDownload)).BeginInit();
			this.SuspendLayout();
			// 
			// _groupFonts
			// 
			resources.ApplyResources(this._groupFonts, "_groupFonts");
			this._groupFonts.Controls.Add(this._labelInfo);
			this._groupFonts.Controls.Add(this._ttvFonts);
			this._groupFonts.Controls.Add(this._checkAutoFontSizeReduction);
			this._groupFonts.Controls.Add(this._buttonAddFontRow);
			this._groupFonts.Controls.Add(this._buttonDeleteFontRow);
			this._groupFonts.Controls.Add(this._buttonMoveFontUp);
			this._groupFonts.Controls.Add(this._buttonMoveFontDown);
			this._groupFonts.Name = "_groupFonts";
			this._groupFonts.TabStop = false;
			// 
			// _labelInfo
			// 
			resources.ApplyResources(this._labelInfo, "_labelInfo");
			this._labelInfo.Name = "_labelInfo";
			// 
			// _ttvFonts
			// 
			this._ttvFonts.AllowColumnReorder = false;
			resources.ApplyResources(this._ttvFonts, "_ttvFonts");
			this._ttvFonts.AutoRestoreSelection = false;
			this._ttvFonts.BackColor = System.Drawing.SystemColors.Window;
			this._ttvFonts.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvFonts.DoNotShrinkColumnsAutomatically = true;
			this._ttvFonts.ForceFocusOnClick = true;
			this._ttvFonts.GridLines = true;
			this._ttvFonts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._ttvFonts.ImmediateEdit = true;
			this._ttvFonts.Indent = 20;
			this._ttvFonts.KeepColumnWidthsAdjusted = true;
			this._ttvFonts.Model = null;
			this._ttvFonts.MultiSelect = false;
			this._ttvFonts.Name = "_ttvFonts";
			this._ttvFonts.NoSearchStrings = false;
			this._ttvFonts.OnlyWhenFocused = false;
			this._ttvFonts.OpenEditOnDblClk = true;
			this._ttvFonts.ReadOnly = false;
			this._ttvFonts.Scrollable = true;
			this._ttvFonts.ShowLines = false;
			this._ttvFonts.ShowPlusMinus = false;
			this._ttvFonts.ShowRootLines = false;
			this._ttvFonts.ToggleOnDblClk = false;
			this._ttvFonts.MouseDown += new System.Windows.Forms.MouseEventHandler(this._ttvFonts_MouseDown);
			this._ttvFonts.MouseUp += new System.Windows.Forms.MouseEventHandler(this._ttvFonts_MouseUp);
			// 
			// _checkAutoFontSizeReduction
			// 
			this._checkAutoFontSizeReduction.AutoSize = true;
			this._checkAutoFontSizeReduction.Location = new System.Drawing.Point(6, 19);
			this._checkAutoFontSizeReduction.Name = "_checkAutoFontSizeReduction";
			this._checkAutoFontSizeReduction.Text = Strings.FontSettings_BoxFontReduction;
			this._checkAutoFontSizeReduction.UseVisualStyleBackColor = true;
			this._checkAutoFontSizeReduction.CheckedChanged += new System.EventHandler(this._checkAutoFontSizeReduction_CheckedChanged);
			// 
			// _buttonAddFontRow
			// 
			this._buttonAddFontRow.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._buttonAddFontRow.Location = new System.Drawing.Point(498, 42);
			this._buttonAddFontRow.Name = "_buttonAddFontRow";
			this._buttonAddFontRow.Size = new System.Drawing.Size(90, 23);
			this._buttonAddFontRow.Text = Strings.FontSettings_AddFontRow;
			this._buttonAddFontRow.UseVisualStyleBackColor = true;
			this._buttonAddFontRow.Click += new System.EventHandler(this._buttonAddFontRow_Click);
			// 
			// _buttonDeleteFontRow
			// 
			this._buttonDeleteFontRow.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._buttonDeleteFontRow.Location = new System.Drawing.Point(498, 67);
			this._buttonDeleteFontRow.Name = "_buttonDeleteFontRow";
			this._buttonDeleteFontRow.Size = new System.Drawing.Size(90, 23);
			this._buttonDeleteFontRow.Text = Strings.FontSettings_DeleteFontRow;
			this._buttonDeleteFontRow.UseVisualStyleBackColor = true;
			this._buttonDeleteFontRow.Click += new System.EventHandler(this._buttonDeleteFontRow_Click);
			// 
			// _buttonMoveFontUp
			// 
			this._buttonMoveFontUp.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._buttonMoveFontUp.Location = new System.Drawing.Point(498, 92);
			this._buttonMoveFontUp.Name = "_buttonMoveFontUp";
			this._buttonMoveFontUp.Size = new System.Drawing.Size(90, 23);
			this._buttonMoveFontUp.Text = Strings.FontSettings_MoveFontUp;
			this._buttonMoveFontUp.UseVisualStyleBackColor = true;
			this._buttonMoveFontUp.Click += new System.EventHandler(this._buttonMoveFontUp_Click);
			// 
			// _buttonMoveFontDown
			// 
			this._buttonMoveFontDown.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._buttonMoveFontDown.Location = new System.Drawing.Point(498, 117);
			this._buttonMoveFontDown.Name = "_buttonMoveFontDown";
			this._buttonMoveFontDown.Size = new System.Drawing.Size(90, 23);
			this._buttonMoveFontDown.Text = Strings.FontSettings_MoveFontDown;
			this._buttonMoveFontDown.UseVisualStyleBackColor = true;
			this._buttonMoveFontDown.Click += new System.EventHandler(this._buttonMoveFontDown_Click);
			// 
			// _groupDownloadFonts
			// 
			resources.ApplyResources(this._groupDownloadFonts, "_groupDownloadFonts");
			this._groupDownloadFonts.Controls.Add(this._radio1_NoDownload);
			this._groupDownloadFonts.Controls.Add(this._panelFontRange);
			this._groupDownloadFonts.Controls.Add(this._radio4_FullSelection);
			this._groupDownloadFonts.Controls.Add(this._radio3_RangeSelection);
			this._groupDownloadFonts.Controls.Add(this._radio2_MinSelection);
			this._groupDownloadFonts.Name = "_groupDownloadFonts";
			this._groupDownloadFonts.TabStop = false;
			// 
			// _radio1_NoDownload
			// 
			resources.ApplyResources(this._radio1_NoDownload, "_radio1_NoDownload");
			this._radio1_NoDownload.Name = "_radio1_NoDownload";
			this._radio1_NoDownload.TabStop = true;
			this._radio1_NoDownload.UseVisualStyleBackColor = true;
			this._radio1_NoDownload.CheckedChanged += new System.EventHandler(this._radio1_NoDownload_CheckedChanged);
			// 
			// _panelFontRange
			// 
			this._panelFontRange.Controls.Add(this.label2);
			this._panelFontRange.Controls.Add(this.label1);
			this._panelFontRange.Controls.Add(this._labelFontSelection);
			this._panelFontRange.Controls.Add(this._FontSelectionRangeTextfield);
			this._panelFontRange.Controls.Add(this._FontToPreview);
			this._panelFontRange.Controls.Add(this._labelFontBis);
			this._panelFontRange.Controls.Add(this._FontToValue);
			this._panelFontRange.Controls.Add(this._FontFromPreview);
			this._panelFontRange.Controls.Add(this._labelFontVon);
			this._panelFontRange.Controls.Add(this._FontFromValue);
			this._panelFontRange.Controls.Add(this._ButtonFontAddRange);
			resources.ApplyResources(this._panelFontRange, "_panelFontRange");
			this._panelFontRange.Name = "_panelFontRange";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _labelFontSelection
			// 
			resources.ApplyResources(this._labelFontSelection, "_labelFontSelection");
			this._labelFontSelection.Name = "_labelFontSelection";
			// 
			// _FontSelectionRangeTextfield
			// 
			resources.ApplyResources(this._FontSelectionRangeTextfield, "_FontSelectionRangeTextfield");
			this._FontSelectionRangeTextfield.Name = "_FontSelectionRangeTextfield";
			this._FontSelectionRangeTextfield.TextChanged += new System.EventHandler(this._FontSelection_TextChanged);
			// 
			// _FontToPreview
			// 
			resources.ApplyResources(this._FontToPreview, "_FontToPreview");
			this._FontToPreview.Name = "_FontToPreview";
			this._FontToPreview.ReadOnly = true;
			// 
			// _labelFontBis
			// 
			resources.ApplyResources(this._labelFontBis, "_labelFontBis");
			this._labelFontBis.Name = "_labelFontBis";
			// 
			// _FontToValue
			// 
			this._FontToValue.AllowDrop = true;
			this._FontToValue.Hexadecimal = true;
			resources.ApplyResources(this._FontToValue, "_FontToValue");
			this._FontToValue.Maximum = new decimal(new int[] {65535, 0, 0, 0});
			this._FontToValue.Name = "_FontToValue";
			this._FontToValue.Value = new decimal(new int[] {48, 0, 0, 0});
			this._FontToValue.TextChanged += new System.EventHandler(this._FontToValue_TextChanged);
			this._FontToValue.ValueChanged += new System.EventHandler(this._FontToValue_ValueChanged);
			// 
			// _FontFromPreview
			// 
			resources.ApplyResources(this._FontFromPreview, "_FontFromPreview");
			this._FontFromPreview.Name = "_FontFromPreview";
			this._FontFromPreview.ReadOnly = true;
			// 
			// _labelFontVon
			// 
			resources.ApplyResources(this._labelFontVon, "_labelFontVon");
			this._labelFontVon.Name = "_labelFontVon";
			// 
			// _FontFromValue
			// 
			this._FontFromValue.AllowDrop = true;
			this._FontFromValue.Hexadecimal = true;
			resources.ApplyResources(this._FontFromValue, "_FontFromValue");
			this._FontFromValue.Maximum = new decimal(new int[] {65535, 0, 0, 0});
			this._FontFromValue.Name = "_FontFromValue";
			this._FontFromValue.Value = new decimal(new int[] {48, 0, 0, 0});
			this._FontFromValue.TextChanged += new System.EventHandler(this._FontFromValue_TextChanged);
			this._FontFromValue.ValueChanged += new System.EventHandler(this._FontFromValue_ValueChanged);
			// 
			// _ButtonFontAddRange
			// 
			resources.ApplyResources(this._ButtonFontAddRange, "_ButtonFontAddRange");
			this._ButtonFontAddRange.Name = "_ButtonFontAddRange";
			this._ButtonFontAddRange.UseVisualStyleBackColor = true;
			this._ButtonFontAddRange.Click += new System.EventHandler(this._ButtonFontAddRange_Click);
			// 
			// _radio4_FullSelection
			// 
			resources.ApplyResources(this._radio4_FullSelection, "_radio4_FullSelection");
			this._radio4_FullSelection.Name = "_radio4_FullSelection";
			this._radio4_FullSelection.TabStop = true;
			this._toolTipFontRadio3.SetToolTip(this._radio4_FullSelection, resources.GetString("_radio4_FullSelection.ToolTip"));
			this._radio4_FullSelection.UseVisualStyleBackColor = true;
			this._radio4_FullSelection.CheckedChanged += new System.EventHandler(this._radio4_FullSelection_CheckedChanged);
			// 
			// _radio3_RangeSelection
			// 
			resources.ApplyResources(this._radio3_RangeSelection, "_radio3_RangeSelection");
			this._radio3_RangeSelection.Name = "_radio3_RangeSelection";
			this._radio3_RangeSelection.TabStop = true;
			this._toolTipFontRadio2.SetToolTip(this._radio3_RangeSelection, resources.GetString("_radio3_RangeSelection.ToolTip"));
			this._radio3_RangeSelection.UseVisualStyleBackColor = true;
			this._radio3_RangeSelection.CheckedChanged += new System.EventHandler(this._radio3_RangeSelection_CheckedChanged);
			// 
			// _radio2_MinSelection
			// 
			resources.ApplyResources(this._radio2_MinSelection, "_radio2_MinSelection");
			this._radio2_MinSelection.Name = "_radio2_MinSelection";
			this._radio2_MinSelection.TabStop = true;
			this._toolTipFontRadio1.SetToolTip(this._radio2_MinSelection, resources.GetString("_radio2_MinSelection.ToolTip"));
			this._radio2_MinSelection.UseVisualStyleBackColor = true;
			this._radio2_MinSelection.CheckedChanged += new System.EventHandler(this._radio2_MinSelection_CheckedChanged);
			// 
			// _groupAvailableFonts
			// 
			resources.ApplyResources(this._groupAvailableFonts, "_groupAvailableFonts");
			this._groupAvailableFonts.Controls.Add(this._ttvCurrentFonts);
			this._groupAvailableFonts.Name = "_groupAvailableFonts";
			this._groupAvailableFonts.TabStop = false;
			// 
			// _ttvCurrentFonts
			// 
			this._ttvCurrentFonts.AllowColumnReorder = false;
			resources.ApplyResources(this._ttvCurrentFonts, "_ttvCurrentFonts");
			this._ttvCurrentFonts.AutoRestoreSelection = false;
			this._ttvCurrentFonts.BackColor = System.Drawing.SystemColors.Window;
			this._ttvCurrentFonts.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvCurrentFonts.DoNotShrinkColumnsAutomatically = true;
			this._ttvCurrentFonts.ForceFocusOnClick = false;
			this._ttvCurrentFonts.GridLines = false;
			this._ttvCurrentFonts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._ttvCurrentFonts.ImmediateEdit = false;
			this._ttvCurrentFonts.Indent = 20;
			this._ttvCurrentFonts.KeepColumnWidthsAdjusted = true;
			this._ttvCurrentFonts.Model = null;
			this._ttvCurrentFonts.MultiSelect = true;
			this._ttvCurrentFonts.Name = "_ttvCurrentFonts";
			this._ttvCurrentFonts.NoSearchStrings = false;
			this._ttvCurrentFonts.OnlyWhenFocused = false;
			this._ttvCurrentFonts.OpenEditOnDblClk = false;
			this._ttvCurrentFonts.ReadOnly = false;
			this._ttvCurrentFonts.Scrollable = true;
			this._ttvCurrentFonts.ShowLines = true;
			this._ttvCurrentFonts.ShowPlusMinus = true;
			this._ttvCurrentFonts.ShowRootLines = false;
			this._ttvCurrentFonts.ToggleOnDblClk = false;
			// 
			// _errorProviderFontDownload
			// 
			this._errorProviderFontDownload.ContainerControl = this;
			// 
			// _infoProviderFontDownload
			// 
			this._infoProviderFontDownload.BlinkRate = 0;
			this._infoProviderFontDownload.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._infoProviderFontDownload.ContainerControl = this;
			resources.ApplyResources(this._infoProviderFontDownload, "_infoProviderFontDownload");
			// 
			// FontsEditorPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._groupAvailableFonts);
			this.Controls.Add(this._groupDownloadFonts);
			this.Controls.Add(this._groupFonts);
			this.Name = "FontsEditorPage";
			this._groupFonts.ResumeLayout(false);
			this._groupFonts.PerformLayout();
			this._groupDownloadFonts.ResumeLayout(false);
			this._groupDownloadFonts.PerformLayout();
			this._panelFontRange.ResumeLayout(false);
			this._panelFontRange.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._FontToValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._FontFromValue)).EndInit();
			this._groupAvailableFonts.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._errorProviderFontDownload)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._infoProviderFontDownload)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

	}
}
