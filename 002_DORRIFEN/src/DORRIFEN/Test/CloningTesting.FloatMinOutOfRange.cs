/*
 * Tests how CloningHelper.PrepareCloningList merges a source list of Float32Parameter objects into
 * a dependent list when entries point at one another through MinParRef_1 or MaxParRef_1. Each test
 * builds two lists, dep and src, whose entries share Guids 1 to 4 (or 1 and 2). Every link value
 * equals the Guid of another entry in the same list. The call receives a Guid order, src, dep and
 * false, and the asserts then read ActualValue by position in the returned list. The cases vary
 * the Guid order, the kind of link and whether the source values already agree with the entries
 * they name.
 */
using Core.Logic.XPAHandler;
using Jalvetia.Econ.Core.DataModel;
using System;
using System.Collections.Generic;

namespace DORRIFEN.Test
{

    public partial class CloningTesting
    {
        /// <summary>
        /// Four entries linked in a ring. Guid 1 points to 4 and Guid 4 points to 3 through
        /// MaxParRef_1, while Guid 3 points to 2 and Guid 2 points to 1 through MinParRef_1. The
        /// order passed in is 3, 1, 4, 2, so the entries are not handled in Guid order, and every
        /// entry sets DataType U32.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.TestMethod]
        public void FloatDependency_MinMax_OutOfRange_Source_Enhanced_DifferentOrder()
        {
            // The dep list holds the values before cloning. Its Guid 1 starts at 0, and its Guid 4
            // type has AbsoluteMaximum 85, lower than the 100 in src, so the two lists do not
            // share type limits for that entry.
            var dep = new List<BaseParameter>() {
                new Float32Parameter()
                {
                    // Each entry gets its own new Float32ParameterType instance, so no type object
                    // is shared between entries or between dep and src.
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
                    DataType = ParameterDataType.U32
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
                    DataType = ParameterDataType.U32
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
                    DataType = ParameterDataType.U32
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
                    DataType = ParameterDataType.U32
                }
            };

            // Source values are 50, 40, 30 and 55 for Guids 1 to 4. The links and Guids match dep;
            // only ActualValue and Guid 4's AbsoluteMaximum differ.
            var src = new List<BaseParameter>() {
                new Float32Parameter()
                {
                    // Guid 1's source value 50 equals its AbsoluteMaximum, and every other source
                    // value here also lies inside its own type bounds, so no single value is out
                    // of range on its own.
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
                    DataType = ParameterDataType.U32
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
                    DataType = ParameterDataType.U32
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
                    DataType = ParameterDataType.U32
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
                    DataType = ParameterDataType.U32
                }
            };

            // The asserts below check the four slots of the returned list by position without
            // looking at Guids, so they can pass for any result order only because all expected
            // values are the same.
            var sortedList = CloningHelper.PrepareCloningList(new List<uint>() { 3, 1, 4, 2 }, src, dep, false);

            // 40 is the source value of Guid 2. The test expects it in every slot, so the Guid 1
            // value 50, the Guid 3 value 30 and the Guid 4 value 55 must all end up replaced by
            // it.
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual((sortedList[0] as Float32Parameter).ActualValue, 40);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual((sortedList[1] as Float32Parameter).ActualValue, 40);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual((sortedList[2] as Float32Parameter).ActualValue, 40);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual((sortedList[3] as Float32Parameter).ActualValue, 40);
        }

        #region float min
        /// <summary>
        /// Two entries where only Guid 2 links to Guid 1, through MinParRef_1. Guid 2's source
        /// value 50 is not below Guid 1's 45, so this test checks that values pass through
        /// unchanged and that the result follows the order list.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.TestMethod]
        public void FloatOneDependency_Min()
        {
            // The dep values 50 and 55 differ from both source values, so the asserts can tell a
            // copied source value apart from an untouched dep value.
            var dep = new List<BaseParameter>() {
                new Float32Parameter()
                {
                    // Guid 1 sets no link field, so in this pair only Guid 2 refers to another
                    // entry.
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 1,
                    ActualValue = 50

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
                    ActualValue = 55
                }
            };

            // Source values are 45 for Guid 1 and 50 for Guid 2.
            var src = new List<BaseParameter>() {
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 1,
                    ActualValue = 45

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
                    ActualValue = 50
                }
            };

            // With order 1, 2 the asserts expect 45 then 50, which are the source values of Guid 1
            // and Guid 2 unchanged.
            var sortedList = CloningHelper.PrepareCloningList(new List<uint>() { 1, 2 }, src, dep, false);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue((sortedList[0] as Float32Parameter).ActualValue == 45);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue((sortedList[1] as Float32Parameter).ActualValue == 50);


            // New dep and src lists are built for the second call instead of reusing the first
            // ones, so anything the first call changed on those objects cannot leak into this run.
            dep = new List<BaseParameter>() {
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 1,
                    ActualValue = 50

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
                    ActualValue = 55
                }
            };

            // Same source values as the first call, 45 and 50, with the same link from Guid 2 to
            // Guid 1.
            src = new List<BaseParameter>() {
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 1,
                    ActualValue = 45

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
                    ActualValue = 50
                }
            };
            // With the reversed order 2, 1 the asserts expect 50 then 45. The result list
            // therefore follows the order given, not the order of src or dep.
            sortedList = CloningHelper.PrepareCloningList(new List<uint>() { 2, 1}, src, dep, false);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue((sortedList[0] as Float32Parameter).ActualValue == 50);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue((sortedList[1] as Float32Parameter).ActualValue == 45);

        }

        /// <summary>
        /// Guid 2 links to Guid 1 through MinParRef_1, but its source value 40 is below Guid 1's
        /// source value 45. The test expects Guid 2 to come out as 45 under both orders.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.TestMethod]
        public void FloatOneDependency_Min_OutOfRange_Source()
        {
            // For the first call, dep Guid 1 starts at 0, below both source values.
            var dep = new List<BaseParameter>() {
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 1,
                    ActualValue = 0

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
                    ActualValue = 55
                }
            };

            // Source values are 45 and 40, so only Guid 2's value is lower than the entry its link
            // names.
            var src = new List<BaseParameter>() {
                new Float32Parameter()
                {
                    // Guid 1's 45 lies inside its 0 to 50 bounds, so the only disagreement in this
                    // data is between the two linked entries.
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 1,
                    ActualValue = 45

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
                    ActualValue = 40
                }
            };

            // The asserts expect Guid 1 to keep 45 and Guid 2 to end at 45. That is the value of
            // the entry named by Guid 2's MinParRef_1, not its own 40 and not the dep value 55.
            var sortedList = CloningHelper.PrepareCloningList(new List<uint>() { 1, 2 }, src, dep, false);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue((sortedList[0] as Float32Parameter).ActualValue == 45);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual((sortedList[1] as Float32Parameter).ActualValue, 45);



            // Second run: dep Guid 1 now starts at 50 instead of 0, with the same sources. The
            // expected result is still 45 for both, so in this case the dep starting value of Guid
            // 1 does not change the outcome.
            dep = new List<BaseParameter>() {
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 1,
                    ActualValue = 50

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
                    ActualValue = 55
                }
            };

            // Source values are again 45 and 40, with Guid 2 below the entry it links to.
            src = new List<BaseParameter>() {
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 1,
                    ActualValue = 45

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
                    ActualValue = 40
                }
            };
            // The order is reversed to 2, 1. Because both expected values are 45, these asserts do
            // not show which Guid lands in which slot.
            sortedList = CloningHelper.PrepareCloningList(new List<uint>() { 2, 1 }, src, dep, false);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual((sortedList[0] as Float32Parameter).ActualValue, 45);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual((sortedList[1] as Float32Parameter).ActualValue, 45);


        }

        /// <summary>
        /// Four entries chained in a ring by MinParRef_1: 2 to 1, 3 to 2, 4 to 3 and 1 to 4. Source
        /// values fall 45, 40, 30, 25 along Guids 1 to 4. Every link except the one from Guid 1 to
        /// Guid 4 therefore has a value lower than the entry it names.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.TestMethod]
        public void FloatDependency_Min_OutOfRange_Source_Enhanced()
        {
            // The dep values are 0, 55, 30 and 55. Guid 4 has AbsoluteMaximum 85 here but 100 in
            // src.
            var dep = new List<BaseParameter>() {
                new Float32Parameter()
                {
                    // Guid 1 also carries MinParRef_1, pointing to Guid 4, which closes the ring.
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MinParRef_1 = 4,
                    Guid = 1,
                    ActualValue = 0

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
                    ActualValue = 55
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
                    ActualValue = 30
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
                    MinParRef_1 = 3,
                    Guid = 4,
                    ActualValue = 55
                }
            };

            // Source values are 45, 40, 30 and 25 with the same ring of links as dep.
            var src = new List<BaseParameter>() {
                new Float32Parameter()
                {
                    // Guid 1's 45 lies inside 0 to 50 and Guid 4's 25 inside 0 to 100. No source
                    // value is outside its own type bounds; the only conflicts are between linked
                    // entries.
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MinParRef_1 = 4,
                    Guid = 1,
                    ActualValue = 45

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
                    ActualValue = 40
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
                    ActualValue = 30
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
                    MinParRef_1 = 3,
                    Guid = 4,
                    ActualValue = 25
                }
            };

            // The order 1, 2, 3, 4 walks the source values from the highest, 45, down to the
            // lowest, 25.
            var sortedList = CloningHelper.PrepareCloningList(new List<uint>() { 1, 2, 3, 4 }, src, dep, false);
            // The test expects 45, the largest source value and Guid 1's, in all four slots. Guid
            // 4's 25 must therefore end at 45 even though Guid 4 links only to Guid 3, whose own
            // source value is 30.
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue((sortedList[0] as Float32Parameter).ActualValue == 45);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual((sortedList[1] as Float32Parameter).ActualValue, 45);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual((sortedList[2] as Float32Parameter).ActualValue, 45);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual((sortedList[3] as Float32Parameter).ActualValue, 45);
        }
        /// <summary>
        /// Same ring and values as the previous test, but every entry carries DataType U32 and the
        /// order is 3, 2, 4, 1, which does not follow the chain of links.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.TestMethod]
        public void FloatDependency_Min_OutOfRange_Source_Enhanced_DifferentOrder()
        {

            // dep again starts Guid 1 at 0 and gives Guid 4 AbsoluteMaximum 85, while src uses 100
            // for it.
            var dep = new List<BaseParameter>() {
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MinParRef_1 = 4,
                    Guid = 1,
                    ActualValue = 0,
                    DataType = ParameterDataType.U32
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
                    DataType = ParameterDataType.U32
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
                    DataType = ParameterDataType.U32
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
                    MinParRef_1 = 3,
                    Guid = 4,
                    ActualValue = 55,
                    DataType = ParameterDataType.U32
                }
            };

            // Source values are 45, 40, 30 and 25, identical to the previous test apart from
            // DataType.
            var src = new List<BaseParameter>() {
                new Float32Parameter()
                {
                    // Each entry here sets DataType U32 in both lists, like the first test in this
                    // class.
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    MinParRef_1 = 4,
                    Guid = 1,
                    ActualValue = 45,
                    DataType = ParameterDataType.U32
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
                    DataType = ParameterDataType.U32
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
                    DataType = ParameterDataType.U32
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
                    MinParRef_1 = 3,
                    Guid = 4,
                    ActualValue = 25,
                    DataType = ParameterDataType.U32
                }
            };

            // Guid 3 comes first in the order, although the entry it links to, Guid 2, and the
            // entry Guid 2 links to, Guid 1, come later.
            var sortedList = CloningHelper.PrepareCloningList(new List<uint>() { 3, 2, 4, 1 }, src, dep, false);
            // The asserts expect 45 in every slot, as with order 1, 2, 3, 4. For this ring, the
            // test requires the result values not to depend on the order list.
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual((sortedList[0] as Float32Parameter).ActualValue, 45);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual((sortedList[1] as Float32Parameter).ActualValue, 45);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual((sortedList[2] as Float32Parameter).ActualValue, 45);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual((sortedList[3] as Float32Parameter).ActualValue, 45);
        }
        #endregion
    }
}
