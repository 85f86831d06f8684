/*
 * Unit tests in the partial CloningTesting class for CloningHelper.PrepareCloningList. Each test
 * builds two lists of Float32 or Int32 parameters that share Guids. In each list, one parameter
 * refers to another by holding that parameter's Guid in a MaxParRef_n or MinParRef_n property. The
 * test passes an id list, then sourceParams2, then sourceParams1 to the helper and checks the
 * ActualValue of the returned entries by index. The numbers the asserts expect show which list a
 * value should come from and in what order the result is laid out.
 */
using Jalvetia.Econ.Core.DataModel;
using Core.Logic.XPAHandler;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Collections.Generic;

namespace DORRIFEN.Test
{
    public partial class CloningTesting
    {
        /// <summary>
        /// Covers one dependency where Guid 2 refers to Guid 1, through MaxParRef_3 in the first
        /// half and MinParRef_1 in the second half. In both halves the asserted numbers are the
        /// ActualValues from sourceParams2, the second argument. So the test expects those values
        /// to come through unchanged when they already fit the link.
        /// </summary>
        [TestMethod]
        public void FloatOneDependency_Max_Limit3()
        {
            //const is first
            var sourceParams1 = new List<BaseParameter>
            {
                //max and default set to 50
                new Float32Parameter {
                    // Guid 1 has no reference of its own; its absolute range is 0 to 50 and its
                    // value sits at the top of that range.
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    Guid = 1,
                    ActualValue = 50
                },

                //max referenced to 50, but set to 100
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    MaxParRef_3 = 1,
                    Guid = 2,
                    ActualValue = 00
                }
            };
            // Same Guids, types and ranges as sourceParams1, but with values 45 and 35, so Guid
            // 2's 35 is below the 45 of the Guid 1 it references.
            var sourceParams2 = new List<BaseParameter>
            {
                //const is first
                new Float32Parameter {
                    // Only ActualValue differs from the matching entry in sourceParams1.
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    Guid = 1,
                    ActualValue = 45
                },

                //max referenced to 50, but set to 100
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    MaxParRef_3 = 1,
                    Guid = 2,
                    ActualValue = 35
                }
            };
            // sourceParams2 goes in as the second argument and sourceParams1 as the third, and the
            // id list names both Guids in ascending order. Each result is cast with as, so an
            // entry of another type would yield null and the member access would throw
            // NullReferenceException rather than fail the assert.
            var cloningRes = CloningHelper.PrepareCloningList(new List<uint> { 1, 2 }, sourceParams2, sourceParams1);
            //max and actual settings of limited ref
            Assert.IsTrue((cloningRes[0] as Float32Parameter).ActualValue == 45);
            // 35 is Guid 2's value from sourceParams2, not the 0 it holds in sourceParams1.
            Assert.IsTrue((cloningRes[1] as Float32Parameter).ActualValue == 35);

            //non-const first
            sourceParams1 = new List<BaseParameter>
            {
                //Min ref limited
                new Float32Parameter {
                    // In this half Guid 2 comes first in both lists and refers to Guid 1 through
                    // MinParRef_1 instead of a max reference.
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    MinParRef_1 = 1,
                    Guid = 2,
                    ActualValue = 00
                },

                //const, set to max
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    Guid = 1,
                    ActualValue = 50
                }
            };
            // In this list Guid 2 holds 50, above Guid 1's 45, and Guid 1's 45 lies inside its 0
            // to 50 range.
            sourceParams2 = new List<BaseParameter>
            {
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    MinParRef_1 = 1,
                    Guid = 2,
                    ActualValue = 50
                },
                //const is first
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    Guid = 1,
                    ActualValue = 45
                }
            };
            // The id list stays {1, 2} while both lists now start with Guid 2.
            cloningRes = CloningHelper.PrepareCloningList(new List<uint> { 1, 2 }, sourceParams2, sourceParams1);
            //max and actual settings of limited ref
            Assert.IsTrue((cloningRes[0] as Float32Parameter).ActualValue == 45);
            // The 45 expected at index 0 is Guid 1's value and the 50 at index 1 is Guid 2's, even
            // though Guid 2 leads both lists. So the test expects result positions that do not
            // follow list order.
            Assert.IsTrue((cloningRes[1] as Float32Parameter).ActualValue == 50);
        }

        /// <summary>
        /// Guid 2 refers to Guid 1 through MinParRef_1. Both halves use lists with the same
        /// contents and differ only in the order of the id list, so this test checks how that order
        /// shapes the result.
        /// </summary>
        [TestMethod]
        public void FloatOneDependency_Min_Limit1()
        {
            //const is first
            var sourceParams1 = new List<BaseParameter>
            {
                //max and default set to 50
                new Float32Parameter {
                    // In sourceParams1, Guid 1 holds 50, its absolute maximum, and Guid 2 holds
                    // 55; neither matches the values the asserts expect.
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    Guid = 1,
                    ActualValue = 50
                },

                //max referenced to 50, but set to 100
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    MinParRef_1 = 1,
                    Guid = 2,
                    ActualValue = 55
                }
            };
            // Values here are 45 for Guid 1 and 50 for Guid 2, so Guid 2 is at or above the value
            // of the Guid it references.
            var sourceParams2 = new List<BaseParameter>
            {
                //max and default set to 50
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    Guid = 1,
                    ActualValue = 45
                },

                //max referenced to 50, but set to 100
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    MinParRef_1 = 1,
                    Guid = 2,
                    ActualValue = 50
                }
            };
            // With ids {1, 2}, the expected results are sourceParams2's 45 and 50, in Guid order.
            var cloningRes = CloningHelper.PrepareCloningList(new List<uint> { 1, 2 }, sourceParams2, sourceParams1);
            //max and actual settings of limited ref
            Assert.IsTrue((cloningRes[0] as Float32Parameter).ActualValue == 45);
            // Neither expected number matches sourceParams1's 50 and 55, so a result that just
            // kept the third argument's values would fail here.
            Assert.IsTrue((cloningRes[1] as Float32Parameter).ActualValue == 50);

            //non-const first
            sourceParams1 = new List<BaseParameter>
            {
                //max and default set to 50
                new Float32Parameter {
                    // The lists are rebuilt with the same contents as in the first half; the only
                    // change in this half is the id order passed below.
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    Guid = 1,
                    ActualValue = 50
                },

                //max referenced to 50, but set to 100
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    MinParRef_1 = 1,
                    Guid = 2,
                    ActualValue = 55
                }
            };
            sourceParams2 = new List<BaseParameter>
            {
                //max and default set to 50
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    Guid = 1,
                    ActualValue = 45
                },

                //max referenced to 50, but set to 100
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    MinParRef_1 = 1,
                    Guid = 2,
                    ActualValue = 50
                }
            };
            // Ids are now {2, 1}: Guid 2, which holds the reference, is named before Guid 1, which
            // it refers to.
            cloningRes = CloningHelper.PrepareCloningList(new List<uint> { 2,1 }, sourceParams2, sourceParams1);
            //max and actual settings of limited ref
            Assert.IsTrue((cloningRes[0] as Float32Parameter).ActualValue == 50);
            // The expected pair is reversed against the first half, 50 then 45, so index 0 now
            // holds Guid 2's value. The test expects the result in id-list order.
            Assert.IsTrue((cloningRes[1] as Float32Parameter).ActualValue == 45);
        }

        /// <summary>
        /// Repeats FloatOneDependency_Min_Limit1 with MinParRef_2 in place of MinParRef_1, using
        /// the same values and expectations.
        /// </summary>
        [TestMethod]
        public void FloatOneDependency_Min_Limit2()
        {
            //const is first
            var sourceParams1 = new List<BaseParameter>
            {
                //max and default set to 50
                new Float32Parameter {
                    // Guid 1 is the referenced parameter, with range 0 to 50 and value 50.
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    Guid = 1,
                    ActualValue = 50
                },

                //max referenced to 50, but set to 100
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    MinParRef_2 = 1,
                    Guid = 2,
                    ActualValue = 55
                }
            };
            // Guid 2 holds 50 here against 55 in sourceParams1, and Guid 1 holds 45 against 50.
            var sourceParams2 = new List<BaseParameter>
            {
                //max and default set to 50
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    Guid = 1,
                    ActualValue = 45
                },

                //max referenced to 50, but set to 100
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    MinParRef_2 = 1,
                    Guid = 2,
                    ActualValue = 50
                }
            };
            // Ids in ascending order; the first pair of asserts expects the sourceParams2 values
            // in Guid order.
            var cloningRes = CloningHelper.PrepareCloningList(new List<uint> { 1, 2 }, sourceParams2, sourceParams1);
            //max and actual settings of limited ref
            Assert.IsTrue((cloningRes[0] as Float32Parameter).ActualValue == 45);
            // 50 is Guid 2's value from sourceParams2.
            Assert.IsTrue((cloningRes[1] as Float32Parameter).ActualValue == 50);

            //non-const first
            sourceParams1 = new List<BaseParameter>
            {
                //max and default set to 50
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    Guid = 1,
                    ActualValue = 50
                },

                //max referenced to 50, but set to 100
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    MinParRef_2 = 1,
                    Guid = 2,
                    ActualValue = 55
                }
            };
            sourceParams2 = new List<BaseParameter>
            {
                //max and default set to 50
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    Guid = 1,
                    ActualValue = 45
                },

                //max referenced to 50, but set to 100
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    MinParRef_2 = 1,
                    Guid = 2,
                    ActualValue = 50
                }
            };
            // Same lists as the first half, but the id list now names the referencing Guid 2
            // first.
            cloningRes = CloningHelper.PrepareCloningList(new List<uint> { 2, 1 }, sourceParams2, sourceParams1);
            //max and actual settings of limited ref
            Assert.IsTrue((cloningRes[0] as Float32Parameter).ActualValue == 50);
            // The reversed expectation, 50 then 45, again puts Guid 2's value at index 0,
            // following the id list.
            Assert.IsTrue((cloningRes[1] as Float32Parameter).ActualValue == 45);
        }

        /// <summary>
        /// Third variant of the same scenario, with MinParRef_3 as the linking property and the
        /// same numbers as the other two Min tests.
        /// </summary>
        [TestMethod]
        public void FloatOneDependency_Min_Limit3()
        {
            //const is first
            var sourceParams1 = new List<BaseParameter>
            {
                //max and default set to 50
                new Float32Parameter {
                    // Referenced parameter: Guid 1 at 50, the top of its 0 to 50 range.
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    Guid = 1,
                    ActualValue = 50
                },

                //max referenced to 50, but set to 100
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    MinParRef_3 = 1,
                    Guid = 2,
                    ActualValue = 55
                }
            };
            // sourceParams2 again offers 45 for Guid 1 and 50 for Guid 2.
            var sourceParams2 = new List<BaseParameter>
            {
                //max and default set to 50
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    Guid = 1,
                    ActualValue = 45
                },

                //max referenced to 50, but set to 100
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    MinParRef_3 = 1,
                    Guid = 2,
                    ActualValue = 50
                }
            };
            // Ascending ids, with the sourceParams2 values expected at indexes 0 and 1.
            var cloningRes = CloningHelper.PrepareCloningList(new List<uint> { 1, 2 }, sourceParams2, sourceParams1);
            //max and actual settings of limited ref
            Assert.IsTrue((cloningRes[0] as Float32Parameter).ActualValue == 45);
            Assert.IsTrue((cloningRes[1] as Float32Parameter).ActualValue == 50);

            //non-const first
            sourceParams1 = new List<BaseParameter>
            {
                //max and default set to 50
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    Guid = 1,
                    ActualValue = 50
                },

                //max referenced to 50, but set to 100
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    MinParRef_3 = 1,
                    Guid = 2,
                    ActualValue = 55
                }
            };
            sourceParams2 = new List<BaseParameter>
            {
                //max and default set to 50
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    Guid = 1,
                    ActualValue = 45
                },

                //max referenced to 50, but set to 100
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 00, StepSize = 1, Unit = 0},
                    MinParRef_3 = 1,
                    Guid = 2,
                    ActualValue = 50
                }
            };
            // Descending ids {2, 1} with otherwise unchanged inputs.
            cloningRes = CloningHelper.PrepareCloningList(new List<uint> { 2, 1 }, sourceParams2, sourceParams1);
            //max and actual settings of limited ref
            Assert.IsTrue((cloningRes[0] as Float32Parameter).ActualValue == 50);
            // Index 1 now carries Guid 1's 45, so the order of the asserts mirrors the id list.
            Assert.IsTrue((cloningRes[1] as Float32Parameter).ActualValue == 45);
        }

        /// <summary>
        /// Guid 1 in sourceParams1, the third argument, is flagged NonClonable, and Guid 2 refers
        /// to it through MaxParRef_1. The two lists also give Guid 2 different absolute ranges, 20
        /// to 50 against 40 to 80.
        /// </summary>
        [TestMethod]
        public void FloatOneDependency_Max_Limit1_TargetNotClonable()
        {
            //const is first
            var sourceParams1 = new List<BaseParameter>
            {
                //max and default set to 50
                new Float32Parameter {
                    // Guid 1's range here starts at 25, not 0. NonClonable is set only in this
                    // list, not on the matching entry in sourceParams2.
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 25, StepSize = 1, Unit = 0},
                    Guid = 1,
                    ActualValue = 50,
                    NonClonable = true
                },

                //max referenced to 50, but set to 100
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 20, StepSize = 1, Unit = 0},
                    MaxParRef_1 = 1,
                    Guid = 2,
                    ActualValue = 40
                }
            };
            // sourceParams2 offers 80 for Guid 1 and 70 for Guid 2, with Guid 2's range widened to
            // 40 to 80.
            var sourceParams2 = new List<BaseParameter>
            {
                //max and default set to 50
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 25, StepSize = 1, Unit = 0},
                    Guid = 1,
                    ActualValue = 80
                },

                //max referenced to 50, but set to 100
                new Float32Parameter {
                    Float32ParamTypeRef = new Float32ParameterType {AbsoluteMaximum = 80, AbsoluteMinimum = 40, StepSize = 1, Unit = 0},
                    MaxParRef_1 = 1,
                    Guid = 2,
                    ActualValue = 70
                }
            };
            // Only index 0 is checked. The expected 50 is the sourceParams1 value of the flagged
            // Guid 1, not the 80 from sourceParams2, and Guid 2's result is not asserted.
            var cloningRes = CloningHelper.PrepareCloningList(new List<uint> { 1, 2 }, sourceParams2, sourceParams1);
            //max and actual settings of limited ref
            Assert.AreEqual((cloningRes[0] as Float32Parameter).ActualValue, 50);
        }

        /// <summary>
        /// Four Int32 parameters form a ring of references. Guid 1 points to 4 through MaxParRef_3,
        /// 4 to 3 through MaxParRef_2, 3 to 2 through MinParRef_1, and 2 to 1 through MinParRef_2,
        /// so every parameter both references and is referenced.
        /// </summary>
        [TestMethod]
        public void IntegerDependency_MinMax_OutOfRange_Source_Enhanced()
        {
            // In this list Guid 1 holds 0 and Guid 4's absolute maximum is 85. Every entry sets
            // DataType to pdtInt, which the float tests above do not set.
            var sourceParams1 = new List<BaseParameter>
            {
                //max referenced
                new Int32Parameter {
                    // MaxParRef_3 holds 4, the Guid of the last entry, so the first parameter
                    // depends on one declared after it.
                    Int32ParamTypeRef = new Int32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 0, StepSize = 1, Unit = 0},
                    MaxParRef_3 = 4,
                    Guid = 1,
                    ActualValue = 0,
                    DataType = ParameterDataType.pdtInt
                },

                //max referenced
                new Int32Parameter {
                    Int32ParamTypeRef = new Int32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0},
                    MinParRef_2 = 1,
                    Guid = 2,
                    ActualValue = 55,
                    DataType = ParameterDataType.pdtInt
                },

                //max referenced
                new Int32Parameter {
                    Int32ParamTypeRef = new Int32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 0, StepSize = 1, Unit = 0},
                    MinParRef_1 = 2,
                    Guid = 3,
                    ActualValue = 30,
                    DataType = ParameterDataType.pdtInt
                },

                //max referenced
                new Int32Parameter {
                    Int32ParamTypeRef = new Int32ParameterType {AbsoluteMaximum = 85, AbsoluteMinimum = 0, StepSize = 1, Unit = 0},
                    MaxParRef_2 = 3,
                    Guid = 4,
                    ActualValue = 55,
                    DataType = ParameterDataType.pdtInt
                },
            };
            // In sourceParams2 the values run 50, 40, 30, 55 around the ring, and Guid 4's
            // absolute maximum rises to 100.
            var sourceParams2 = new List<BaseParameter>
            {
                //max referenced
                new Int32Parameter {
                    // Guid 1 starts at 50, which is both its absolute maximum and the value all
                    // four results are expected to reach.
                    Int32ParamTypeRef = new Int32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 0, StepSize = 1, Unit = 0},
                    MaxParRef_3 = 4,
                    Guid = 1,
                    ActualValue = 50,
                    DataType = ParameterDataType.pdtInt
                },

                //max referenced
                new Int32Parameter {
                    Int32ParamTypeRef = new Int32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0},
                    MinParRef_2 = 1,
                    Guid = 2,
                    ActualValue = 40,
                    DataType = ParameterDataType.pdtInt
                },

                //max referenced
                new Int32Parameter {
                    Int32ParamTypeRef = new Int32ParameterType {AbsoluteMaximum = 50, AbsoluteMinimum = 0, StepSize = 1, Unit = 0},
                    MinParRef_1 = 2,
                    Guid = 3,
                    ActualValue = 30,
                    DataType = ParameterDataType.pdtInt
                },

                //max referenced
                new Int32Parameter {
                    Int32ParamTypeRef = new Int32ParameterType {AbsoluteMaximum = 100, AbsoluteMinimum = 0, StepSize = 1, Unit = 0},
                    MaxParRef_2 = 3,
                    Guid = 4,
                    ActualValue = 55,
                    DataType = ParameterDataType.pdtInt
                },
            };

            ///Source frame out of expected range, 4 -> 3
            var outList = CloningHelper.PrepareCloningList(new List<uint> { 1, 2, 3, 4 }, sourceParams2, sourceParams1);

            // None of the four expected values equals a sourceParams1 value, and only Guid 1's 50
            // matches sourceParams2, so the test expects 40, 30 and 55 to change. With every entry
            // at 50, each linked pair around the ring holds equal numbers. 50 also lies inside
            // every absolute range in both lists, at the 50 ceiling of Guids 1 and 3.
            Assert.AreEqual((outList[0] as Int32Parameter).ActualValue, 50);
            // Guid 2 is expected to rise from 40 to 50, the value of Guid 1, which it refers to
            // through MinParRef_2.
            Assert.AreEqual((outList[1] as Int32Parameter).ActualValue, 50);
            // Guid 3 is expected to rise from 30 to 50, matching Guid 2, which it refers to
            // through MinParRef_1.
            Assert.AreEqual((outList[2] as Int32Parameter).ActualValue, 50);
            // Guid 4 is expected to fall from 55 to 50, equal to Guid 3, which it refers to
            // through MaxParRef_2. In sourceParams2, its 55 sat above Guid 3's 30.
            Assert.AreEqual((outList[3] as Int32Parameter).ActualValue, 50);
        }
    }
}
