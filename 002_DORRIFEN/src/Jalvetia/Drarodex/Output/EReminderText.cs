/*
 * Defines seven uint-backed reminder texts, from text 1 as 0 through text 7 as 6.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EReminderText : uint
	{
		EE_REMINDER_TEXT_1,
		EE_REMINDER_TEXT_2,
		EE_REMINDER_TEXT_3,
		EE_REMINDER_TEXT_4,
		EE_REMINDER_TEXT_5,
		EE_REMINDER_TEXT_6,
		EE_REMINDER_TEXT_7
	}
}
