/*
 * Each test points the static settings path at a file in a fresh temp folder and loads through
 * ApplicationConfigLoad, as the start does. Where a test needs it, it saves through
 * ApplicationConfigSave, as the exit does. TearDown restores the path and resets the language,
 * because both live in static state that later tests share. The folder is created only by tests
 * that write a file, so a plain Load sees no settings file.
 */
using System.IO;
using DORRIFEN.Logic;
using DORRIFEN.Logic.Branded;
using GalviTix.CanOpen;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Branding.Logic.AccessLevel;
using Jalvetia.Econ.Branding.Logic.Process;
using NUnit.Framework;
using Prism.Events;

namespace DORRIFEN.Tests.Infra
{
    /// <summary>
    /// The program's settings as the start loads them and the exit saves them.
    /// </summary>
    [TestFixture]
    public class ApplicationSettingsTest
    {
        private string _savedPath;
        private string _folder;

        [SetUp]
        public void SetUp()
        {
            // Saved so TearDown can put back the real settings path.
            _savedPath = ApplicationStettingsProvider.SettingsFilePath;
            // The folder is not created here; Load on a missing file returns the defaults.
            _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            ApplicationStettingsProvider.SettingsFilePath = Path.Combine(_folder, "EconSettings.xml");
        }

        [TearDown]
        public void TearDown()
        {
            // The loaded object stays the provider's current settings, so its language is reset
            // for later tests.
            ApplicationStettingsProvider.ApplicationSettings.CurrentLanguage = ELanguage.EE_LANGUAGE_ENGLISH;
            ApplicationStettingsProvider.SettingsFilePath = _savedPath;
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        private static Models.Settings.EconSettings Load()
        {
            var events = new EventAggregator();
            // A new event aggregator is shared by the provider and the brand manager on each load.
            return ApplicationStettingsProvider.ApplicationConfigLoad(events, new BrandManager(events, new AccessLevelModel(), new ProcessManager(), null));
        }

        [Test]
        public void SavedSettingsAreReadBackAtTheNextStart()
        {
            var settings = Load();
            settings.CanChannel = 3;
            settings.ConfigType = CanDriverApi.CONN_SIM;
            settings.CurrentLanguage = ELanguage.EE_LANGUAGE_DEUTSCH;
            settings.XpaLanguages.Add(ELanguage.EE_LANGUAGE_FRANCAIS);
            settings.RemoteChannel = "workshop-2";
            settings.DisclaimerConfirmed = true;
            settings.EnableWebUpdateCheck = false;

            // Saves ApplicationSettings, which Load set to this same settings object.
            ApplicationStettingsProvider.ApplicationConfigSave();
            var read = Load();

            // The second load gives a new object read from the file, and that object becomes the
            // current one.
            Assert.AreNotSame(settings, read);
            Assert.AreSame(read, ApplicationStettingsProvider.ApplicationSettings);
            Assert.AreEqual(3, read.CanChannel);
            Assert.AreEqual(CanDriverApi.CONN_SIM, read.ConfigType);
            Assert.AreEqual(ELanguage.EE_LANGUAGE_DEUTSCH, read.CurrentLanguage);
            CollectionAssert.AreEqual(new[] { ELanguage.EE_LANGUAGE_FRANCAIS }, read.XpaLanguages);
            Assert.AreEqual("workshop-2", read.RemoteChannel);
            Assert.IsTrue(read.DisclaimerConfirmed);
            Assert.IsFalse(read.EnableWebUpdateCheck);
        }

        [Test]
        public void WithoutASettingsFileTheDefaultsApply()
        {
            var settings = Load();

            // 105 is the default CAN channel.
            Assert.AreEqual(105, settings.CanChannel);
            Assert.IsTrue(settings.EnableWebUpdateCheck);
            Assert.IsFalse(settings.DisclaimerConfirmed);
        }

        [Test]
        public void ACorruptSettingsFileGivesTheDefaults()
        {
            Directory.CreateDirectory(_folder);
            // Truncated XML fails to parse, so even the CanChannel value 7 it starts with is
            // ignored in favour of the default 105.
            File.WriteAllText(ApplicationStettingsProvider.SettingsFilePath, "<EconSettings><CanChannel>7</CanCha");

            var settings = Load();

            Assert.AreEqual(105, settings.CanChannel);
            Assert.IsTrue(settings.EnableWebUpdateCheck);
        }

        [Test]
        public void ASettingsFileGrantsNoAccessLevel()
        {
            Directory.CreateDirectory(_folder);
            // CanChannel from the file is honoured, while both access level entries still come
            // back as EE_AL_USER.
            File.WriteAllText(ApplicationStettingsProvider.SettingsFilePath,
                "<EconSettings><AccessLevel>EE_AL_DEVELOPER</AccessLevel><MaxAccessLevel>EE_AL_DEVELOPER</MaxAccessLevel><CanChannel>7</CanChannel></EconSettings>");

            var settings = Load();

            Assert.AreEqual(7, settings.CanChannel);
            Assert.AreEqual(EAccessLevel.EE_AL_USER, settings.AccessLevel);
            Assert.AreEqual(EAccessLevel.EE_AL_USER, settings.MaxAccessLevel);
        }
    }
}
