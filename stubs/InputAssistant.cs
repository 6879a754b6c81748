// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.InputAssistant that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IInputAssistantService
    {
    }

    public interface IInputAssistantCategory
    {
    }

    public interface IInputAssistantItem
    {
    }

    public interface IInputAssistantItem2 : IInputAssistantItem
    {
    }

    public interface IVariablesInputAssistantCategory : IInputAssistantCategory
    {
    }

    public interface IPOUsInputAssistantCategory : IInputAssistantCategory
    {
    }

    public interface IIntelliSenseBuilder
    {
    }

    public interface ICommonInputAssistantCategories
    {
    }


    public delegate bool AcceptVariableEventHandler();
}
