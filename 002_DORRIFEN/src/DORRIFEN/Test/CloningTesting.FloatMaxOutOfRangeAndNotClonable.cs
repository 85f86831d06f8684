/*
 * Tests for CloningHelper.PrepareCloningList, which receives a list of guids, a source parameter
 * list and a target parameter list. Each test builds its own fresh lists, whose entries share Guid
 * values across both sides, then calls the helper with false as the last argument and checks the
 * returned list by index. The cases cover float parameters whose MaxParRef_1 and MinParRef_1 point
 * at other guids, including a closed loop of max links, a reordered guid list, NonClonable set on
 * the source or the target side, and one Int32 variant. No state is shared between tests, so they
 * can run in any order.
 */
namespace DORRIFEN.Test
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using global::Core.Logic.XPAHandler;

    using Jalvetia.Econ.Core.DataModel;
    
    using Microsoft.VisualStudio.TestTools.UnitTesting;

    public partial class CloningTesting
    {
        /// <summary>
        /// Four float parameters whose MaxParRef_1 links form a closed loop: guid 1 points to 4, 4
        /// to 3, 3 to 2, and 2 back to 1. Every source value is copied over a target value that
        /// lies within the same 0..100 type range.
        /// </summary>
        [TestMethod]
        public void FloatDependency_Max_OutOfRange_Source_Enhanced()
        {
            // Target values 60, 55, 30 and 25 are all below their source counterparts, so none of
            // them can pass the assertions unchanged.
            IEnumerable<BaseParameter> targetParams = new List<BaseParameter>()
            {
                 new Float32Parameter() { Guid = 1, MaxParRef_1 = 4, ActualValue = 60
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Float

                },


                 new Float32Parameter() { Guid = 2, MaxParRef_1 = 1, ActualValue = 55
                                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Float

                                },


                 new Float32Parameter() { Guid = 3, MaxParRef_1 = 2, ActualValue = 30
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Float

                },

                 new Float32Parameter() { Guid = 4, MaxParRef_1 = 3, ActualValue = 25
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Float}
            };

            // Source values are 80, 75, 85 and 90; the lowest of them, 75 on guid 2, is the value
            // every result is expected to carry.
            IEnumerable<BaseParameter> sourceParams = new List<BaseParameter>()
            {
                new Float32Parameter() { Guid = 1, MaxParRef_1 = 4, ActualValue = 80
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Float

                },


                 new Float32Parameter() { Guid = 2, MaxParRef_1 = 1, ActualValue = 75
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Float
                                }
                                
                                ,


                 new Float32Parameter() { Guid = 3, MaxParRef_1 = 2, ActualValue = 85
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Float
                 
                 },

                 new Float32Parameter() { Guid = 4, MaxParRef_1 = 3, ActualValue = 90
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Float
                 }
            };

            // Guids are given in ascending order here; the following test repeats the same data
            // with the order shuffled.
            var guids = new List<uint>() { 1, 2, 3, 4 };

            // The result is indexed by position below, so it must contain at least four entries or
            // the indexer throws.
            var result = CloningHelper.PrepareCloningList(guids, sourceParams, targetParams, false);

            // Each element is cast with "as"; a non-Float32Parameter entry becomes null and fails
            // the test with a NullReferenceException instead of an assertion message. All four
            // results must equal 75, the smallest source value, even though three of the sources
            // (80, 85, 90) are higher.
            Assert.AreEqual((result[0] as Float32Parameter).ActualValue, 75);
            Assert.AreEqual((result[1] as Float32Parameter).ActualValue, 75);
            Assert.AreEqual((result[2] as Float32Parameter).ActualValue, 75);
            Assert.AreEqual((result[3] as Float32Parameter).ActualValue, 75);

        }

        /// <summary>
        /// Same cyclic-max data as the previous test, but the guid list is passed as 3, 1, 4, 2,
        /// and the pending write value is checked as well.
        /// </summary>
        [TestMethod]
        public void FloatDependency_Max_OutOfRange_Source_Enhanced_DifferentOrder()
        {
            IEnumerable<BaseParameter> targetParams = new List<BaseParameter>()
            {
                 new Float32Parameter() { Guid = 1, MaxParRef_1 = 4, ActualValue = 60
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Float

                },


                 new Float32Parameter() { Guid = 2, MaxParRef_1 = 1, ActualValue = 55
                                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Float

                                },


                 new Float32Parameter() { Guid = 3, MaxParRef_1 = 2, ActualValue = 30
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Float
                },

                 new Float32Parameter() { Guid = 4, MaxParRef_1 = 3, ActualValue = 25
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Float}
            };

            IEnumerable<BaseParameter> sourceParams = new List<BaseParameter>()
            {
                 new Float32Parameter() { Guid = 1, MaxParRef_1 = 4, ActualValue = 80
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Float

                 },


                 new Float32Parameter() { Guid = 2, MaxParRef_1 = 1, ActualValue = 75
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Float
                                }
                                
                                ,


                 new Float32Parameter() { Guid = 3, MaxParRef_1 = 2, ActualValue = 85
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Float
                 
                 },

                 new Float32Parameter() { Guid = 4, MaxParRef_1 = 3, ActualValue = 90
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Float
                 }
            };

            // Shuffled order: because every expected value is the same 75, the ActualValue
            // assertions pass whatever order the helper uses for its result.
            var guids = new List<uint>() { 3, 1, 4, 2 };

            var result = CloningHelper.PrepareCloningList(guids, sourceParams, targetParams, false);

            // All four results must still be 75, showing the outcome of the loop does not depend
            // on the order the guids arrive in.
            Assert.AreEqual((result[0] as Float32Parameter).ActualValue, 75);
            Assert.AreEqual((result[1] as Float32Parameter).ActualValue, 75);
            Assert.AreEqual((result[2] as Float32Parameter).ActualValue, 75);
            Assert.AreEqual((result[3] as Float32Parameter).ActualValue, 75);

            // BitConverter.GetBytes turns ActualValue into its byte form and ToUInt32 reads the
            // first four bytes back as an unsigned integer. For a 32-bit float this is its raw
            // IEEE 754 bit pattern, so PendingWriteValue must hold the bits of the adjusted value,
            // not a numeric conversion such as 75u.
            Assert.AreEqual(BitConverter.ToUInt32(BitConverter.GetBytes((result[0] as Float32Parameter).ActualValue), 0), (result[0] as Float32Parameter).PendingWriteValue);
            Assert.AreEqual(BitConverter.ToUInt32(BitConverter.GetBytes((result[1] as Float32Parameter).ActualValue), 0), (result[1] as Float32Parameter).PendingWriteValue);
            Assert.AreEqual(BitConverter.ToUInt32(BitConverter.GetBytes((result[2] as Float32Parameter).ActualValue), 0), (result[2] as Float32Parameter).PendingWriteValue);
            Assert.AreEqual(BitConverter.ToUInt32(BitConverter.GetBytes((result[3] as Float32Parameter).ActualValue), 0), (result[3] as Float32Parameter).PendingWriteValue);
        }

        /// <summary>
        /// Guid 3 takes its maximum link from guid 1 and its minimum link from guid 2, so both
        /// references are exercised on one parameter. No DataType is set on any parameter in this
        /// test.
        /// </summary>
        [TestMethod]
        public void SingleParam_All_Dependencies()
        {
            // Target guid 1 has AbsoluteMinimum 25, unlike its source; the source value 90 for
            // that guid still falls inside 25..100.
            IEnumerable<BaseParameter> targetParams = new List<BaseParameter>()
            {
                new Float32Parameter() { Guid = 1, ActualValue = 80
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 25, AbsoluteMaximum = 100, StepSize = 1}
                                },
                 new Float32Parameter() { Guid = 2, ActualValue = 5
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1}
                                },
                 new Float32Parameter() { Guid = 3, MaxParRef_1 = 1, MinParRef_1 = 2, ActualValue = 65
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1}
                                },
            };

            // Source values satisfy the links: 15 (guid 2) is at most 85 (guid 3), which is at
            // most 90 (guid 1). The values are therefore expected to be copied unchanged.
            IEnumerable<BaseParameter> sourceParams = new List<BaseParameter>()
            {
                new Float32Parameter() { Guid = 1, ActualValue = 90
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1}
                                },
                 new Float32Parameter() { Guid = 2, ActualValue = 15
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1}
                                },
                 new Float32Parameter() { Guid = 3, MaxParRef_1 = 1, MinParRef_1 = 2, ActualValue = 85
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1}
                                },
            };

            var guids = new List<uint>() { 1, 2, 3 };

            // The guid list lists the referenced parameters 1 and 2 before the dependent parameter
            // 3.
            var result = CloningHelper.PrepareCloningList(guids, sourceParams, targetParams, false);

            // Checks the count before indexing, so a null or short result fails here with a clear
            // assertion instead of an exception. Each value must match its source exactly: 90, 15
            // and 85.
            Assert.IsTrue(result != null && result.Count == 3);
            Assert.IsTrue((result[0] as Float32Parameter).ActualValue == 90);
            Assert.IsTrue((result[1] as Float32Parameter).ActualValue == 15);
            Assert.IsTrue((result[2] as Float32Parameter).ActualValue == 85);
        }

        /// <summary>
        /// Same linked float data as SingleParam_All_Dependencies, but every source parameter
        /// carries NonClonable = true while the targets leave it unset.
        /// </summary>
        [TestMethod]
        public void FloatParam_Dependencies_SourceNotClonable()
        {
            IEnumerable<BaseParameter> targetParams = new List<BaseParameter>()
            {
                new Float32Parameter() { Guid = 1, ActualValue = 80
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1}
                                },
                 new Float32Parameter() { Guid = 2, ActualValue = 5
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1}
                                },
                 new Float32Parameter() { Guid = 3, MaxParRef_1 = 1, MinParRef_1 = 2, ActualValue = 65
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1}
                                },
            };

            // Each source entry is flagged NonClonable; the values 90, 15 and 85 again satisfy 15
            // <= 85 <= 90.
            IEnumerable<BaseParameter> sourceParams = new List<BaseParameter>()
            {
                new Float32Parameter() { Guid = 1, ActualValue = 90
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} ,
                NonClonable = true},
                 new Float32Parameter() { Guid = 2, ActualValue = 15
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} ,
                NonClonable = true},
                 new Float32Parameter() { Guid = 3, MaxParRef_1 = 1, MinParRef_1 = 2, ActualValue = 85
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} ,
                NonClonable = true},
            };

            var guids = new List<uint>() { 1, 2, 3 };

            var result = CloningHelper.PrepareCloningList(guids, sourceParams, targetParams, false);

            // The assertions expect the source values 90, 15 and 85 in the result, so a
            // NonClonable flag on the source side is not expected to stop the copy.
            Assert.IsTrue(result != null && result.Count == 3);
            Assert.IsTrue((result[0] as Float32Parameter).ActualValue == 90);
            Assert.IsTrue((result[1] as Float32Parameter).ActualValue == 15);
            Assert.IsTrue((result[2] as Float32Parameter).ActualValue == 85);
        }

        /// <summary>
        /// Mirror of the previous test: here targets 1 and 2 are NonClonable and target 3, plus
        /// every source, sets NonClonable = false explicitly.
        /// </summary>
        [TestMethod]
        public void FloatParam_Dependencies_TargetNotClonable()
        {
            // Targets 1 and 2 hold 80 and 5 and are flagged NonClonable; guid 3, which links to
            // both, stays clonable.
            IEnumerable<BaseParameter> targetParams = new List<BaseParameter>()
            {
                new Float32Parameter() { Guid = 1, ActualValue = 80
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} ,
                NonClonable = true},
                 new Float32Parameter() { Guid = 2, ActualValue = 5
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} ,
                NonClonable = true},
                 new Float32Parameter() { Guid = 3, MaxParRef_1 = 1, MinParRef_1 = 2, ActualValue = 65
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} ,
                NonClonable = false},
            };

            // Sources would bring 90, 15 and 85, which would overwrite the targets if the flags
            // were ignored.
            IEnumerable<BaseParameter> sourceParams = new List<BaseParameter>()
            {
                new Float32Parameter() { Guid = 1, ActualValue = 90
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} ,
                NonClonable = false},
                 new Float32Parameter() { Guid = 2, ActualValue = 15
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1},
                                NonClonable = false},
                 new Float32Parameter() { Guid = 3, MaxParRef_1 = 1, MinParRef_1 = 2, ActualValue = 85
                ,Float32ParamTypeRef = new Float32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} ,
                 NonClonable = false},
            };

            var guids = new List<uint>() { 1, 2, 3 };

            // The call uses the same guid order 1, 2, 3, so result[0] refers to guid 1.
            var result = CloningHelper.PrepareCloningList(guids, sourceParams, targetParams, false);

            // Only the first entry is checked: it must keep the target value 80 rather than take
            // the source value 90. Guids 2 and 3 are not asserted.
            Assert.AreEqual((result[0] as Float32Parameter).ActualValue, 80);
        }

        /// <summary>
        /// Int32 version of FloatParam_Dependencies_SourceNotClonable, using Int32Parameter,
        /// Int32ParamTypeRef and DataType = ParameterDataType.Int.
        /// </summary>
        [TestMethod]
        public void IntegerParam_Dependencies_SourceNotClonable()
        {
            IEnumerable<BaseParameter> targetParams = new List<BaseParameter>()
            {
                new Int32Parameter() { Guid = 1, ActualValue = 80
                ,Int32ParamTypeRef = new Int32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Int
                                },
                 new Int32Parameter() { Guid = 2, ActualValue = 5
                ,Int32ParamTypeRef = new Int32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Int
                                },
                 new Int32Parameter() { Guid = 3, MaxParRef_1 = 1, MinParRef_1 = 2, ActualValue = 65
                ,Int32ParamTypeRef = new Int32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Int
                                },
            };

            // All three source entries are NonClonable, with values 90, 15 and 85 that satisfy
            // guid 3's min and max links.
            IEnumerable<BaseParameter> sourceParams = new List<BaseParameter>()
            {
                new Int32Parameter() { Guid = 1, ActualValue = 90
                ,Int32ParamTypeRef = new Int32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Int,
                NonClonable = true},
                 new Int32Parameter() { Guid = 2, ActualValue = 15
                ,Int32ParamTypeRef = new Int32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Int,
                NonClonable = true},
                 new Int32Parameter() { Guid = 3, MaxParRef_1 = 1, MinParRef_1 = 2, ActualValue = 85
                ,Int32ParamTypeRef = new Int32ParameterType() {Unit = 0, AbsoluteMinimum = 0, AbsoluteMaximum = 100, StepSize = 1} , DataType = ParameterDataType.Int,
                NonClonable = true},
            };

            var guids = new List<uint>() { 1, 2, 3 };

            var result = CloningHelper.PrepareCloningList(guids, sourceParams, targetParams, false);

            // As in the float case, the count is checked first, and the source values 90, 15 and
            // 85 must come through despite the NonClonable flags; casts to Int32Parameter yield
            // null on a type mismatch.
            Assert.IsTrue(result != null && result.Count == 3);
            Assert.IsTrue((result[0] as Int32Parameter).ActualValue == 90);
            Assert.IsTrue((result[1] as Int32Parameter).ActualValue == 15);
            Assert.IsTrue((result[2] as Int32Parameter).ActualValue == 85);
        }
    }
}
