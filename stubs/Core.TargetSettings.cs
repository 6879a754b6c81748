// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.TargetSettings that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface ITargetSettingsManager
    {
    }

    public interface ITargetSettingsProvider
    {
    }

    public interface IRegisteredTargetSetting
    {
    }

    public interface ITargetSettingsUser
    {
    }

    public interface ITargetSection
    {
    }

    public interface ITargetSetting
    {
    }

    public interface ITargetSettings
    {
    }

    public enum TargetSettingAccess
    {
    }


    public interface ITargetSectionList
    {
    }
}
