/*
 * Switches the current language through the settings object that ApplicationConfigLoad returns.
 * For each language it checks that LanguageChangedEvent reaches a subscriber on the same
 * EventAggregator, and that AppResources already gives the new text inside that handler. SetUp
 * points the settings file at a fresh random folder under the temp path. TearDown puts English
 * back and then restores the saved path, because both live in static state that other tests share.
 */
using System.Collections.Generic;
using System.IO;
using DORRIFEN.DataTypes.Events;
using DORRIFEN.Logic;
using DORRIFEN.Logic.Branded;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Branding.Logic.AccessLevel;
using Jalvetia.Econ.Branding.Logic.Process;
using Jalvetia.Econ.Resource.Localization;
using NUnit.Framework;
using Prism.Events;

namespace DORRIFEN.Tests.Resources
{
    /// <summary>
    /// View ▸ Language: the settings take the new language, the program's texts follow it and the
    /// subscribers of LanguageChangedEvent (open files, online-system tab) are told.
    /// </summary>
    [TestFixture]
    public class UiLanguageTest
    {
        /// <summary>
        /// Holds the settings path found before the test, so TearDown can put it back.
        /// </summary>
        private string _savedPath;

        [SetUp]
        public void SetUp()
        {
            _savedPath = ApplicationStettingsProvider.SettingsFilePath;
            ApplicationStettingsProvider.SettingsFilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "EconSettings.xml");
        }

        [TearDown]
        public void TearDown()
        {
            // English is set before the path is restored, so later tests start from English.
            ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage = ELanguage.EE_LANGUAGE_ENGLISH;
            ApplicationStettingsProvider.SettingsFilePath = _savedPath;
        }

        [Test]
        public void ChangingTheLanguageAnnouncesItAndTheTextsFollow()
        {
            var events = new EventAggregator();
            var settings = ApplicationStettingsProvider.ApplicationConfigLoad(events, new BrandManager(events, new AccessLevelModel(), new ProcessManager(), null));
            var announced = new List<ELanguage>();
            string tabCaption = null;
            // As XpaTabControl does: the online-system tab reads its caption when told.
            events.GetEvent<LanguageChangedEvent>().Subscribe(args =>
            {
                announced.Add(args.Language);
                tabCaption = AppResources.Txt_OnlineSystem;
            });

            var expected = new (ELanguage Language, string OnlineSystem)[]
            {
                (ELanguage.EE_LANGUAGE_DEUTSCH, "Online-System"),
                (ELanguage.EE_LANGUAGE_ITALIANO, "Sistema online"),
                (ELanguage.EE_LANGUAGE_FRANCAIS, "Système en ligne"),
                (ELanguage.EE_LANGUAGE_ESPANOL, "Sistema en línea"),
            };
            foreach (var language in expected)
            {
                settings.CurrentLanguage = language.Language;

                // Only the newest announcement is compared, so the check does not depend on events
                // raised earlier.
                Assert.AreEqual(language.Language, announced[announced.Count - 1]);
                Assert.AreEqual(language.OnlineSystem, tabCaption);
            }

            settings.CurrentLanguage = ELanguage.EE_LANGUAGE_ENGLISH;
            // The four switches in the loop plus the one back to English give 5 events, so each
            // assignment announced exactly once.
            Assert.AreEqual(5, announced.Count);
            Assert.AreEqual("Online system", tabCaption);
        }
    }
}
