using System;

namespace PELTELOR.ElreVia.VisualManagerEditor
{
	internal static class Guids
	{
		/// <summary>
		/// Identifier of the visualization property; kept as a fixed value so it stays stable
		/// across sessions.
		/// </summary>
		public static readonly Guid VisualProperty			= new Guid("{477D844B-9B2A-407E-90A4-D36FD6DDE2FC}");

		/// <summary>
		/// Command identifiers for the edit actions. Their values are fixed, so changing one breaks
		/// any binding made against it.
		/// </summary>
		public static readonly Guid EditUndo				= new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
		public static readonly Guid EditRedo				= new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
		public static readonly Guid EditDelete				= new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
		public static readonly Guid EditCopy				= new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
		public static readonly Guid EditPaste				= new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
		
		// Addition guid for distinguishing the active visualization object from the other selected object.
		// For example: user mgmt, visuconfigobject
		// If not so, it's able to select in addition the comparison result together with the TargetVisualizationObject.
		public static readonly Guid PROJECT_INFO_OBJECT_GUID		= new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

		/// <summary>
		/// Command identifier for switching to the tree view.
		/// </summary>
		public static readonly Guid SWITCH_TO_TREE_VIEW				= new Guid("{D15FC5A3-4CF4-4004-B76E-6F950CD9E81B}");		
	}	
}
