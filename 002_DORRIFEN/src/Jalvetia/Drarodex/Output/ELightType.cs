/*
 * Defines two uint-backed light types: bulb is 0 and LED is 1.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum ELightType : uint
	{
		EE_LIGHT_TYPE_BULB,
		EE_LIGHT_TYPE_LED
	}
}
