/*
 * Describes an optional command-line switch named debug, with a localized description, an empty
 * alias and Unique set to false; the TypeGuid attribute gives the description type a fixed
 * identifier.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    [TypeGuid("665730DF-8E60-49E9-864A-767BEABCE5A4")]
    internal class VisualManagerDebugSwitch : ICommandLineSwitchDescription
    {
        #region ICommandLineSwitchDescription Members
        public bool Unique { get { return false; } }
        #endregion

        #region ICommandLineDescription Members
        public string CmdName { get { return "debug"; } }

        public string CmdDescription { get { return Strings.VisualManagerDebugSwitch_Description; } }

        public bool Mandatory { get { return false; } }

        public string AliasFor { get { return string.Empty; } }
        #endregion
    }
}
