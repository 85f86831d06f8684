using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace DORRIFEN.Utilities
{
    /// <summary>
    /// Helper class to read Windows regional settings
    /// Windows 10 users can display and manage the selected settings on
    /// their computers at Settings → Time & language → Region.
    /// </summary>
    public static class WindowsLocaleHelper
    {
        //見マイクロソフト　公式ドキュメント GetLocaleInfoEx
        //https://learn.microsoft.com/ja-jp/windows/win32/api/winnls/nf-winnls-getlocaleinfoex
        private const int LocaleNameMaxLength = 85;

        // LCType codes for DateTimeFormatInfo etc.        
        private const uint LocaleIfirstdayofweek = 0x100C;  // first day of week
        private const uint LocaleSdate = 0x1d;              // date separator
        private const uint LocaleSshortdate = 0x1f;         // short date format
        private const uint LocaleSshorttime = 0x79;         // short time format

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetUserDefaultLocaleName(
            StringBuilder lpLocaleName,
            int cchLocaleName
        );

        
        /*
        GetLocaleInfoEx関数で、カスタム化 コードを使用することはできません。 LOCALE_CUSTOM_UI_DEFAULT または LOCALE_CUSTOM_UNSPECIFIED 
        として lpLocaleName を指定すると、この関数は失敗し、ERROR_INVALID_PARAMETER、メッセージは"パラメーターが無効です。" を意味します。
        */
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetLocaleInfoEx(
            string lpLocaleName,
            uint   lcType,
            StringBuilder lpLcData,
            int cchData
        );
        
        /// <summary>
        /// Get the culture info for the user's locale as set in Windows 
        /// regional settings.
        /// </summary>
        /// <returns>Culture info for the user's locale.</returns>
        public static CultureInfo GetWindowsUserCulture()
        {
            StringBuilder localeStr = new StringBuilder(LocaleNameMaxLength);
            // A return of zero means failure; then, or when .NET does not know the name, the
            // process's current culture is used instead.
            if(GetUserDefaultLocaleName(localeStr, localeStr.Capacity) > 0)
                try
                {
                    // Passing true keeps the user's overrides from Windows regional settings.
                    return new CultureInfo(localeStr.ToString(), true);
                }
                catch(CultureNotFoundException)
                {
                }
            return CultureInfo.CurrentCulture;
        }

        /// <summary>
        /// Get the user locale's short time format pattern. 
        /// </summary>
        /// <returns>Short time pattern for user locale.</returns>
        public static string GetWindowsUserShortTimePattern()
        {
            // Prefers the raw Windows short time pattern, which holds the user's customisation,
            // falling back to the culture's pattern when the call returns nothing.
            string shortTimeFormat = GetLocaleInfo(LocaleSshorttime);
            if(!string.IsNullOrEmpty(shortTimeFormat))
                return shortTimeFormat;

            // Alternative; DateTimeFormatInfo derived from current culture rather 
            // than user default culture:
            return GetWindowsUserCulture().DateTimeFormat.ShortTimePattern;
        }

        /// <summary>
        /// Get the user locale's first day of week setting.
        /// </summary>
        /// <returns>Day of week as a DayOfWeek enum value.</returns>
        public static DayOfWeek GetWindowsFirstDayOfWeek()
        {
            int iDay;
            // Windows counts Monday as 0 and .NET's DayOfWeek counts Sunday as 0, so one is added
            // modulo 7: 0 maps to Monday and 6 maps to Sunday.
            if(Int32.TryParse(GetLocaleInfo(LocaleIfirstdayofweek),
                out iDay))
                return (DayOfWeek)((iDay + 1) % 7);
            
            return DayOfWeek.Monday; // "reasonable" fall-back
        }

        /// <summary>
        /// Get the user locale's DateTimeFormatInfo object from culture 
        /// on Windows. 
        /// </summary>
        /// <returns>DateTimeFormatInfo object based on user locale settings.
        /// </returns>
        public static DateTimeFormatInfo GetWindowsUserDateTimeFormat()
        {
            // ユーザーのカルチャを基本に、ローカルの詳細な日付時刻フォーマットを取得
            DateTimeFormatInfo dtfi =(DateTimeFormatInfo)GetWindowsUserCulture().DateTimeFormat.Clone();
            // The culture's format is cloned before changes, because the culture's own
            // DateTimeFormat may be read-only. An empty Windows value leaves the culture's default
            // in place.
            string shortDatePattern = GetLocaleInfo(LocaleSshortdate);
            if(!string.IsNullOrEmpty(shortDatePattern))
                dtfi.ShortDatePattern = shortDatePattern; 

            // 日付の区切り（例：/, ., -）を取得して適用
            string dateSeparator = GetLocaleInfo(LocaleSdate);
            if (!string.IsNullOrEmpty(dateSeparator))
            {
                dtfi.DateSeparator = dateSeparator;
            }
            return dtfi;
        }

        /// <summary>
        /// Call GetLocaleInfo on lcType.
        /// </summary>
        /// <param name="lcType">LCType code.</param>
        /// <returns>LCType string value.</returns>
        private static string GetLocaleInfo(uint lcType)
        {
            // Holds up to 80 UTF-16 characters including the terminator; a longer value makes the
            // call fail, and this method then returns an empty string.
            StringBuilder lcDataStr = new StringBuilder(80);
            // A null locale name asks for the current user's default locale.
            if(GetLocaleInfoEx(null, lcType, lcDataStr, lcDataStr.Capacity) <= 0)
                return string.Empty;
            
            return lcDataStr.ToString();
        }
    }
}
