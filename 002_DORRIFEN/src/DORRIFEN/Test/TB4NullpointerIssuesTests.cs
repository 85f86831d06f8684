/*
 * Checks that SeatConfigurationMainWindow.GetSortingId copes with inclination restrictions whose
 * nested data is only partly filled. Each test builds the chain one level deeper than the one
 * before it, going from no Condition through ConditionsData, ActuatorAngleCondition and an enum
 * parameter type to a filled enumerator list. Every incomplete chain must yield 0 rather than
 * throw, and only the fully filled chain expects 2. These tests use MSTest attributes, unlike the
 * NUnit fixtures beside them.
 */
using System.Collections.Generic;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration;
using prineNia;
using DORRIFEN.SeatConfiguration.MainWindow;
using DORRIFEN.SeatConfiguration.Restrictions;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DORRIFEN.Test
{

    [TestClass]
    public class TB4NullpointerIssuesTests
    {

        [TestMethod]
        public void SeatPresetsIssueNUllprotection()
        {
            // A bare restriction with no Condition set is the shallowest case.
            InclinationConditionRestrictionData ia = new InclinationConditionRestrictionData();

            int result = SeatConfigurationMainWindow.GetSortingId(ia);

            Assert.AreEqual(0, result);
        }

        [TestMethod]
        public void SeatPresetsIssueNUllprotectionCondition()

        {

            // The Condition is built from an empty Condition, an empty endswitch list, false and
            // null, with no actuator angle attached.
            InclinationConditionRestrictionData ia = new InclinationConditionRestrictionData()
            {

                Condition = new ConditionsData(new Condition(), new List<EndswitchBinding>(), false, null)
            };



            int result = SeatConfigurationMainWindow.GetSortingId(ia);



            Assert.AreEqual(0, result);

        }
        [TestMethod]
        public void SeatPresetsIssueNUllprotectionConditionActuatorAngle()
        {
            InclinationConditionRestrictionData ia = new InclinationConditionRestrictionData()
            {

                Condition = new ConditionsData(new Condition(), new List<EndswitchBinding>(), false, null)
                {
                    ActuatorAngleCondition = new ActuatorAngleDataWindows(new ActuatorAngle(), new List<uint>())
                }
            };
            int result = SeatConfigurationMainWindow.GetSortingId(ia);
            Assert.AreEqual(0, result);
        }

        [TestMethod]
        public void SeatPresetsIssueNUllprotectionConditionActuatorAngleEnumType()
        {
            InclinationConditionRestrictionData ia = new InclinationConditionRestrictionData
            {
                Condition = new ConditionsData(new Condition(), new List<EndswitchBinding>(), false, null)
                {
                    ActuatorAngleCondition = new ActuatorAngleDataWindows(new ActuatorAngle(), new List<uint>())
                }
            };

            // ActuatorId gets an enum type whose display definition is empty, so no enumerator
            // values exist yet.
            ia.Condition.ActuatorAngleCondition.ActuatorId.EnumParamTypeRef = new EnumParameterType()
            {
                EnumDispTypeRef = new EnumTypeDefinition()
            };
            int result = SeatConfigurationMainWindow.GetSortingId(ia);
            Assert.AreEqual(0, result);
        }

        [TestMethod]
        public void SeatPresetsIssueNUllprotectionConditionActuatorAngleEnumTypeWithActuators()
        {
            InclinationConditionRestrictionData ia = new InclinationConditionRestrictionData
            {
                Condition = new ConditionsData(new Condition(), new List<EndswitchBinding>(), false, null)
                {
                    ActuatorAngleCondition = new ActuatorAngleDataWindows(new ActuatorAngle(), new List<uint>())
                }
            };
            ia.Condition.ActuatorAngleCondition.ActuatorId.EnumParamTypeRef = new EnumParameterType()
            {
                EnumDispTypeRef = new EnumTypeDefinition()
                {
                    EnumeratorValues = new List<uint>() {1, 8}
                }
            };
            // This test differs from the previous one only by the enumerator values 1 and 8, which
            // are set in EnumeratorValues and also copied into FilteredEnumeratorValues; it
            // expects 2 instead of 0.
            ia.Condition.ActuatorAngleCondition.ActuatorId.EnumParamTypeRef.EnumDispTypeRef.FilteredEnumeratorValues.AddRange(ia.Condition.ActuatorAngleCondition.ActuatorId.EnumParamTypeRef.EnumDispTypeRef.EnumeratorValues);
            int result = SeatConfigurationMainWindow.GetSortingId(ia);
            Assert.AreEqual(2, result);
        }
    }
}
