// Host stand-in: in-memory target settings for PELTELOR.ElreVia.Core.TargetSettings. The start describes the
// settings of each device type (TargetSettings.Set) and declares the defaults of registered settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public class TargetSettingsManager : ITargetSettingsManager, ITargetSettingsCollection
    {
        private readonly List<KeyValuePair<IDeviceIdentification, TargetSettings>> _settings = new List<KeyValuePair<IDeviceIdentification, TargetSettings>>();

        public ITargetSettingsCollection Settings => this;

        /// <summary>Sets the settings of a device type (replacing earlier ones).</summary>
        public void Add(IDeviceIdentification deviceIdentification, TargetSettings settings)
        {
            _settings.RemoveAll(p => Core.Device.DeviceIdentification.AreEqual(p.Key, deviceIdentification));
            _settings.Add(new KeyValuePair<IDeviceIdentification, TargetSettings>(deviceIdentification, settings));
        }

        public ITargetSettings GetTargetSettingsById(IDeviceIdentification deviceIdentification)
        {
            return _settings.FirstOrDefault(p => Core.Device.DeviceIdentification.AreEqual(p.Key, deviceIdentification)).Value;
        }
    }

    /// <summary>The settings of one device type: a tree of sections with settings.</summary>
    public class TargetSettings : ITargetSettings
    {
        public TargetSectionList Sections { get; } = new TargetSectionList();

        ITargetSectionList ITargetSettings.Sections => Sections;

        /// <summary>Sets the setting at the path ("section\...\name"), creating its sections.</summary>
        public TargetSetting Set(string stPath, object value, TargetSettingAccess access = TargetSettingAccess.Enabled)
        {
            string[] keys = SplitPath(stPath);
            if (keys.Length < 2)
                throw new ArgumentException("A setting path needs a section and a name.", nameof(stPath));
            TargetSectionList sections = Sections;
            TargetSection section = null;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                section = sections.Get(keys[i]) ?? sections.Add(keys[i]);
                sections = section.SubSections;
            }
            return section.Settings.Set(keys[keys.Length - 1], value, access);
        }

        /// <summary>The setting at the path in <paramref name="targetSettings"/>, or null.</summary>
        internal static ITargetSetting Find(ITargetSettings targetSettings, string stPath)
        {
            string[] keys = SplitPath(stPath);
            ITargetSectionList sections = targetSettings.Sections;
            ITargetSection section = null;
            for (int i = 0; i < keys.Length - 1 && sections != null; i++)
            {
                section = sections[keys[i]];
                sections = section?.SubSections;
            }
            return keys.Length < 2 || section == null ? null : section.Settings[keys[keys.Length - 1]];
        }

        internal static string[] SplitPath(string stPath)
        {
            return (stPath ?? string.Empty).Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }

    public class TargetSectionList : ITargetSectionList
    {
        private readonly List<TargetSection> _sections = new List<TargetSection>();

        public ITargetSection this[string stName] => Get(stName);

        public TargetSection Get(string stName)
        {
            return _sections.FirstOrDefault(s => string.Equals(s.Name, stName, StringComparison.OrdinalIgnoreCase));
        }

        public TargetSection Add(string stName)
        {
            TargetSection section = new TargetSection(stName);
            _sections.Add(section);
            return section;
        }
    }

    public class TargetSection : ITargetSection
    {
        public TargetSection(string stName)
        {
            Name = stName;
        }

        public string Name { get; }

        public TargetSectionList SubSections { get; } = new TargetSectionList();

        public TargetSettingList Settings { get; } = new TargetSettingList();

        ITargetSectionList ITargetSection.SubSections => SubSections;

        ITargetSettingList ITargetSection.Settings => Settings;
    }

    public class TargetSettingList : ITargetSettingList
    {
        private readonly List<TargetSetting> _settings = new List<TargetSetting>();

        public ITargetSetting this[string stName] => _settings.FirstOrDefault(s => string.Equals(s.Name, stName, StringComparison.OrdinalIgnoreCase));

        public TargetSetting Set(string stName, object value, TargetSettingAccess access)
        {
            _settings.RemoveAll(s => string.Equals(s.Name, stName, StringComparison.OrdinalIgnoreCase));
            TargetSetting setting = new TargetSetting(stName, value, access);
            _settings.Add(setting);
            return setting;
        }

        public IEnumerator<ITargetSetting> GetEnumerator()
        {
            return _settings.Cast<ITargetSetting>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class TargetSetting : ITargetSetting
    {
        public TargetSetting(string stName, object defaultValue, TargetSettingAccess access)
        {
            Name = stName;
            DefaultValue = defaultValue;
            Access = access;
        }

        public string Name { get; }

        public object DefaultValue { get; }

        public TargetSettingAccess Access { get; }
    }

    /// <summary>The registered settings: any path, with the default the start declared for it (else null, 0, false).</summary>
    public class TargetSettingsProvider : ITargetSettingsProvider
    {
        public IRegisteredTargetSetting GetSetting(string stPath)
        {
            return new RegisteredTargetSetting(stPath);
        }
    }

    public class RegisteredTargetSetting : IRegisteredTargetSetting
    {
        public RegisteredTargetSetting(string stPath)
        {
            Path = stPath;
        }

        public string Path { get; }

        /// <summary>The device's value for the setting; null when the device has none.</summary>
        public object GetValue(ITargetSettings targetSettings)
        {
            ITargetSetting setting = targetSettings == null ? null : TargetSettings.Find(targetSettings, Path);
            return setting?.DefaultValue;
        }

        public string GetStringValue(ITargetSettings targetSettings)
        {
            object value = GetValue(targetSettings);
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public int GetIntValue(ITargetSettings targetSettings)
        {
            object value = GetValue(targetSettings);
            if (value == null)
                return 0;
            return Convert.ToInt32(value is string text ? text.Trim() : value, CultureInfo.InvariantCulture);
        }

        public bool GetBoolValue(ITargetSettings targetSettings)
        {
            object value = GetValue(targetSettings);
            if (value == null)
                return false;
            if (value is string text)
            {
                text = text.Trim();
                return text == "1" || (text != "0" && bool.Parse(text));
            }
            return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }
    }
}
