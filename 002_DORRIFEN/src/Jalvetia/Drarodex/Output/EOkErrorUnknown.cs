/*
 * Defines three uint-backed status values: unknown is 0, OK is 1 and error is 2.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EOkErrorUnknown : uint
	{
		EE_OEU_UNKNOWN,
		EE_OEU_OK,
		EE_OEU_ERROR
	}
}
