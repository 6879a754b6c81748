// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public interface IEngine9 : IEngine
    {
    }

    public interface IProgressCallback
    {
    }

    public interface IProject
    {
    }

    public interface IWinFormWrapper
    {
    }


    public interface IEngine
    {
    }

    public interface IFrame13
    {
    }

    public interface ICommandManager3
    {
    }

    public enum PromptChoice
    {
    }

    public enum PromptResult
    {
    }

    public delegate void ContextMenuFilterCallback();
}
