/*
 * Drives the font download page of a visualization manager editor. ReloadFontDownload reads the
 * device description defaults, makes sure the visu manager object holds a font download config,
 * pushes its setting and range into the FontsEditorPage and, on request, rescans every
 * visualization for the fonts its elements use. It then merges those fonts into the user option
 * infos kept in OptionsHelper. The range methods build and check strings of "U+XXXX" code points
 * separated by ';', and both setting and range changes go to the page as undo actions.
 * GetFontDownloadConfiguration reassigns _moVisuManager on every call, so later code works on
 * whichever object was fetched last, for reading or for modifying.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectList;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.UndoManager;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.DeviceIdentification;



namespace PELTELOR.ElreVia.VisualManagerEditor.FontSettings
{
    /// <summary>
    /// One instance keeps state between reloads: _usedFonts survives a reload with
    /// bRefreshFontDownloadData false, and _stFontRangeValue keeps growing with added ranges until
    /// a text change replaces it.
    /// </summary>
    class FontDownloadEditor
    {
        // -- attributes ---------------------------------------------------------
        //! reference to visio manager editor
        private IEditor _parentEditor;

        //! reference to visu manager object that is edited in this editor
        private IMetaObject _moVisuManager;

        //! all visualizations and subvisus that belong to current visu manager
        private IMetaObjectStub[] _visus;

        //! reference to control
        private FontsEditorPage _control;

        //! reference to current fonts table data model
        private CurrentFontsTableModel _Fontmodel;

        //! _bDuringReload
        private bool _bDuringReload;

        //! _bEditTable
        private bool _bEditTable;

        //! summarized list of fonts that are used in all visus that belong to this visu manager
        private List<string> _usedFonts;


        //! default value from device description files: Enable/Disable font downloading for visu manager
        private FontDownloadSetting _Devdesc_defaultdownloadtype;
        //! default value from device description files: dynamic texts and/or static texts
        private VisuTypeForDownload _Devdesc_defaultVisuType;
        //! default value from device description files: fonts name list
        private string _Devdesc_TargetFonts;



        // -- methods ------------------------------------------------------------
        internal bool ReloadFontDownload(IMetaObject metaObject, IEditor parentEditor, FontsEditorPage control, bool bRefreshFontDownloadData)
        {
            // These fields hold the editor, object and control set by the most recent reload of
            // this instance.
            _parentEditor = parentEditor;
            _moVisuManager = metaObject;
            _control = control;

            // Stays false for a null meta object, which leads to the control being hidden and
            // false being returned.
            bool bIsFontDownloadPlatform = false;
            if (metaObject != null)
            {
                // Must run before _Devdesc_defaultVisuType is read. When the device reports
                // NotSupported, _Devdesc_defaultdownloadtype and _Devdesc_TargetFonts keep
                // whatever an earlier reload left in them.
                this.CheckDeviceDescriptionSettings(metaObject);
                // The flag is true when the device supports font download (type StaticText) and
                // false for NotSupported or a null meta object; true leads to the control being
                // shown.
                bIsFontDownloadPlatform = _Devdesc_defaultVisuType == VisuTypeForDownload.NotSupported ? false : true;
            }

            if (bIsFontDownloadPlatform)
            {
                // While _bDuringReload is true, RangeSelectionTextChanged stores the text without
                // posting an undo action. IsDuringReload and TableInEdit report true to callers
                // during the reload.
                _bDuringReload = true;
                _bEditTable = true;

                if (bRefreshFontDownloadData)
                {
                    // The old font list is dropped before the config work and rebuilt further down
                    // from a fresh scan.
                    _usedFonts = null;
                }

                // The config is first read through the read-only object. Only when it is missing
                // is one created through the modify path, given the device default setting and
                // handed back to the object manager with the parent editor.
                IFontDownloadConfig fontDownloadConfig = this.GetFontDownloadConfiguration(false);
                if (fontDownloadConfig == null)
                {
                    this.CreateFontDownloadConfig();
                    fontDownloadConfig = this.GetFontDownloadConfiguration(true);
                    fontDownloadConfig.FontDownloadSetting = _Devdesc_defaultdownloadtype;
                    APEnvironment.ObjectMgr.SetObject(_moVisuManager, true, parentEditor);
                }
                if (fontDownloadConfig != null)
                {
                    // The stored setting and range reach the page whether the config already
                    // existed or was just created.
                    control.RefreshFontDownloadRadios(fontDownloadConfig.FontDownloadSetting, true);
                    control.RefreshFontRangeValue(fontDownloadConfig.FontDownloadRange, true);
                }

                if (bRefreshFontDownloadData)
                {
                    // Order matters: _visus must be collected and _usedFonts allocated before
                    // DetermineFontsAndStaticTexts iterates the one and appends to the other, and
                    // the merge into the options must come after the scan.
                    this.CollectAllVisus();

                    _usedFonts = new List<string>();
                    // With bCheckTexts false, SingleNodeCheck never sets a static text, so
                    // usedSigns comes back empty from the scan below.
                    List<char> usedSigns = new List<char>();
                    // determine usable fonts from the font settings of the visualization elements
                    this.DetermineFontsAndStaticTexts(true, false, out usedSigns);
                    this.AddAndUpdateUserdefinedFontDownloadInfos();
                }

                // The control is shown only on the supported path. Both flags are cleared after
                // it.
                control.HideFontDownloadControl(false);

                _bDuringReload = false;
                _bEditTable = false;
            }
            else
            {
                control.HideFontDownloadControl(true);
            }

            return bIsFontDownloadPlatform;
        }

        /// <summary>
        /// Lets callers mark a reload outside ReloadFontDownload. That changes whether
        /// RangeSelectionTextChanged posts undo actions.
        /// </summary>
        internal void SetReloadFlag(bool bDuringReload)
        {
            _bDuringReload = bDuringReload;
        }

        internal bool IsDuringReload()
        {
            return _bDuringReload;
        }

        /// <summary>
        /// The table model is created elsewhere and stored here. The nodes reach this editor
        /// through their own reference, not through this property.
        /// </summary>
        internal CurrentFontsTableModel FontModel
        {
            get { return _Fontmodel; }
            set { _Fontmodel = value; }
        }

        /// <summary>
        /// CurrentFontTableNode sets this to true around its write to
        /// OptionsHelper.FontDownloadActivationInfo and back to false after it. ReloadFontDownload
        /// also holds it true while it runs.
        /// </summary>
        internal bool TableInEdit
        {
            get { return _bEditTable; }
            set { _bEditTable = value; }
        }

        // ///////////////// Device Description Settings /////////////////////////////////
        private void CheckDeviceDescriptionSettings(IMetaObject metaObject)
        {
            VisualizationTargetsettings targetSettings = new VisualizationTargetsettings(metaObject);
            // Maps the integer from the target settings: 1 means StaticText, and 0 or any other
            // value means NotSupported. For example, 2 gives NotSupported.
            switch (targetSettings.FontDownloadtype)
            {
                case 0:
                    _Devdesc_defaultVisuType = VisuTypeForDownload.NotSupported;
                    break;
                case 1:
                    _Devdesc_defaultVisuType = VisuTypeForDownload.StaticText;
                    break;
                default:
                    _Devdesc_defaultVisuType = VisuTypeForDownload.NotSupported;
                    break;
            }

            // „Download vs. Reset“ is supported from device description settings  
            if (_Devdesc_defaultVisuType != VisuTypeForDownload.NotSupported)
            {
                // 0 to 3 map in order to DownloadNotPossible, Download, DownloadInRange and
                // ResetFontDownloading. Any other value falls back to DownloadNotPossible.
                switch (targetSettings.FontDownloadDialogDefaultValue)
                {
                    case 0:
                        _Devdesc_defaultdownloadtype = FontDownloadSetting.DownloadNotPossible;
                        break;
                    case 1:
                        _Devdesc_defaultdownloadtype = FontDownloadSetting.Download;
                        break;
                    case 2:
                        _Devdesc_defaultdownloadtype = FontDownloadSetting.DownloadInRange;
                        break;
                    case 3:
                        _Devdesc_defaultdownloadtype = FontDownloadSetting.ResetFontDownloading;
                        break;
                    default:
                        _Devdesc_defaultdownloadtype = FontDownloadSetting.DownloadNotPossible;
                        break;
                }

                // The trimmed list is later split on '|' and checked against empty. For example,
                // "Arial|Tahoma" excludes exactly those two names, and an all-blank value leaves
                // no target fonts. Spaces around each '|' are not trimmed.
                _Devdesc_TargetFonts = targetSettings.FontDownloadTargetFonts;
                _Devdesc_TargetFonts = _Devdesc_TargetFonts.Trim();
            }

        }

        // ///////////////// Access Methods /////////////////////////////////
        private void CreateFontDownloadConfig()
        {
            // Always fetches the object for modification and overwrites _moVisuManager with it.
            _moVisuManager = _parentEditor.GetObjectToModify();

            if (_moVisuManager != null)
            {
                IVisualManagerObject8 visuObj = _moVisuManager.Object as IVisualManagerObject8;
                if (visuObj == null)
                {
                    // An object that is not an IVisualManagerObject8 raises an exception rather
                    // than being skipped.
                    throw new ArgumentException("Wrong object type in VisualManagerEditorVisuUserManagementPage");
                }

                visuObj.CreateEmptyFontDownloadConfig();
            }
        }

        /// <summary>
        /// bToModify picks GetObjectToModify or GetObjectToRead. The result also replaces
        /// _moVisuManager. Null comes back only when the editor yields no object, and a wrong
        /// object type throws. CurrentFontTableNode calls this with true before it resets a row.
        /// </summary>
        internal IFontDownloadConfig GetFontDownloadConfiguration(bool bToModify)
        {
            if (bToModify)
            {
                _moVisuManager = _parentEditor.GetObjectToModify();
            }
            else
            {
                _moVisuManager = _parentEditor.GetObjectToRead();
            }

            if (_moVisuManager != null)
            {
                IVisualManagerObject8 visuObj = _moVisuManager.Object as IVisualManagerObject8;
                if (visuObj == null)
                {
                    throw new ArgumentException("Wrong object type in FontsEditorPage");
                }

                return visuObj.FontDownloadConfig;
            }
            else
            {
                return null;
            }
        }


        // ///////////////// Helper Methods /////////////////////////////////
        internal void HandleDownloadUserCheckChange(FontDownloadSetting eDownloadtype)
        {
            // enable/disable font range edit control according to download setting
            _control.SetFontRangeVisibility(FontDownloadSetting.DownloadInRange == eDownloadtype);

            // change value at visu manager
            this.OnSettingChanged(eDownloadtype);

        }


        /// <summary>
        /// RangeSelectionAddRange appends to this text and RangeSelectionTextChanged replaces it.
        /// </summary>
        private string _stFontRangeValue = string.Empty;

        /// <summary>
        /// Decimals are cast to int, which truncates, and written as at least four hex digits. For
        /// example, 65 and 90 give "U+0041-U+005A;", the swapped pair 90 and 65 gives the same
        /// string, 65 and 65 give "U+0041;", and 128512 gives "U+1F600".
        /// </summary>
        internal string RangeSelectionAddRange(decimal decFromVal, decimal decToVal)
        {
            string stAddedRange = string.Empty;

            // The three branches cover every ordering of two decimals, so one of them always
            // supplies the added text.
            if (decFromVal < decToVal)
            {
                stAddedRange = string.Format("U+{0}-U+{1};", ((int)decFromVal).ToString("X4"), ((int)decToVal).ToString("X4"));
            }
            else if (decFromVal > decToVal)
            {
                stAddedRange = string.Format("U+{0}-U+{1};", ((int)decToVal).ToString("X4"), ((int)decFromVal).ToString("X4"));
            }
            else if (decFromVal == decToVal)
            {
                stAddedRange = string.Format("U+{0};", ((int)decToVal).ToString("X4"));
            }

            // The new piece is appended to the current text, including text set by
            // RangeSelectionTextChanged. An undo action is posted here whether or not a reload is
            // running.
            this._stFontRangeValue += stAddedRange;
            this.OnRangeChanged(this._stFontRangeValue);

            return this._stFontRangeValue;
        }

        /// <summary>
        /// Returns the error message or an empty string. The text is stored, and forwarded outside
        /// a reload, before it is checked, so the result only informs the caller.
        /// </summary>
        internal string RangeSelectionTextChanged(string stNewText)
        {
            this._stFontRangeValue = stNewText;
            if (!this._bDuringReload)
            {
                this.OnRangeChanged(this._stFontRangeValue);
            }

            char[] aSeparator = new char[] { ';' };
            // For example, "U+0041-U+005A;U+00C4;" splits into "U+0041-U+005A", "U+00C4" and an
            // empty last piece, which the single-value check accepts.
            string[] aRanges = stNewText.Trim().Split(aSeparator);
            if (aRanges.Length > 0)
            {
                char[] aSeparator1 = new char[] { '-' };
                foreach (string stRange in aRanges)
                {
                    bool bMinus = stRange.Contains('-');
                    if (bMinus)
                    {
                        // Each side of a dash is checked on its own, so "U+0041-" passes through
                        // its empty second part, and every piece of a string with several dashes
                        // is checked.
                        string[] aRange = stRange.Split(aSeparator1);

                        foreach (string value in aRange)
                        {
                            bool bCorrect = this.CheckRangeSelectionSingleValue(value);
                            if (!bCorrect)
                            {
                                return Strings.FontSettings_DownloadRangeError;
                            }
                        }
                    }
                    else
                    {
                        bool bCorrect = this.CheckRangeSelectionSingleValue(stRange);
                        if (!bCorrect)
                        {
                            return Strings.FontSettings_DownloadRangeError;
                        }
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Checks syntax only: empty or blank text is valid, and otherwise the text must begin with
        /// the case-sensitive "U+" and the rest must parse as a hex Int32. For example, "U+00C4"
        /// passes, while "u+00C4", "00C4" and "U+G1" fail.
        /// </summary>
        private bool CheckRangeSelectionSingleValue(string stValue) 
        {
            bool bCorrect = true;

            string stTemp = stValue.Trim();
            if (stTemp.Equals(""))
            {
                return true;
            }

            if (!stTemp.StartsWith("U+"))
            {
                bCorrect = false;
            }
            else
            {
                stTemp = stTemp.Remove(0, 2);
                try
                {
                    // Any exception from parsing, such as bad format or overflow, marks the value
                    // as invalid.
                    Convert.ToInt32(stTemp, 16);
                }
                catch (Exception)
                {
                    bCorrect = false;
                }
            }

            return bCorrect;

        }



        //////////////////////////// Font Info Handling /////////////////////////////////
        // used fonts are collected by URTS command
        private void CollectAllVisus()
        {
            // Replaces the whole stub array that DetermineFontsAndStaticTexts iterates.
            _visus = Utilities.GetAllVisualizationStubs();
        }

        private void AddAndUpdateUserdefinedFontDownloadInfos()
        {
            // if no user defined items do exist => create empty config;
            // if user defined items do exist => add possibly added new fonts
            IFontDownloadInfoSet userdefinedInfos = OptionsHelper.FontDownloadActivationInfo;
            // Without stored infos a new set is built from the scan; otherwise the scanned fonts
            // are offered to the existing set.
            if (userdefinedInfos == null)
            {
                this.CreateUserdefinedFontDownloadInfos();
            }
            else
            {
                this.AddPossibleNewFontsToUserDefinedInfos(userdefinedInfos);
            }

        }

        /// <summary>
        /// Each used font that is not among the device target fonts gets an info with download
        /// inactive and behaviour undefined. Infos whose behaviour is undefined are not listed as
        /// rows by CurrentFontsTableModel.
        /// </summary>
        private void CreateUserdefinedFontDownloadInfos()
        {
            Dictionary<string, IFontDownloadInfo> fontInfos = new Dictionary<string, IFontDownloadInfo>();
            string[] aTargetFonts = null;
            // An empty target list leaves aTargetFonts null, so every used font qualifies. Name
            // matching is exact and case-sensitive.
            if (_Devdesc_TargetFonts != string.Empty)
            {
                aTargetFonts = _Devdesc_TargetFonts.Split('|');
            }

            // used fonts are collected by the URTS command
            if (_usedFonts != null)
            {
                foreach (string stFont in _usedFonts)
                {
                    if (aTargetFonts == null
                     || !aTargetFonts.Contains(stFont))
                    {
                        IFontDownloadInfo newInfo = APEnvironment.CreateFontDownloadInfo();
                        newInfo.Fontname = stFont;
                        newInfo.DownloadActiv = false;
                        newInfo.BehaviourForDownloadDefined = false;

                        // _usedFonts holds no duplicates, because the scan checks Contains before
                        // adding, so this Add never meets an existing key.
                        fontInfos.Add(newInfo.Fontname, newInfo);
                    }
                }
            }

            IFontDownloadInfoSet fontInfoSet = APEnvironment.CreateFontDownloadInfoSet();
            fontInfoSet.AddRange(fontInfos);

            OptionsHelper.FontDownloadActivationInfo = fontInfoSet;
        }

        /// <summary>
        /// Every qualifying used font is offered to AddInfo, whether or not the set already holds
        /// an entry for it.
        /// </summary>
        private void AddPossibleNewFontsToUserDefinedInfos(IFontDownloadInfoSet storedInfos)
        {
            string[] aTargetFonts = null;
            if (_Devdesc_TargetFonts != string.Empty)
            {
                aTargetFonts = _Devdesc_TargetFonts.Split('|');
            }
            // used fonts are collected by the URTS command
            if (_usedFonts != null)
            {
                foreach (string stFont in _usedFonts)
                {
                    if (aTargetFonts == null
                     || !aTargetFonts.Contains(stFont))
                    {
                        IFontDownloadInfo newInfo = APEnvironment.CreateFontDownloadInfo();
                        newInfo.Fontname = stFont;
                        newInfo.DownloadActiv = false;
                        newInfo.BehaviourForDownloadDefined = false;

                        storedInfos.AddInfo(stFont, newInfo);
                    }
                }
            }

            // The set is assigned back to the option property even when nothing was added.
            OptionsHelper.FontDownloadActivationInfo = storedInfos;
        }

        /// <summary>
        /// For each element of each collected visualization, every top-level type node yields at
        /// most one result: a style font name, a static font name or a static text. Style font
        /// names are resolved to real font names through the style derived for the visu manager.
        /// </summary>
        private void DetermineFontsAndStaticTexts(bool bCheckFonts, bool bCheckTexts, out List<char> usedSigns)
        {
            usedSigns = new List<char>();

            string stName;
            // The style is derived once from the current _moVisuManager, the object fetched last
            // by GetFontDownloadConfiguration.
            IVisualizationStyle style = APEnvironment.StyleUtilities.DeriveStyle(_moVisuManager.ProjectHandle,
                                                                                _moVisuManager.ObjectGuid,
                                                                                 out stName);

            foreach (IMetaObjectStub voVisu in _visus)
            {
                IVisualObject visuObj = (IVisualObject)APEnvironment.ObjectMgr.GetObjectToRead(voVisu.ProjectHandle, voVisu.ObjectGuid).Object;
                if (visuObj != null 
                 && visuObj.VisualElemList != null)
                {
                    // The wrapper is initialised from the visualization's element list and then
                    // enumerated as IVisualElem items.
                    IFlatVisualElementList visuElemsFlatList = APEnvironment.CreateFlatVisualElementWrapper();
                    visuElemsFlatList.Initialize(visuObj.VisualElemList);

                    foreach (IVisualElem visuElem in visuElemsFlatList)
                    {
                        if (visuElem.DescriptionTree != null
                         && visuElem.DescriptionTree.TypeNodes != null)
                        {
                            foreach (ITypeNode node in visuElem.DescriptionTree.TypeNodes)
                            {
                                string stStyleFontName;
                                string stStaticFontName;
                                string stStaticText;

                                this.CheckNodeAndChildnodes(node, bCheckFonts, bCheckTexts,
                                                            out stStyleFontName, out stStaticFontName, out stStaticText);

                                // SingleNodeCheck fills at most one of the three outputs, because
                                // its font branch returns before the text branch, so only one of
                                // these branches applies to a node.
                                if (stStyleFontName != null
                                 && bCheckFonts != false)
                                {
                                    if (style != null)
                                    {
                                        IVisualizationStyleEntry styleEntry;
                                        // The TryGetEntry result is not checked; a null entry
                                        // simply adds nothing. The entry value is cast to
                                        // IVisualizationStyleFont to read its name.
                                        style.TryGetEntry(stStyleFontName, out styleEntry);

                                        if (styleEntry != null)
                                        {
                                            IVisualizationStyleFont styleFont = null;
                                            styleFont = (IVisualizationStyleFont)styleEntry.Value;

                                            // The Contains check keeps _usedFonts free of
                                            // duplicates, which the Dictionary.Add in
                                            // CreateUserdefinedFontDownloadInfos depends on.
                                            if (!_usedFonts.Contains(styleFont.Name))
                                            {
                                                _usedFonts.Add(styleFont.Name);
                                            }
                                        }
                                    }
                                }
                                else if (stStaticFontName != null
                                      && bCheckFonts != false)
                                {
                                    if (!_usedFonts.Contains(stStaticFontName))
                                    {
                                        _usedFonts.Add(stStaticFontName);
                                    }
                                }
                                else if (stStaticText != null)
                                {
                                    // Characters are collected once each with a linear Contains
                                    // check, so the list keeps first-seen order.
                                    for (int i = 0; i < stStaticText.Length; i++)
                                    {
                                        char sign = stStaticText[i];
                                        if (!usedSigns.Contains(sign))
                                        {
                                            usedSigns.Add(sign);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search until a node reports that its check is done. The search over the
        /// children stops at the first child that yields a value, and its values are returned.
        /// </summary>
        private void CheckNodeAndChildnodes(ITypeNode node, bool bCheckFonts, bool bCheckTexts,
                                            out string stStyleFontName, out string stStaticFontName, out string stStaticText)
        {
            stStyleFontName = null;
            stStaticFontName = null;
            stStaticText = null;

            bool bFontAndTextsCheckAlreadyDone = this.SingleNodeCheck(node, bCheckFonts, bCheckTexts,
                                                            out stStyleFontName, out stStaticFontName, out stStaticText);
            if (!bFontAndTextsCheckAlreadyDone)
            {
                if (node.ChildCount > 0)
                {
                    for (int i = 0; i < node.ChildCount; i++)
                    {
                        ITypeNode childNode = node.GetChild(i);

                        // Each child call overwrites the out values. A child whose check is done
                        // but found nothing returns all nulls, so the loop goes on to its next
                        // sibling, and after the last child the outputs hold that child's results.
                        this.CheckNodeAndChildnodes(childNode, bCheckFonts, bCheckTexts,
                                                    out stStyleFontName, out stStaticFontName, out stStaticText);
                        if (stStyleFontName != null || stStaticFontName != null || stStaticText != null)
                        {
                            break;
                        }


                    }
                }
            }
        }

        /// <summary>
        /// Returns true for any node whose EditorType is "Font", whether or not a font was found or
        /// fonts are checked, and for an AllocateText node when texts are checked. A true result
        /// stops the descent into children.
        /// </summary>
        private bool SingleNodeCheck(ITypeNode node, bool bCheckFonts, bool bCheckTexts,
                                     out string stStyleFontName, out string stStaticFontName, out string stStaticText)
        {
            stStyleFontName = null;
            stStaticFontName = null;
            stStaticText = null;

            bool bCheckDone = false;

            // Nodes without this attribute, or with a different value, fall through to the
            // AllocateText check.
            if (node.Attributes.HasAttribute("EditorType") 
             && node.Attributes.GetAttributeValue("EditorType").Equals("Font"))
            {
                if (!bCheckFonts)
                {
                    return true;
                }


                if (node is IStructuredTypeNode)
                {
                    IStructuredTypeNode stNode = node as IStructuredTypeNode;

                    if (stNode is IStructuredTypeNodeHasValue)
                    {
                        IStructuredTypeNodeHasValue valuenode = stNode as IStructuredTypeNodeHasValue;
                        object value = valuenode.Value;

                        if (value != null)
                        {
                            Type typeOfValue = value.GetType();

                            // When the value is an ArrayList, only its first element is examined.
                            if (typeOfValue == typeof(ArrayList))
                            {
                                value = (((ArrayList)value)[0]);
                            }

                            if (value is INamedStyleFont) // [FontName]
                            {
                                INamedStyleFont namedStyle = value as INamedStyleFont;
                                if (namedStyle != null)
                                {
                                    stStyleFontName = namedStyle.CanonicalName;
                                }
                            }
                            else if (value is IFontDescription) // [Arial, 12, 23, 0]
                            {
                                IFontDescription fontDesc = value as IFontDescription;
                                if (fontDesc != null)
                                {
                                    stStaticFontName = fontDesc.Name;
                                }
                            }
                        }
                    }
                }
                return true;
            }

            // With bCheckTexts false an AllocateText node returns false, so its children are still
            // searched.
            if (node.Attributes.HasAttribute("AllocateText"))
            {
                if (bCheckTexts)
                {
                    IBasicTypeNode basicNode = node as IBasicTypeNode;
                    if (basicNode != null)
                    {
                        // The basic node value is cast to string. A node that is not an
                        // IBasicTypeNode still ends the check, with no text.
                        stStaticText = (string)basicNode.Value;
                    }
                    bCheckDone = true;
                }
            }

            return bCheckDone;
        }

        /// <summary>
        /// Scans every object of the editor's project, then of every project whose Primary flag is
        /// false. For each global text list it collects the distinct characters of the default and
        /// all language texts into one list.
        /// </summary>
        private List<char> GetSignsFromGlobaltextlist()
        {
            List<char> textlistChars = new List<char>();

            int projhandle = _parentEditor.ProjectHandle;
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(projhandle))
            {
                IMetaObjectStub metastub = APEnvironment.ObjectMgr.GetMetaObjectStub(projhandle, guid);
                // Only object types assignable to IGlobalTextListObject are loaded for reading.
                if (typeof(IGlobalTextListObject).IsAssignableFrom(metastub.ObjectType))
                {
                    ITextListObject tlobj = (ITextListObject)APEnvironment.ObjectMgr.GetObjectToRead(metastub.ProjectHandle, metastub.ObjectGuid).Object;
                    textlistChars = this.AddTextlistChars(tlobj, textlistChars);
                }
            }

            foreach (IProject project in ((IEngine)APEnvironment.Engine).Projects.Projects)
            {
                if (!project.Primary)
                {
                    foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(project.Handle))
                    {
                        IMetaObjectStub metastub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guid);
                        if (typeof(IGlobalTextListObject).IsAssignableFrom(metastub.ObjectType))
                        {
                            ITextListObject tlobj = (ITextListObject)APEnvironment.ObjectMgr.GetObjectToRead(metastub.ProjectHandle, metastub.ObjectGuid).Object;
                            textlistChars = this.AddTextlistChars(tlobj, textlistChars);
                        }
                    }
                }
            }

            return textlistChars;

        }

        private List<char> AddStringCharsToList(string stString, List<char> textlistChars)
        {
            // For example, "Ab\0" has length 3, so n is 2 and only 'A' and 'b' are added. An empty
            // string gives n = -1, so the loop does not run.
            int n = stString.Length - 1; // omit \0
            for (int i = 0; i < n; i++)
            {
                char ch = stString[i];
                if (!textlistChars.Contains(ch))
                {
                    textlistChars.Add(ch);
                }
            }

            return textlistChars;
        }

        /// <summary>
        /// Rows are visited from 0 to Count - 1, each with its default text first and then its
        /// language texts. The same list instance is returned.
        /// </summary>
        private List<char> AddTextlistChars(ITextListObject tl, List<char> textlistChars)
        {
            int count = tl.Count;
            for (int n = 0; n < count; n++)
            {
                ITextListRow row = tl.GetTextListRowAt(n);
                string defaultLanguageText = row.Default;
                textlistChars = this.AddStringCharsToList(defaultLanguageText, textlistChars);

                foreach (string languageText in row.LanguageTexts)
                {
                    textlistChars = this.AddStringCharsToList(languageText, textlistChars);
                }
            }

            return textlistChars;
        }



        /////////////////// Fire events /////////////////////////////////////////////
        private void OnSettingChanged(FontDownloadSetting downloadtype)
        {
            // Makes sure a config exists, creating one through the modify path if needed. The new
            // setting is not written to the config here; it travels in a
            // FontDownloadSettingUndoAction performed by the page.
            IFontDownloadConfig fdConfig = this.GetFontDownloadConfiguration(false);

            if (fdConfig == null)
            {
                this.CreateFontDownloadConfig();
                fdConfig = this.GetFontDownloadConfiguration(true);
            }

            if (fdConfig != null)
            {
                // The undo action is posted only when a config could be obtained.
                _control.PerformUndoAction(new FontDownloadSettingUndoAction(_control, downloadtype));
            }
        }


        private void OnRangeChanged(string stRange)
        {
            // Same flow as OnSettingChanged, but the range string travels in a
            // FontDownloadRangeUndoAction.
            IFontDownloadConfig fdConfig = this.GetFontDownloadConfiguration(false);

            if (fdConfig == null)
            {
                this.CreateFontDownloadConfig();
                fdConfig = this.GetFontDownloadConfiguration(true);
            }

            if (fdConfig != null)
            {
                _control.PerformUndoAction(new FontDownloadRangeUndoAction(_control, stRange));
            }
        }




    }
}
