// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.Commands that the plug-in calls.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Commands
{
    public interface ICommand
    {
    }

    public interface IStandardCommand
    {
    }

    public interface ICommandCategory
    {
    }

    public interface ICommandLineSwitchDescription
    {
    }


    public class BatchTooFewArgumentsException : Exception
    {
    }

    public class BatchTooManyArgumentsException : Exception
    {
    }
}
