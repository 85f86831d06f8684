/*
 * Tests which features the shared FeatureEnabledService singleton enables at each access level.
 * OneTimeSetUp moves the settings file to a random temp path and loads the application settings
 * with a new BrandManager. ServiceIsActivated chooses between the two feature tables, so a feature
 * may be on at user level under one table and off under the other. The singleton outlives each
 * test, so the tests set the flag and the level themselves, and teardown leaves the flag true and
 * restores the path.
 */
using System.IO;
using DORRIFEN.Logic;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Logic.RightToRepairService;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Branding.Logic.AccessLevel;
using Jalvetia.Econ.Branding.Logic.Process;
using Jalvetia.Econ.Core.DataModel.FeatureVisibility;
using NUnit.Framework;
using Prism.Events;

namespace DORRIFEN.Tests.Branding
{
    /// <summary>
    /// The features an access level enables, from the right-to-repair or the standard table.
    /// </summary>
    [TestFixture]
    public class FeatureEnabledServiceTest
    {
        private string _savedPath;

        [OneTimeSetUp]
        public void LoadSettings()
        {
            _savedPath = ApplicationStettingsProvider.SettingsFilePath;
            ApplicationStettingsProvider.SettingsFilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "EconSettings.xml");
            var events = new EventAggregator();
            ApplicationStettingsProvider.ApplicationConfigLoad(events, new BrandManager(events, new AccessLevelModel(), new ProcessManager(), null));
        }

        [OneTimeTearDown]
        public void RestorePath()
        {
            // Other fixtures use the same singleton, so it is left with the flag on.
            FeatureEnabledService.Instance.ServiceIsActivated = true;
            ApplicationStettingsProvider.SettingsFilePath = _savedPath;
        }

        [Test]
        public void EachLevelEnablesTheFeaturesItsTableGivesIt()
        {
            var service = FeatureEnabledService.Instance;
            // Set here because test order is not fixed and the other test does not set the flag.
            service.ServiceIsActivated = true;

            service.AccessLevel = EAccessLevel.EE_AL_USER;
            Assert.IsTrue(service[FeatureType.Dashboard]);
            Assert.IsFalse(service[FeatureType.AccessIdGeneral]);
            // A feature missing from the table reads as false, not as an error.
            Assert.IsFalse(service[FeatureType.Esm], "a feature the table does not list");

            service.AccessLevel = EAccessLevel.EE_AL_SERVICE;
            Assert.IsTrue(service[FeatureType.AccessIdGeneral]);
            Assert.IsFalse(service[FeatureType.Admin]);

            service.AccessLevel = EAccessLevel.EE_AL_DEVELOPER;
            Assert.IsTrue(service[FeatureType.Admin]);

            // With the flag off the other table applies, and at user level neither Dashboard nor
            // fault-log reading is enabled.
            service.ServiceIsActivated = false;
            service.AccessLevel = EAccessLevel.EE_AL_USER;
            Assert.IsFalse(service[FeatureType.Dashboard], "the standard table needs the service level");
            Assert.IsFalse(service[FeatureType.FaultLogTabReadFaultLog]);
            service.ServiceIsActivated = true;
        }

        [Test]
        public void ALevelTheBrandDoesNotGrantEnablesNothingMore()
        {
            var service = FeatureEnabledService.Instance;
            // Starting at developer level makes the later drop to user level visible.
            service.AccessLevel = EAccessLevel.EE_AL_DEVELOPER;

            // No brand is connected, so the brand service keeps the lowest level; the service follows it.
            ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_AL_DEVELOPER;

            // The level read back comes from the settings change, not from the developer value
            // assigned to the service directly above.
            Assert.AreEqual(EAccessLevel.EE_AL_USER, service.AccessLevel);
            Assert.IsFalse(service[FeatureType.Admin]);
        }
    }
}
