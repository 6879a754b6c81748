/*
 * Drives the font download part of the visual manager's fonts page. It reads the device
 * description to decide whether font download is offered at all, makes sure the visual manager
 * object carries a font download configuration, and pushes that configuration's setting and range
 * to the page. On request it scans every visualization for the fonts its elements use, and records
 * the fonts not listed as target fonts in the options as user-defined download entries. Radio and
 * range input from the page is turned into undo actions on the page, while _bDuringReload keeps
 * the page's own refresh from being recorded. ReloadFontDownload must run before the event
 * handlers, because it sets the editor, object and page they use.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.TextList;
using System.Linq;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
	/// <summary>
	/// Provides interface for Download Feature of Fonts.
	/// </summary>
	internal class FontDownloadEditor
	{
		#region Members

		/// <summary>
		/// Editor that supplies the visual manager object, either for reading or for modification.
		/// </summary>
		private IEditor _parentEditor;
		/// <summary>
		/// Holds the object returned by the latest GetObjectToRead or GetObjectToModify call,
		/// because GetFontDownloadConfiguration and CreateFontDownloadConfig reassign it each time.
		/// </summary>
		private IMetaObject _moVisuManager;
		/// <summary>
		/// Stubs of all visualizations, filled by CollectAllVisus; DetermineFontsAndStaticTexts
		/// iterates them and so must run after it.
		/// </summary>
		private IMetaObjectStub[] _visus;

		private FontsEditorPage _control;
		/// <summary>
		/// Accumulated range text: RangeSelectionAddRange appends entries that end in ';', and
		/// RangeSelectionTextChanged replaces the whole value.
		/// </summary>
		private string _stFontRangeValue = string.Empty;

		private CurrentFontsTableModel _Fontmodel;
		/// <summary>
		/// While true, the radio handlers return at once and typed range text is not passed on, so
		/// a reload records no undo actions.
		/// </summary>
		private bool _bDuringReload;
		private bool _bEditTable;

		/// <summary>
		/// Distinct font names used by the visualizations, null until a refresh rebuilds it. The
		/// Contains check before each Add keeps duplicates out, which the dictionary in
		/// CreateUserdefinedFontDownloadInfos relies on.
		/// </summary>
		private List<string> _usedFonts;
		#endregion


		#region Fonts DownloadFeature

		/// <summary>
		/// Returns true when the device description enables font download; it then fills and shows
		/// the download controls, and otherwise hides them. A null metaObject counts as no font
		/// download. With bRefreshFontDownloadData the used fonts are scanned again and the
		/// user-defined infos in the options are updated.
		/// </summary>
		internal bool ReloadFontDownload(IMetaObject metaObject, IEditor parentEditor, FontsEditorPage control,
			bool bRefreshFontDownloadData)
		{
			_parentEditor = parentEditor;
			_moVisuManager = metaObject;
			_control = control;


			bool bIsFontDownloadPlatform = false;

			if (metaObject != null)
			{
				CheckDeviceDescriptionSettings(metaObject);

				bIsFontDownloadPlatform = (_Devdesc_defaultVisuType == VisuTypeForDownload.None) ? false : true;
			}

			if (bIsFontDownloadPlatform)
			{
				// Both flags stay set until the page refresh below is finished, so handlers
				// triggered by RefreshFontDownloadRadios or RefreshFontRangeValue do not record
				// changes.
				_bDuringReload = true;
				_bEditTable = true;

				if (bRefreshFontDownloadData)
				{
					_usedFonts = null;
				}

				// Read access comes first; a modifiable object is requested only when the config
				// has to be created.
				IFontDownloadConfig fontDownloadConfig = GetFontDownloadConfiguration(false);

				if (fontDownloadConfig == null)
				{
					CreateFontDownloadConfig();

					fontDownloadConfig = GetFontDownloadConfiguration(true);

					// A newly created config takes the download type preset from the device
					// description and is handed back to the object manager.
					fontDownloadConfig.FontDownloadSetting = _Devdesc_defaultdownloadtype;
					APEnvironment.ObjectMgr.SetObject(_moVisuManager, true, parentEditor);
				}

				if (fontDownloadConfig != null)
				{
					control.RefreshFontDownloadRadios(fontDownloadConfig.FontDownloadSetting, true);
					control.RefreshFontRangeValue(fontDownloadConfig.FontDownloadRange, true);
				}

				if (bRefreshFontDownloadData)
				{
					CollectAllVisus();

					_usedFonts = new List<string>();

					List<char> textlistChars;
					// Only fonts are collected here, since texts are not checked; the characters
					// returned in textlistChars go unused.
					DetermineFontsAndStaticTexts(true, false, out textlistChars);

					// Needs _usedFonts filled just above and _Devdesc_TargetFonts set by
					// CheckDeviceDescriptionSettings.
					AddAndUpdateUserdefinedFontDownloadInfos();
				}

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
		/// Sets the value of _bDuringReload with the given bDuringReload.
		/// </summary>
		/// <param name="bDuringReload">boolean for setting the reload flag.</param>
		internal void SetReloadFlag(bool bDuringReload)
		{
			_bDuringReload = bDuringReload;
		}

		/// <summary>
		/// Property to provide access to the _Fontmodel member, containing information about the FontsTable content.
		/// </summary>
		internal CurrentFontsTableModel FontModel
		{
			get
			{
				return _Fontmodel;
			}
			set
			{
				_Fontmodel = value;
			}
		}

		/// <summary>
		/// Property to provide access to the _bEdittable member, containing information about the FontsTable being in edit-mode.
		/// </summary>
		internal bool TableInEdit
		{
			get
			{
				return _bEditTable;
			}
			set
			{
				_bEditTable = value;
			}
		}

		#region DeviceDescription
		private FontDownloadSetting _Devdesc_defaultdownloadtype;
		private VisuTypeForDownload _Devdesc_defaultVisuType;
		private string _Devdesc_TargetFonts;

		/// <summary>
		/// Checks the actual presettings of the font download activation dialog in the device description.
		/// </summary>
		/// <param name="metaObject">Metaobject for the currently opened VisualManager.</param>
        private void CheckDeviceDescriptionSettings(IMetaObject metaObject)
        {
			// FontDownloadtype 0 maps to None and 1 to IP, and any other value also maps to None.
			// For example, a value of 2 makes ReloadFontDownload hide the controls.
			VisualizationTargetsettings vts = new VisualizationTargetsettings(metaObject);
            switch (vts.FontDownloadtype)
            {
                case 0:
                    _Devdesc_defaultVisuType = VisuTypeForDownload.None;
                    break;
                case 1:
                    _Devdesc_defaultVisuType = VisuTypeForDownload.IP;
                    break;
                default:
                    _Devdesc_defaultVisuType = VisuTypeForDownload.None;
                    break;
            }

            // When download is off, the dialog default and the target fonts keep the values from
            // an earlier call. Otherwise dialog defaults 0 to 3 map to None, Minimum, UserRange
            // and Full, and any other value maps to None.
            if (_Devdesc_defaultVisuType != VisuTypeForDownload.None)
            {
                // read out defaults
                switch (vts.FontDownloadDialogDefaultValue)
                {
                    case 0:
                        _Devdesc_defaultdownloadtype = FontDownloadSetting.None;
                        break;
                    case 1:
                        _Devdesc_defaultdownloadtype = FontDownloadSetting.Minimum;
                        break;
                    case 2:
                        _Devdesc_defaultdownloadtype = FontDownloadSetting.UserRange;
                        break;
                    case 3:
                        _Devdesc_defaultdownloadtype = FontDownloadSetting.Full;
                        break;
                    default:
                        _Devdesc_defaultdownloadtype = FontDownloadSetting.None;
                        break;
                }

                // The target fonts form one '|'-separated string, which the user-defined info
                // methods split.
                _Devdesc_TargetFonts = vts.FontDownloadTargetFonts;
                _Devdesc_TargetFonts = _Devdesc_TargetFonts.Trim();
            }
        }
		#endregion

		#region FontDownloadConfig

		/// <summary>
		/// Creates an empty FontDownloadConfig at the currently opened VisualManager, when no exists.
		/// </summary>
		private void CreateFontDownloadConfig()
		{
            // The config is created on the modifiable object. The created instance is not kept, so
            // callers fetch it again with GetFontDownloadConfiguration(true).
            _moVisuManager = _parentEditor.GetObjectToModify();

            if (_moVisuManager != null)
            {
                IVisualManagerObject8 vmEditorObj = _moVisuManager.Object as IVisualManagerObject8;
                if (vmEditorObj == null)
                    throw new ArgumentException("Wrong object type in VisualManagerEditorVisuUserManagementPage");

                IFontDownloadConfig fontDownloadConfig = vmEditorObj.CreateEmptyFontDownloadConfig();
            }
		}

		/// <summary>
		/// Returns the FontDownloadConfiguration object of the VisualManager actually opened.
		/// </summary>
		/// <returns>FontDownloadConfiguration object of the VisualManager or null.</returns>
		internal IFontDownloadConfig GetFontDownloadConfiguration(bool bToModify)
		{
			// Replaces _moVisuManager with the object fetched here, so later code works on the
			// object of the latest call. Returns null when the editor yields no object, and throws
			// ArgumentException when the object is not an IVisualManagerObject8.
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
				IVisualManagerObject8 vmEditorObj = _moVisuManager.Object as IVisualManagerObject8;
				if (vmEditorObj == null)
					throw new ArgumentException("Wrong object type in FontsEditorPage");

				return vmEditorObj.FontDownloadConfig;
			}
			return null;
		}
		#endregion

		#region DownloadFeature FontDownloadInfo

		private void CollectAllVisus()
		{
			_visus = Utilities.GetAllVisualizationStubs();
		}

		private void AddAndUpdateUserdefinedFontDownloadInfos()
		{
			// The infos live in the options: a missing set is built from scratch, and an existing
			// one is extended.
			IFontDownloadInfoSet storedInfos = OptionsHelper.FontDownloadActivationInfo;

			if (storedInfos == null)
			{
				CreateUserdefinedFontDownloadInfos();
			}
			else
			{
				AddPossibleNewFontsToUserDefinedInfos(storedInfos);
			}
		}

		private void CreateUserdefinedFontDownloadInfos()
		{
			// Keyed by font name; because _usedFonts holds no duplicates, Add never meets an
			// existing key.
			Dictionary<string, IFontDownloadInfo> userInfoData = new Dictionary<string, IFontDownloadInfo>();

			string[] splitFonts = null;
			if (_Devdesc_TargetFonts != string.Empty)
			{
				// Example: target fonts "FontA|FontB" with used fonts FontA and FontC give one
				// entry, for FontC. When no target fonts are listed, every used font gets an
				// entry.
				splitFonts = _Devdesc_TargetFonts.Split(new char[] { '|' });
			}

			if (_usedFonts != null)
			{
				foreach (string x in _usedFonts)
				{
					// Fonts listed by the device description are skipped; each new entry starts
					// with download off and no behaviour defined.
					if (splitFonts == null || !(splitFonts.Contains(x)))
					{
						IFontDownloadInfo fdi = APEnvironment.CreateFontDownloadInfo();

						fdi.Fontname = x;
						fdi.DownloadActiv = false;
						fdi.BehaviourForDownloadDefined = false;

						userInfoData.Add(fdi.Fontname, fdi);
					}
				}
			}

			IFontDownloadInfoSet userDefinedFontDownloadInfos = APEnvironment.CreateFontDownloadInfoSet();

			userDefinedFontDownloadInfos.AddRange(userInfoData);

			OptionsHelper.FontDownloadActivationInfo = userDefinedFontDownloadInfos;
		}

		private void AddPossibleNewFontsToUserDefinedInfos(IFontDownloadInfoSet storedInfos)
		{
			List<IFontDownloadInfo> newFontInfos = new List<IFontDownloadInfo>();

			string[] splitFonts = null;
			if (_Devdesc_TargetFonts != string.Empty)
			{
				splitFonts = _Devdesc_TargetFonts.Split(new char[] { '|' });
			}

			if (_usedFonts != null)
			{
				foreach (string x in _usedFonts)
				{
					if (splitFonts == null || !(splitFonts.Contains(x)))
					{
						IFontDownloadInfo fdi = APEnvironment.CreateFontDownloadInfo();

						fdi.Fontname = x;
						fdi.DownloadActiv = false;
						fdi.BehaviourForDownloadDefined = false;

						// Every used font outside the target fonts is passed to AddInfo, whether
						// or not the set already holds it.
						storedInfos.AddInfo(x, fdi);
					}
				}
			}

			OptionsHelper.FontDownloadActivationInfo = storedInfos;
		}
		#endregion

		#region StylesAndStaticTexts

		/// <summary>
		/// Scans every element of every visualization in _visus. Style fonts are resolved through
		/// the visual manager's derived style to a concrete font name, static fonts are taken by
		/// name, and each name is added once to _usedFonts. With bCheckTexts, the characters of
		/// static texts are gathered once each into usedSigns. Needs _visus set, and _usedFonts set
		/// when bCheckFonts is true.
		/// </summary>
		private void DetermineFontsAndStaticTexts(bool bCheckFonts, bool bCheckTexts, out List<char> usedSigns)
		{
			usedSigns = new List<char>();

			string stUsedStyle;

			// The derived style resolves style font names; when none is derived, style fonts add
			// nothing.
			IVisualizationStyle style = APEnvironment.StyleUtilities.DeriveStyle(_moVisuManager.ProjectHandle,
				_moVisuManager.ObjectGuid, out stUsedStyle);

			foreach (IMetaObjectStub x in _visus)
			{
				IVisualObject vo = (IVisualObject)APEnvironment.ObjectMgr.GetObjectToRead(x.ProjectHandle, x.ObjectGuid).Object;

				if (vo != null && vo.VisualElemList != null)
				{
					IFlatVisualElementList list = APEnvironment.CreateFlatVisualElementWrapper();

					list.Initialize(vo.VisualElemList);

					foreach (IVisualElem elem in list)
					{
						if (elem.DescriptionTree != null && elem.DescriptionTree.TypeNodes != null)
						{
							foreach (ITypeNode topLayerNode in elem.DescriptionTree.TypeNodes)
							{
								string styleFontName;
								string staticFontName;
								string statictext;

								// Each top-level node gives at most one result; with several
								// children, the last child that yields a result overwrites the
								// results of the earlier ones.
								CheckNodeAndChildnodes(topLayerNode, bCheckFonts, bCheckTexts,
									out styleFontName, out staticFontName, out statictext);

								// A top-level node contributes at most one kind of result, checked
								// in this order: style font, then static font, then text.
								if (styleFontName != null && bCheckFonts)
								{
									if (style != null)
									{
										IVisualizationStyleEntry entry = default(IVisualizationStyleEntry);
										// An unknown style name leaves entry null and adds
										// nothing.
										style.TryGetEntry(styleFontName, ref entry);

										if (entry != null)
										{
											IVisualizationStyleFont font = null;
											font = (IVisualizationStyleFont)entry.Value;

											if (!_usedFonts.Contains(font.Name))
											{
												_usedFonts.Add(font.Name);
											}
										}
									}
								}
								else if (staticFontName != null && bCheckFonts)
								{
									if (!_usedFonts.Contains(staticFontName))
									{
										_usedFonts.Add(staticFontName);
									}
								}
								else if (statictext != null)
								{
									// Example: the static text "abba" adds a and b to usedSigns,
									// once each.
									for (int j = 0; j < statictext.Length; j++)
									{
										char v = statictext[j];

										if (!usedSigns.Contains(v))
										{
											usedSigns.Add(v);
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
		/// Depth-first search. A node that SingleNodeCheck accepts ends the search even when it
		/// yields nothing, so the children of a font node are never searched for texts. Otherwise
		/// every child is searched in order.
		/// </summary>
		private void CheckNodeAndChildnodes(ITypeNode node, bool bCheckFonts, bool bCheckTexts,
			out string stStyleFontName, out string stStaticFontName, out string stStaticText)
		{
			stStyleFontName = null;
			stStaticFontName = null;
			stStaticText = null;

			if (!SingleNodeCheck(node, bCheckFonts, bCheckTexts, out stStyleFontName, out stStaticFontName, out stStaticText))
			{
				if (node.ChildCount > 0)
				{
					for (int i = 0; i < node.ChildCount; i++)
					{
						ITypeNode child = node.GetChild(i);

						string childStyleFont;
						string childStaticFont;
						string childText;
						CheckNodeAndChildnodes(child, bCheckFonts, bCheckTexts, out childStyleFont, out childStaticFont, out childText);

						if (childStyleFont != null || childStaticFont != null || childText != null)
						{
							stStyleFontName = childStyleFont;
							stStaticFontName = childStaticFont;
							stStaticText = childText;
						}
					}
				}
			}
		}

		private bool SingleNodeCheck(ITypeNode node, bool bCheckFonts, bool bCheckTexts,
			out string stStyleFontName, out string stStaticFontName, out string stStaticText)
		{
			stStyleFontName = null;
			stStaticFontName = null;
			stStaticText = null;

			// A node whose EditorType is Font counts as handled whether or not a font is found,
			// and returning true stops the descent. Font nodes are checked before AllocateText, so
			// a node carrying both attributes is treated as a font node.
			if (node.Attributes.HasAttribute("EditorType") &&
				node.Attributes.GetAttributeValue("EditorType").Equals("Font"))
			{
				if (!bCheckFonts)
				{
					return true;
				}

				if (node is IStructuredTypeNode)
				{
					IStructuredTypeNode p = node as IStructuredTypeNode;

					if (p is IStructuredTypeNodeHasValue)
					{
						object styleorstaticfont = ((IStructuredTypeNodeHasValue)p).Value;
						if (styleorstaticfont != null)
						{
							// A value held in an ArrayList is represented by its first element.
							if (styleorstaticfont.GetType() == typeof(System.Collections.ArrayList))
							{
								styleorstaticfont = ((System.Collections.ArrayList)styleorstaticfont)[0];
							}

							// A named style font gives its canonical name, which
							// DetermineFontsAndStaticTexts then looks up in the style. A font
							// description gives a font name directly.
							if (styleorstaticfont is INamedStyleFont)
							{
								INamedStyleFont x = styleorstaticfont as INamedStyleFont;
								if (x != null)
								{
									stStyleFontName = x.CanonicalName;
								}
							}
							else if (styleorstaticfont is IFontDescription)
							{
								IFontDescription x = styleorstaticfont as IFontDescription;
								if (x != null)
								{
									stStaticFontName = x.Name;
								}
							}
						}
					}
				}
				return true;
			}
			else if (node.Attributes.HasAttribute("AllocateText") && bCheckTexts)
			{
				// Text nodes count only when texts are checked; otherwise they fall through to
				// false and their children are searched.
				IBasicTypeNode x = node as IBasicTypeNode;
				if (x != null)
				{
					stStaticText = (string)x.Value;
				}
				return true;
			}
			// No attribute of interest here, so the caller goes on to this node's children.
			return false;
		}

		/// <summary>
		/// Determines all Signs in every GlobalTextlist in the project and returns them.
		/// </summary>
		/// <returns>List containing the included signs.</returns>
		private List<char> GetSignsFromGlobaltextlist()
		{
			// Collects the distinct characters of all global text lists, first in the editor's
			// project and then in every project that is not primary. Each row contributes its
			// default text and all its language texts.
			List<char> textlistChars = new List<char>();

			int handle = _parentEditor.ProjectHandle;

			foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(handle))
			{
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, objGuid);
				// Only stubs whose object type implements IGlobalTextListObject are opened.
				if (typeof(IGlobalTextListObject).IsAssignableFrom(stub.ObjectType))
				{
					ITextListObject tl = (ITextListObject)APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object;
					textlistChars = AddTextlistChars(tl, textlistChars);
				}
			}

			foreach (IProject p in APEnvironment.Engine.Projects.Projects)
			{
				if (!p.Primary)
				{
					foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(p.Handle))
					{
						IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(p.Handle, objGuid);
						if (typeof(IGlobalTextListObject).IsAssignableFrom(stub.ObjectType))
						{
							ITextListObject tl = (ITextListObject)APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object;
							textlistChars = AddTextlistChars(tl, textlistChars);
						}
					}
				}
			}
			return textlistChars;
		}

		private List<char> AddStringCharsToList(string stString, List<char> textlistChars)
		{
			// Adds each character not yet present and returns the same list, in order of first
			// occurrence. Example: "abca" added to an empty list gives a, b, c.
			for (int i = 0; i < stString.Length; i++)
			{
				char x = stString[i];

				if (!textlistChars.Contains(x))
				{
					textlistChars.Add(x);
				}
			}
			return textlistChars;
		}

		private List<char> AddTextlistChars(ITextListObject tl, List<char> textlistChars)
		{
			int rows = tl.Count;
			for (int row = 0; row < rows; row++)
			{
				ITextListRow currentRow = tl.GetTextListRowAt(row);

				string defaultValue = currentRow.Default;

				textlistChars = AddStringCharsToList(defaultValue, textlistChars);

				foreach (string languagetext in currentRow.LanguageTexts)
				{
					textlistChars = AddStringCharsToList(languagetext, textlistChars);
				}
			}
			return textlistChars;
		}

		#endregion

		#region Events

		internal void radio1_NoDownloadChanged(bool bChecked)
		{
			// Only the call with bChecked true proceeds. Nothing is recorded during a reload, when
			// the radios are set programmatically.
			if (!bChecked) return;
			if (_bDuringReload) return;

			_control.SetFontRangeVisibility(false);

			OnSettingChanged(FontDownloadSetting.None);
		}

		internal void radio2_MinSelectionChanged(bool bChecked)
		{
			if (!bChecked) return;
			if (_bDuringReload) return;

			_control.SetFontRangeVisibility(false);

			OnSettingChanged(FontDownloadSetting.Minimum);
		}

		internal void radio3_RangeSelectionChanged(bool bChecked)
		{
			if (!bChecked) return;
			if (_bDuringReload) return;

			// Only the user range option shows the range input.
			_control.SetFontRangeVisibility(true);

			OnSettingChanged(FontDownloadSetting.UserRange);
		}

		internal void radio4_FullSelectionChanged(bool bChecked)
		{
			if (!bChecked) return;
			if (_bDuringReload) return;

			_control.SetFontRangeVisibility(false);

			OnSettingChanged(FontDownloadSetting.Full);
		}

		/// <summary>
		/// Formats both values as hex code points of at least four digits, lower bound first, and
		/// appends the entry to the range text. Example: 65 and 90 in either order give
		/// "U+0041-U+005A;", and 65 with 65 gives "U+0041;". The int cast truncates fractional
		/// parts.
		/// </summary>
		internal string RangeSelectionAddRange(decimal decFromVal, decimal decToVal)
		{
			string downloadRange = string.Empty;

			if (decFromVal < decToVal)
			{
				downloadRange = (string.Format("U+{0}-U+{1};", ((int)decFromVal).ToString("X4"), ((int)decToVal).ToString("X4")));
			}
			else if (decFromVal > decToVal)
			{
				downloadRange = (string.Format("U+{0}-U+{1};", ((int)decToVal).ToString("X4"), ((int)decFromVal).ToString("X4")));
			}
			else if (decFromVal == decToVal)
			{
				downloadRange = (string.Format("U+{0};", ((int)decToVal).ToString("X4")));
			}

			_stFontRangeValue += downloadRange;

			// The accumulated range is passed on without checking _bDuringReload.
			OnRangeChanged(_stFontRangeValue);

			return _stFontRangeValue;
		}
		/// <summary>
		/// Stores the text and, outside a reload, passes it on before any validation. It then
		/// checks each ';' entry, returning the error string as soon as a value fails and
		/// string.Empty otherwise. Example: "U+0041-U+005A;" splits into the range and an empty
		/// entry; both range ends parse as hex, and the empty entry is accepted.
		/// </summary>
		internal string RangeSelectionTextChanged(string stNewText)
		{
			_stFontRangeValue = stNewText;

			if (!_bDuringReload)
			{
				OnRangeChanged(_stFontRangeValue);
			}

			string[] valsplit = stNewText.Trim().Split(new char[] { ';' });

			if (valsplit.Length != 0)
			{
				foreach (string curSplit in valsplit)
				{
					if (curSplit.Contains("-"))
					{
						string[] rangesplit = curSplit.Split(new char[] { '-' });

						foreach (string splitval in rangesplit)
						{
							if (!CheckRangeSelectionSingleValue(splitval))
							{
								return Strings.FontSettings_DownloadRangeError;
							}
						}
					}
					else if (!CheckRangeSelectionSingleValue(curSplit))
					{
						return Strings.FontSettings_DownloadRangeError;
					}
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns true for an empty value, or for one that starts with "U+" followed by text that
		/// Convert.ToInt32 accepts as hexadecimal, and false otherwise. Example: "U+00e9" passes,
		/// while "00E9" and "U+XYZ" fail.
		/// </summary>
		private bool CheckRangeSelectionSingleValue(string stValue)
		{
			bool bInformationInvalid = true;
			string calcstring = stValue.Trim();

			if (calcstring.Equals(""))
			{
				return bInformationInvalid;
			}

			if (calcstring.StartsWith("U+"))
			{
				calcstring = calcstring.Remove(0, 2);

				try
				{
					System.Convert.ToInt32(calcstring, 16);
				}
				catch
				{
					bInformationInvalid = false;
				}
			}
			else
			{
				bInformationInvalid = false;
			}

			return bInformationInvalid;
		}

		/// <summary>
		/// Makes sure a font download config exists, creating it on the modifiable object if
		/// needed, then hands the setting to the page as an undo action. The config itself is not
		/// changed here.
		/// </summary>
		private void OnSettingChanged(FontDownloadSetting downloadtype)
		{
			IFontDownloadConfig fdc = GetFontDownloadConfiguration(false);
			if (fdc == null)
			{
				CreateFontDownloadConfig();
				fdc = GetFontDownloadConfiguration(true);
			}

			if (fdc != null)
			{
				_control.PerformUndoAction(new FontDownloadSettingUndoAction(_control, downloadtype));
			}
		}

		/// <summary>
		/// Works like OnSettingChanged, but carries the range text in a range undo action.
		/// </summary>
		private void OnRangeChanged(string stRange)
		{
			IFontDownloadConfig fdc = GetFontDownloadConfiguration(false);

			if (fdc == null)
			{
				CreateFontDownloadConfig();
				fdc = GetFontDownloadConfiguration(true);
			}

			if (fdc != null)
			{
				_control.PerformUndoAction(new FontDownloadRangeUndoAction(_control, stRange));
			}
		}
		#endregion

		#endregion
	}
}
