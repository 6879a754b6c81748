/*
 * Reads visualization-related target settings for one device. The constructors resolve the
 * settings object once: either directly from a device identification, or by climbing from an
 * object's parent up to the nearest device. When no device or identification is found, the
 * settings stay null, and the accessors that read them directly check for that, giving Size.Empty
 * for the display size and Hide for access queries. The display size comes from the default values
 * of the width and height settings under visualization\TargetConstraints\TargetDisplaySize, and
 * such paths are walked one backslash-separated segment at a time.
 */
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;
using DriveTarget = PELTELOR.ElreVia.DeviceObject.IDeviceObject;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    class VisualizationTargetsettings
    {
        /// <summary>
        /// PATH_BASE and PATH_TARGETSUPPORT locate the targetsupport section read by the access
        /// properties; PATH_BASE, PATH_TARGETCONSTRAINTS and KEY_TARGETDISPLAYSIZE form the display
        /// size path.
        /// </summary>
        private const string    PATH_BASE               = "visualization";
        private const string    PATH_TARGETSUPPORT      = "targetsupport";
        private const string    PATH_TARGETCONSTRAINTS  = "TargetConstraints";
        private const string    KEY_TRANSFER_FILES_TO_PLC = "transferfilestoplc";
        private const string    KEY_MAX_NUM_OF_VISU_CLIENTS = "maximum_number_of_visualization_clients";
        private const string    KEY_TARGETDISPLAYSIZE = "TargetDisplaySize";
        private const string    KEY_SIZE_WIDTH = "width";
        private const string    KEY_SIZE_HEIGHT = "height";

        /// <summary>
        /// Set only in the constructors; stays null when no device or identification was found.
        /// </summary>
        private ITargetSettings _ts;

        #region Constructors
        /// <summary>
        /// Throws for a null meta object. It prefers DeviceIdentificationNoSimulation when the
        /// device implements IDeviceObject5, and otherwise uses DeviceIdentification.
        /// </summary>
        public VisualizationTargetsettings(IMetaObject metaObject)
        {
            if (metaObject == null)
                throw new ArgumentNullException("metaObject");
            IDeviceObject parentDevice = GetParentDevice(metaObject.Object);
            if (parentDevice != null)
            {
                IDeviceObject5 parent5 = parentDevice as IDeviceObject5;
                if (parent5 != null)
                    _ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(parent5.DeviceIdentificationNoSimulation);
                else
                    _ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(parentDevice.DeviceIdentification);
            }
        }

        /// <summary>
        /// Starts at the parent of the given object, not the object itself, and walks up through
        /// stubs until a stub's type is assignable to IDeviceObject. It returns null on reaching an
        /// object with no parent, and only the device it finds is loaded in full. The assert
        /// requires the starting object to have a parent.
        /// </summary>
        public static IDeviceObject GetParentDevice(IObject parent)
        {
            Debug.Assert(parent != null && parent.MetaObject != null && parent.MetaObject.ParentObjectGuid != Guid.Empty);
            IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(parent.MetaObject.ProjectHandle, parent.MetaObject.ParentObjectGuid);
            while (!typeof(IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
            {
                if (metaObject.ParentObjectGuid == Guid.Empty)
                {
                    return null;
                }
                metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
            }
            return (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ObjectGuid).Object;
        }

        /// <summary>
        /// A null device identification leaves the settings null.
        /// </summary>
        public VisualizationTargetsettings(IDeviceIdentification deviceId)
        {
            if (deviceId != null)
                _ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
        }

        #endregion

        #region Properties
        public ITargetSettings TargetSettings { get { return _ts; } }
        #endregion

        #region Public access
        public bool SupportsAntialiasingInTargetvisu
        {
            get { return LocalTargetSettings.TargetvisualizationAntialiasing.GetBoolValue(_ts); }
        }

        #region Virtual Picture frame Settings

        public bool DialogSettings_UseVisuDialogs
        {
            get { return LocalTargetSettings.DialogSettings_UseVisuDialogs.GetBoolValue(_ts); }
        }

        public string DialogSettings_NumpadPreset
        {
            get { return LocalTargetSettings.DialogSettings_NumpadPreset.GetStringValue(_ts); }
        }

        public string DialogSettings_KeypadPreset
        {
            get { return LocalTargetSettings.DialogSettings_KeypadPreset.GetStringValue(_ts); }
        }

        public string DialogSettings_InputWithLimitPreset
        {
            get { return LocalTargetSettings.DialogSettings_InputWithLimitPreset.GetStringValue(_ts);  }
        }

        public string DialogSettings_LoginPreset
        {
            get { return LocalTargetSettings.DialogSettings_LoginPreset.GetStringValue(_ts); }
        }

        public string DialogSettings_ChangePWPreset
        {
            get { return LocalTargetSettings.DialogSettings_ChangePWPreset.GetStringValue(_ts); }                
        }

        public string DialogSettings_UserConfigtPreset
        {
            get { return LocalTargetSettings.DialogSettings_UserConfigtPreset.GetStringValue(_ts); } 
        }

        #endregion Virtual Picture frame Settings

        /// <summary>
        /// Both outputs stay null when there are no settings or no display size section. Names are
        /// matched ignoring case, and if a name occurs twice, the later setting wins.
        /// </summary>
        private void GetTargetDisplaySizeSettings(out ITargetSetting targetSettingWidth, out ITargetSetting targetSettingHeight)
        {
            targetSettingWidth = null;
            targetSettingHeight = null;
            if (_ts == null)
                return;
            string stKey = GetTargetConstaintsKey(KEY_TARGETDISPLAYSIZE);
            ITargetSection section = GetSectionByPath(stKey);
            if (section != null)
            {
                foreach(ITargetSetting defSetting in section.Settings)
                {
                    if (string.Equals(defSetting.Name, KEY_SIZE_WIDTH, StringComparison.OrdinalIgnoreCase))
                        targetSettingWidth = defSetting;
                    if (string.Equals(defSetting.Name, KEY_SIZE_HEIGHT, StringComparison.OrdinalIgnoreCase))
                        targetSettingHeight = defSetting; 
                }
            }
        }

        /// <summary>
        /// Both default values must exist and parse as int: defaults "800" and "480" give 800 x
        /// 480, while a missing setting or a value such as "800px" gives Size.Empty.
        /// </summary>
        public System.Drawing.Size TargetDisplaySize
        {
            get
            {
                ITargetSetting targetSettingWidth, targetSettingHeight;
                GetTargetDisplaySizeSettings(out targetSettingWidth, out targetSettingHeight);
                if ((targetSettingWidth == null) || (targetSettingHeight == null))
                    return System.Drawing.Size.Empty;
                try
                {
                    int w = int.Parse(targetSettingWidth.DefaultValue.ToString());
                    int h = int.Parse(targetSettingHeight.DefaultValue.ToString());
                    return new System.Drawing.Size(w, h);
                }
                catch (Exception)
                {
                }
                return System.Drawing.Size.Empty;
            }
        }

        public bool TargetDisplaySizeWidthReadonly
        {
            get
            {
                ITargetSetting targetSettingWidth, targetSettingHeight;
                GetTargetDisplaySizeSettings(out targetSettingWidth, out targetSettingHeight);
                return TargetSettingReadonly(targetSettingWidth);
            }
        }

        public bool TargetDisplaySizeHeightReadonly
        {
            get
            {
                ITargetSetting targetSettingWidth, targetSettingHeight;
                // The out arguments are passed in swapped order, so the variable named
                // targetSettingWidth receives the height setting, and that is the one checked.
                GetTargetDisplaySizeSettings(out targetSettingHeight, out targetSettingWidth);
                return TargetSettingReadonly(targetSettingWidth);
            }
        }

        /// <summary>
        /// A missing setting counts as writable; only Constant and ReadOnly access count as
        /// read-only.
        /// </summary>
        private bool TargetSettingReadonly(ITargetSetting targetSetting)
        {
            if (targetSetting == null)
                return false;
            return (targetSetting.Access == TargetSettingAccess.Constant) || (targetSetting.Access == TargetSettingAccess.ReadOnly);
        }

        public bool SupportsVisualizationInPlc
        {
            get { return LocalTargetSettings.VisualizationInPlc.GetBoolValue(_ts); }
        }

        public bool SupportsLocalVisualizationFiles
        {
            get { return LocalTargetSettings.SupportsLocalVisualizationFiles.GetBoolValue(_ts); }
        }


        public int FontDownloadtype
        {
            get { return LocalTargetSettings.FontDownloadVisutype.GetIntValue(_ts); }
        }

        public int FontDownloadDialogDefaultValue
        {
            get { return LocalTargetSettings.FontDownloadDefaultControlValue.GetIntValue(_ts); }
        }

        public string FontDownloadTargetFonts
        {
            get { return LocalTargetSettings.FontDownloadTargetFonts.GetStringValue(_ts); }
        }

        /// <summary>
        /// Returns the limit configured in the target settings for the 
        /// maximum of overall visu clients. (-1 if not configured)
        /// </summary>
        public int MaxNumOfClientsLimit
        {
            get 
            {             
                // The limit is read from the settings only when CompilerVersions.GE_V35_18_0 is
                // true.
                if (CompilerVersions.GE_V35_18_0)
                    return LocalTargetSettings.MaxNumberOfClientsLimit.GetIntValue(_ts);                    
                return -1;
            }
        }

        public TargetSettingAccess TranferFilesToPlcAccess
        {
            get
            {
                // Each missing level, whether settings, visualization section, targetsupport
                // subsection or key, gives Hide; the lookup relies on the indexers returning null
                // for unknown names.
                if ((_ts==null) || (_ts.Sections[PATH_BASE]==null))
                    return TargetSettingAccess.Hide;
                ITargetSection section = _ts.Sections[PATH_BASE].SubSections[PATH_TARGETSUPPORT];
                if ((section == null) || (section.Settings[KEY_TRANSFER_FILES_TO_PLC] == null))
                    return TargetSettingAccess.Hide;
                return section.Settings[KEY_TRANSFER_FILES_TO_PLC].Access;
            }
        }

        public TargetSettingAccess MaxNumberOfClientsAccess
        {
            get { return GetTargetsupportAccessByKey(KEY_MAX_NUM_OF_VISU_CLIENTS, TargetSettingAccess.Hide); }
        }

        /// <summary>
        /// Follows the same lookup as TranferFilesToPlcAccess for any key under
        /// visualization\targetsupport, returning defaultVal at the first missing level.
        /// </summary>
        private TargetSettingAccess GetTargetsupportAccessByKey(string stKey, TargetSettingAccess defaultVal)
        {
            Debug.Assert(stKey!=null);
            if ((_ts == null) || (_ts.Sections[PATH_BASE] == null))
                return defaultVal;
            ITargetSection section = _ts.Sections[PATH_BASE].SubSections[PATH_TARGETSUPPORT];
            if ((section == null) || (section.Settings[stKey] == null))
                return defaultVal;
            return section.Settings[stKey].Access;
        }

        /// <summary>
        /// Example: "TargetDisplaySize" becomes
        /// "visualization\TargetConstraints\TargetDisplaySize".
        /// </summary>
        private static string GetTargetConstaintsKey(string stKey)
        {
            return PATH_BASE + "\\" + PATH_TARGETCONSTRAINTS + "\\" + stKey;
        }


        /// <summary>
        /// Requires non-null settings, which callers check first. Example with three segments: i =
        /// 0 finds visualization among the top sections, i = 1 finds TargetConstraints among its
        /// subsections, and the loop ends at i = 2, returning the TargetDisplaySize subsection. A
        /// missing segment gives null, and a path of one segment never enters the loop, so it also
        /// gives null.
        /// </summary>
        private ITargetSection GetSectionByPath(string stPath)
        {
            string[] keys = stPath.Split('\\');
            ITargetSection result = null;
            ITargetSectionList sectionList = _ts.Sections;
            int i = 0;
            for (; i < keys.Length -1; i++)
            {
                result = sectionList[keys[i]];
                if (result == null)
                    break;
                sectionList = result.SubSections;
            }
            if (result == null)
                return null;
            return result.SubSections[keys[i]];
        }
        #endregion
    }
}
