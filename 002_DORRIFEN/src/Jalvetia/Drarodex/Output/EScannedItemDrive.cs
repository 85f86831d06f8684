/*
 * Defines drive scanned items whose values match the same-named EScannedItem members: none and the
 * directions take 0 to 8, mode is 10, step 2 is 12 and home is 13.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EScannedItemDrive : uint
	{
		EE_SCID_NONE,
		EE_SCID_UP,
		EE_SCID_UP_RIGHT,
		EE_SCID_RIGHT,
		EE_SCID_RIGHT_DOWN,
		EE_SCID_DOWN,
		EE_SCID_DOWN_LEFT,
		EE_SCID_LEFT,
		EE_SCID_LEFT_UP,
		EE_SCID_MODE = 10u,
		EE_SCID_STEP_2 = 12u,
		EE_SCID_HOME
	}
}
