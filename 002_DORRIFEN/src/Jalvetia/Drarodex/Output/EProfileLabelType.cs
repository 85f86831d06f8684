/*
 * Defines four uint-backed profile label types: number, text, icon and symbol take 0 to 3.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EProfileLabelType : uint
	{
		EE_PLT_NUMBER,
		EE_PLT_TEXT,
		EE_PLT_ICON,
		EE_PLT_SYMBOL
	}
}
