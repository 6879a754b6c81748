// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.VisualElem that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem
{
    public enum VisuAccessRightType
    {
    }

    public interface IHotkeyInput2 : IHotkeyInput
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

    public interface IVisualElem14 : IVisualElem6
    {
    }

    public interface IVisualElemList
    {
    }


    public interface IHotkeyInput
    {
    }

    public interface IVisualElem6 : IVisualElem
    {
    }

    public interface IVisualElem15 : IVisualElem14
    {
    }

    public interface IVisualElem19 : IVisualElem15
    {
    }

    public interface IVisualElemMember
    {
    }
}
