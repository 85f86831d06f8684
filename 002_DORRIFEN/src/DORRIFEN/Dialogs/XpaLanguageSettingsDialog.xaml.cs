/*
 * Lets the user choose which languages go into the application settings' XpaLanguages list, with
 * one checkbox per available language name. A name maps to ELanguage by adding the prefix
 * "EE_LANGUAGE_", and the constructor skips the special values LAST, LK_DEBUG, XPA_EDIT, INTERNAL
 * and INVALID. English and the current language appear checked and disabled, so the user cannot
 * clear them. On OK the list is rebuilt from the checkboxes and stored as a new
 * ObservableCollection, and then the window closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using Jalvetia.Drarodex.Output;
using DORRIFEN.Logic;

namespace DORRIFEN.Dialogs
{
    /// <summary>
    /// Interaction logic for XpaLanguageSettingsDialog.xaml
    /// </summary>
    public partial class XpaLanguageSettingsDialog
    {
        #region Constructor
        public XpaLanguageSettingsDialog(IEnumerable<string> availableLanguages)
        {
            InitializeComponent();

            foreach (var language in availableLanguages)
            {
                var lang = GetLanguageEnum(language);

                if (lang == ELanguage.EE_LANGUAGE_LAST || 
                    lang == ELanguage.EE_LANGUAGE_LK_DEBUG ||
                    lang == ELanguage.EE_LANGUAGE_XPA_EDIT ||
                    lang == ELanguage.EE_LANGUAGE_INTERNAL || 
                    lang == ELanguage.EE_LANGUAGE_INVALID)
                {
                    continue;
                }

                var isCurrentLanguage = (lang == ELanguage.EE_LANGUAGE_ENGLISH || (lang == ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage));
                // Every other language starts checked only if it is already in the saved
                // XpaLanguages list.
                var isChecked = isCurrentLanguage  || ApplicationStettingsProvider.ApplicationSettings.XpaLanguages.Contains(lang);

                LanguageStack.Children.Add(CreateCheckBox(language, isChecked, !isCurrentLanguage));
            }
        }
        #endregion

        #region Events

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            var newLanguages = new List<ELanguage>();
            foreach (var checkBox in LanguageStack.Children)
            {
                var cb = checkBox as CheckBox;
                if (cb != null)
                { 
                    // IsChecked is null only for an indeterminate three-state box, and such a box
                    // is skipped.
                    if ((cb.IsChecked != null))
                    {
                        var s = cb.Content as string;
                        if (s != null)
                        {
                            var eLanguage = GetLanguageEnum(s);
                            // An enabled box counts when it is checked. A disabled box (English or
                            // the current language) counts only if its language was already in
                            // XpaLanguages, so being shown as checked does not add it to the list.
                            if ((cb.IsChecked.Value && cb.IsEnabled) ||
                                (!cb.IsEnabled && ApplicationStettingsProvider.ApplicationSettings.XpaLanguages.Contains(eLanguage)))
                                newLanguages.Add(eLanguage);
                        }
                    }
                }
            }
            // Assigns a new collection instead of changing the existing one, so the setting is
            // replaced as a whole.
            ApplicationStettingsProvider.ApplicationSettings.XpaLanguages = new System.Collections.ObjectModel.ObservableCollection<ELanguage>(newLanguages);
            Close();
        }


        /// <summary>
        /// Helper function to create the individual checkboxes for each language
        /// </summary>
        /// <param name="language"></param>
        /// <param name="isChecked"></param>
        /// <param name="isEnabled"></param>
        /// <returns></returns>
        private static CheckBox CreateCheckBox(string language, bool isChecked, bool isEnabled)
        {

            var cb = new CheckBox
            {
                Margin = new Thickness(5,0,5,5),
                IsChecked = isChecked,
                IsEnabled = isEnabled,
                Content = language
            };

            // The automation id is the language name followed by "Language_CheckBox"; for example,
            // the name ENGLISH gives "ENGLISHLanguage_CheckBox".
            cb.SetValue(AutomationProperties.AutomationIdProperty, language + "Language_CheckBox");
            return cb;
        }

        private static ELanguage GetLanguageEnum(string name)
        {
            // For example, "ENGLISH" parses to EE_LANGUAGE_ENGLISH; a name with no matching member
            // makes Enum.Parse throw ArgumentException.
            return (ELanguage)Enum.Parse(typeof(ELanguage), ("EE_LANGUAGE_" + name));
        }
        #endregion
    }
}
