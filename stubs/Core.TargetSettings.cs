// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.TargetSettings that the plug-in calls
// (the target settings of device types: sections of settings, and settings registered with a default).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface ITargetSettingsManager
    {
        ITargetSettingsCollection Settings { get; }
    }

    /// <summary>The target settings of all device types.</summary>
    public interface ITargetSettingsCollection
    {
        /// <summary>The settings of the device type, or null if none are known.</summary>
        ITargetSettings GetTargetSettingsById(IDeviceIdentification deviceIdentification);
    }

    public interface ITargetSettingsProvider
    {
        /// <summary>The setting with the path (sections and name separated by '\'), e.g. "runtime_identification\version".</summary>
        IRegisteredTargetSetting GetSetting(string stPath);
    }

    /// <summary>A setting known by path; reads its value from a device's settings or gives the declared default.</summary>
    public interface IRegisteredTargetSetting
    {
        /// <param name="targetSettings">Null: the default.</param>
        string GetStringValue(ITargetSettings targetSettings);

        int GetIntValue(ITargetSettings targetSettings);

        bool GetBoolValue(ITargetSettings targetSettings);
    }

    /// <summary>Marks a plug-in class that declares target settings.</summary>
    public interface ITargetSettingsUser
    {
    }

    public interface ITargetSettings
    {
        ITargetSectionList Sections { get; }
    }

    public interface ITargetSectionList
    {
        /// <summary>Null if there is no section with the name.</summary>
        ITargetSection this[string stName] { get; }
    }

    public interface ITargetSection
    {
        ITargetSectionList SubSections { get; }

        ITargetSettingList Settings { get; }
    }

    public interface ITargetSettingList : IEnumerable<ITargetSetting>
    {
        /// <summary>Null if there is no setting with the name.</summary>
        ITargetSetting this[string stName] { get; }
    }

    public interface ITargetSetting
    {
        string Name { get; }

        /// <summary>The value the device description gives.</summary>
        object DefaultValue { get; }

        TargetSettingAccess Access { get; }
    }

    /// <summary>How the user may see and change a setting. Hide is another name of None.</summary>
    public enum TargetSettingAccess
    {
        None = 0,
        Hide = None,
        Enabled,
        ReadOnly,
        Constant
    }
}
