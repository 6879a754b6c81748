/*
 * Font limits: ten fonts in total and four font rows at the start.
 */
namespace VisuUtilities
{
	internal static class VisualObjectConstants
	{
		internal const int TOTAL_NUMBER_OF_FONTS = 10;
		internal const int INITIAL_NUMBER_OF_FONTROWS = 4;
	}
}
