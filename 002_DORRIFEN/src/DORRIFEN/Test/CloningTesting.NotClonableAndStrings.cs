/*
 * Exercises CloningHelper.PrepareCloningList with two lists of parameters matched by Guid, a list
 * of guids to process and a boolean flag, then checks the size of the returned list and the values
 * in it. The cases vary the NonClonable flag on each side, the parameter kind (Int32, Float32,
 * String), the step size, and dependency links, where MaxParRef/MinParRef fields hold the guids of
 * other entries in the same list. Each test builds its own lists, so the tests share no state and
 * can run in any order. Results are read by index and cast to a concrete parameter type, so every
 * assertion depends on the order and type of the returned entries.
 */
using System.Collections.Generic;

namespace DORRIFEN.Test
{
    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using Jalvetia.Econ.Core.DataModel;
    using global::Core.Logic.XPAHandler;

    public partial class CloningTesting
    {
        /// <summary>
        /// Every entry on both sides is NonClonable and the final flag is true; the test expects
        /// all three guids back carrying the target values.
        /// </summary>
        [TestMethod]
        public void IntegerParam_Dependencies_SourceTargetNotClonable_Patch()
        {
            // Guid 3 depends on the other two entries: its MaxParRef_1 and MinParRef_1 hold 1 and
            // 2. All three types share the range 0 to 100 with step 1, and every value used here
            // lies inside it.
            var sources = new List<BaseParameter>()
            {
                new Int32Parameter() { Int32ParamTypeRef = new Int32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 1, ActualValue = 80, DataType = ParameterDataType.INTEGER_DATA, NonClonable = true },

                new Int32Parameter() { Int32ParamTypeRef = new Int32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 2, ActualValue = 5, DataType = ParameterDataType.INTEGER_DATA, NonClonable = true },

                new Int32Parameter() { Int32ParamTypeRef = new Int32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 3, MaxParRef_1 = 1, MinParRef_1 = 2, ActualValue = 65, DataType = ParameterDataType.INTEGER_DATA, NonClonable = true }
            };

            // The targets match the sources in guid, type, range and dependencies and differ only
            // in ActualValue: 90, 15 and 85 against 80, 5 and 65.
            var targets = new List<BaseParameter>()
            {
                new Int32Parameter() { Int32ParamTypeRef = new Int32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 1, ActualValue = 90, NonClonable = true, DataType = ParameterDataType.INTEGER_DATA },

                new Int32Parameter() { Int32ParamTypeRef = new Int32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 2, ActualValue = 15, NonClonable = true, DataType = ParameterDataType.INTEGER_DATA },

                new Int32Parameter() { Int32ParamTypeRef = new Int32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 3, MaxParRef_1 = 1, MinParRef_1 = 2, ActualValue = 85, NonClonable = true, DataType = ParameterDataType.INTEGER_DATA }
            };

            var guids = new List<uint>() { 1, 2, 3 };

            // Passing true here is what separates this case from
            // SingleParam_All_Dependencies_BothNotClonable. That test also marks every entry
            // NonClonable, passes false and expects an empty list, though it uses Float32
            // parameters and leaves DataType unset.
            var ret = CloningHelper.PrepareCloningList(guids, targets, sources, true);

            // The expected values 90, 15 and 85 are the target values for guids 1, 2 and 3, in the
            // order the guids were listed.
            Assert.IsTrue(ret != null && ret.Count == 3);
            Assert.IsTrue(((Int32Parameter)ret[0]).ActualValue == 90);
            Assert.IsTrue(((Int32Parameter)ret[1]).ActualValue == 15);
            Assert.IsTrue(((Int32Parameter)ret[2]).ActualValue == 85);
        }

        [TestMethod]
        public void IntegerParam_Dependencies_TargetNotClonable()
        {
            // Sources 1 and 2 are NonClonable while source 3, the dependent entry, is clonable.
            // All targets below are clonable.
            var sources = new List<BaseParameter>()
            {
                new Int32Parameter() { Int32ParamTypeRef = new Int32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 1, ActualValue = 80, NonClonable = true, DataType = ParameterDataType.INTEGER_DATA },

                new Int32Parameter() { Int32ParamTypeRef = new Int32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 2, ActualValue = 5, NonClonable = true, DataType = ParameterDataType.INTEGER_DATA },

                new Int32Parameter() { Int32ParamTypeRef = new Int32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 3, MaxParRef_1 = 1, MinParRef_1 = 2, ActualValue = 65, NonClonable = false, DataType = ParameterDataType.INTEGER_DATA }
            };

            var targets = new List<BaseParameter>()
            {
                new Int32Parameter() { Int32ParamTypeRef = new Int32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 1, ActualValue = 90, NonClonable = false, DataType = ParameterDataType.INTEGER_DATA },

                new Int32Parameter() { Int32ParamTypeRef = new Int32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 2, ActualValue = 15, NonClonable = false, DataType = ParameterDataType.INTEGER_DATA },

                new Int32Parameter() { Int32ParamTypeRef = new Int32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 3, MaxParRef_1 = 1, MinParRef_1 = 2, ActualValue = 85, NonClonable = false, DataType = ParameterDataType.INTEGER_DATA }
            };

            var guids = new List<uint>() { 1, 2, 3 };

            // The final flag is false. Only ret[0] is checked, and its expected 80 is the source
            // value for guid 1, not the target's 90.
            var ret = CloningHelper.PrepareCloningList(guids, targets, sources, false);

            // because source parameter is not clonable, all targets are substituted by source

            Assert.AreEqual(((Int32Parameter)ret[0]).ActualValue, 80); // source 1
        }

        /// <summary>
        /// This setup matches IntegerParam_Dependencies_TargetNotClonable except that source guid 3
        /// has StepSize 7 instead of 1. Comparing the two tests shows the effect of that single
        /// change on the first result entry.
        /// </summary>
        [TestMethod]
        public void IntegerParam_Dependencies_TargetNotClonable_OutOfStepSizeTarget()
        {
            // StepSize 7 is set only on the dependent source entry, guid 3. Every other type here,
            // and every target type, keeps step 1.
            var sources = new List<BaseParameter>()
            {
                new Int32Parameter() { Int32ParamTypeRef = new Int32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 1, ActualValue = 80, NonClonable = true, DataType = ParameterDataType.INTEGER_DATA },

                new Int32Parameter() { Int32ParamTypeRef = new Int32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 2, ActualValue = 5, NonClonable = true, DataType = ParameterDataType.INTEGER_DATA },

                new Int32Parameter() { Int32ParamTypeRef = new Int32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 7, Unit = 0 }, Guid = 3, MaxParRef_1 = 1, MinParRef_1 = 2, ActualValue = 65, NonClonable = false, DataType = ParameterDataType.INTEGER_DATA }
            };

            var targets = new List<BaseParameter>()
            {
                new Int32Parameter() { Int32ParamTypeRef = new Int32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 1, ActualValue = 90, NonClonable = false, DataType = ParameterDataType.INTEGER_DATA },

                new Int32Parameter() { Int32ParamTypeRef = new Int32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 2, ActualValue = 15, NonClonable = false, DataType = ParameterDataType.INTEGER_DATA },

                new Int32Parameter() { Int32ParamTypeRef = new Int32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 3, MaxParRef_1 = 1, MinParRef_1 = 2, ActualValue = 85, NonClonable = false, DataType = ParameterDataType.INTEGER_DATA }
            };

            var guids = new List<uint>() { 1, 2, 3 };

            var ret = CloningHelper.PrepareCloningList(guids, targets, sources, false);

            // The expected 75 matches neither the source value (80) nor the target value (90) for
            // guid 1. It differs from the 80 expected in the previous test, whose inputs differ
            // only in source guid 3's step size.
            Assert.AreEqual(((Int32Parameter)ret[0]).ActualValue, 75);
            // The second check requires the returned entry to carry the same PendingWriteValue as
            // its ActualValue, not only a changed ActualValue.
            Assert.AreEqual(((Int32Parameter)ret[0]).ActualValue, ((Int32Parameter)ret[0]).PendingWriteValue); // checks if value is the same
        }

        /// <summary>
        /// Every Float32 entry on both sides is NonClonable and the flag is false; the test expects
        /// a non-null but empty list.
        /// </summary>
        [TestMethod]
        public void SingleParam_All_Dependencies_BothNotClonable()
        {
            var sources = new List<BaseParameter>()
            {
                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 1, ActualValue = 80, NonClonable = true },

                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 2, ActualValue = 5, NonClonable = true },

                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 3, MaxParRef_1 = 1, MinParRef_1 = 2, ActualValue = 65, NonClonable = true }
            };

            var targets = new List<BaseParameter>()
            {
                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 1, ActualValue = 90, NonClonable = true },

                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 2, ActualValue = 15, NonClonable = true },

                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 3, MaxParRef_1 = 1, MinParRef_1 = 2, ActualValue = 85, NonClonable = true }
            };

            var guids = new List<uint>() { 1, 2, 3 };

            var ret = CloningHelper.PrepareCloningList(guids, targets, sources, false);

            Assert.IsTrue(ret != null && ret.Count == 0);
        }

        /// <summary>
        /// Guid 123 depends on six others: three max references (11, 22, 33) and three min
        /// references (44, 55, 66).
        /// </summary>
        [TestMethod]
        public void SingleParam_All_6_Dependencies()
        {
            // None of these entries sets NonClonable, so all of them keep the property's default.
            // The sources carry values 60, 70, 80, 60, 50, 40 and, for guid 123, 30.
            var sources = new List<BaseParameter>() {
                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 11, ActualValue = 60 },

                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 22, ActualValue = 70 },

                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 33, ActualValue = 80 },

                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 44, ActualValue = 60 },

                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 55, ActualValue = 50 },

                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 66, ActualValue = 40 },

                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 123, MaxParRef_1 = 11, MaxParRef_2 = 22, MaxParRef_3 = 33, MinParRef_1 = 44, MinParRef_2 = 55, MinParRef_3 = 66, ActualValue = 30 }
            };

            // The targets add 5 to each referenced source value (65, 75, 85, 65, 55, 45) and hold
            // 80 for guid 123.
            var targets = new List<BaseParameter>()
            {
                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 11, ActualValue = 65 },

                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 22, ActualValue = 75 },

                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 33, ActualValue = 85 },

                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 44, ActualValue = 65 },

                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 55, ActualValue = 55 },

                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 66, ActualValue = 45 },

                new Float32Parameter() { Float32ParamTypeRef = new Float32ParameterType() { AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0 }, Guid = 123, MaxParRef_1 = 11, MaxParRef_2 = 22, MaxParRef_3 = 33, MinParRef_1 = 44, MinParRef_2 = 55, MinParRef_3 = 66, ActualValue = 80 }
            };

            // The dependent guid 123 comes first in the list, ahead of the six guids it refers to.
            var guids = new List<uint>() { 123, 11, 22, 33, 44, 55, 66 };

            var ret = CloningHelper.PrepareCloningList(guids, targets, sources, false);

            // All seven guids are expected in the result.
            Assert.IsTrue(ret != null && ret.Count == 7);

            // The expected 65 for the first entry equals neither guid 123's source value (30) nor
            // its target value (80).
            Assert.IsTrue(((Float32Parameter)ret[0]).ActualValue == 65);
            // The entries from ret[1] to ret[6] are expected to hold the target values for guids
            // 11, 22, 33, 44, 55 and 66, in that order.
            Assert.IsTrue(((Float32Parameter)ret[1]).ActualValue == 65);
            Assert.IsTrue(((Float32Parameter)ret[2]).ActualValue == 75);
            Assert.IsTrue(((Float32Parameter)ret[3]).ActualValue == 85);
            Assert.IsTrue(((Float32Parameter)ret[4]).ActualValue == 65);
            Assert.IsTrue(((Float32Parameter)ret[5]).ActualValue == 55);
            Assert.IsTrue(((Float32Parameter)ret[6]).ActualValue == 45);
        }

        /// <summary>
        /// Single-entry string cases where both strings fall within the length limits of 1 to 100.
        /// Only NonClonable on the list named sources differs between the two string tests.
        /// </summary>
        [TestMethod]
        public void String_SourceNonClonable_TargetClonable()
        {
            var targets = new List<BaseParameter>()
            {
                new StringParameter() { StringTypeRef = new StringParameterType() { MaxLen = 100, MinLen = 1 }, Guid = 123, ActualValue = "Target", NonClonable = false }
            };

            var sources = new List<BaseParameter>()
            {
                new StringParameter() { StringTypeRef = new StringParameterType() { MaxLen = 100, MinLen = 1 }, Guid = 123, ActualValue = "Source", NonClonable = true }
            };

            var guids = new List<uint>() { 123 };

            // Unlike the numeric tests, the list named sources is passed second and the list named
            // targets third.
            var ret = CloningHelper.PrepareCloningList(guids, sources, targets, false);

            // The expected "Source" is the value from the NonClonable entry. The second assertion
            // also requires PendingWriteValue to match it.
            Assert.AreEqual(((StringParameter)ret[0]).ActualValue, "Source");
            Assert.AreEqual(((StringParameter)ret[0]).ActualValue, ((StringParameter)ret[0]).PendingWriteValue);
        }

        /// <summary>
        /// Same as the previous test except the entry named source is clonable; the expected result
        /// is still "Source".
        /// </summary>
        [TestMethod]
        public void String_SourceClonable_TargetClonable()
        {
            var targets = new List<BaseParameter>()
            {
                new StringParameter() { StringTypeRef = new StringParameterType() { MaxLen = 100, MinLen = 1 }, Guid = 123, ActualValue = "Target", NonClonable = false }
            };

            var sources = new List<BaseParameter>()
            {
                new StringParameter() { StringTypeRef = new StringParameterType() { MaxLen = 100, MinLen = 1 }, Guid = 123, ActualValue = "Source", NonClonable = false }
            };

            var guids = new List<uint>() { 123 };

            // The same reversed argument order as the previous test: sources second, targets
            // third.
            var ret = CloningHelper.PrepareCloningList(guids, sources, targets, false);

            // With both sides clonable the expected value does not change, so NonClonable on the
            // entry named source has no effect on this outcome.
            Assert.AreEqual(((StringParameter)ret[0]).ActualValue, "Source");
            Assert.AreEqual(((StringParameter)ret[0]).ActualValue, ((StringParameter)ret[0]).PendingWriteValue);
        }
    }
}
