using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Drarodex.Output;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Jalvetia.Econ.Core.Logic
{
    /// <summary>
    /// Provides text, menu infos and texture data dependend to the application
    /// </summary>
    internal static class ProtoApplicationContext
    {

        /// <summary>
        /// Provides codes for languages that are available at X1 Boards
        /// </summary>
        internal static List<String> LanguageStringAbbreviations = new List<string> {
			"ENU", "GER", "ITA", "FRA", "ESP", "POR", "NOR", "LOP", "SVE", "DAN"
		};

        /// <summary>
        /// Current language; code strings are turned into it through GetLanguage.
        /// </summary>
        internal static ELanguage CurrentLanguage { get; set; }

        /// <summary>
        /// Provides a human readable list of the name of languages ,that are currently available
        /// </summary>
        private static string _AvailableLanguages;
        internal static string AvailableLanguages
        {
            get
            {
                return ProtoApplicationContext._AvailableLanguages;
            }
            set
            {
                ProtoApplicationContext._AvailableLanguages = value;
            }
        }

        /// <summary>
        /// Convert the proto language type to its code string
        /// </summary>
        /// <param name="currentLanuguage"></param>
        /// <returns></returns>
        internal static string GetLanguageCode(ELanguage currentLanuguage)
        {
            // Every value not listed here, English too, maps to "ENU".
            switch (currentLanuguage)
            {
                case ELanguage.EE_LANGUAGE_DEUTSCH:
                    return "GER";
                case ELanguage.EE_LANGUAGE_ESPANOL:
                    return "ESP";
                case ELanguage.EE_LANGUAGE_FRANCAIS:
                    return "FRA";
                case ELanguage.EE_LANGUAGE_ITALIANO:
                    return "ITA";
                case ELanguage.EE_LANGUAGE_PORTUGUES:
                    return "POR";
                case ELanguage.EE_LANGUAGE_NORSK:
                    return "NOR";
                case ELanguage.EE_LANGUAGE_LOPPU:
                    return "LOP";
                case ELanguage.EE_LANGUAGE_SVENSKA:
                    return "SVE";
                case ELanguage.EE_LANGUAGE_DANSK:
                    return "DAN";
                default:
                    // "ENU" is also the fallback for unknown values, so this mapping cannot fail.
                    return "ENU";
            }
        }

        /// <summary>
        /// Convert the code string to its proto type
        /// </summary>
        /// <param name="languageCode"></param>
        /// <returns></returns>
        internal static ELanguage GetLanguage(string languageCode)
        {
            // The match is exact and case sensitive, so "ger" or null give English.
            switch (languageCode)
            {
                case "GER":
                    return ELanguage.EE_LANGUAGE_DEUTSCH;
                case "ESP":
                    return ELanguage.EE_LANGUAGE_ESPANOL;
                case "FRA":
                    return ELanguage.EE_LANGUAGE_FRANCAIS;
                case "ITA":
                    return ELanguage.EE_LANGUAGE_ITALIANO;
                case "POR":
                    return ELanguage.EE_LANGUAGE_PORTUGUES;
                case "NOR":
                    return ELanguage.EE_LANGUAGE_NORSK;
                case "LOP":
                    return ELanguage.EE_LANGUAGE_LOPPU;
                case "SVE":
                    return ELanguage.EE_LANGUAGE_SVENSKA;
                case "DAN":
                    return ELanguage.EE_LANGUAGE_DANSK;
                default:
                    // Unknown codes give English, and so does "ENU" itself, so
                    // GetLanguage(GetLanguageCode(x)) gives back x for every listed language and
                    // English for anything else.
                    return ELanguage.EE_LANGUAGE_ENGLISH;
            }
        }
    }
}
