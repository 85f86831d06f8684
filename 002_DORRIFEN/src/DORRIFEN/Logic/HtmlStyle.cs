/*
 * Wraps or patches HTML text so that it links a style.css located in the running assembly's
 * directory. Text without a DOCTYPE becomes a full page whose background and font colours come
 * from the two colour arguments. A full document gets the stylesheet link inserted only when it
 * does not already mention style.css. The placeholder path in the result is then replaced with the
 * assembly's directory.
 */
using System;
using System.IO;
using System.Reflection;

namespace DORRIFEN.Logic
{
    public static class HtmlStyle
    {
        /// <summary>
        /// Token written into every inserted link. The last step of GetFormatedHTMLText replaces
        /// it, including any occurrence that was already in the caller's text.
        /// </summary>
        private static string _ApplicationPath = "&ApplicationPath&";

        public static string GetFormatedHTMLText(string aHtmlText, string backgroundColor, string foregroundColor)
        {
            string textHTML = string.Empty;

            // For null input textHTML stays empty, so the method returns an empty string.
            if (aHtmlText != null)
            {
                if (aHtmlText.Contains("!DOCTYPE") == false)
                {
                    // Both colours go through FormatValue first. For example, "#FF102030" becomes
                    // bgcolor=102030.
                    textHTML = string.Format(@"<!DOCTYPE html> <html> <head><meta http-equiv='Content-Type' content='text/html;charset=UTF-8'></head> <link rel=""stylesheet"" type=""text/css"" href=""&ApplicationPath&/style.css""></head>
                        <body oncontextmenu='return false;' bgcolor={0}><font color={1}><p> {2} </p></body></html>", FormatValue(backgroundColor), FormatValue(foregroundColor), aHtmlText);
                }
                else if (aHtmlText.Contains("style.css") == false)
                {
                    // The link goes right after the first "<head>", or after "<html>" when there
                    // is no head. A full document with neither tag is returned unchanged.
                    if (aHtmlText.Contains("<head>"))
                    {
                        int index = aHtmlText.IndexOf("<head>", StringComparison.Ordinal) + "<head>".Length;
                        textHTML = aHtmlText.Insert(index, "<link rel=\"stylesheet\" type=\"text/css\" href=\"&ApplicationPath&/style.css\">");
                    }
                    else if (aHtmlText.Contains("<html>"))
                    {
                        int index = aHtmlText.IndexOf("<html>", StringComparison.Ordinal) + "<html>".Length;
                        textHTML = aHtmlText.Insert(index, "<link rel=\"stylesheet\" type=\"text/css\" href=\"&ApplicationPath&/style.css\">");
                    }
                    else
                    {
                        textHTML = aHtmlText;
                    }
                }
                else
                {
                    textHTML = aHtmlText;
                }
            }

            // The token becomes the directory of the executing assembly's file, so the link points
            // at a style.css next to the program.
            textHTML = textHTML.Replace(_ApplicationPath, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

            return textHTML;
        }

        private static string FormatValue(string value)
        {
            // Removes every '#'. If eight characters remain, the first two are dropped, so an ARGB
            // value keeps only its RGB part. For example, "#80FF0000" gives "FF0000", while
            // "#FF0000" gives "FF0000" unchanged.
            string newValue = value.Replace("#", string.Empty);
            if (newValue.Length == 8)
            {
                newValue = newValue.Substring(2);
            }

            return newValue;
        }
    }
}
