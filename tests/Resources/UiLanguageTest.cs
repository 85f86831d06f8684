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

            var expected = new (ELanguage Language, string Cancel, string OnlineSystem, string VersionError)[]
            {
                (ELanguage.EE_LANGUAGE_DEUTSCH, "Abbrechen", "Online-System", "Dieses System benötigt die Programmer-Version 2.1 oder neuer. Die laufende Version ist 1.9."),
                (ELanguage.EE_LANGUAGE_ITALIANO, "Annulla", "Sistema online", "Questo sistema richiede la versione del programmatore 2.1 o successiva. La versione in uso è 1.9."),
                (ELanguage.EE_LANGUAGE_FRANCAIS, "Annuler", "Système en ligne", "Ce système nécessite la version 2.1 du programmateur ou une version ultérieure. La version en cours est 1.9."),
                (ELanguage.EE_LANGUAGE_ESPANOL, "Cancelar", "Sistema en línea", "Este sistema requiere la versión 2.1 del programador o posterior. La versión en uso es 1.9."),
            };
            foreach (var language in expected)
            {
                settings.CurrentLanguage = language.Language;

                Assert.AreEqual(language.Language, announced[announced.Count - 1]);
                Assert.AreEqual(language.OnlineSystem, tabCaption);
                Assert.AreEqual(language.Cancel, AppResources.Btn_Cancel);
                Assert.AreEqual(language.VersionError, string.Format(AppResources.Invalid_ProgrammerVersion, "2.1", "1.9"));
            }

            settings.CurrentLanguage = ELanguage.EE_LANGUAGE_ENGLISH;
            Assert.AreEqual(5, announced.Count);
            Assert.AreEqual("Online system", tabCaption);
        }
    }
}
