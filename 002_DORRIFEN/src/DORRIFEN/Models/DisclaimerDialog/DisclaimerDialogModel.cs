/*
 * Builds the disclaimer page text by reading Disclaimer.htm and swapping each placeholder marker
 * in it for its localized resource string.
 */
using Jalvetia.Econ.Resource.Localization;
using System;
using System.IO;

namespace DORRIFEN.Models.DisclaimerDialog
{
    public class DisclaimerDialogModel : BaseModel
    {
        public static string GetDisclaimerText()
        {
            // The current directory depends on how the process was started, so it need not be the
            // folder that holds the executable.
            string htmlFilename = Path.Combine(Directory.GetCurrentDirectory(), "Disclaimer.htm");

            string disclaimerText;
            // Any failure while reading or replacing, such as a missing file or no read access,
            // yields an empty string instead of an exception, so callers get empty text rather
            // than an error.
            try
            {
                disclaimerText = File.ReadAllText(htmlFilename);
                // Replace is ordinal and case-sensitive and replaces every occurrence. A marker
                // that is absent from the file leaves the text unchanged.
                disclaimerText = disclaimerText.Replace("=====Disclaimer_T1", AppResources.Disclaimer_T1);
                disclaimerText = disclaimerText.Replace("=====Disclaimer_T2", AppResources.Disclaimer_T2);
                disclaimerText = disclaimerText.Replace("=====Disclaimer_P1", AppResources.Disclaimer_P1);
                disclaimerText = disclaimerText.Replace("=====Disclaimer_P2", AppResources.Disclaimer_P2);
                disclaimerText = disclaimerText.Replace("=====Disclaimer_P3", AppResources.Disclaimer_P3);
                disclaimerText = disclaimerText.Replace("=====Disclaimer_P4", AppResources.Disclaimer_P4);
                disclaimerText = disclaimerText.Replace("=====Disclaimer_Li1", AppResources.Disclaimer_Li1);
                disclaimerText = disclaimerText.Replace("=====Disclaimer_Li2", AppResources.Disclaimer_Li2);
                disclaimerText = disclaimerText.Replace("=====Disclaimer_Li3", AppResources.Disclaimer_Li3);
                disclaimerText = disclaimerText.Replace("=====Disclaimer_Li4", AppResources.Disclaimer_Li4);
                disclaimerText = disclaimerText.Replace("=====Disclaimer_Li5", AppResources.Disclaimer_Li5);
                disclaimerText = disclaimerText.Replace("=====Disclaimer_Li6", AppResources.Disclaimer_Li6);
                disclaimerText = disclaimerText.Replace("=====Disclaimer_Li7", AppResources.Disclaimer_Li7);
                disclaimerText = disclaimerText.Replace("=====Disclaimer_Lia", AppResources.Disclaimer_Lia);
                disclaimerText = disclaimerText.Replace("=====Disclaimer_Lib", AppResources.Disclaimer_Lib);
            }
            catch (Exception)
            {
                disclaimerText = String.Empty;
            }

            return disclaimerText;
        }
    }
}
