/*
 * Holds attribute names and their textual true/false values as string constants, so every lookup
 * uses the same spelling.
 */
namespace VisuUtilities
{
	internal static class Attributes
	{
		public const string EditorType = "EditorType";
		public const string DefinedInHierarchicalInterface = "DefinedInHierarchicalInterface";
		public const string Assigndestination = "Assigndestination";
		public const string ExpressionAllowed = "ExpressionAllowed";
		public const string ConstantOrExpression = "ConstantOrExpression";
		public const string UseTextListLocalization = "UseTextListLocalization";
		public const string Visible = "Visible";
		public const string VariableNameToGenerate = "VariableNameToGenerate";
		public const string Html5ControlEditorType = "Html5ControlEditorType";

		/// <summary>
		/// These constants are built at compile time by appending a suffix to EditorType, giving
		/// "EditorType.Text" and "EditorType.ArrayRange".
		/// </summary>
		public const string EditorTypeText = EditorType + ".Text";
		public const string EditorTypeArrayRange = EditorType + ".ArrayRange";

		/// <summary>
		/// These are boolean values stored as attribute text, capitalized the same way as
		/// bool.ToString().
		/// </summary>
		internal static class Boolean
		{
			public const string True = "True";
			public const string False = "False";
		}
	}
}
