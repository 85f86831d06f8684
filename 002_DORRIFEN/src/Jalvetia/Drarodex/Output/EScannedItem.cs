/*
 * Defines 22 uint-backed scanned items numbered 0 to 21. None comes first, then eight directions,
 * then action items and the increment and decrement field items.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EScannedItem : uint
	{
		EE_SCI_NONE,
		/// <summary>
		/// The directions run clockwise from up at 1 to left-up at 8.
		/// </summary>
		EE_SCI_UP,
		EE_SCI_UP_RIGHT,
		EE_SCI_RIGHT,
		EE_SCI_RIGHT_DOWN,
		EE_SCI_DOWN,
		EE_SCI_DOWN_LEFT,
		EE_SCI_LEFT,
		EE_SCI_LEFT_UP,
		EE_SCI_MOUSE_CLICK,
		EE_SCI_MODE,
		EE_SCI_EXIT,
		EE_SCI_STEP_2,
		EE_SCI_HOME,
		EE_SCI_ACCEPT,
		EE_SCI_CANCEL,
		EE_SCI_INCREMENT_FIELD_LEFT,
		EE_SCI_INCREMENT_FIELD_MIDDLE,
		EE_SCI_INCREMENT_FIELD_RIGHT,
		EE_SCI_DECREMENT_FIELD_LEFT,
		EE_SCI_DECREMENT_FIELD_MIDDLE,
		EE_SCI_DECREMENT_FIELD_RIGHT
	}
}
