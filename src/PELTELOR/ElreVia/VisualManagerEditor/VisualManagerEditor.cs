/*
 * Hosts the editor for a visual manager object as a tab control whose pages are built in the
 * constructor, filtered by an OEM customization value, with each page's position recorded in a tab
 * index field. SetObject binds the editor to a project handle and object guid and reads the
 * object; Reload reads it again, drops most pages on a light visualization target, reloads the
 * rest and recomputes the tab indices. Save notifies pages, writes the modified object back and,
 * when the internal visualization state or a page flag changed, rebuilds the language models of
 * the visualizations in the parent application. Select, GetSelection and the standard commands map
 * source positions to tabs and delegate to the selected page. _metaObject is a cache shared by all
 * these members; it is cleared on SetObject and after a save.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualManagerEditor.FontSettings;
using PELTELOR.ElreVia.VisualManagerEditor.InstantiationEditor;
using PELTELOR.ElreVia.VisualManagerEditor.Print;
using PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement;

 
namespace PELTELOR.ElreVia.VisualManagerEditor
{
    [TypeGuid("{C4D1B7D8-3240-44ff-B57C-2FF6B5FD40A4}")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_obj_manager.html")] 
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/f_visualization_manager_basic.htm")] 

    #region VisualManagerEditor

    public class VisualManagerEditor : UserControl, IEditor, IEditorView, IView, IPrintable
    {
        #region private defines                 

        // order defines internally
        private const int INVALID_TAB_INDEX = -1;
        #endregion

        /// <summary>
        /// Page instances kept so that UpdateTabIndices and the tab change handler can find them by
        /// reference; each stays null when the OEM filter hides its page.
        /// </summary>
        VisualManagerViewEditor                     _viewEditor = null;
        VisualManagerViewEditorAdvanced             _viewEditorAdvanced = null;
        DefaultKeysEditorPage                       _keysEditor = null;
        private VisuUserManagementPage            _viewVisuUserManagement = null;
        VisualManagerDialogSettingsEditor _dialogsEditor = null;


        /// <summary>
        /// Cached object from the object manager: read-only after GetObjectToRead, modifiable after
        /// GetObjectToModify; null means the next access fetches it again.
        /// </summary>
        IMetaObject _metaObject = null;
        /// <summary>
        /// Set only by SetObject; they stay zero and empty until then, and Equals and GetHashCode
        /// use them.
        /// </summary>
        int _nProjectHandle = 0;
        Guid _objectGuid = Guid.Empty;
        /// <summary>
        /// Reload checks this flag and returns at once while Save is running.
        /// </summary>
        bool _bDuringSave = false;

        /// <summary>
        /// Built from the object read in SetObject and replaced on every SetObject call.
        /// </summary>
        internal VisualizationTargetsettings VisualizationTargetsettings { get; private set; }

        /// <summary>
        /// set the respective index attribute to -1 if corresponding Tabpage should not be displayed
        /// </summary>
        private int _settingsTabIndex = INVALID_TAB_INDEX;
        private int _settingsAdvancedTabIndex = INVALID_TAB_INDEX;
        private int _settingsUserMgmtTabIndex = INVALID_TAB_INDEX;
        private int _dialogSettingsTabIndex = INVALID_TAB_INDEX;
        private int _hotkeysTabIndex = INVALID_TAB_INDEX;
        private int _visualizationsTabIndex = INVALID_TAB_INDEX;

        /// <summary>
        /// Index of the FontsEditorPage, which the OEM filter names TextlistSettings.
        /// </summary>
        private int _TextlistSettingsTabIndex = INVALID_TAB_INDEX;

        /// <summary>
        /// Reads a comma-separated list of tab names from the OEM customization value and hides
        /// each named tab; with no value, every tab is shown.
        /// </summary>
        private class OEMTabFilter
        {
            private bool _showSettings            = true;
            private bool _showDialogSettings      = true;
            private bool _showHotkeys             = true;
            private bool _showVisus               = true;
            private bool _showUsermanagement      = true;
            private bool _showTextlistSettings    = true;

            internal OEMTabFilter()
            {
                string oemSettingsTabFilter = Utilities.GetOEMCustomizationValue<string>("VisualManagerEditor", "TabFilter");
                if (oemSettingsTabFilter == null)
                    return;

                // Example: " Hotkeys , Usermanagement" splits into two entries, and Trim makes
                // both match, hiding the hotkey and user management tabs. Matching is exact and
                // case-sensitive, so "hotkeys" hides nothing.
                var filteredSettings = oemSettingsTabFilter.Split(',');
                _showSettings            = !Array.Exists(filteredSettings, s => s.Trim() == "Settings");
                // Dialog settings have no filter name of their own and are hidden together with
                // Settings; the constructor also ties the advanced settings page to this flag.
                _showDialogSettings      = _showSettings;
                _showHotkeys             = !Array.Exists(filteredSettings, s => s.Trim() == "Hotkeys");
                _showVisus               = !Array.Exists(filteredSettings, s => s.Trim() == "Visualizations");
                _showUsermanagement      = !Array.Exists(filteredSettings, s => s.Trim() == "Usermanagement");
                _showTextlistSettings    = !Array.Exists(filteredSettings, s => s.Trim() == "TextlistSettings");
            }
            internal bool ShowSettings
            {
                get { return _showSettings; }
            }
            internal bool ShowHotkeys
            {
                get { return _showHotkeys; }
            }
            internal bool ShowVisus
            {
                get { return _showVisus; }
            }
            internal bool ShowUsermanagement
            {
                get { return _showUsermanagement; }
            }
            internal bool ShowTextlistSettings
            {
                get { return _showTextlistSettings; }
            }
        }

        public VisualManagerEditor()
        {
            InitializeComponent();

            var oemTabFilter = new OEMTabFilter();
            // Pages are added in a fixed order, and each index is the count of pages added before
            // it, so the indices stay dense. Example: with Hotkeys filtered out, main settings get
            // 0, dialog settings 1, visualizations 2, user management 3, text lists 4 and advanced
            // settings 5.
            int tabIndex = 0;
            if (oemTabFilter.ShowSettings)
            {
                AddMainEditorPage();
                _settingsTabIndex = tabIndex++;

                AddDialogSettingEditorPage();
                _dialogSettingsTabIndex = tabIndex++;
            }
            
            if (oemTabFilter.ShowHotkeys)
            {
                AddDefaultKeysTabPage();
                _hotkeysTabIndex = tabIndex++;
            }
            
            if (oemTabFilter.ShowVisus)
            {
             AddVisualizationsTabPage();
                _visualizationsTabIndex = tabIndex++;
            }

            if (oemTabFilter.ShowUsermanagement)
            {
                AddVisuUserManagement();
                _settingsUserMgmtTabIndex = tabIndex++;
            }

            if (oemTabFilter.ShowTextlistSettings)
            {
                AddFontsEditorPage();
                _TextlistSettingsTabIndex = tabIndex++;
            }
    
            // The advanced settings page shares the Settings flag but is added last, after every
            // other page.
            if (oemTabFilter.ShowSettings)
            {
                AddMainEditorAdvancedPage();
                _settingsAdvancedTabIndex = tabIndex++;
            }
        }

        /// <summary>
        /// The instantiation page is kept in no field; UpdateTabIndices finds it by type.
        /// </summary>
        private void AddVisualizationsTabPage()
        {
            AddEditorTabPage(new InstantiationEditorPage(this));
        }

        private void AddDefaultKeysTabPage()
        {
            _keysEditor = new DefaultKeysEditorPage(this);
            AddEditorTabPage(_keysEditor);
        }

        private void AddMainEditorPage()
        {
            _viewEditor = new VisualManagerViewEditor(this);
            AddEditorTabPage(_viewEditor);
        }

        private void AddMainEditorAdvancedPage()
        {
            _viewEditorAdvanced = new VisualManagerViewEditorAdvanced(this);
            AddEditorTabPage(_viewEditorAdvanced);
        }

        private void AddDialogSettingEditorPage()
        {
            _dialogsEditor = new VisualManagerDialogSettingsEditor(this);
            AddEditorTabPage(_dialogsEditor);
        }

        /// <summary>
        /// Each access creates a new light-target checker and initializes it with the current
        /// project handle and object guid, so the answer follows the binding made by SetObject.
        /// </summary>
        internal bool IsTargetVisuLight
        {
            get
            {
                bool bResult = false;
                ITargetVisuLight light = APEnvironment.CreateTargetVisuLight();
                light.Initialize(_nProjectHandle, _objectGuid);
                if (light.IsTargetVisuLight())
                    bResult = true;
                return bResult;
            }
        }

        private void AddVisuUserManagement()
        {
            _viewVisuUserManagement = new VisuUserManagementPage(this);
            AddEditorTabPage(_viewVisuUserManagement);
        }

        /// <summary>
        /// The fonts page is kept in no field either; it is found by type.
        /// </summary>
        private void AddFontsEditorPage()
        {
            AddEditorTabPage(new FontsEditorPage(this));
        }

        /// <summary>
        /// Wraps the page's control in a new tab page that it fills. The page itself goes into Tag,
        /// which is how Reload, Save, UpdateTabIndices and the selection members find it again.
        /// </summary>
        private void AddEditorTabPage(IVisualManagerEditorPage page)
        {
            Debug.Assert(page != null);

            TabPage tabPage = new TabPage();
            tabPage.Text = page.PageName;
            page.Control.Dock = System.Windows.Forms.DockStyle.Fill;
            tabPage.Controls.Add(page.Control);

            if (page.Icon != null)
            {
                // The count is read before adding, so it is exactly the index the icon receives in
                // the shared image list.
                int nImageIndex = _iconImages.Images.Count;
                _iconImages.Images.Add(page.Icon);
                tabPage.ImageIndex = nImageIndex;
            }

            tabPage.Tag = page;
            _tabControl.TabPages.Add(tabPage);
        }

        /// <summary>
        /// Asks whether the parent of this object uses integrated visualization; any exception from
        /// the service or the object manager leaves the result false.
        /// </summary>
        internal bool IntegratedVisuMode()
        {
            bool visuIntegrated = false;
            try
            {
                IVisualInformationService2 visuInformationSvc = APEnvironment.CreateVisualInformationService();
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid);
                visuIntegrated = visuInformationSvc.UsesIntegratedVisualization(metaObjectStub.ProjectHandle, metaObjectStub.ParentObjectGuid);
            }
            catch
            {
                // might be that we run in an environment where this information service
                // isn't available, so an exception could be thrown. We avoid crashing then
            }
            return visuIntegrated;
        }

        #region IEditor

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>
        /// The cache is cleared before the new handle and guid are stored, so GetObjectToRead
        /// fetches the object for the new binding and does not return the old one.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            _metaObject = null;
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;

            // Only the advanced page is given the new binding here.
            if (_viewEditorAdvanced != null)
                _viewEditorAdvanced.SetObject(nProjectHandle, objectGuid);
            
            GetObjectToRead();

            // Relies on GetObjectToRead having just run with the new binding.
            VisualizationTargetsettings = new VisualizationTargetsettings(_metaObject);
        }

        public void Reload()
        {
            // no reload while "Save" !!! Lead to memory exceptions.
            if (_bDuringSave)
                return;

            // Free object
            if (_metaObject != null)
            {
                // Reload expects the cached object to be read-only; the assert checks this only in
                // debug builds.
                Debug.Assert(!_metaObject.IsToModify);
                _metaObject = null;
                GetObjectToRead();
            }
            else
            {
                // Read Object
                GetObjectToRead();
            }

            // Computed once before the loop, because each access to IsTargetVisuLight creates and
            // initializes a new checker.
            bool isLight = IsTargetVisuLight;
            bool downloadFonts = false;
            if (isLight && _metaObject != null)
            {
                VisualizationTargetsettings settings = new VisualizationTargetsettings(_metaObject);
                // Any FontDownloadtype other than 0 keeps the fonts page on a light target.
                if (settings.FontDownloadtype != 0)
                    downloadFonts = true;
            }

            foreach (TabPage tabPage in _tabControl.TabPages)
            {
                IVisualManagerEditorPage page = tabPage.Tag as IVisualManagerEditorPage;
                if (page != null)
                {
                    // On a light target only the main settings, advanced settings and
                    // visualizations pages stay, plus the fonts page when fonts are downloaded;
                    // any other page is removed from the tab control and is not reloaded.
                    if(isLight &&  !(page is VisualManagerViewEditor) && !(page is VisualManagerViewEditorAdvanced) && !(page is InstantiationEditorPage) && !(page is FontsEditorPage && downloadFonts))
                        _tabControl.TabPages.Remove(tabPage);
                    else
                    page.Reload();
                }
            }         
            // Removing pages shifts the positions of the remaining tabs, so the stored indices are
            // recomputed.
            UpdateTabIndices();
        }

        /// <summary>
        /// Resets every index to -1, then gives each page still present its current position,
        /// matched by reference for pages held in fields and by type for the visualization and
        /// fonts pages. Example: if main settings, visualizations, fonts and advanced settings
        /// remain, they get 0, 1, 2 and 3 and all others stay -1.
        /// </summary>
        private void UpdateTabIndices()
        {
            _settingsTabIndex = _settingsAdvancedTabIndex = _settingsUserMgmtTabIndex = INVALID_TAB_INDEX;
            _dialogSettingsTabIndex = _hotkeysTabIndex = _visualizationsTabIndex = _TextlistSettingsTabIndex = INVALID_TAB_INDEX;
            for (int i = 0; i < _tabControl.TabPages.Count; i++)
            {
                object page = _tabControl.TabPages[i].Tag;
                // Tabs without a page object are skipped.
                if (page == null)
                    continue;
                if (ReferenceEquals(page, _viewEditor)) _settingsTabIndex = i;
                else if (ReferenceEquals(page, _viewEditorAdvanced)) _settingsAdvancedTabIndex = i;
                else if (ReferenceEquals(page, _viewVisuUserManagement)) _settingsUserMgmtTabIndex = i;
                else if (ReferenceEquals(page, _dialogsEditor)) _dialogSettingsTabIndex = i;
                else if (ReferenceEquals(page, _keysEditor)) _hotkeysTabIndex = i;
                else if (page is InstantiationEditorPage) _visualizationsTabIndex = i;
                else if (page is FontsEditorPage) _TextlistSettingsTabIndex = i;
            }
        }

        /// <summary>
        /// Does nothing unless the cached object is held for modification; after writing, the cache
        /// is cleared so the next access reads the stored object again.
        /// </summary>
        public void Save(bool bCommit)
        {
            try
            {
                _bDuringSave = true;

                if (_metaObject != null)
                {
                    if (_metaObject.IsToModify)
                    {
                        // Each page that implements the saving notification is told, with the same
                        // commit flag, before the object is written.
                        foreach (TabPage tabPage in _tabControl.TabPages)
                        {
                            IVisualManagerEditorPageNotifySaving page = tabPage.Tag as IVisualManagerEditorPageNotifySaving;
                            if (page != null)
                            page.Saving(bCommit);
                        }

                        APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this);
                        // Language models are rebuilt only after the object is stored, and both
                        // conditions may trigger a rebuild in the same save. The cache must still
                        // be set here, because the rebuild reads its project handle and parent
                        // guid.
                        if (_viewEditorAdvanced != null && _viewEditorAdvanced.InternalVisuStateChanged)
                        {
                            _viewEditorAdvanced.AssignInitialInternalVisuState();
                            UpdateLanguageModelOfAllVisualizationsInApplication();
                        }
                        if (_viewEditor != null && _viewEditor.UpdateLanguageModelOfVisus == true)
                        {
                                UpdateLanguageModelOfAllVisualizationsInApplication();
                                // Resetting the flag means the next save rebuilds only after a new
                                // change sets it again.
                                _viewEditor.UpdateLanguageModelOfVisus = false;           
                        }
                        _metaObject = null;
                    }
                }
            }
            finally
            {
                // Runs even when a step throws, so Reload is not blocked after a failed save.
                _bDuringSave = false;
            }
        }

        /// <summary>
        /// Visualization UTF must be opened to translate the parameters.
        /// Delete old Language-Model and create new one.
        /// </summary>
        private void UpdateLanguageModelOfAllVisualizationsInApplication()
        {
            // Only direct children of the parent application are visited, and the cast to
            // ILanguageModelProvider expects every visualization or visual manager object to
            // implement it. This must run while _metaObject is still set, which is why Save calls
            // it before clearing the cache.
            Debug.Assert(_metaObject != null);

            Debug.Assert(_metaObject.ParentObjectGuid != Guid.Empty);
            IMetaObjectStub applicationMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
            foreach (Guid subObjectsGuid in applicationMetaObject.SubObjectGuids)
            {
                IMetaObjectStub subMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(applicationMetaObject.ProjectHandle, subObjectsGuid);
                
                if (  typeof(IVisualObject).IsAssignableFrom(subMetaObject.ObjectType)
                    || typeof(IVisualManagerObject).IsAssignableFrom(subMetaObject.ObjectType)
                   )
                {
                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(subMetaObject.ProjectHandle, subMetaObject.ObjectGuid);
                    IMetaObject subObject = APEnvironment.ObjectMgr.GetObjectToRead(subMetaObject.ProjectHandle, subMetaObject.ObjectGuid);
                    APEnvironment.LanguageModelMgr.PutLanguageModel((ILanguageModelProvider)subObject.Object, false);
                }
            }
        }

        /// <summary>
        /// Returns the cached object whatever its state, which may be a modifiable one from
        /// GetObjectToModify; only an empty cache triggers a read.
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
            if (_metaObject == null)
                _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            return _metaObject;
        }

        /// <summary>
        /// Reuses the cache only if it is already modifiable; otherwise it replaces it with a
        /// modifiable object. Any exception returns null, and because the assignment is then
        /// skipped, the cache keeps its previous content.
        /// </summary>
        public IMetaObject GetObjectToModify()
        {
            try
            {
                if (_metaObject != null && _metaObject.IsToModify == true)
                    return _metaObject;

                _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
                return _metaObject;
            }
            catch
            {
            }
            return null;
        }

        public IEditor Editor
        {
            get { return this; }
        }

        /// <summary>
        /// Marking is not supported; Mark and UnmarkAll do nothing.
        /// </summary>
        public void Mark(long nPosition, int nLength, object tag)
        {
        }
        public void UnmarkAll(object tag)
        {
        }
        /// <summary>
        /// Chooses a tab in passes that may override each other. HighlightSelectedPage picks a tab
        /// by position kind; frame editor positions then force index 1; settings and remote update
        /// positions go to the advanced tab; and user management positions go to the user
        /// management tab. The finally selected page then receives the position and length.
        /// </summary>
        public void Select(long nPosition, int nLength)
        {
            IVisualSourcePosition5 visualSourcePosition = APEnvironment.CreateVisualSourcePosition();
            visualSourcePosition.Position = nPosition;
            // The created position object is cast to the richer interface, so it must implement
            // IVisualSourcePosition7.
            HighlightSelectedPage((IVisualSourcePosition7)visualSourcePosition);

            if (visualSourcePosition.IsVisuManagerGeneralPosition)
            {
                if ( VisualManagerObjectExtType.FrameManualEditor ==  visualSourcePosition.VisuManagerGeneralPosition
                  || VisualManagerObjectExtType.FrameManualSkinEditor ==  visualSourcePosition.VisuManagerGeneralPosition)
                    _tabControl.SelectedIndex = 1;
            }

            if (visualSourcePosition.IsVisuManagerGeneralPosition && visualSourcePosition.VisuManagerGeneralPosition == VisualManagerObjectExtType.VisuSettings)
            {
                _tabControl.SelectedIndex = _settingsAdvancedTabIndex;
            }
            if (visualSourcePosition.IsVisuManagerGeneralPosition && visualSourcePosition.VisuManagerGeneralPosition == VisualManagerObjectExtType.UserManagement)
            {
                _tabControl.SelectedIndex = _settingsUserMgmtTabIndex;
            }
            if (visualSourcePosition.IsVisuManagerGeneralPosition && visualSourcePosition.VisuManagerGeneralPosition == VisualManagerObjectExtType.VisuRemoteUpdate)
            {
                _tabControl.SelectedIndex = _settingsAdvancedTabIndex;
            }

            IVisualManagerEditorPage2 selectedPage = this.SelectedEditorPage2If;
            if (selectedPage != null)
                selectedPage.Select(nPosition, nLength);

        }

        /// <summary>
        /// Hotkey positions win over text list positions. Then instantiation positions win over
        /// general ones, and a general position goes to the first present tab among main settings,
        /// advanced settings and user management. The second chain runs after the first and can
        /// override it when a position matches both.
        /// </summary>
        private void HighlightSelectedPage(IVisualSourcePosition7 posHelper)
        {
            if (posHelper.HotkeyPosition && _hotkeysTabIndex != INVALID_TAB_INDEX)
            {
                _tabControl.SelectedIndex = _hotkeysTabIndex;
            }
            else if (posHelper.VisuManagerTextlistPosition)
            {
                _tabControl.SelectedIndex = _TextlistSettingsTabIndex;
            }

            if (posHelper.IsInstantiationPosition && _visualizationsTabIndex != INVALID_TAB_INDEX)
            {
                _tabControl.SelectedIndex = _visualizationsTabIndex;

            }
            else if (posHelper.IsVisuManagerGeneralPosition && _settingsTabIndex != INVALID_TAB_INDEX)
            {
                _tabControl.SelectedIndex = _settingsTabIndex;
            }
            else if (posHelper.IsVisuManagerGeneralPosition && _settingsAdvancedTabIndex != INVALID_TAB_INDEX)
            {
                _tabControl.SelectedIndex = _settingsAdvancedTabIndex;
            }
            else if (posHelper.IsVisuManagerGeneralPosition && _settingsUserMgmtTabIndex != INVALID_TAB_INDEX)
            {
                _tabControl.SelectedIndex = _settingsUserMgmtTabIndex;
            }
        }

        /// <summary>
        /// Without a selected page that implements the extended page interface, the selection is
        /// reported as position 0 and length 0.
        /// </summary>
        public void GetSelection(out long nPosition, out int nLength)
        {
            IVisualManagerEditorPage2 selectedPage = this.SelectedEditorPage2If;
            if (selectedPage != null)
                selectedPage.GetSelection(out nPosition, out nLength);
            else
            {
                nPosition = 0;
                nLength = 0;
            }
        }

        /// <summary>
        /// When the hotkey editor exists, positions are ordered first by the tab they map to, and
        /// two hotkey positions on the same tab are ordered by that editor. All other cases fall
        /// back to the numeric difference. Example: a hotkey position on tab 2 against a settings
        /// position on tab 0 gives 2.
        /// </summary>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            IVisualSourcePosition3 position1 = APEnvironment.CreateVisualSourcePosition();
            IVisualSourcePosition3 position2 = APEnvironment.CreateVisualSourcePosition();
            if (_keysEditor != null && _keysEditor.HotkeysEditor != null)
            {
                position1.Position = nPosition1;
                position2.Position = nPosition2;

                int tabIndex1 = GetTabIndexByPosition(nPosition1);
                int tabIndex2 = GetTabIndexByPosition(nPosition2);
                if (tabIndex1 != tabIndex2)
                    return tabIndex1 - tabIndex2;
                
                if (tabIndex1 != INVALID_TAB_INDEX && position1.HotkeyPosition && position2.HotkeyPosition)
                    return _keysEditor.HotkeysEditor.ComparePositions(nPosition1, nPosition2);
            }
            return (int)(nPosition1 - nPosition2);
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            IVisualManagerEditorPage2 selectedPage = this.SelectedEditorPage2If;
            return selectedPage != null && selectedPage.CanExecuteStandardCommand(commandGuid);
        }

        public Control[] Panes
        {
            get { return null; }
        }

        #endregion

        #region IEditorView

        public Control Control
        {
            get { return this; }
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualManagerEditor.Resources.VisualManagerLarge.ico"); }
        }

        public string Description
        {
            get { return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid); }
        }

        public string Caption
        {
            get { return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name; }
        }

        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Floating; }
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            IVisualManagerEditorPage2 selectedPage = this.SelectedEditorPage2If;
            if (selectedPage != null)
                selectedPage.ExecuteStandardCommand(commandGuid);
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualManagerEditor.Resources.VisualManagerSmall.ico"); }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Floating; }
        }

        #endregion

        #region IPrintable

        /// <summary>
        /// A painter is made only when an object can be read; it gets the object cast to a visual
        /// manager object, null if the cast fails, together with this control's font.
        /// </summary>
        public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
        {
            IMetaObject metaObject = this.GetObjectToRead();
            return
                metaObject != null
                ? new VisualManagerPrintPainter(metaObject.Object as IVisualManagerObject, this.Font)
                : null;
        }

        #endregion

        /// <summary>
        /// Maps a position to a tab index for ComparePositions, testing hotkey, instantiation and
        /// general positions in that order. A general position maps to the main settings tab, and
        /// any other position, or a hidden tab, gives -1.
        /// </summary>
        private int GetTabIndexByPosition(long lPosition)
        {
            IVisualSourcePosition5 position = APEnvironment.CreateVisualSourcePosition();
            position.Position = lPosition;
            if (position.HotkeyPosition)
            {
                return _hotkeysTabIndex;
            }

            if (position.IsInstantiationPosition)
            {
                return _visualizationsTabIndex;
                
            }

            if (position.IsVisuManagerGeneralPosition)
            {
                return _settingsTabIndex;
            }
            return INVALID_TAB_INDEX;
        }

        /// <summary>
        /// Compares against the index last recorded by the tab change handler; _currentTabIndex is
        /// 0 until the first change.
        /// </summary>
        public bool IsFontsEditorPageSelected
        {
            get
            {
                return _currentTabIndex == _TextlistSettingsTabIndex;
            }
        }

        /// <summary>
        /// Returns the page object stored in the Tag of the tab at the last recorded index.
        /// </summary>
        public object GetCurrentlySelectedTabControl
        {
            get
            {
                    return _tabControl.TabPages[_currentTabIndex].Tag;
            }
        }

        /// <summary>
        /// Null when no tab is selected or the selected page lacks the extended interface; Select,
        /// GetSelection and the command members depend on this.
        /// </summary>
        IVisualManagerEditorPage2 SelectedEditorPage2If
        {
            get
            {
                if (_tabControl.SelectedTab != null)
                    return _tabControl.SelectedTab.Tag as IVisualManagerEditorPage2;
                return null;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisualManagerEditor));
            this._tabControl = new System.Windows.Forms.TabControl();
            this._iconImages = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // _tabControl
            // 
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.ImageList = this._iconImages;
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.SelectedIndexChanged += new System.EventHandler(this._tabControl_SelectedIndexChanged);
            // 
            // _iconImages
            // 
            this._iconImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this._iconImages, "_iconImages");
            this._iconImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // VisualManagerEditor
            // 
            this.Controls.Add(this._tabControl);
            resources.ApplyResources(this, "$this");
            this.Name = "VisualManagerEditor";
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Two editors are equal when they are bound to the same project handle and object guid,
        /// whatever their pages; GetHashCode combines the same two values, so equal editors hash
        /// alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            VisualManagerEditor other = obj as VisualManagerEditor;
            return other != null && _nProjectHandle == other._nProjectHandle && _objectGuid == other._objectGuid;
        }

        public override int GetHashCode()
        {
            return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
        }

        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.ImageList _iconImages;
        private IContainer components;
        private int _currentTabIndex;

        /// <summary>
        /// Records the new selection and reloads pages: the hotkey page on every tab change, and
        /// each other field-held page only when its own tab becomes selected.
        /// </summary>
        private void _tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            _currentTabIndex = _tabControl.SelectedIndex;
            if (_keysEditor != null)
                _keysEditor.Reload();
            if (_currentTabIndex == _settingsTabIndex && _viewEditor != null)
                _viewEditor.Reload();
            if (_currentTabIndex == _settingsAdvancedTabIndex && _viewEditorAdvanced != null)
                _viewEditorAdvanced.Reload();
            if (_currentTabIndex == _settingsUserMgmtTabIndex && _viewVisuUserManagement != null)
                _viewVisuUserManagement.Reload();
            if (_currentTabIndex == _dialogSettingsTabIndex && _dialogsEditor != null)
                _dialogsEditor.Reload();
        }
    }

    #endregion

    #region VisualManagerEditorViewFactory

    /// <summary>
    /// Edit View factory specification of the VisualManagerEditorViewFactory class.
    /// </summary>
    [TypeGuid("{A705E406-A75A-46f8-9D0B-07D3E0B19A10}")]
    public class VisualManagerEditorViewFactory : IModelessEditorViewFactory, IEditorViewFactory
    {
        /// <summary>
        /// Creates a new edit view.
        /// </summary>
        public IEditorView Create()
        {
            // Each call returns a new editor with no object bound until SetObject is called.
            return new VisualManagerEditor();
        }

        /// <summary>
        /// Accepts any type that implements IVisualManagerObject; the embedded object types are not
        /// consulted.
        /// </summary>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return typeof(IVisualManagerObject).IsAssignableFrom(objectType);
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualManagerEditor.Resources.VisualManagerLarge.ico"); }
        }

        public string Description
        {
            get { return Strings.VisualManagerEditor_Description; }
        }

        public string Name
        {
            get { return Strings.VisualManagerEditor_Name; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualManagerEditor.Resources.VisualManagerSmall.ico"); }
        }
    }

    #endregion
}
