// Host stand-in: PELTELOR.ElreVia.VisualObject, visualization user management (groups, users, the runtime user management).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IRtsUserManagementOnLine
    {
    }

    public enum TimeUnit
    {
    }

    public enum VisuUserDataDownload
    {
    }

    public interface IVisuAccessRightHotkeyInfo
    {
    }

    public interface IVisuGroup
    {
    }

    public interface IVisuGroup2 : IVisuGroup
    {
    }

    public interface IVisuGroupList
    {
    }

    public interface IVisuUser
    {
    }

    public interface IVisuUserList
    {
    }

    public interface IVisuUserManagement
    {
    }

    public interface IVisuGroupList2 : IVisuGroupList
    {
    }

    public interface IVisuUser2 : IVisuUser
    {
    }

    public interface IVisuUserList2 : IVisuUserList
    {
    }

    public interface IVisuUserManagement2 : IVisuUserManagement
    {
    }

    public interface IVisuUserManagement3 : IVisuUserManagement2
    {
    }

    public interface IVisuUserManagement4 : IVisuUserManagement3
    {
    }
}
