/*
 * Holds member names of IEC visual elements as string constants.
 */
namespace VisuUtilities
{
	internal static class IecVisualElemMemberConstants
	{
		public const string InputHandler = "m_pInputHandler";
		public const string FrameReferences = "m_References";

		public const string StaticAngle = "m_iAngle";
		/// <summary>
		/// This path is concatenated at compile time and gives "m_StaticPosition.m_iAngle".
		/// </summary>
		public const string StaticPositionAngle = "m_StaticPosition." + StaticAngle;

		public const string ForwardInputs = "ForwardInputs";
	}
}
