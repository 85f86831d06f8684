/*
 * Defines seven uint-backed screen backgrounds: no background is 0 and the colours take 1 to 6.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EScreenBackground : uint
	{
		EE_BACKGROUND_NO,
		EE_BACKGROUND_BLACK,
		EE_BACKGROUND_BLUE,
		EE_BACKGROUND_GREEN,
		EE_BACKGROUND_PINK,
		EE_BACKGROUND_VIOLET,
		EE_BACKGROUND_RED
	}
}
