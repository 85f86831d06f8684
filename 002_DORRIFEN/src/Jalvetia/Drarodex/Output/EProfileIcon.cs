/*
 * Defines six uint-backed profile icons numbered 0 to 5.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EProfileIcon : uint
	{
		EE_PI_GREEN_CIRCLE,
		EE_PI_PURPLE_PENTAGON,
		EE_PI_WHITE_SQUARE,
		EE_PI_RED_TRIANGLE,
		EE_PI_BLUE_CROSS,
		EE_PI_YELLOW_STAR
	}
}
