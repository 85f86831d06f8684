namespace Jalvetia.Drarodex.Output
{
	/// <summary>
	/// Languages of the X1 boards, in the order of their code strings (ENU, GER, ITA, ...);
	/// the values after DANSK are not display languages.
	/// </summary>
	public enum ELanguage : uint
	{
		EE_LANGUAGE_ENGLISH,
		EE_LANGUAGE_DEUTSCH,
		EE_LANGUAGE_ITALIANO,
		EE_LANGUAGE_FRANCAIS,
		EE_LANGUAGE_ESPANOL,
		EE_LANGUAGE_PORTUGUES,
		EE_LANGUAGE_NORSK,
		EE_LANGUAGE_LOPPU,
		EE_LANGUAGE_SVENSKA,
		EE_LANGUAGE_DANSK,
		EE_LANGUAGE_XPA_EDIT,
		EE_LANGUAGE_LK_DEBUG,
		EE_LANGUAGE_INTERNAL,
		EE_LANGUAGE_LAST,
		EE_LANGUAGE_INVALID
	}
}
