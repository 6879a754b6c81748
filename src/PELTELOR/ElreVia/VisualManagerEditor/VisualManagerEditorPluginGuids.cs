/*
 * Holds fixed GUID values as static readonly fields in three abstract classes, so callers read
 * them through the class names without creating instances.
 */
using System;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
    internal abstract class ExternalCommands
    {
        /// <summary>
        /// Being abstract with only a protected constructor, the class can't be created directly.
        /// </summary>
        protected ExternalCommands()
        {
        }

        /// <summary>
        /// Each GUID is parsed from its string once, when the class is first initialized.
        /// </summary>
        public static readonly Guid UpdateLmInAllVisualisationsCommand = new Guid("{643CF6B6-2BC2-4B14-A68A-8A8D88DFE414}");
    }

    internal abstract class InputAssistantGuids
    {
        protected InputAssistantGuids()
        {
        }

        public static readonly Guid Service = new Guid("{D2F02EDB-8505-46aa-A9FA-C12B12910F74}");
    }

    internal abstract class InputAssistantCategoryGuids
    {
        protected InputAssistantCategoryGuids()
        {
        }

        public static readonly Guid AvailableVisualizationsProject = new Guid("{B981DCD0-21EC-4768-9C1A-317F4AD7CD6C}");
        public static readonly Guid AvailableVisualizationsLibraries = new Guid("{0CA12F01-4BE6-4D03-92DA-A403EF548192}");
    }
}
