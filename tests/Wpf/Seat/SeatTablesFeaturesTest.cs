/*
 * Builds a FeaturesViewModel around an unbranded brand manager and a given feature visibility
 * service, then hands it to the fallback restrictions and actuator tables. The test expects rows
 * added to those tables to take their visibility and enabled flags from it. In the first test only
 * the unreliable-angle condition kind is made Hidden, and the test expects the drive condition to
 * come out Collapsed. In the second, two actuator settings are turned off on the current brand
 * model before the table exists.
 */
using System.Linq;
using System.Windows;
using DORRIFEN.Logic.Branded;
using DORRIFEN.Models.MainWindow;
using DORRIFEN.SeatConfiguration.Restrictions;
using DORRIFEN.ViewModels.Features;
using DORRIFEN.ViewModels.Main;
using DORRIFEN.ViewModels.Seat;
using Jalvetia.Econ.Branding.Logic.AccessLevel;
using Jalvetia.Econ.Branding.Logic.Feature;
using Jalvetia.Econ.Branding.Logic.Process;
using Jalvetia.Econ.Core.DataModel.FeatureVisibility;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model;
using NUnit.Framework;
using prineNia;
using Prism.Events;

namespace DORRIFEN.WpfTests.Seat
{
    /// <summary>
    /// The seat tables take the active brand's features: which condition kinds the fallback
    /// restrictions show and which actuator settings can be edited.
    /// </summary>
    [TestFixture]
    public class SeatTablesFeaturesTest
    {
        /// <summary>
        /// The one aggregator goes to both the brand manager and the features view model, so both
        /// work on the same events.
        /// </summary>
        private static FeaturesViewModel Features(FeatureVisibilityService visibility)
        {
            var events = new EventAggregator();
            var brandManager = new BrandManager(events, new AccessLevelModel(), new ProcessManager(), null);
            return new FeaturesViewModel(new MainSeatFeaturesEvaluations(), new SpecificSeatFeaturesEvaluations(),
                new MainToolBarViewModel(new MainWindowCommandParam()), visibility, brandManager, events);
        }

        [Test]
        public void FallbackConditionsShowTheConditionKindsTheBrandShows()
        {
            var visibility = new FeatureVisibilityService();
            // Hidden, rather than Collapsed, shows that the value came from this service and not
            // from a default.
            visibility.AddFeature(FeatureType.SeatRestrictionsUnreliableAngleCondition, Visibility.Hidden);
            var restriction = new Restriction { RestrictionId = 1 };
            restriction.conditions.Add(new prineNia.Condition { Name = "Condition 1" });
            var table = new SeatFallbackRestrictionsViewModel(Features(visibility));
            table.RestrictionTableSource.Add(new RestrictionData(restriction, new SeatConfig(), true));

            var condition = table.RestrictionTableSource.Single().Conditions.Single();

            Assert.AreEqual(Visibility.Hidden, condition.UnreliableAngleConditionVisibility);
            Assert.AreEqual(Visibility.Collapsed, condition.DriveConditionVisibility);
        }

        [Test]
        public void ActuatorRowsTakeTheBrandsEnabledSettings()
        {
            var features = Features(new FeatureVisibilityService());
            // These flags are changed before the table is built and before the row is added.
            features.CurrentBrandModel.SeatActuatorsFeatureEnabled.ResquedriveDirection = false;
            features.CurrentBrandModel.SeatActuatorsFeatureEnabled.CutOutCurrent = false;
            var table = new SeatActuatorViewModel(features);
            table.ActuatorTableSource.Add(new ActuatorData(new Actuator { logicalActuatorId = 1 }, new SeatConfig()));

            var row = table.ActuatorTableSource.Single();

            Assert.IsFalse(row.ResqueDriveDirectionEnabled);
            Assert.IsFalse(row.CutOutCurrentEnabled);
        }
    }
}
