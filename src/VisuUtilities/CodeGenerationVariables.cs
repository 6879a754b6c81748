namespace VisuUtilities
{
	// Constant variable names used by visualization code generation
	internal static class CodeGenerationVariables
	{
		// Variable to access the main container
		public const string Container = "Container";

		// Variable to access myself
		public const string Visu = "Visu";

	}
}
