/*
 * Defines seven uint-backed popup types numbered 0 to 6, with none as 0.
 */
namespace Jalvetia.Drarodex.Output
{
	public enum EPopupType : uint
	{
		EE_POPUPTYPE_NONE,
		EE_POPUPTYPE_LOCKERROR,
		EE_POPUPTYPE_INFORMATION,
		EE_POPUPTYPE_REMINDER,
		EE_POPUPTYPE_STOPERROR,
		EE_POPUPTYPE_WARNING,
		EE_POPUPTYPE_SEATING
	}
}
