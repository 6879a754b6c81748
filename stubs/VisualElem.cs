// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.VisualElem that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem
{
    public enum VisuAccessRightType
    {
    }

    public interface IHotkeyInput2
    {
    }

    public interface IInputAssistantImagePoolEditor
    {
    }

    public interface IVisuAccessRightInfo
    {
    }

    public interface IVisualElem
    {
    }

    public interface IVisualElem14 : IVisualElem
    {
    }

    public interface IVisualElemList
    {
    }

}
