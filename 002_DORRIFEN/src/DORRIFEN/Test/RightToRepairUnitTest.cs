/*
 * Checks the two shared feature services, `FeatureEnabledService` (answers bool) and
 * `FeatureVisibilityService` (answers `Visibility`), against fixed expectation tables for the
 * three access levels user, service and dealer. Each table test sets the level on the singleton,
 * walks every value of `FeatureVisibility.FeatureType`, and compares the indexer result with its
 * table. Any feature missing from a table is expected to be false or Collapsed. Other tests change
 * the level, either on the service or through `ApplicationStettingsProvider.ApplicationSettings`,
 * and check that the indexer follows. The binding tests assert inside `PropertyChanged` handlers.
 * All tests share the two singletons and the global settings object, so each one sets its level
 * before reading.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using DORRIFEN.Logic.RightToRepairService;
using Jalvetia.Drarodex.Output;
using DORRIFEN.Logic;
using System.Windows;
using Jalvetia.Econ.Core.DataModel;
using FeatureVisibility = Jalvetia.Econ.Core.DataModel.FeatureVisibility;
using System.ComponentModel;

namespace DORRIFEN.Test
{
    /// <summary>
    /// Holds no fields of its own, so all state between tests lives in
    /// `FeatureEnabledService.Instance`, `FeatureVisibilityService.Instance` and
    /// `ApplicationStettingsProvider.ApplicationSettings`. Tests must not assume any access level
    /// left behind by an earlier test; each table test and switching test sets its level before the
    /// first assertion.
    /// </summary>
    [TestClass]
    public class RightToRepairUnitTest
    {
        /// <summary>
        /// Check whether we get always the same instance of FeatureEnabledService
        /// </summary>
        [TestMethod]
        public void NewEnabledInstanceTest()
        {
            // Reads `Instance` twice and compares the two results with `Equals`. The other tests
            // depend on this sameness: they set `AccessLevel` on one read of `Instance` and, in
            // the handlers, read through `Instance` again.
            Assert.AreEqual(FeatureEnabledService.Instance, FeatureEnabledService.Instance);
        }

        /// <summary>
        /// Check whether we get always the same instance of FeatureVisibilityService
        /// </summary>
        [TestMethod]
        public void NewVisibleInstanceTest()
        {
            // Same check for the visibility service, whose singleton the visibility and binding
            // tests rely on in the same way.
            Assert.AreEqual(FeatureVisibilityService.Instance, FeatureVisibilityService.Instance);
        }

        /// <summary>
        /// Check if all the FeatureTypes given back from the FeatureEnabledService are right.
        /// </summary>
        [TestMethod]
        public void TestAllEnabledFeatureService()
        {
            // Expected enabled state at service level. Only the true entries matter for the
            // result, because a missing key also yields false. The false entries
            // (`kDiagnoseSystem`, `kWorkOrder`, `kFaultHistory`, `kNoFeature`) state that these
            // features are off on purpose. Each feature this table marks true is also true in the
            // dealer table, and each true feature in the user table is true here.
            System.Collections.Generic.Dictionary<FeatureVisibility.FeatureType, bool> ExpectedFeatureEnabled =
                new System.Collections.Generic.Dictionary<FeatureVisibility.FeatureType, bool>()
                {
                    { FeatureVisibility.FeatureType.kCustomerPreferenceServices, true },
                    { FeatureVisibility.FeatureType.kShopFloorTesting, true },
                    { FeatureVisibility.FeatureType.kConfigureSystem, true },
                    { FeatureVisibility.FeatureType.kCSSDiagnostics, true },
                    { FeatureVisibility.FeatureType.kDiagnoseSystem, false },
                    { FeatureVisibility.FeatureType.kWorkOrder, false },
                    { FeatureVisibility.FeatureType.kFaultHistory, false },
                    { FeatureVisibility.FeatureType.kProgramDevice, true },
                    { FeatureVisibility.FeatureType.kProvisionServices, true },
                    { FeatureVisibility.FeatureType.kMigration, true },
                    { FeatureVisibility.FeatureType.kPowerElectronics, true },
                    { FeatureVisibility.FeatureType.kNVMConfiguration, true },
                    { FeatureVisibility.FeatureType.kChangeLanguage, true },
                    { FeatureVisibility.FeatureType.kNoFeature, false },
                    { FeatureVisibility.FeatureType.kChangeDesignation, true },
                };

            FeatureEnabledService service = FeatureEnabledService.Instance;
            // Sets the level directly on the service, before the loop reads anything, so the
            // outcome does not depend on which level a previous test left.
            service.AccessLevel = EAccessLevel.EE_AL_SERVICE;

            // `Enum.GetValues` yields every defined member, so a new `FeatureType` member is
            // covered automatically. It is expected off unless it is added to the table.
            foreach (FeatureVisibility.FeatureType aType in System.Enum.GetValues(typeof(FeatureVisibility.FeatureType)))
            {
                bool aExpectedValue;

                // Missing keys fall back to false. For example, `kWorkFlow` is not in this table,
                // so at service level it must come back false, while the dealer table expects it
                // true.
                if (!ExpectedFeatureEnabled.TryGetValue(aType, out aExpectedValue))
                {
                    aExpectedValue = false;
                }

                // The indexer is the only query used. The bool it returns must match the table
                // entry, or the default, for this member.
                Assert.AreEqual(aExpectedValue, service[aType]);
            }
        }

        /// <summary>
        /// Check if all the FeatureTypes given back from the FeatureVisibilityService are right
        /// </summary>
        [TestMethod]
        public void TestAllVisibleFeatureService()
        {
            // Mirrors the service-level enabled table one for one: every true there is `Visible`
            // here and every false is `Collapsed`. Changing one table without the other makes the
            // enabled and visibility services disagree for the same feature.
            System.Collections.Generic.Dictionary<FeatureVisibility.FeatureType, Visibility> ExpectedVisibility =
                new System.Collections.Generic.Dictionary<FeatureVisibility.FeatureType, Visibility>()
                {
                    { FeatureVisibility.FeatureType.kCustomerPreferenceServices, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kShopFloorTesting, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kConfigureSystem, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kCSSDiagnostics, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kDiagnoseSystem, Visibility.Collapsed },
                    { FeatureVisibility.FeatureType.kWorkOrder, Visibility.Collapsed },
                    { FeatureVisibility.FeatureType.kFaultHistory, Visibility.Collapsed },
                    { FeatureVisibility.FeatureType.kProgramDevice, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kProvisionServices, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kMigration, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kPowerElectronics, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kNVMConfiguration, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kChangeLanguage, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kNoFeature, Visibility.Collapsed },
                    { FeatureVisibility.FeatureType.kChangeDesignation, Visibility.Visible },
                };

            FeatureVisibilityService service = FeatureVisibilityService.Instance;
            // The visibility service carries its own `AccessLevel`, so it is set separately even
            // though the enabled test sets the same level on the other singleton.
            service.AccessLevel = EAccessLevel.EE_AL_SERVICE;

            foreach (FeatureVisibility.FeatureType aType in System.Enum.GetValues(typeof(FeatureVisibility.FeatureType)))
            {
                Visibility aExpectedValue;

                // A missing feature defaults to `Collapsed`, the visibility counterpart of false.
                // Example: `kCSSDiagnostics` is absent from the user table, so at user level it is
                // expected `Collapsed`.
                if (!ExpectedVisibility.TryGetValue(aType, out aExpectedValue))
                {
                    aExpectedValue = Visibility.Collapsed;
                }

                // Compares `Visibility` enum values, so `Hidden` would not satisfy an expected
                // `Collapsed`.
                Assert.AreEqual(aExpectedValue, service[aType]);
            }
        }


        /// <summary>
        /// Check if all the FeatureTypes given back from the FeatureEnabledService are right for a user. 
        /// </summary>
        [TestMethod]
        public void TestAllEnabledFeatureUser()
        {
            // User-level table, the smallest of the three. Six features are expected true, and
            // `kNoFeature` is the only explicit false. Every other member, for instance
            // `kCSSDiagnostics` or `kProgramDevice`, is expected false through the default.
            System.Collections.Generic.Dictionary<FeatureVisibility.FeatureType, bool> ExpectedFeatureEnabled =
                new System.Collections.Generic.Dictionary<FeatureVisibility.FeatureType, bool>()
                {
                    { FeatureVisibility.FeatureType.kCustomerPreferenceServices, true },
                    { FeatureVisibility.FeatureType.kShopFloorTesting, true },
                    { FeatureVisibility.FeatureType.kConfigureSystem, true },
                    { FeatureVisibility.FeatureType.kNVMConfiguration, true },
                    { FeatureVisibility.FeatureType.kChangeDesignation, true },
                    { FeatureVisibility.FeatureType.kNoFeature, false },
                    { FeatureVisibility.FeatureType.kChangeLanguage, true },
                };

            FeatureEnabledService service = FeatureEnabledService.Instance;
            // Switches the shared enabled service to user level before the loop.
            service.AccessLevel = EAccessLevel.EE_AL_USER;

            foreach (FeatureVisibility.FeatureType aType in System.Enum.GetValues(typeof(FeatureVisibility.FeatureType)))
            {
                bool aExpectedValue;

                // With only seven keys, most members take this default branch at user level.
                if (!ExpectedFeatureEnabled.TryGetValue(aType, out aExpectedValue))
                {
                    aExpectedValue = false;
                }

                Assert.AreEqual(aExpectedValue, service[aType]);
            }
        }

        /// <summary>
        /// Check if all the FeatureTypes given back from the FeatureVisibilityService are right. 
        /// </summary>
        [TestMethod]
        public void TestAllVisibleFeatureUser()
        {
            // Visibility twin of the user enabled table. The same six features are `Visible`, and
            // everything else is expected `Collapsed`.
            System.Collections.Generic.Dictionary<FeatureVisibility.FeatureType, Visibility> ExpectedVisibility =
                new System.Collections.Generic.Dictionary<FeatureVisibility.FeatureType, Visibility>()
                {
                    { FeatureVisibility.FeatureType.kCustomerPreferenceServices, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kShopFloorTesting, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kConfigureSystem, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kNVMConfiguration, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kChangeDesignation, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kNoFeature, Visibility.Collapsed },
                    { FeatureVisibility.FeatureType.kChangeLanguage, Visibility.Visible },
                };

            FeatureVisibilityService service = FeatureVisibilityService.Instance;
            // Sets user level on the visibility singleton only; the enabled singleton keeps
            // whatever level it had.
            service.AccessLevel = EAccessLevel.EE_AL_USER;

            foreach (FeatureVisibility.FeatureType aType in System.Enum.GetValues(typeof(FeatureVisibility.FeatureType)))
            {
                Visibility aExpectedValue;

                // Missing entries are expected `Collapsed`, matching the false default of the
                // enabled loop.
                if (!ExpectedVisibility.TryGetValue(aType, out aExpectedValue))
                {
                    aExpectedValue = Visibility.Collapsed;
                }

                Assert.AreEqual(aExpectedValue, service[aType]);
            }
        }
        /// <summary>
        /// Check if all the FeatureTypes given back from the FeatureEnabledService are right for a dealer.
        /// </summary>
        [TestMethod]
        public void TestAllEnabledFeatureDealer()
        {
            // Dealer-level table. Every listed feature except `kNoFeature` is expected true, so a
            // member is off at dealer level only if it is `kNoFeature` or left out of this list.
            // The table includes all true features of the service and user tables plus extras such
            // as `kWorkFlow`, `kSettings` and `kLogout`.
            System.Collections.Generic.Dictionary<FeatureVisibility.FeatureType, bool> ExpectedFeatureEnabled =
                new System.Collections.Generic.Dictionary<FeatureVisibility.FeatureType, bool>()
                {
                    { FeatureVisibility.FeatureType.kCustomerPreferenceServices, true },
                    { FeatureVisibility.FeatureType.kShopFloorTesting, true },
                    { FeatureVisibility.FeatureType.kConfigureSystem, true },
                    { FeatureVisibility.FeatureType.kCSSDiagnostics, true },
                    { FeatureVisibility.FeatureType.kNVMConfiguration, true },
                    { FeatureVisibility.FeatureType.kDiagnoseSystem, true },
                    { FeatureVisibility.FeatureType.kWorkOrder, true },
                    { FeatureVisibility.FeatureType.kFaultHistory, true },
                    { FeatureVisibility.FeatureType.kPowerElectronics, true },
                    { FeatureVisibility.FeatureType.kProvisionServices, true },
                    { FeatureVisibility.FeatureType.kMigration, true },
                    { FeatureVisibility.FeatureType.kWorkFlow, true },
                    { FeatureVisibility.FeatureType.kFoldersAndFiles, true },
                    { FeatureVisibility.FeatureType.kReprogrammingByVIN, true },
                    { FeatureVisibility.FeatureType.kSettings, true },
                    { FeatureVisibility.FeatureType.kClose, true },
                    { FeatureVisibility.FeatureType.kHome, true },
                    { FeatureVisibility.FeatureType.kProgramDevice, true },
                    { FeatureVisibility.FeatureType.kChangeLanguage, true },
                    { FeatureVisibility.FeatureType.kChangeDesignation, true },
                    { FeatureVisibility.FeatureType.kModuleDetection, true },
                    { FeatureVisibility.FeatureType.kLogout, true },
                    { FeatureVisibility.FeatureType.kECONProperties, true },
                    { FeatureVisibility.FeatureType.kConfigurationDiagram, true },
                    { FeatureVisibility.FeatureType.kEditInjectorCode, true },
                    { FeatureVisibility.FeatureType.kSaveBackup, true },
                    { FeatureVisibility.FeatureType.kRestoreBackup, true },
                    { FeatureVisibility.FeatureType.kEditECUDescription, true },
                    { FeatureVisibility.FeatureType.kEditVIN, true },
                    { FeatureVisibility.FeatureType.kEditECUSoftwareLevel, true },
                    { FeatureVisibility.FeatureType.kEditCustomerOptionsEnableKeysPartNumbers, true },
                    { FeatureVisibility.FeatureType.kNoFeature, false },
                };

            FeatureEnabledService service = FeatureEnabledService.Instance;
            // Dealer level is set on the singleton before reading, so the user or service level of
            // an earlier test has no effect here.
            service.AccessLevel = EAccessLevel.EE_AL_DEALER;

            foreach (FeatureVisibility.FeatureType aType in System.Enum.GetValues(typeof(FeatureVisibility.FeatureType)))
            {
                bool aExpectedValue;

                // Any `FeatureType` member not listed above is expected false even at dealer
                // level.
                if (!ExpectedFeatureEnabled.TryGetValue(aType, out aExpectedValue))
                {
                    aExpectedValue = false;
                }

                Assert.AreEqual(aExpectedValue, service[aType]);
            }
        }

        /// <summary>
        /// Check if all the FeatureTypes given back from the FeatureVisibilityService are right for a dealer.
        /// </summary>
        [TestMethod]
        public void TestAllVisibleFeatureDealer()
        {
            // Visibility twin of the dealer enabled table. Every listed feature is `Visible`
            // except `kNoFeature`.
            System.Collections.Generic.Dictionary<FeatureVisibility.FeatureType, Visibility> ExpectedVisibility =
                new System.Collections.Generic.Dictionary<FeatureVisibility.FeatureType, Visibility>()
                {
                    { FeatureVisibility.FeatureType.kCustomerPreferenceServices, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kShopFloorTesting, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kConfigureSystem, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kCSSDiagnostics, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kNVMConfiguration, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kDiagnoseSystem, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kWorkOrder, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kFaultHistory, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kPowerElectronics, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kProvisionServices, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kMigration, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kWorkFlow, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kFoldersAndFiles, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kReprogrammingByVIN, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kSettings, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kClose, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kHome, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kProgramDevice, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kChangeLanguage, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kChangeDesignation, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kModuleDetection, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kLogout, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kECONProperties, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kConfigurationDiagram, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kEditInjectorCode, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kSaveBackup, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kRestoreBackup, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kEditECUDescription, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kEditVIN, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kEditECUSoftwareLevel, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kEditCustomerOptionsEnableKeysPartNumbers, Visibility.Visible },
                    { FeatureVisibility.FeatureType.kNoFeature, Visibility.Collapsed },
                };

            FeatureVisibilityService service = FeatureVisibilityService.Instance;
            // Switches the visibility singleton to dealer level before the loop.
            service.AccessLevel = EAccessLevel.EE_AL_DEALER;

            foreach (FeatureVisibility.FeatureType aType in System.Enum.GetValues(typeof(FeatureVisibility.FeatureType)))
            {
                Visibility aExpectedValue;

                // Unlisted members are expected `Collapsed` at dealer level too.
                if (!ExpectedVisibility.TryGetValue(aType, out aExpectedValue))
                {
                    aExpectedValue = Visibility.Collapsed;
                }

                Assert.AreEqual(aExpectedValue, service[aType]);
            }
        }

        /// <summary>
        /// Check if the feature enabled service will be updated dynamically if the access level is changed
        /// This test is using the applicationsetting provider
        /// </summary>
        [TestMethod]
        public void TestAccessLevelChangingEnabled()
        {
            // Never sets `AccessLevel` on the service itself. The assertions only pass if the
            // service's answers follow the level stored in the global application settings.
            FeatureEnabledService service = FeatureEnabledService.Instance;
            // The settings property is named `ApplicationStettingsProvider`, with that spelling,
            // and later assignments in this method overwrite the value it sets here.
            ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_AL_USER;

            // Test enabled
            Assert.AreEqual(true, service[FeatureVisibility.FeatureType.kConfigureSystem]);
            // `kNoFeature` is expected false at every level, giving a fixed negative check next to
            // the level-specific positive one.
            Assert.AreEqual(false, service[FeatureVisibility.FeatureType.kNoFeature]);

            // Each step checks a feature the previous level's table does not expect on.
            // `kCSSDiagnostics` is false at user level, so a true result shows the service picked
            // up the service level instead of keeping the user answer.
            ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_AL_SERVICE;

            // Test availability
            Assert.AreEqual(true, service[FeatureVisibility.FeatureType.kCSSDiagnostics]);
            Assert.AreEqual(false, service[FeatureVisibility.FeatureType.kNoFeature]);

            // `kWorkFlow` is absent from the service table, so it is false there and true only at
            // dealer level. That makes it the marker that the switch to dealer took effect.
            ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_AL_DEALER;

            // Test availability
            Assert.AreEqual(true, service[FeatureVisibility.FeatureType.kWorkFlow]);
            Assert.AreEqual(false, service[FeatureVisibility.FeatureType.kNoFeature]);
        }

        /// <summary>
        /// Check if the feature visibility service will be updated dynamically if the access level is changed
        /// This test is using the applicationsetting provider
        /// </summary>
        [TestMethod]
        public void TestAccessLevelChangingVisibility()
        {
            // Same three-step switch through the settings object, read from the visibility
            // singleton. It passes only if that service follows the global level as well.
            FeatureVisibilityService service = FeatureVisibilityService.Instance;
            ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_AL_USER;

            // Test visibility
            Assert.AreEqual(Visibility.Visible, service[FeatureVisibility.FeatureType.kConfigureSystem]);
            Assert.AreEqual(Visibility.Collapsed, service[FeatureVisibility.FeatureType.kNoFeature]);

            // After this switch, `kCSSDiagnostics` must turn from `Collapsed` to `Visible`.
            ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_AL_SERVICE;

            // Test visibility
            Assert.AreEqual(Visibility.Visible, service[FeatureVisibility.FeatureType.kCSSDiagnostics]);
            Assert.AreEqual(Visibility.Collapsed, service[FeatureVisibility.FeatureType.kNoFeature]);

            // After this switch, `kWorkFlow` must turn `Visible`; it is `Collapsed` at service
            // level.
            ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_AL_DEALER;
            // Test visibility
            Assert.AreEqual(Visibility.Visible, service[FeatureVisibility.FeatureType.kWorkFlow]);
            Assert.AreEqual(Visibility.Collapsed, service[FeatureVisibility.FeatureType.kNoFeature]);
        }

        /// <summary>
        /// Check if the feature enabled service will be updated dynamically if the access level is changed
        /// This test is using the test interface
        /// </summary>
        [TestMethod]
        public void TestAccessLevelChangingEnabledOverTestInterface()
        {
            // Same sequence as the settings-based test, but the level is set on the service's own
            // `AccessLevel` property, so the global settings are not involved.
            FeatureEnabledService service = FeatureEnabledService.Instance;
            // Starts at user level, where `kConfigureSystem` is on and `kCSSDiagnostics` is not.
            service.AccessLevel = EAccessLevel.EE_AL_USER;

            // Test enabled
            Assert.AreEqual(true, service[FeatureVisibility.FeatureType.kConfigureSystem]);
            Assert.AreEqual(false, service[FeatureVisibility.FeatureType.kNoFeature]);

            // Moving to service level must turn `kCSSDiagnostics` on within the same instance.
            service.AccessLevel = EAccessLevel.EE_AL_SERVICE;

            // Test availability
            Assert.AreEqual(true, service[FeatureVisibility.FeatureType.kCSSDiagnostics]);
            Assert.AreEqual(false, service[FeatureVisibility.FeatureType.kNoFeature]);

            // Moving to dealer level must turn `kWorkFlow` on.
            service.AccessLevel = EAccessLevel.EE_AL_DEALER;

            // Test availability
            Assert.AreEqual(true, service[FeatureVisibility.FeatureType.kWorkFlow]);
            Assert.AreEqual(false, service[FeatureVisibility.FeatureType.kNoFeature]);
        }

        /// <summary>
        /// Check if the feature visibility service will be updated dynamically if the access level is changed
        /// This test is using the test interface
        /// </summary>
        [TestMethod]
        public void TestAccessLevelChangingVisibilityOverTestInterface()
        {
            // Visibility version of the direct-property switch, with the same marker features as
            // the enabled version.
            FeatureVisibilityService service = FeatureVisibilityService.Instance;
            service.AccessLevel = EAccessLevel.EE_AL_USER;

            // Test visibility
            Assert.AreEqual(Visibility.Visible, service[FeatureVisibility.FeatureType.kConfigureSystem]);
            Assert.AreEqual(Visibility.Collapsed, service[FeatureVisibility.FeatureType.kNoFeature]);

            // `kCSSDiagnostics` is expected `Visible` from this point on.
            service.AccessLevel = EAccessLevel.EE_AL_SERVICE;

            // Test visibility
            Assert.AreEqual(Visibility.Visible, service[FeatureVisibility.FeatureType.kCSSDiagnostics]);
            Assert.AreEqual(Visibility.Collapsed, service[FeatureVisibility.FeatureType.kNoFeature]);

            // `kWorkFlow` is expected `Visible` from this point on.
            service.AccessLevel = EAccessLevel.EE_AL_DEALER;
            // Test visibility
            Assert.AreEqual(Visibility.Visible, service[FeatureVisibility.FeatureType.kWorkFlow]);
            Assert.AreEqual(Visibility.Collapsed, service[FeatureVisibility.FeatureType.kNoFeature]);
        }

        /// <summary>
        /// Is the PropertyChanged event raised corectly in the test of the behavior on the loged in parameter
        /// </summary>
        [TestMethod]
        public void BindingTestOnDealer()
        {
            // The method itself asserts nothing. The checks are in `HandlerBindingTestOnDealer`
            // and run only if assigning the settings level raises `PropertyChanged` on this
            // singleton during the assignment. If no event is raised, for example because nothing
            // changes, the test passes without any check.
            FeatureVisibilityService service = FeatureVisibilityService.Instance;
            // Removing before adding ensures that running the test again in the same process does
            // not leave two copies of the handler attached.
            service.PropertyChanged -= HandlerBindingTestOnDealer;
            service.PropertyChanged += HandlerBindingTestOnDealer;

            // The assignment to the global settings is what should reach the service and cause it
            // to raise `PropertyChanged`.
            ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_AL_DEALER;
        }

        /// <summary>
        /// Runs inside the event raise, so an `Assert` failure here throws out of the settings
        /// assignment and fails the test method. In that case it throws before the unsubscribe
        /// line, and the handler stays attached.
        /// </summary>
        private void HandlerBindingTestOnDealer(object sender, PropertyChangedEventArgs args)
        {
            // Reads through `sender`, which must be a `FeatureVisibilityService`. If it were not,
            // `as` would yield null and the indexer call would throw.
            Assert.AreEqual(Visibility.Visible, (sender as FeatureVisibilityService)[FeatureVisibility.FeatureType.kWorkFlow]);
            // Unsubscribing after the checks means later level changes in other tests do not run
            // these dealer-specific assertions again.
            Assert.AreEqual(Visibility.Collapsed, (sender as FeatureVisibilityService)[FeatureVisibility.FeatureType.kNoFeature]);
            (sender as FeatureVisibilityService).PropertyChanged -= HandlerBindingTestOnDealer;
        }

        /// <summary>
        /// Is the PropertyChanged event raised corectly in the test of the behavior on the loged in parameter
        /// </summary>
        [TestMethod]
        public void BindingTestOnUser()
        {
            // The checks run in `HandlerBindingTestOnUser`, and only if the user-level assignment
            // raises `PropertyChanged`.
            FeatureVisibilityService service = FeatureVisibilityService.Instance;
            service.PropertyChanged -= HandlerBindingTestOnUser;
            service.PropertyChanged += HandlerBindingTestOnUser;

            ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_AL_USER;
        }

        /// <summary>
        /// Expects the user-level answers: `kConfigureSystem` `Visible` and `kNoFeature`
        /// `Collapsed`. It then detaches itself so later level changes do not trigger it.
        /// </summary>
        private void HandlerBindingTestOnUser(object sender, PropertyChangedEventArgs args)
        {
            Assert.AreEqual(Visibility.Visible, (sender as FeatureVisibilityService)[FeatureVisibility.FeatureType.kConfigureSystem]);
            Assert.AreEqual(Visibility.Collapsed, (sender as FeatureVisibilityService)[FeatureVisibility.FeatureType.kNoFeature]);
            (sender as FeatureVisibilityService).PropertyChanged -= HandlerBindingTestOnUser;
        }

        /// <summary>
        /// Is the PropertyChanged event raised corectly in the test of the behavior on the loged in parameter
        /// </summary>
        [TestMethod]
        public void BindingTestOnService()
        {
            // The checks run in `HandlerBindingTestOnService` when the settings switch to service
            // level.
            FeatureVisibilityService service = FeatureVisibilityService.Instance;
            service.PropertyChanged -= HandlerBindingTestOnService;
            service.PropertyChanged += HandlerBindingTestOnService;

            ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_AL_SERVICE;
        }

        /// <summary>
        /// `kCSSDiagnostics` serves as the marker that the service-level answer is in effect.
        /// </summary>
        private void HandlerBindingTestOnService(object sender, PropertyChangedEventArgs args)
        {
            Assert.AreEqual(Visibility.Visible, (sender as FeatureVisibilityService)[FeatureVisibility.FeatureType.kCSSDiagnostics]);
            Assert.AreEqual(Visibility.Collapsed, (sender as FeatureVisibilityService)[FeatureVisibility.FeatureType.kNoFeature]);
            (sender as FeatureVisibilityService).PropertyChanged -= HandlerBindingTestOnService;
        }

        /// <summary>
        /// Is the PropertyChanged event raised corectly in the test of the behavior on the loged in parameter
        /// </summary>
        [TestMethod]
        public void BindingTestEnabledOnDealer()
        {
            // Enabled-service version of the dealer binding test. The handler is attached to the
            // enabled singleton, and the checks run only if it raises `PropertyChanged` when the
            // settings level changes.
            FeatureEnabledService service = FeatureEnabledService.Instance;
            service.PropertyChanged -= HandlerBindingTestEnabledOnDealer;
            service.PropertyChanged += HandlerBindingTestEnabledOnDealer;

            ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_AL_DEALER;
        }

        /// <summary>
        /// Reads and detaches through `FeatureEnabledService.Instance` rather than `sender`. This
        /// is the same object, as `NewEnabledInstanceTest` asserts.
        /// </summary>
        private void HandlerBindingTestEnabledOnDealer(object sender, PropertyChangedEventArgs args)
        {
            // `kWorkFlow` is true only in the dealer table, so this shows the event came after the
            // dealer level applied.
            Assert.AreEqual(true, FeatureEnabledService.Instance[FeatureVisibility.FeatureType.kWorkFlow]);
            Assert.AreEqual(false, FeatureEnabledService.Instance[FeatureVisibility.FeatureType.kNoFeature]);
            FeatureEnabledService.Instance.PropertyChanged -= HandlerBindingTestEnabledOnDealer;
        }

        /// <summary>
        /// Is the PropertyChanged event raised corectly in the test of the behavior on the loged in parameter
        /// </summary>
        [TestMethod]
        public void BindingTestEnabledOnUser()
        {
            // The assertions live in `HandlerBindingTestEnabledOnUser` and run only if the
            // user-level settings change raises `PropertyChanged`.
            FeatureEnabledService service = FeatureEnabledService.Instance;
            service.PropertyChanged -= HandlerBindingTestEnabledOnUser;
            service.PropertyChanged += HandlerBindingTestEnabledOnUser;

            ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_AL_USER;
        }

        /// <summary>
        /// Checks through `sender` but detaches through `Instance`. Both refer to the enabled
        /// singleton.
        /// </summary>
        private void HandlerBindingTestEnabledOnUser(object sender, PropertyChangedEventArgs args)
        {
            Assert.AreEqual(true, (sender as FeatureEnabledService)[FeatureVisibility.FeatureType.kConfigureSystem]);
            Assert.AreEqual(false, (sender as FeatureEnabledService)[FeatureVisibility.FeatureType.kNoFeature]);
            FeatureEnabledService.Instance.PropertyChanged -= HandlerBindingTestEnabledOnUser;
        }

        /// <summary>
        /// Is the PropertyChanged event raised corectly in the test of the behavior on the loged in parameter
        /// </summary>
        [TestMethod]
        public void BindingTestEnabledOnService()
        {
            // The checks run in `HandlerBindingTestEnabledOnService` after the settings switch to
            // service level.
            FeatureEnabledService service = FeatureEnabledService.Instance;
            service.PropertyChanged -= HandlerBindingTestEnabledOnService;
            service.PropertyChanged += HandlerBindingTestEnabledOnService;

            ApplicationStettingsProvider.ApplicationSettings.AccessLevel = EAccessLevel.EE_AL_SERVICE;
        }

        /// <summary>
        /// `kCSSDiagnostics` true confirms the service-level answer, and `kNoFeature` false is the
        /// fixed negative check. The handler then detaches itself.
        /// </summary>
        private void HandlerBindingTestEnabledOnService(object sender, PropertyChangedEventArgs args)
        {
            Assert.AreEqual(true, (sender as FeatureEnabledService)[FeatureVisibility.FeatureType.kCSSDiagnostics]);
            Assert.AreEqual(false, (sender as FeatureEnabledService)[FeatureVisibility.FeatureType.kNoFeature]);
            FeatureEnabledService.Instance.PropertyChanged -= HandlerBindingTestEnabledOnService;
        }

        /// <summary>
        /// Test if the feature is visible on the user access level.
        /// </summary>
        [TestMethod]
        public void XPALanguageOnService()
        {
            FeatureVisibilityService visibilityservice = FeatureVisibilityService.Instance;
            // User level is set directly on the visibility singleton before the single check.
            visibilityservice.AccessLevel = EAccessLevel.EE_AL_USER;

            // `kChangeDesignation` is in the user visibility table as `Visible`. This test singles
            // that one entry out.
            Assert.AreEqual(Visibility.Visible, visibilityservice[FeatureVisibility.FeatureType.kChangeDesignation]);
        }

        /// <summary>
        /// Test if the feature is enabled on the user access level.
        /// </summary>
        [TestMethod]
        public void XPALanguageEnabledOnService()
        {
            FeatureEnabledService enabledservice = FeatureEnabledService.Instance;
            // Sets user level on the enabled singleton; the visibility singleton is left
            // unchanged.
            enabledservice.AccessLevel = EAccessLevel.EE_AL_USER;

            // Matches the `kChangeDesignation` true entry of the user enabled table.
            Assert.AreEqual(true, enabledservice[FeatureVisibility.FeatureType.kChangeDesignation]);
        }
    }
}
