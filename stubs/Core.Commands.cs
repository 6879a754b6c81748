// Host stand-in: types of the host IDE's namespace PELTELOR.ElreVia.Core.Commands that the plug-in calls
// (commands, command categories, command-line switches).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Commands
{
    public interface ICommand
    {
        Guid Category { get; }

        string Name { get; }

        string Description { get; }

        string ToolTipText { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        /// <summary>The command's name in scripts (words).</summary>
        string[] BatchCommand { get; }

        void ExecuteBatch(string[] arguments);

        void AddedToUI();

        void RemovedFromUI();
    }

    /// <summary>A command of the host's menus: run as ExecuteBatch(CreateBatchArguments()).</summary>
    public interface IStandardCommand : ICommand
    {
        bool Enabled { get; }

        bool IsVisible(bool bContextMenu);

        /// <summary>The arguments of ExecuteBatch for the current state (may ask the user; null: cancelled).</summary>
        string[] CreateBatchArguments();
    }

    public interface ICommandCategory
    {
        string Text { get; }

        string Description { get; }
    }

    public interface ICommandLineSwitchDescription
    {
        string CmdName { get; }

        string CmdDescription { get; }

        bool Mandatory { get; }

        bool Unique { get; }

        string AliasFor { get; }
    }

    /// <summary>The host's standard commands (the frame's Edit menu passes them to the active view).</summary>
    public static class Guids
    {
        public static readonly Guid EditUndo = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");

        public static readonly Guid EditRedo = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");

        public static readonly Guid EditDelete = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");

        public static readonly Guid EditCopy = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");

        public static readonly Guid EditPaste = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
    }

    public class BatchTooFewArgumentsException : Exception
    {
        public BatchTooFewArgumentsException(string[] batchCommand, int nActual, int nExpected)
            : base(string.Join(" ", batchCommand ?? new string[0]) + ": " + nActual + " arguments, at least " + nExpected + " expected")
        {
        }
    }

    public class BatchTooManyArgumentsException : Exception
    {
        public BatchTooManyArgumentsException(string[] batchCommand, int nActual, int nExpected)
            : base(string.Join(" ", batchCommand ?? new string[0]) + ": " + nActual + " arguments, at most " + nExpected + " expected")
        {
        }
    }
}
