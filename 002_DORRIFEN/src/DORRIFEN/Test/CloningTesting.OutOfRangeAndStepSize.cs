/*
 * Unit tests that build two lists of Int32Parameter or Float32Parameter entries keyed by Guid,
 * pass them with a list of Guids to CloningHelper.PrepareCloningList, and check the ActualValue at
 * each index of the returned list. The first three tests link the four Guids through MinParRef_1
 * and MaxParRef_1, and both lists use the same step size. The last two put values on a 0.1 grid in
 * one list while the other list declares a 0.5 step. Each test builds its own lists, so the tests
 * share no state, and every call passes false as the last argument.
 */
using System.Collections.Generic;
using Core.Logic.XPAHandler;
using Jalvetia.Econ.Core.DataModel;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DORRIFEN.Test
{
    public partial class CloningTesting
    {
        /// <summary>
        /// Integer case whose references form a loop: Guid 1 holds MaxParRef_1 = 4, Guid 4 holds
        /// MaxParRef_1 = 3, Guid 3 holds MinParRef_1 = 2 and Guid 2 holds MinParRef_1 = 1. The Guid
        /// list passed to the helper is 3, 1, 4, 2.
        /// </summary>
        [TestMethod]
        public void IntegerDependency_MinMax_OutOfRange_Source_Enhanced_DifferentOrder()
        {
            // Passed as the third argument of PrepareCloningList. Every entry uses step 1 and
            // minimum 0. Guid 4 is capped at 85 here but at 100 in the second-argument list.
            IEnumerable<BaseParameter> sourceShownAsParams = new List<BaseParameter>()
            {
                new Int32Parameter()
                {
                    // Bounds and step are set on the parameter type object, not on the parameter
                    // itself. Unit is 0 in every entry of this file, so only bounds and step vary
                    // between entries.
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MaxParRef_1 = 4,
                    Guid = 1,
                    ActualValue = 0,
                    DataType = ParameterDataType.IntegerParameter
                },
                new Int32Parameter()
                {
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MinParRef_1 = 1,
                    Guid = 2,
                    ActualValue = 55,
                    DataType = ParameterDataType.IntegerParameter
                },
                new Int32Parameter()
                {
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MinParRef_1 = 2,
                    Guid = 3,
                    ActualValue = 30,
                    DataType = ParameterDataType.IntegerParameter
                },
                new Int32Parameter()
                {
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 85,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MaxParRef_1 = 3,
                    Guid = 4,
                    ActualValue = 55,
                    DataType = ParameterDataType.IntegerParameter
                }
            };

            // Passed as the second argument. Against the third-argument list, Guid 1 changes from
            // 0 to 50 and Guid 2 from 55 to 40, Guid 3 and 4 keep 30 and 55, and Guid 4's maximum
            // rises from 85 to 100.
            IEnumerable<BaseParameter> wishedValues = new List<BaseParameter>()
            {
                new Int32Parameter()
                {
                    // Guid 1's value of 50 equals its AbsoluteMaximum, so this entry sits on its
                    // upper bound.
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MaxParRef_1 = 4,
                    Guid = 1,
                    ActualValue = 50,
                    DataType = ParameterDataType.IntegerParameter
                },
                new Int32Parameter()
                {
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MinParRef_1 = 1,
                    Guid = 2,
                    ActualValue = 40,
                    DataType = ParameterDataType.IntegerParameter
                },
                new Int32Parameter()
                {
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MinParRef_1 = 2,
                    Guid = 3,
                    ActualValue = 30,
                    DataType = ParameterDataType.IntegerParameter
                },
                new Int32Parameter()
                {
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MaxParRef_1 = 3,
                    Guid = 4,
                    ActualValue = 55,
                    DataType = ParameterDataType.IntegerParameter
                },
            };

            // The Guid list and both parameter lists name the same four Guids. The result is read
            // back by index, not looked up by Guid.
            List<BaseParameter> modifiedParameters = CloningHelper.PrepareCloningList(new List<uint>() { 3, 1, 4, 2 }, wishedValues, sourceShownAsParams, false);

            // Every index is expected to hold 40, which is Guid 2's value in the second-argument
            // list, even though that list holds 50, 30 and 55 for the other Guids.
            Assert.AreEqual((modifiedParameters[0] as Int32Parameter).ActualValue, 40);
            Assert.AreEqual((modifiedParameters[1] as Int32Parameter).ActualValue, 40);
            Assert.AreEqual((modifiedParameters[2] as Int32Parameter).ActualValue, 40);
            Assert.AreEqual((modifiedParameters[3] as Int32Parameter).ActualValue, 40);
        }

        /// <summary>
        /// Same data and Guid list as the previous test, except that Guid 3 holds MaxParRef_1 = 2
        /// instead of MinParRef_1 = 2 in both lists. That one switch changes the expected value of
        /// the first three indices from 40 to 30.
        /// </summary>
        [TestMethod]
        public void IntegerDependency_MinMax_OutOfRange_2_Source_Enhanced_DifferentOrder()
        {
            // Identical to the previous test's third-argument list apart from the reference field
            // on Guid 3.
            IEnumerable<BaseParameter> sourceShownAsParams = new List<BaseParameter>()
            {
                new Int32Parameter()
                {
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MaxParRef_1 = 4,
                    Guid = 1,
                    ActualValue = 0,
                    DataType = ParameterDataType.IntegerParameter
                },
                new Int32Parameter()
                {
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MinParRef_1 = 1,
                    Guid = 2,
                    ActualValue = 55,
                    DataType = ParameterDataType.IntegerParameter
                },
                new Int32Parameter()
                {
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MaxParRef_1 = 2,
                    Guid = 3,
                    ActualValue = 30,
                    DataType = ParameterDataType.IntegerParameter
                },
                new Int32Parameter()
                {
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 85,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MaxParRef_1 = 3,
                    Guid = 4,
                    ActualValue = 55,
                    DataType = ParameterDataType.IntegerParameter
                }
            };

            // Values match the previous test's second-argument list (50, 40, 30, 55), with Guid 3
            // again switched to MaxParRef_1.
            IEnumerable<BaseParameter> wishedValues = new List<BaseParameter>()
            {
                new Int32Parameter()
                {
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MaxParRef_1 = 4,
                    Guid = 1,
                    ActualValue = 50,
                    DataType = ParameterDataType.IntegerParameter
                },
                new Int32Parameter()
                {
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MinParRef_1 = 1,
                    Guid = 2,
                    ActualValue = 40,
                    DataType = ParameterDataType.IntegerParameter
                },
                new Int32Parameter()
                {
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MaxParRef_1 = 2,
                    Guid = 3,
                    ActualValue = 30,
                    DataType = ParameterDataType.IntegerParameter
                },
                new Int32Parameter()
                {
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MaxParRef_1 = 3,
                    Guid = 4,
                    ActualValue = 55,
                    DataType = ParameterDataType.IntegerParameter
                },
            };

            // The Guid list 3, 1, 4, 2 and the argument positions are unchanged from the previous
            // test, so the reference field on Guid 3 is the only input that differs.
            List<BaseParameter> modifiedParameters = CloningHelper.PrepareCloningList(new List<uint>() { 3, 1, 4, 2 }, wishedValues, sourceShownAsParams, false);

            // 30 is Guid 3's ActualValue in both lists, and the first three indices expect it.
            Assert.AreEqual((modifiedParameters[0] as Int32Parameter).ActualValue, 30);
            Assert.AreEqual((modifiedParameters[1] as Int32Parameter).ActualValue, 30);
            Assert.AreEqual((modifiedParameters[2] as Int32Parameter).ActualValue, 30);
            // The last index keeps 40, Guid 2's value in the second-argument list, as in the
            // previous test.
            Assert.AreEqual((modifiedParameters[3] as Int32Parameter).ActualValue, 40);
        }

        /// <summary>
        /// Float32 version of the first integer test, with the same bounds, steps, values and
        /// reference loop. The Guid list here is 1, 2, 3, 4 instead of 3, 1, 4, 2.
        /// </summary>
        [TestMethod]
        public void FloatDependency_MinMax_OutOfRange_Source_Enhanced()
        {
            // Mirrors the integer third-argument list, using Float32ParamTypeRef and
            // ParameterDataType.FloatParameter in place of the integer type and data type.
            IEnumerable<BaseParameter> sourceShownAsParams = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    // All bounds and values in this test are whole numbers on a step of 1, so no
                    // value lies between two steps.
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MaxParRef_1 = 4,
                    Guid = 1,
                    ActualValue = 0,
                    DataType = ParameterDataType.FloatParameter
                },
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MinParRef_1 = 1,
                    Guid = 2,
                    ActualValue = 55,
                    DataType = ParameterDataType.FloatParameter
                },
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MinParRef_1 = 2,
                    Guid = 3,
                    ActualValue = 30,
                    DataType = ParameterDataType.FloatParameter
                },
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 85,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MaxParRef_1 = 3,
                    Guid = 4,
                    ActualValue = 55,
                    DataType = ParameterDataType.FloatParameter
                }
            };

            // Same values as the integer test's second-argument list (50, 40, 30, 55), again with
            // Guid 4's maximum raised to 100.
            IEnumerable<BaseParameter> wishedValues = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MaxParRef_1 = 4,
                    Guid = 1,
                    ActualValue = 50,
                    DataType = ParameterDataType.FloatParameter
                },
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MinParRef_1 = 1,
                    Guid = 2,
                    ActualValue = 40,
                    DataType = ParameterDataType.FloatParameter
                },
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MinParRef_1 = 2,
                    Guid = 3,
                    ActualValue = 30,
                    DataType = ParameterDataType.FloatParameter
                },
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MaxParRef_1 = 3,
                    Guid = 4,
                    ActualValue = 55,
                    DataType = ParameterDataType.FloatParameter
                },
            };



            // The Guid list starts with Guid 1 here, where the integer test started with Guid 3.
            List<BaseParameter> modifiedParameters = CloningHelper.PrepareCloningList(new List<uint>() { 1, 2, 3, 4 }, wishedValues, sourceShownAsParams, false);

            // All four indices expect 50, which is Guid 1's value in the second-argument list. The
            // integer test with the other Guid order expected 40 at every index.
            Assert.AreEqual((modifiedParameters[0] as Float32Parameter).ActualValue, 50);
            Assert.AreEqual((modifiedParameters[1] as Float32Parameter).ActualValue, 50);
            Assert.AreEqual((modifiedParameters[2] as Float32Parameter).ActualValue, 50);
            Assert.AreEqual((modifiedParameters[3] as Float32Parameter).ActualValue, 50);
        }

        /// <summary>
        /// Tests that values on a 0.1 grid are expected to come back on the 0.5 grid of the other
        /// list. The second-argument list has no reference fields, and the third-argument list has
        /// MinParRef_1 only on Guid 2 and Guid 4.
        /// </summary>
        [TestMethod]
        public void Float_OutOfStepsize_Target()
        {
            // Passed as the third argument here, whereas in the integer tests the list of this
            // name went second. Every entry has step 0.5. Guid 2 names Guid 1 and Guid 4 names
            // Guid 3 through MinParRef_1.
            IEnumerable<BaseParameter> wishedValues = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    // Guid 1 declares its bounds with float literals (50f and 0f). The other
                    // entries use integer literals that convert to the same kind of float bounds.
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50f,
                        AbsoluteMinimum = 0f,
                        StepSize = 0.5f,
                        Unit = 0
                    },
                    Guid = 1,
                    ActualValue = 0,
                    DataType = ParameterDataType.FloatParameter
                },
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 0.5f,
                        Unit = 0
                    },
                    MinParRef_1 = 1,
                    Guid = 2,
                    ActualValue = 55,
                    DataType = ParameterDataType.FloatParameter
                },
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 0.5f,
                        Unit = 0
                    },
                    Guid = 3,
                    ActualValue = 30,
                    DataType = ParameterDataType.FloatParameter
                },
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 85,
                        AbsoluteMinimum = 0,
                        StepSize = 0.5f,
                        Unit = 0
                    },
                    MinParRef_1 = 3,
                    Guid = 4,
                    ActualValue = 55,
                    DataType = ParameterDataType.FloatParameter
                },
            };

            // Passed as the second argument. Every entry has step 0.1 and a value that is not a
            // multiple of 0.5. Guid 2's minimum is 50 here, against 0 in the other list.
            IEnumerable<BaseParameter> floatValuesOutsideOfStepSizeMath = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50f,
                        AbsoluteMinimum = 0f,
                        StepSize = 0.1f,
                        Unit = 0
                    },
                    Guid = 1,
                    ActualValue = 45.9f,
                    DataType = ParameterDataType.FloatParameter
                },
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 50,
                        StepSize = 0.1f,
                        Unit = 0
                    },
                    Guid = 2,
                    ActualValue = 60.9f,
                    DataType = ParameterDataType.FloatParameter
                },
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 0.1f,
                        Unit = 0
                    },
                    Guid = 3,
                    ActualValue = 29.4f,
                    DataType = ParameterDataType.FloatParameter
                },
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 0.1f,
                        Unit = 0
                    },
                    Guid = 4,
                    ActualValue = 49.1f,
                    DataType = ParameterDataType.FloatParameter
                },
            };

            // Arguments are the Guid list, then the 0.1-step list, then the 0.5-step list, with
            // the Guids in ascending order.
            List<BaseParameter> modifiedParameters = CloningHelper.PrepareCloningList(new List<uint>() { 1, 2, 3, 4 }, floatValuesOutsideOfStepSizeMath, wishedValues, false);

            // Each expected value is the multiple of 0.5 nearest its second-argument value: 45.9
            // gives 46, 60.9 gives 61, 29.4 gives 29.5 and 49.1 gives 49. All four results lie
            // within the bounds of the third-argument list (maxima 50, 100, 50 and 85).
            Assert.AreEqual((modifiedParameters[0] as Float32Parameter).ActualValue, 46f);
            Assert.AreEqual((modifiedParameters[1] as Float32Parameter).ActualValue, 61f);
            Assert.AreEqual((modifiedParameters[2] as Float32Parameter).ActualValue, 29.5f);
            Assert.AreEqual((modifiedParameters[3] as Float32Parameter).ActualValue, 49f);
        }

        /// <summary>
        /// Combines the 0.5 step of the previous test with references through MaxParRef_3,
        /// MinParRef_1 and MinParRef_2, each naming Guid 2 or Guid 4. Some values also lie outside
        /// the 0.1-step list's own bounds.
        /// </summary>
        [TestMethod]
        public void FloatDependency_OutOfStepsize_Target_Enhanced()
        {
            // Third argument. Guid 1 holds MaxParRef_3 = 2, Guid 2 holds MinParRef_1 = 4, Guid 3
            // holds MinParRef_2 = 4, and Guid 4 holds no reference. The other list carries the
            // same reference fields.
            IEnumerable<BaseParameter> wishedValues = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    // Guid 1 has the range 0 to 50 in both lists, so the 60.8 given in the other
                    // list is outside this range too.
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50f,
                        AbsoluteMinimum = 0f,
                        StepSize = 0.5f,
                        Unit = 0
                    },
                    Guid = 1,
                    ActualValue = 0,
                    DataType = ParameterDataType.FloatParameter,
                    MaxParRef_3 = 2
                },
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 0.5f,
                        Unit = 0
                    },
                    MinParRef_1= 4,
                    Guid = 2,
                    ActualValue = 55,
                    DataType = ParameterDataType.FloatParameter,
                },
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 0.5f,
                        Unit = 0
                    },
                    Guid = 3,
                    ActualValue = 30,
                    DataType = ParameterDataType.FloatParameter,
                    MinParRef_2 = 4,
                },
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 85,
                        AbsoluteMinimum = 0,
                        StepSize = 0.5f,
                        Unit = 0
                    },
                    Guid = 4,
                    ActualValue = 55,
                    DataType = ParameterDataType.FloatParameter
                },
            };

            // Second argument, on a 0.1 grid. Guid 1's 60.8 is above its maximum of 50 and Guid
            // 2's 42.6 is below its minimum of 50, while Guid 3 and Guid 4 sit inside their
            // ranges.
            IEnumerable<BaseParameter> floatValuesOutsideOfStepSizeMath = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    // Same 0 to 50 range as the third-argument list, but with a step of 0.1
                    // instead of 0.5.
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50f,
                        AbsoluteMinimum = 0f,
                        StepSize = 0.1f,
                        Unit = 0
                    },
                    Guid = 1,
                    ActualValue = 60.8f,
                    DataType = ParameterDataType.FloatParameter,
                    MaxParRef_3 = 2
                },
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 50,
                        StepSize = 0.1f,
                        Unit = 0
                    },
                    MinParRef_1= 4,
                    Guid = 2,
                    ActualValue = 42.6f,
                    DataType = ParameterDataType.FloatParameter,
                },
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 0.1f,
                        Unit = 0
                    },
                    Guid = 3,
                    ActualValue = 29.4f,
                    DataType = ParameterDataType.FloatParameter,
                    MinParRef_2 = 4,
                },
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 0.1f,
                        Unit = 0
                    },
                    Guid = 4,
                    ActualValue = 49.7f,
                    DataType = ParameterDataType.FloatParameter
                },
            };

            // Same argument order and ascending Guid list as the previous test.
            List<BaseParameter> modifiedParameters = CloningHelper.PrepareCloningList(new List<uint>() { 1, 2, 3, 4 }, floatValuesOutsideOfStepSizeMath, wishedValues, false);

            // Guid 1 expects 42.5, which is Guid 2's input of 42.6 moved to the nearest multiple
            // of 0.5; Guid 2 is the Guid that Guid 1 names through MaxParRef_3. The value is also
            // below the maximum of 50 that Guid 1's own 60.8 exceeds.
            Assert.AreEqual((modifiedParameters[0] as Float32Parameter).ActualValue, 42.5f);
            // Guid 2, 3 and 4 all expect 49.5, which is Guid 4's input of 49.7 moved to the
            // nearest multiple of 0.5. Guid 2 and Guid 3 are the two entries that name Guid 4, and
            // their own inputs of 42.6 and 29.4 are not expected back.
            Assert.AreEqual((modifiedParameters[1] as Float32Parameter).ActualValue, 49.5f);
            Assert.AreEqual((modifiedParameters[2] as Float32Parameter).ActualValue, 49.5f);
            Assert.AreEqual((modifiedParameters[3] as Float32Parameter).ActualValue, 49.5f);
        }
    }
}
