/*
 * Backs the advanced page of the visual manager editor, which shows and edits memory and paint
 * buffer sizes, file transfer mode, the client limit, SVG image transfer and a background image
 * with its content area. Every value is read through the parent editor's read object and written
 * through its modify object; when no modify object is returned, each handler puts the control back
 * to the stored value instead. Reload loads the stored values while the reload flag keeps the
 * change handlers from writing them back. A one-second timer started in OnLoad keeps visibility
 * and enabled states in step with the target settings until the handle is destroyed.
 */
using System;

using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics; //Debug
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification="Editor classes can have multiple dependencies.")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_manager_advanced_settings.html")]
    public partial class VisualManagerViewEditorAdvanced : UserControl, IVisualManagerEditorPage2, IVisualManagerEditorPage
    {
        /// <summary>
        /// Owning editor; it supplies the read and modify objects, the project handle and the
        /// object GUID. The parameterless constructor leaves it null, and most members dereference
        /// it.
        /// </summary>
        private IEditor _parentEditor;
        /// <summary>
        /// Input assistant for picking image IDs; created in SetObject and bound to the image ID
        /// box, so the pool button does nothing until SetObject has run.
        /// </summary>
        private IInputAssistantImagePoolEditor _imagePoolEditor;

        /// <summary>
        /// Set while Reload fills the controls, and briefly while a memory box is reset to its
        /// stored value, so that the change handlers skip writing.
        /// </summary>
        private bool _bDuringReload = false;
        /// <summary>
        /// Set by SetPreviousValue and the read-only path of the client box, so a handler that
        /// reverts a control does not react to its own change.
        /// </summary>
        private bool _bDuringProcessingOfEventHandler = false;
        /// <summary>
        /// Baseline for InternalVisuStateChanged; taken from the stored setting on load or by
        /// AssignInitialInternalVisuState.
        /// </summary>
        private bool _bInternalVisuInitialState = false;
        /// <summary>
        /// True when the stored internal visualization flag differs from the baseline after the
        /// last edit of that checkbox.
        /// </summary>
        private bool _bInternalVisuStateChanged = false;

        /// <summary>
        /// Remembers whether the last Select landed in the image ID box, so GetSelection can report
        /// the same place back.
        /// </summary>
        private bool _bIsBackgroundImageID = false;

        public VisualManagerViewEditorAdvanced()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor used by the editor; the designer-built controls are created first through
        /// the chained parameterless constructor.
        /// </summary>
        public VisualManagerViewEditorAdvanced(IEditor parentEditor)
            : this()
        {
            _parentEditor = parentEditor;
        }

        #region IVisualManagerEditorPage2 Members - new methods of VisualManager editor

        public bool InternalVisuStateChanged
        {
            get { return _bInternalVisuStateChanged;  }
        }

        /// <summary>
        /// Resets the baseline to the current stored value, so later edits are compared against it.
        /// Nothing is changed when the settings do not implement the second settings interface.
        /// </summary>
        public void AssignInitialInternalVisuState()
        {
            IVisualManagerViewSettings2 vmSettings = ViewSettingsToRead as IVisualManagerViewSettings2;

            if (vmSettings != null)
            {
                _bInternalVisuInitialState = vmSettings.InternalVisualization;
            }
        }

        #endregion IVisualManagerEditorPage2 Members - new methods of VisualManager editor

        /// <summary>
        /// The timer and the profile subscription start here and are undone in OnHandleDestroyed;
        /// the pair must stay together or the page keeps receiving ticks and profile events after
        /// its handle is gone.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this._controlStateUpdateTimer.Start();

            APEnvironment.VisualizationProfileMgr.AfterActiveProfileChanged += new VisualizationProfileChangedEventHandler(this.VisualizationProfileMgr_AfterActiveProfileChanged);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            // A new delegate over the same target and method compares equal, so this removes the
            // handler added in OnLoad.
            APEnvironment.VisualizationProfileMgr.AfterActiveProfileChanged -= new VisualizationProfileChangedEventHandler(this.VisualizationProfileMgr_AfterActiveProfileChanged);
            this._controlStateUpdateTimer.Stop();
        }

        /// <summary>
        /// Timer tick handler. It swallows the two exceptions for invalid project handles and
        /// object GUIDs, so a tick that runs while the object is no longer valid leaves the
        /// controls unchanged instead of failing.
        /// </summary>
        private void OnUpdateControlStates(Object sender, EventArgs e)
        {
            try
            {
                UpdateControlStates();
            }
            catch(InvalidProjectHandleException)
            {
                // Ignore, targetsettings invalid
            }
            catch (InvalidObjectGuidException)
            {
                // Ignore, targetsettings invalid
            }
        }

        /// <summary>
        /// The memory labels depend on the active profile version, so a profile switch re-picks
        /// their texts.
        /// </summary>
        void VisualizationProfileMgr_AfterActiveProfileChanged(object sender, VisualizationProfileChangedEventArgs e)
        {
            AdjustMemorySettingsLabels();
        }

        /// <summary>
        /// Scans the direct sub-objects of the visual manager and returns true only when both a web
        /// visualization and a target visualization are present among them; one kind alone gives
        /// false.
        /// </summary>
        private bool VisuInProjectAvailable()
        {
            IMetaObject metaObj = _parentEditor.GetObjectToRead();
            Guid[] objectGuids = metaObj.SubObjectGuids;
            bool bWeb = false;
            bool bTarget = false;
            foreach (Guid guid in objectGuids)
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObj.ProjectHandle, guid);
                if (typeof(IWebVisualizationObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    bWeb = true;
                }
                if (typeof(ITargetVisualizationObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    bTarget = true;
                }
            }

            return bWeb && bTarget;
        }

        /// <summary>
        /// Returns the target's SVGFullSupported flag, or false when the target properties or
        /// constraints provider do not implement the needed newer interfaces.
        /// </summary>
        private bool CheckSVGFullSupported()
        {
            IVisualizationTargetProperties2 props = (_parentEditor.GetObjectToRead().Object as IVisualManagerObject2).TargetProperties as IVisualizationTargetProperties2;
            if (props != null)
            {
                IAvailableTargetConstraintsProvider7 constraints = props.AvailableTargetConstraints as IAvailableTargetConstraintsProvider7;
                if (constraints != null)
                {
                    return constraints.SVGFullSupported;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the SVG transfer checkbox from three values, all false unless the compiler version
        /// check passes. The box shows when both visualization kinds exist, is enabled only when
        /// the target lacks full SVG support as well, and is checked from the stored setting.
        /// Example: both kinds present and SVG fully supported gives visible, disabled, checked as
        /// stored.
        /// </summary>
        private void SetSvgDownloadBox(IVisualManagerViewSettings viewSettings)
        {
            bool bVisuInProject = false;
            bool bDownloadSvgConvertedImagesPossible = false;
            bool bDownloadSvgConvertedImages = false;
            if (CompilerVersions.GE_V35_6_0)
            {
                bVisuInProject = VisuInProjectAvailable();
                bDownloadSvgConvertedImagesPossible = !CheckSVGFullSupported() && bVisuInProject;
                IVisualManagerViewSettings10 vmSettings10 = viewSettings as IVisualManagerViewSettings10;
                if (vmSettings10 != null)
                {
                    bDownloadSvgConvertedImages = vmSettings10.TransferSvgAndConvertedImages;
                }

            }
            // Setting Checked raises CheckedChanged when the value differs; outside Reload the
            // handler then writes back the same stored value or reverts it, so this call only
            // re-syncs the box.
            _cbTransferSvgAndConvertedImages.Visible = bVisuInProject;
            _cbTransferSvgAndConvertedImages.Enabled = bDownloadSvgConvertedImagesPossible;
            _cbTransferSvgAndConvertedImages.Checked = bDownloadSvgConvertedImages;
        }

        /// <summary>
        /// Recomputes visibility and enabled states from the integrated visu mode, the target
        /// settings, the view settings and the image ID text. It runs on every timer tick and after
        /// Reload. The parent editor is assumed to be a VisualManagerEditor.
        /// </summary>
        private void UpdateControlStates()
        {
            // get important/necessary objects
            var parentEditor = _parentEditor as VisualManagerEditor;
            bool bIntegratedVisu = parentEditor.IntegratedVisuMode();


            _gbExtended.Visible = !(bIntegratedVisu);
            // The internal visualization checkbox stays hidden here on every tick, whatever its
            // enabled state below.
            _cbInternalVisualization.Visible = false;

            var tss = new VisualizationTargetsettings(_parentEditor.GetObjectToRead());

            TargetSettingAccess acc = tss.TranferFilesToPlcAccess;
            // The file mode group shows only when the target grants some access and supports local
            // files; it accepts input only with full access and outside integrated mode.
            _gbFileMode.Visible = (acc != TargetSettingAccess.None) && tss.SupportsLocalVisualizationFiles;
            _gbFileMode.Enabled = (acc == TargetSettingAccess.Enabled) && !bIntegratedVisu;

            acc = tss.MaxNumberOfClientsAccess;
            _tbMaxNumOfClients.Visible = acc != TargetSettingAccess.None;
            _tbMaxNumOfClients.Enabled = acc == TargetSettingAccess.Enabled;

            IVisualManagerViewSettings2 viewSettings = ViewSettingsToRead as IVisualManagerViewSettings2;
            if (viewSettings != null)
            {
                _cbInternalVisualization.Enabled = viewSettings.SupportsVisualizationInPlc;
                this.SetSvgDownloadBox(viewSettings);
            }
            else
            {
                _cbInternalVisualization.Enabled = false;
            }

            // A light target visualization hides the extended and file mode groups, overriding the
            // values set above.
            if (parentEditor.IsTargetVisuLight)
            {
                _gbExtended.Visible = false;
                _gbFileMode.Visible = false;
            }

            // The area group follows the image ID text, not the stored setting. With no ID the
            // load button is still enabled if a default configuration exists, so one can be loaded
            // into an empty page.
            if (ViewSettingsToRead is IVisualManagerViewSettings17)
            {
                bool bBackImageEnabled = !string.IsNullOrEmpty(_txtImageID.Text);

                _gbArea.Enabled = bBackImageEnabled;

                _btnLoad.Enabled = bBackImageEnabled;
                if(!bBackImageEnabled)
                {
                    _btnLoad.Enabled = DefaultBackImageConfigurationExists();
                }
            }
        }

        #region IVisualManagerEditorPage Members

        public string PageName
        {
            get
            {
                return Strings.ViewPageNameAdv;
            }
        }

        public System.Drawing.Icon Icon
        {
            get { return Icons.VisualSmall; }
        }

        /// <summary>
        /// The page hosts itself as the control shown by the editor.
        /// </summary>
        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Filling the controls raises their change handlers; the flag makes them skip writing, and
        /// the finally block clears it even when loading throws, so later edits are not ignored.
        /// </summary>
        public void Reload()
        {
            try
            {
                _bDuringReload = true;

                LoadVisualManagerObject();

                UpdateControlStates();
            }
            finally
            {
                _bDuringReload = false;
            }
        }

        /// <summary>
        /// This page handles no standard commands, so it reports none as executable and the execute
        /// method does nothing.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }


        #endregion IVisualManagerEditorPage Members

        #region Event handlers

        /// <summary>
        /// Opens a single image file dialog. The fixed GUID keys the stored dialog state, so the
        /// last folder and settings are restored the next time. Returns an empty string on cancel,
        /// otherwise the trimmed file name.
        /// </summary>
        private string ShowFileDialog()
        {
            Guid dialogID = new Guid("{A5655E98-6D20-4208-989F-71E927E97A42}");
            OpenFileDialog fileDlg = new OpenFileDialog();
            fileDlg.CheckFileExists = true;

            fileDlg.SupportMultiDottedExtensions = true;
            fileDlg.Title = Strings.TitleImageFile;
            fileDlg.Filter = Strings.ImagePoolFileFilter;

            FileDialogHelper.RestoreState(fileDlg, dialogID);

            if (fileDlg.ShowDialog(this) != DialogResult.OK)
            {
                return string.Empty;
            }

            // State is stored only after a confirmed choice, so cancelling keeps the previously
            // saved state.
            FileDialogHelper.StoreState(fileDlg, dialogID);

            return fileDlg.FileName.Trim();
        }

        /// <summary>
        /// Returns the first global image pool of the project, or adds one named GlobalImagePool
        /// and reads it back. After adding, the pool is returned only if exactly one is found; any
        /// other count, or any exception on the way, gives null.
        /// </summary>
        private IGlobalImagePoolObject GetOrCreateGlobalImagePool(int projHandle)
        {
            try
            {
                List<IObject> images = APEnvironment.ObjectMgrUtilities.GetAllObjects(projHandle, typeof(IGlobalImagePoolObject));

                // An existing pool is reused when at least one is found. Only when none exists
                // does it fall through to adding a pool.
                if (images != null && images.Count >= 1) //use the first one
                {
                    return images[0] as IGlobalImagePoolObject;
                }

                //No GlobalImagePool - let's create one
                IGlobalImagePoolObject gobj;
                gobj = APEnvironment.CreateGlobalImagePoolObject();

                // The new pool is added under the editor's project handle at the top level, with a
                // fresh GUID and position -1.
                APEnvironment.ObjectMgr.AddObject(_parentEditor.ProjectHandle, Guid.Empty, Guid.NewGuid(), gobj, "GlobalImagePool", -1);
                images = APEnvironment.ObjectMgrUtilities.GetAllObjects(projHandle, typeof(IGlobalImagePoolObject));
                if (images != null && images.Count == 1)
                {
                    return images[0] as IGlobalImagePoolObject;
                }
                return null;
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Adds the chosen file as a new item of the global image pool and puts the item's ID into
        /// the image ID box. Cancelling the dialog or failing to get a pool leaves the box
        /// unchanged.
        /// </summary>
        private void _btnImageFromFile_Click(object sender, EventArgs e)
        {
            string stFileName;

           stFileName = ShowFileDialog();
           if (string.IsNullOrEmpty(stFileName))
           {
               return;
           }

            int handle;
            // The pool is looked up in the primary project, which may differ from the editor's
            // project handle used elsewhere on this page.
            handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            IGlobalImagePoolObject gImagePoolObject;
            gImagePoolObject = GetOrCreateGlobalImagePool(handle);
            if (gImagePoolObject == null)
            {
                return; //Can not create project global image pool
            }

            // The item name is the file name without extension, made unique with a counter.
            // Example: for logo.png, when logo and logo_1 already exist, the loop tries logo_1 and
            // then settles on logo_2.
            string stNameForPoolObject = Path.GetFileNameWithoutExtension(stFileName);
            int index;
            if (gImagePoolObject.ContainsID(stNameForPoolObject, out index))
            {
                int cnt = 1;
                stNameForPoolObject += "_";
                string stCandidate;
                do
                {
                    stCandidate = stNameForPoolObject + (cnt++).ToString();
                }
                while (gImagePoolObject.ContainsID(stCandidate, out index));
                stNameForPoolObject = stCandidate;
            }

            string stImageId = string.Empty;
            IImagePoolObject3 imagePool = gImagePoolObject as IImagePoolObject3;
            if (imagePool != null)
            {
                try
                {
                    // The pool is changed through its own modify object and committed with
                    // SetObject; an error shows a message and returns before the ID box is
                    // touched.
                    IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToModify(handle, imagePool.MetaObject.ObjectGuid);
                    if (metaObj != null)
                    {
                        IImagePoolObject3 ipAdd = metaObj.Object as IImagePoolObject3;
                        if (ipAdd != null)
                        {
                            IImagePoolItem item = ipAdd.AddNewItem(stNameForPoolObject, stFileName, false, true, AutoUpdateMode.AutoUpdateWithNotificationAndRequest);
                            stImageId = item.ID;
                        }

                        APEnvironment.ObjectMgr.SetObject(metaObj, true, this);
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, "VisualManagerEditor_ImageFromFile_Error");
                    return;
                }
            }

            // If no item was added, stImageId is still empty, so the image ID box is cleared.
            _txtImageID.Text = stImageId;
            // Setting Text raises TextChanged only when the value changes, so the handler is also
            // called directly to store the ID and refresh its error mark even when the text is the
            // same.
            _txtImageID_TextChanged(sender, e);
        }

        /// <summary>
        /// Stores the trimmed image ID in the background image setting during normal editing. A
        /// non-empty ID that cannot be resolved to an image in the project is still stored but
        /// marked with an error; an empty ID clears the mark. Without a modify object nothing is
        /// stored and the box is not reverted.
        /// </summary>
        private void _txtImageID_TextChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                IVisualManagerViewSettings17 vmSettings = ViewSettingsToModify as IVisualManagerViewSettings17;
                if (vmSettings != null)
                {
                    vmSettings.BackImage = _txtImageID.Text.Trim();
                    if(vmSettings.BackImage != string.Empty)
                    {
                        object image = Utilities.FindImageFromImageId(vmSettings.BackImage, _parentEditor.ProjectHandle, _parentEditor.ObjectGuid);
                        if(image == null)
                        {
                            _errorProvider.SetError(_txtImageID, Strings.BackgroundConf_ImageIdNotFound);
                            return;
                        }
                    }
                    _errorProvider.SetError(_txtImageID, string.Empty);
                }
            }
        }

        /// <summary>
        /// Checks the four area boxes in the order left, right, top, bottom and stops at the first
        /// one that is not a non-negative integer, clearing the error marks of those before it. All
        /// zeros means no area is set and is not checked. Otherwise the left-right pair is checked
        /// before top-bottom, and only one limit error is shown.
        /// </summary>
        private void TestContentAreaLimits()
        {
            int Left = 0;
            int Right = 0;
            int Top = 0;
            int Bottom = 0;
            string stError;

            Left = GetTextValue(_txtLeft, out stError);
            if (stError == string.Empty)
            {
                _errorProvider.SetError(_txtLeft, string.Empty);
                Right = GetTextValue(_txtRight, out stError);
                if (stError == string.Empty)
                {
                    _errorProvider.SetError(_txtRight, string.Empty);
                    Top = GetTextValue(_txtTop, out stError);
                    if (stError == string.Empty)
                    {
                        _errorProvider.SetError(_txtTop, string.Empty);
                        Bottom = GetTextValue(_txtBottom, out stError);
                        if (stError == string.Empty)
                        {
                            _errorProvider.SetError(_txtBottom, string.Empty);
                        }
                    }
                }
            }
            if (stError != string.Empty)
            {
                return;
            }
            if (Left == 0 && Right == 0 && Top == 0 && Bottom == 0)
            {
                return;
            }
            // Example: left 100 and right 50 marks the left box; left 10, right 200, top 300 and
            // bottom 300 pass the first test and mark the top box.
            if (Left >= Right)
            {
                _errorProvider.SetError(_txtLeft, Strings.Error_Limit1);
            }
            else if (Top >= Bottom)
            {
                _errorProvider.SetError(_txtTop, Strings.Error_Limit2);
            }
        }

        /// <summary>
        /// Parses an integer from the box and returns it with an error text for non-numbers and
        /// negatives. Example: "-5" returns -5 with the error; "abc" returns 0 with the error; "0"
        /// is accepted.
        /// </summary>
        private int GetTextValue(TextBox textbox, out string stError)
        {
            stError = string.Empty;
            int val;

            if (int.TryParse(textbox.Text, out val))
            {
                if (val < 0)
                {
                    stError = Strings.Error_Positive;
                }
            }
            else
            {
                stError = Strings.Error_Positive;
            }

            return val;
        }

        /// <summary>
        /// The assistant is re-initialized with the current project and object before each dialog.
        /// A null result means no choice was made and the box stays as it is.
        /// </summary>
        private void _btnImageFromPool_Click(object sender, EventArgs e)
        {
            if (_imagePoolEditor != null)
            {
                _imagePoolEditor.Initialize(_parentEditor.ProjectHandle, _parentEditor.ObjectGuid);
                string id = _imagePoolEditor.OpenImagePoolInputAssistantDialog(this, this, string.Empty);
                if (id != null)
                {
                    _txtImageID.Text = id.Trim();
                    _txtImageID_TextChanged(sender, e);
                }
            }
        }

        /// <summary>
        /// Stores the top edge of the background image area. The four area handlers work alike:
        /// without a modify object they restore the stored value through SetPreviousValue,
        /// otherwise they store valid input, mark the box with its parse error, and re-run the area
        /// check.
        /// </summary>
        private void _txtTop_TextChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload && !_bDuringProcessingOfEventHandler)
            {
                IVisualManagerViewSettings17 viewSettings = ViewSettingsToRead as IVisualManagerViewSettings17;
                if (viewSettings != null)
                {
                    var vmViewSettingsModify17 = ViewSettingsToModify as IVisualManagerViewSettings17;
                    if (vmViewSettingsModify17 == null)
                    {
                        // SetPreviousValue sets the processing flag, so this revert does not
                        // re-enter the handler.
                        SetPreviousValue(_txtTop, viewSettings.BackImageTop.ToString());
                        return;
                    }

                    string stError;
                    int value = GetTextValue(_txtTop, out stError);
                    // Invalid input is not stored, so the setting keeps its last valid value while
                    // the box shows the error.
                    if (stError == string.Empty)
                    {
                        vmViewSettingsModify17.BackImageTop = value;
                    }
                    _errorProvider.SetError(_txtTop, stError);
                    TestContentAreaLimits();
                }
            }
        }

        private void _txtLeft_TextChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload && !_bDuringProcessingOfEventHandler)
            {
                IVisualManagerViewSettings17 viewSettings = ViewSettingsToRead as IVisualManagerViewSettings17;
                if (viewSettings != null)
                {
                    var vmViewSettingsModify17 = ViewSettingsToModify as IVisualManagerViewSettings17;
                    if (vmViewSettingsModify17 == null)
                    {
                        SetPreviousValue(_txtLeft, viewSettings.BackImageLeft.ToString());
                        return;
                    }

                    string stError;
                    int value = GetTextValue(_txtLeft, out stError);
                    if (stError == string.Empty)
                    {
                        vmViewSettingsModify17.BackImageLeft = value; ;
                    }
                    _errorProvider.SetError(_txtLeft, stError);
                    TestContentAreaLimits();
                }
            }
        }

        private void _txtBottom_TextChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload && !_bDuringProcessingOfEventHandler)
            {
                IVisualManagerViewSettings17 viewSettings = ViewSettingsToRead as IVisualManagerViewSettings17;
                if (viewSettings != null)
                {
                    var vmViewSettingsModify17 = ViewSettingsToModify as IVisualManagerViewSettings17;
                    if (vmViewSettingsModify17 == null)
                    {
                        SetPreviousValue(_txtBottom, viewSettings.BackImageBot.ToString());
                        return;
                    }

                    string stError;
                    int value = GetTextValue(_txtBottom, out stError);
                    if (stError == string.Empty)
                    {
                        vmViewSettingsModify17.BackImageBot = value;
                    }
                    _errorProvider.SetError(_txtBottom, stError);
                    TestContentAreaLimits();
                }
            }
        }

        private void _txtRight_TextChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload && !_bDuringProcessingOfEventHandler)
            {
                IVisualManagerViewSettings17 viewSettings = ViewSettingsToRead as IVisualManagerViewSettings17;
                if (viewSettings != null)
                {
                    var vmViewSettingsModify17 = ViewSettingsToModify as IVisualManagerViewSettings17;
                    if (vmViewSettingsModify17 == null)
                    {
                        SetPreviousValue(_txtRight, viewSettings.BackImageRight.ToString());
                        return;
                    }

                    string stError;
                    int value = GetTextValue(_txtRight, out stError);
                    if (stError == string.Empty)
                    {
                        vmViewSettingsModify17.BackImageRight = value;
                    }
                    _errorProvider.SetError(_txtRight, stError);
                    TestContentAreaLimits();
                }
            }
        }

        /// <summary>
        /// Stores the warning option of the background image, or reverts the checkbox when the
        /// object cannot be modified.
        /// </summary>
        private void _cbWarning_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload && !_bDuringProcessingOfEventHandler)
            {
            IVisualManagerViewSettings17 viewSettings = ViewSettingsToRead as IVisualManagerViewSettings17;
                if (viewSettings != null)
                {
                    var vmViewSettingsModify17 = ViewSettingsToModify as IVisualManagerViewSettings17;
                    if ( vmViewSettingsModify17 == null)
                    {
                        SetPreviousValue(_cbWarning, viewSettings.BackImageWarning);
                        return;
                    }
                    vmViewSettingsModify17.BackImageWarning = _cbWarning.Checked;
                }
            }
        }

        /// <summary>
        /// Stores the limit option of the background image, or reverts the checkbox when the object
        /// cannot be modified.
        /// </summary>
        private void _cbLimit_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload && !_bDuringProcessingOfEventHandler)
            {
            IVisualManagerViewSettings17 viewSettings = ViewSettingsToRead as IVisualManagerViewSettings17;
                if (viewSettings != null)
                {
                    var vmViewSettingsModify17 = ViewSettingsToModify as IVisualManagerViewSettings17;
                    if (vmViewSettingsModify17 == null)
                    {
                        SetPreviousValue(_cbLimit, viewSettings.BackImageLimit);
                        return;
                    }
                    vmViewSettingsModify17.BackImageLimit = _cbLimit.Checked;
                }
            }
        }

        #endregion


        /// <summary>
        /// Creates the input assistant and binds it to the image ID box, so a key press finished in
        /// the assistant runs the same handler as typing. The project and object come from the
        /// parent editor.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            #region InputAssistant handling.

            _imagePoolEditor = APEnvironment.CreateInputAssistantImagePoolEditor();
            if (_imagePoolEditor != null)
            {
                _imagePoolEditor.SetWorkingTextBox(this._txtImageID);

                _imagePoolEditor.RegisterTextBoxKeyPressDoneEvent(new EventHandler(this._txtImageID_TextChanged));

                _imagePoolEditor.Initialize(_parentEditor.ProjectHandle, _parentEditor.ObjectGuid);
            }

            #endregion InputAssistant handling.
        }

        /// <summary>
        /// Focuses the image ID box and selects the given length from the sub-position offset when
        /// the position decodes to general position 16, the code this page pairs with the image ID
        /// box in both Select and GetSelection. Any other position only clears the remembered flag.
        /// </summary>
        public void Select(long nPosition, int nLength)
        {
            _bIsBackgroundImageID = false;
            IVisualSourcePosition5 position = APEnvironment.CreateVisualSourcePosition();
            position.Position = nPosition;
            if (position.IsVisuManagerGeneralPosition && position.VisuManagerGeneralPosition == 16)
            {
                short subPosition;
                long overallPosition;
                PositionHelper.SplitPosition(nPosition, out overallPosition, out subPosition);
                _txtImageID.Focus();
                _txtImageID.Select(subPosition, nLength);
                _bIsBackgroundImageID = true;
            }
        }

        /// <summary>
        /// Reports general position 16 and the whole text length when the last selection was in the
        /// image ID box, otherwise position and length 0.
        /// </summary>
        public void GetSelection(out long nPosition, out int nLength)
        {
            if (_bIsBackgroundImageID)
            {
                IVisualSourcePosition5 position = APEnvironment.CreateVisualSourcePosition();
                position.IsVisuManagerGeneralPosition = true;
                position.VisuManagerGeneralPosition = 16;

                nPosition = position.Position;
                nLength = _txtImageID.TextLength;
            }
            else
            {
                nPosition = 0;
                nLength = 0;
            }
        }

        /// <summary>
        /// Null only when the read object is null; the read object accessor asserts it is present
        /// and casts it directly.
        /// </summary>
        private IVisualManagerViewSettings ViewSettingsToRead
        {
            get
            {
                return (VisualManagerObjectToRead == null) ? null : VisualManagerObjectToRead.ViewSettings;
            }
        }

        /// <summary>
        /// Null when the parent editor gives no modify object, for example when the object cannot
        /// be edited; handlers treat null as read-only and revert their controls.
        /// </summary>
        private IVisualManagerViewSettings ViewSettingsToModify
        {
            get
            {
                return (VisualManagerObjectToModify == null) ? null : VisualManagerObjectToModify.ViewSettings;
            }
        }
        private IVisualManagerObject VisualManagerObjectToRead
        {
            get
            {
                IMetaObject metaObj = _parentEditor.GetObjectToRead();
                Debug.Assert(metaObj != null);

                return (IVisualManagerObject)metaObj.Object;
            }
        }

        private IVisualManagerObject VisualManagerObjectToModify
        {
            get
            {
                IMetaObject metaObj = _parentEditor.GetObjectToModify();
                return (metaObj == null) ? null : (IVisualManagerObject)metaObj.Object;
            }
        }

        /// <summary>
        /// Clears the error marks of both memory boxes, since either box's value can cause or fix
        /// the ratio error shown on the other.
        /// </summary>
        private void ResetError()
        {
            _errorProvider.SetError(this._tbPaintBuffer, null);
            _errorProvider.SetError(this._tbVisMemSize, null);
        }

        /// <summary>
        /// Copies all stored settings into the controls and sets the internal visu baseline. The
        /// read settings must be present. Each group is filled only when the settings implement the
        /// matching versioned interface. Called outside Reload, the change handlers fire and write
        /// the values back.
        /// </summary>
        public void LoadVisualManagerObject()
        {
            IVisualManagerViewSettings viewSettings = ViewSettingsToRead;

            _tbVisMemSize.Text = viewSettings.MemoryBufferSize.ToString();
            _tbPaintBuffer.Text = viewSettings.PaintBufferSize.ToString();

            IVisualManagerViewSettings2 vmSettings = viewSettings as IVisualManagerViewSettings2;
            if (vmSettings != null)
            {
                _bInternalVisuInitialState = vmSettings.InternalVisualization; ;
                _cbInternalVisualization.Checked = vmSettings.InternalVisualization; ;
                IVisualManagerViewSettings4 vmSettings4 = vmSettings as IVisualManagerViewSettings4;
                if (vmSettings4 != null)
                {
                    _rbTransferFilesToPlc.Checked = vmSettings4.TransferFilesToPlc;
                    _rbUseLocalFiles.Checked = !vmSettings4.TransferFilesToPlc;
                }
            }

            IVisualManagerViewSettings6 vmSettings6 = viewSettings as IVisualManagerViewSettings6;
            if (vmSettings6 != null)
            {
                _tbMaxNumOfClients.Text = vmSettings6.MaxNumOfClients.ToString();
            }

            // Reload calls UpdateControlStates right after this, which applies the SVG box again.
            SetSvgDownloadBox(viewSettings);

            AdjustMemorySettingsLabels();

            IVisualManagerViewSettings17 viewSettings17 = viewSettings as IVisualManagerViewSettings17;
            if (viewSettings17 != null)
            {
                UpdateBackImageSettings(viewSettings17);
            }
        }

        /// <summary>
        /// Fills the background image controls from the settings and checks the area, so
        /// inconsistent stored limits are marked as soon as they are shown.
        /// </summary>
        private void UpdateBackImageSettings(IVisualManagerViewSettings17 viewSettings17)
        {
            _txtImageID.Text = viewSettings17.BackImage;
            _txtTop.Text = Convert.ToString(viewSettings17.BackImageTop);
            _txtLeft.Text = Convert.ToString(viewSettings17.BackImageLeft);
            _txtBottom.Text = Convert.ToString(viewSettings17.BackImageBot);
            _txtRight.Text = Convert.ToString(viewSettings17.BackImageRight);
            _cbWarning.Checked = viewSettings17.BackImageWarning;
            _cbLimit.Checked = viewSettings17.BackImageLimit;

            TestContentAreaLimits();
        }

        private void AdjustMemorySettingsLabels()
        {
            Version version = Utilities.GetVisualizationProfileVersion();
            
            if (version >= new Version(3, 5, 10, 0))
            {
                _lbMemorySize.Text = Strings.SizeOfVisuMemory_GE_3_5_10_0;
                _lbPaintbuffer.Text = Strings.SizeOfPaintbuffer_GE_3_5_10_0;
            }
            else
            {
                _lbMemorySize.Text = Strings.SizeOfVisuMemory;
                _lbPaintbuffer.Text = Strings.SizeOfPaintbuffer;
            }
        }

        /// <summary>
        /// Restores a checkbox with the processing flag set, so its own handler ignores the change;
        /// the finally block clears the flag even on failure.
        /// </summary>
        private void SetPreviousValue(CheckBox checkbox, bool bPrevValue)
        {
            try
            {
                _bDuringProcessingOfEventHandler = true;
                checkbox.Checked = bPrevValue;
            }
            finally
            {
                _bDuringProcessingOfEventHandler = false;
            }
        }

        /// <summary>
        /// Restores a text box with the processing flag set, so its own handler ignores the change.
        /// </summary>
        private void SetPreviousValue(TextBox textbox, string stPrevValue)
        {
            try
            {
                _bDuringProcessingOfEventHandler = true;
                textbox.Text = stPrevValue;
            }
            finally
            {
                _bDuringProcessingOfEventHandler = false;
            }
        }

        /// <summary>
        /// Stores the visualization memory size when it is at least one and a half times the paint
        /// buffer. Example: with a paint buffer of 100, 150 is accepted and 149 is marked and not
        /// stored. Text that does not parse, in either box, is marked with the size error.
        /// </summary>
        private void _tbVisMemSize_TextChanged(object sender, EventArgs e)
        {
            if (_bDuringReload)
                return;

            IVisualManagerViewSettings viewSettings = ViewSettingsToModify;
            if (viewSettings == null)
            {
                try
                {
                    // The reload flag is set here so that restoring the stored size does not run
                    // this handler again.
                    _bDuringReload = true;
                    _tbVisMemSize.Text = ViewSettingsToRead.MemoryBufferSize.ToString();
                }
                finally
                {
                    _bDuringReload = false;
                }
                return;
            }

            try
            {
                int iSize = int.Parse(_tbVisMemSize.Text);
                if (iSize < int.Parse(this._tbPaintBuffer.Text) * 1.5)
                {
                    _errorProvider.SetError(this._tbVisMemSize, Strings.VisuMemoryConfiguration_Error);
                    return;
                }

                ResetError();
                viewSettings.MemoryBufferSize = iSize;
            }
            catch (Exception)
            {
                _errorProvider.SetError(_tbVisMemSize, Strings.VisuMemoryConfigurationSize_Error);
            }
        }

        /// <summary>
        /// Stores the paint buffer size when one and a half times it does not exceed the memory
        /// size. Example: a memory size of 140 rejects a paint buffer of 100, since 150 is more
        /// than 140. When the memory box does not parse, the paint value is not stored and its
        /// error mark is cleared.
        /// </summary>
        private void _tbPaintBuffer_TextChanged(object sender, EventArgs e)
        {
            if (_bDuringReload)
                return;
            IVisualManagerViewSettings viewSettings = ViewSettingsToModify;
            if (viewSettings == null)
            {
                try
                {
                    _bDuringReload = true;
                    _tbPaintBuffer.Text = ViewSettingsToRead.PaintBufferSize.ToString();
                }
                finally
                {
                    _bDuringReload = false;
                }
                return;
            }

            try
            {
                int iPaintSize = int.Parse(this._tbPaintBuffer.Text);
                int iSize;
                if (int.TryParse(this._tbVisMemSize.Text, out iSize))
                {
                    if (iPaintSize * 1.5 > iSize)
                    {
                        _errorProvider.SetError(_tbPaintBuffer, Strings.VisuMemoryConfiguration_Error);
                        return;
                    }
                    ResetError();
                    viewSettings.PaintBufferSize = iPaintSize;
                    return;
                }
                _errorProvider.SetError(this._tbPaintBuffer,"");

            }
            catch (Exception)
            {
                _errorProvider.SetError(this._tbPaintBuffer, Strings.PaintMemoryConfigurationSize_Error);
            }
        }

        /// <summary>
        /// The two radio buttons both route here with the same meaning: one button unchecking and
        /// the other checking pass the same target value, so the second call finds the setting
        /// already equal and does nothing.
        /// </summary>
        private void _rbTransferFilesToPlc_CheckedChanged(object sender, EventArgs e)
        {
            HandleFileTransferToPlc(_rbTransferFilesToPlc.Checked);
        }

        private void _rbUseLocalFiles_CheckedChanged(object sender, EventArgs e)
        {
            HandleFileTransferToPlc(!_rbUseLocalFiles.Checked);
        }

        /// <summary>
        /// Writes the transfer flag only when it differs from the stored one. Without a modify
        /// object the transfer button is reset to the stored value; that change re-enters this
        /// method and finds nothing to do.
        /// </summary>
        private void HandleFileTransferToPlc(bool bTransferFilesToPlc)
        {
            if (!_bDuringReload)
            {
                IVisualManagerViewSettings viewSettingsObj = ViewSettingsToRead;
                if (viewSettingsObj == null)
                {
                    return;
                }

                IVisualManagerViewSettings4 viewSettings = viewSettingsObj as IVisualManagerViewSettings4;
                Debug.Assert(viewSettings != null);

                if (viewSettings.TransferFilesToPlc != bTransferFilesToPlc)
                {
                    IVisualManagerViewSettings viewSettingsObjWrite = ViewSettingsToModify;
                    if (viewSettingsObjWrite == null)
                    {
                        _rbTransferFilesToPlc.Checked = viewSettings.TransferFilesToPlc;
                        return;
                    }

                    IVisualManagerViewSettings4 viewSettingsWrite = viewSettingsObjWrite as IVisualManagerViewSettings4;
                    Debug.Assert(viewSettingsWrite != null);
                    viewSettingsWrite.TransferFilesToPlc = bTransferFilesToPlc;
                }
            }
        }

        /// <summary>
        /// Parses the client count as a short and stores it when positive. A count above the target
        /// limit, when the limit is greater than zero, is still stored but marked. Example: limit
        /// 10 and input 12 stores 12 with the limit error; 0 or 40000 gives the count error and
        /// nothing is stored. In read-only mode the stored value is checked against the limit and
        /// put back into the box.
        /// </summary>
        private void _tbMaxNumOfClients_TextChanged(object sender, EventArgs e)
        {
            if (_bDuringReload || _bDuringProcessingOfEventHandler)
                return;

            IVisualManagerViewSettings6 viewSettings6 = ViewSettingsToRead as IVisualManagerViewSettings6;
            if (viewSettings6 == null)
            {
                return;
            }

            bool bResetError;

            // The parent editor is assumed to be a VisualManagerEditor, which supplies the target
            // client limit.
            int maxVisuClientsLimit = (_parentEditor as VisualManagerEditor).VisualizationTargetsettings.MaxNumOfClientsLimit;

            IVisualManagerViewSettings6 viewSettings6Write = ViewSettingsToModify as IVisualManagerViewSettings6;
            if (viewSettings6Write == null) //Read only mode
            {
                try
                {
                    _bDuringProcessingOfEventHandler = true;

                    //check maximum limit
                    CheckMaxNumberOfClientsLimit(viewSettings6.MaxNumOfClients, maxVisuClientsLimit, out bResetError);

                    _tbMaxNumOfClients.Text = viewSettings6.MaxNumOfClients.ToString();
                }
                finally
                {
                    _bDuringProcessingOfEventHandler = false;
                }

                return;
            }

            try
            {
                short num = short.Parse(_tbMaxNumOfClients.Text);
                if (num > 0)
                {
                    //check maximum limit
                    CheckMaxNumberOfClientsLimit(num, maxVisuClientsLimit, out bResetError);

                    viewSettings6Write.MaxNumOfClients = num;
                }
                else
                {
                    _errorProvider.SetError(_tbMaxNumOfClients, Strings.MaxVisuClients_Error);
                    bResetError = false;
                }
            }
            catch (Exception)
            {
                _errorProvider.SetError(_tbMaxNumOfClients, Strings.MaxVisuClients_Error);
                bResetError = false;
            }

            if (bResetError)
            {
                _errorProvider.SetError(_tbMaxNumOfClients, string.Empty);
            }
        }

        /// <summary>
        /// A limit of zero or less means no limit. The out flag tells the caller whether it may
        /// clear the error mark afterwards.
        /// </summary>
        private void CheckMaxNumberOfClientsLimit(int currentValue, int maxClientsLimit, out bool bResetError)
        {
            bResetError = true;

            if (maxClientsLimit > 0 && currentValue > maxClientsLimit)
            {
                _errorProvider.SetError(_tbMaxNumOfClients, string.Format(Strings.MaxVisuClientsLimit_Error, maxClientsLimit));
                bResetError = false;
            }
        }

        /// <summary>
        /// Stores the SVG and converted images transfer option, or reverts the checkbox when the
        /// object cannot be modified.
        /// </summary>
        private void _cbTransferSvgAndConvertedImages_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload && !_bDuringProcessingOfEventHandler)
            {
                IVisualManagerViewSettings10 viewSettings10 = (IVisualManagerViewSettings10)ViewSettingsToRead;
                if (viewSettings10 != null)
                {
                    IVisualManagerViewSettings10 viewSettingsWrite = (IVisualManagerViewSettings10)ViewSettingsToModify;
                    if (viewSettingsWrite == null)
                    {
                        SetPreviousValue(_cbTransferSvgAndConvertedImages, viewSettings10.TransferSvgAndConvertedImages);
                        return;
                    }
                    viewSettingsWrite.TransferSvgAndConvertedImages = _cbTransferSvgAndConvertedImages.Checked;
                }
            }
        }

        /// <summary>
        /// Writes a changed internal visualization flag, or reverts the checkbox in read-only mode.
        /// The changed flag compares the written value with the baseline, so toggling twice returns
        /// it to false, and a revert always leaves it false.
        /// </summary>
        private void _cbInternalVisualization_CheckedChanged(object sender, EventArgs e)
        {
            if (_bDuringReload)
                return;

            IVisualManagerViewSettings viewSettingsObj = ViewSettingsToRead;
            if (viewSettingsObj == null)
            {
                return;
            }

            IVisualManagerViewSettings2 viewSettings = viewSettingsObj as IVisualManagerViewSettings2;
            Debug.Assert(viewSettings != null);

            if (viewSettings.InternalVisualization != _cbInternalVisualization.Checked)
            {
                IVisualManagerViewSettings2 viewSettingsWrite = (IVisualManagerViewSettings2)ViewSettingsToModify;
                if (viewSettingsWrite == null)
                {
                    _cbInternalVisualization.Checked = viewSettings.InternalVisualization;
                }
                else
                {
                    viewSettingsWrite.InternalVisualization = _cbInternalVisualization.Checked;
                }
                _bInternalVisuStateChanged = (viewSettingsWrite != null) ? (viewSettingsWrite.InternalVisualization != this._bInternalVisuInitialState) : false;
            }
        }

        /// <summary>
        /// Saves the background image data of the current read object as a default configuration.
        /// </summary>
        private void _btnSave_Click(object sender, EventArgs e)
        {
            if (_bDuringReload)
            {
                return;
            }

            APEnvironment.CreateBackImageConfigurationStorage().SaveBackImageData(VisualManagerObjectToRead);
        }

        /// <summary>
        /// Loads the default background image configuration into the modify object and clears the
        /// image ID when loading fails. The refresh runs outside Reload, so the box handlers write
        /// the loaded values back and re-check them.
        /// </summary>
        private void _btnLoad_Click(object sender, EventArgs e)
        {
            if (_bDuringReload)
            {
                return;
            }

            IVisualManagerViewSettings17 viewSettings = ViewSettingsToModify as IVisualManagerViewSettings17;

            if (viewSettings != null)
            {
                if (!APEnvironment.CreateBackImageConfigurationStorage().LoadAndSetBackImageData(VisualManagerObjectToModify))
                {
                    viewSettings.BackImage = string.Empty;
                }

                UpdateBackImageSettings(viewSettings);
            }

        }

        /// <summary>
        /// Used by UpdateControlStates to enable the load button when no image ID is entered.
        /// </summary>
        private bool DefaultBackImageConfigurationExists()
        {
            return APEnvironment.CreateBackImageConfigurationStorage().CheckForExistingBackImageData(VisualManagerObjectToRead);
        }
    }
}
