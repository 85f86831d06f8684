/*
 * Defines three uint-backed reminder types: disabled is 0, interval is 1 and time is 2.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EReminderType : uint
	{
		EE_REMINDER_TYPE_DISABLED,
		EE_REMINDER_TYPE_INTERVAL,
		EE_REMINDER_TYPE_TIME
	}
}
