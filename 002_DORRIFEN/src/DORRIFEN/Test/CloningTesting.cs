/*
 * MSTest unit tests for CloningHelper.PrepareCloningList, which takes a list of parameter Guids
 * and two BaseParameter collections and returns a List<BaseParameter>. The first three tests build
 * one-item lists for each of four parameter kinds (Float32, Int32, Enum, String). Each list holds
 * Guid 123 with differing ActualValues, and the tests vary which side carries NonClonable, then
 * check the result count. The last two tests build two Float32 parameters where Guid 2 refers to
 * Guid 1 through MaxParRef/MinParRef fields, then check the returned values and their positions.
 * Every call gets freshly built lists, so no call sees objects from an earlier one.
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
        /// Both copies of Guid 123 are flagged NonClonable, and for each of the four parameter
        /// kinds the call must return an empty, non-null list.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.TestMethod]
        public void SimpleSingleParam_NonClonableBoth()
        {
            // Holds the result of each of the four calls in turn. It is reassigned each time,
            // never accumulated.
            List<BaseParameter> @do;

            // The source value 50 and target value 55 differ. The same 50/55 pair yields one entry
            // in SimpleSingleParam_NonClonableSource, so the empty result expected here comes from
            // the flags, not from the values.
            IEnumerable<BaseParameter> source = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    // The range 0..100 with step 1 admits both 50 and 55, so neither side's value
                    // is outside its type's bounds.
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 123,
                    ActualValue = 50,
                    NonClonable = true,
                }
            };

            // Same Guid and an identical type definition as the source item; only ActualValue
            // differs.
            IEnumerable<BaseParameter> target = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 123,
                    ActualValue = 55,
                    NonClonable = true
                }
            };

            // The id list {123} selects the single Guid both lists share. `target` is passed as
            // the second argument and `source` as the third, the order used by all three
            // NonClonable tests.
            @do = CloningHelper.PrepareCloningList(new List<uint>() { 123 }, target, source);
            // The null check comes first, so a null return fails the assertion instead of throwing
            // when Count is read.
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue(@do != null && @do.Count == 0);


            // Int32 variant of the same case. Reassigning `source` replaces the Float32 list
            // entirely, so only the Int32 item is seen by the next call.
            source = new List<BaseParameter>()
            {
                new Int32Parameter()
                {
                    // Same 0..100 range and step 1 as the Float32 case, so 50 and 55 are again
                    // both legal.
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 123,
                    ActualValue = 50,
                    NonClonable = true
                }
            };

            target = new List<BaseParameter>()
            {
                new Int32Parameter()
                {
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 123,
                    ActualValue = 55,
                    NonClonable = true
                }
            };

            // Same argument order and id list as the Float32 call; only the parameter kind
            // changes.
            @do = CloningHelper.PrepareCloningList(new List<uint>() { 123 }, target, source);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue(@do != null && @do.Count == 0);


            // Enum variant. Here the legal values come from a list of enumerators rather than from
            // a min/max range.
            source = new List<BaseParameter>()
            {
                new EnumParameter()
                {
                    // EnumeratorValues contains both 50 and 55, so each side's ActualValue is a
                    // member of the enum definition.
                    EnumParamTypeRef = new EnumParameterType()
                    {
                        EnumDispTypeRef = new EnumTypeDefinition()
                        {
                            EnumeratorValues = new List<uint>(){ 0, 50, 55, 100 }
                        }
                    },
                    Guid = 123,
                    ActualValue = 50,
                    NonClonable = true
                }
            };

            target = new List<BaseParameter>()
            {
                new EnumParameter()
                {
                    EnumParamTypeRef = new EnumParameterType()
                    {
                        EnumDispTypeRef = new EnumTypeDefinition()
                        {
                            EnumeratorValues = new List<uint>(){ 0, 50, 55, 100 }
                        }
                    },
                    Guid = 123,
                    ActualValue = 55,
                    NonClonable = true
                }
            };

            // Third of the four calls; an empty list is again expected.
            @do = CloningHelper.PrepareCloningList(new List<uint>() { 123 }, target, source);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue(@do != null && @do.Count == 0);


            // String variant. "50" and "55" are two characters long, within MinLen 1 and MaxLen
            // 100.
            source = new List<BaseParameter>()
            {
                new StringParameter()
                {
                    StringTypeRef = new StringParameterType()
                    {
                        MaxLen = 100,
                        MinLen = 1,
                    },
                    Guid = 123,
                    ActualValue = "50",
                    NonClonable = true
                }
            };

            target = new List<BaseParameter>()
            {
                new StringParameter()
                {
                    StringTypeRef = new StringParameterType()
                    {
                        MaxLen = 100,
                        MinLen = 1,
                    },
                    Guid = 123,
                    ActualValue = "55",
                    NonClonable = true
                }
            };

            // Last call of the test, with the same id list and argument order as the three before
            // it.
            @do = CloningHelper.PrepareCloningList(new List<uint>() { 123 }, target, source);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue(@do.Count == 0);


        }

        /// <summary>
        /// Only the item in `source`, passed as the third argument, is flagged NonClonable; the
        /// `target` item leaves the flag unset. Every kind must still yield an empty list, so the
        /// flag on the third-argument side alone keeps Guid 123 out of the result.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.TestMethod]
        public void SimpleSingleParam_NonClonableTarget()
        {
            // Reused for each of the four calls, as in the previous test.
            List<BaseParameter> @do;

            // Flagged side: NonClonable is set only on this item.
            IEnumerable<BaseParameter> source = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 123,
                    ActualValue = 50,
                    NonClonable = true,
                }
            };

            // No NonClonable initializer here, so the property keeps whatever default its type
            // gives it.
            IEnumerable<BaseParameter> target = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 123,
                    ActualValue = 55
                }
            };

            // Expected empty although the target item is not flagged.
            @do = CloningHelper.PrepareCloningList(new List<uint>() { 123 }, target, source);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue(@do != null && @do.Count == 0);


            // Int32 variant: again only the `source` item sets NonClonable.
            source = new List<BaseParameter>()
            {
                new Int32Parameter()
                {
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 123,
                    ActualValue = 50,
                    NonClonable = true
                }
            };

            // Target item without the flag, holding value 55 within 0..100.
            target = new List<BaseParameter>()
            {
                new Int32Parameter()
                {
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 123,
                    ActualValue = 55
                }
            };

            // Empty result expected, matching the Float32 case.
            @do = CloningHelper.PrepareCloningList(new List<uint>() { 123 }, target, source);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue(@do != null && @do.Count == 0);


            // Enum variant with the flag only on the source item; 50 is one of the enumerators.
            source = new List<BaseParameter>()
            {
                new EnumParameter()
                {
                    EnumParamTypeRef = new EnumParameterType()
                    {
                        EnumDispTypeRef = new EnumTypeDefinition()
                        {
                            EnumeratorValues = new List<uint>(){ 0, 50, 55, 100 }
                        }
                    },
                    Guid = 123,
                    ActualValue = 50,
                    NonClonable = true
                }
            };

            // 55 is also in EnumeratorValues, so the target value is legal for the enum.
            target = new List<BaseParameter>()
            {
                new EnumParameter()
                {
                    EnumParamTypeRef = new EnumParameterType()
                    {
                        EnumDispTypeRef = new EnumTypeDefinition()
                        {
                            EnumeratorValues = new List<uint>(){ 0, 50, 55, 100 }
                        }
                    },
                    Guid = 123,
                    ActualValue = 55
                }
            };

            // Empty result expected for the enum kind as well.
            @do = CloningHelper.PrepareCloningList(new List<uint>() { 123 }, target, source);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue(@do != null && @do.Count == 0);


            // String variant with the flag only on the source item.
            source = new List<BaseParameter>()
            {
                new StringParameter()
                {
                    StringTypeRef = new StringParameterType()
                    {
                        MaxLen = 100,
                        MinLen = 1,
                    },
                    Guid = 123,
                    ActualValue = "50",
                    NonClonable = true
                }
            };

            // Target string "55" is within the length bounds and carries no flag.
            target = new List<BaseParameter>()
            {
                new StringParameter()
                {
                    StringTypeRef = new StringParameterType()
                    {
                        MaxLen = 100,
                        MinLen = 1,
                    },
                    Guid = 123,
                    ActualValue = "55"
                }
            };

            // Final call of this test; zero entries expected.
            @do = CloningHelper.PrepareCloningList(new List<uint>() { 123 }, target, source);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue(@do.Count == 0);


        }

        /// <summary>
        /// Mirror of the previous test: only `target`, the second argument, carries NonClonable.
        /// Every kind returns exactly one entry, so a flag on the second-argument side alone does
        /// not stop Guid 123 from being listed.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.TestMethod]
        public void SimpleSingleParam_NonClonableSource()
        {
            // Holds each of the four results in turn.
            List<BaseParameter> @do;

            // No NonClonable on the source item in this test.
            IEnumerable<BaseParameter> source = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 123,
                    ActualValue = 50,
                }
            };

            // The flag sits here, on the item passed as the second argument.
            IEnumerable<BaseParameter> target = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 123,
                    ActualValue = 55,
                    NonClonable = true,
                }
            };

            // Same argument order as the two tests above, so only the flag's position differs from
            // them.
            @do = CloningHelper.PrepareCloningList(new List<uint>() { 123 }, target, source);
            // One requested Guid and one matching pair yield exactly one entry. The assertion
            // checks only the count, not which object or value came back.
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue(@do != null && @do.Count == 1);


            // Int32 variant with the flag moved to the target item.
            source = new List<BaseParameter>()
            {
                new Int32Parameter()
                {
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 123,
                    ActualValue = 50
                }
            };

            // Target Int32 item flagged NonClonable, value 55.
            target = new List<BaseParameter>()
            {
                new Int32Parameter()
                {
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        StepSize = 1,
                        Unit = 0
                    },
                    Guid = 123,
                    ActualValue = 55,
                    NonClonable= true,
                }
            };

            // One entry expected, as in the Float32 case.
            @do = CloningHelper.PrepareCloningList(new List<uint>() { 123 }, target, source);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue(@do != null && @do.Count == 1);


            // Enum variant: the source item is unflagged, and its value 50 is an enumerator.
            source = new List<BaseParameter>()
            {
                new EnumParameter()
                {
                    EnumParamTypeRef = new EnumParameterType()
                    {
                        EnumDispTypeRef = new EnumTypeDefinition()
                        {
                            EnumeratorValues = new List<uint>(){ 0, 50, 55, 100 }
                        }
                    },
                    Guid = 123,
                    ActualValue = 50
                }
            };

            // Flagged target enum item with value 55, also an enumerator.
            target = new List<BaseParameter>()
            {
                new EnumParameter()
                {
                    EnumParamTypeRef = new EnumParameterType()
                    {
                        EnumDispTypeRef = new EnumTypeDefinition()
                        {
                            EnumeratorValues = new List<uint>(){ 0, 50, 55, 100 }
                        }
                    },
                    Guid = 123,
                    ActualValue = 55,
                    NonClonable = true
                }
            };

            // One entry expected for the enum kind.
            @do = CloningHelper.PrepareCloningList(new List<uint>() { 123 }, target, source);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue(@do != null && @do.Count == 1);


            // String variant: the source item is unflagged.
            source = new List<BaseParameter>()
            {
                new StringParameter()
                {
                    StringTypeRef = new StringParameterType()
                    {
                        MaxLen = 100,
                        MinLen = 1,
                    },
                    Guid = 123,
                    ActualValue = "50",
                }
            };

            // Flagged target string item.
            target = new List<BaseParameter>()
            {
                new StringParameter()
                {
                    StringTypeRef = new StringParameterType()
                    {
                        MaxLen = 100,
                        MinLen = 1,
                    },
                    Guid = 123,
                    ActualValue = "55",
                    NonClonable = true
                }
            };

            // A count of one is expected for the string kind too.
            @do = CloningHelper.PrepareCloningList(new List<uint>() { 123 }, target, source);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue(@do.Count == 1);


        }



        /// <summary>
        /// Two Float32 parameters where Guid 2's MaxParRef_1 = 1 refers to Guid 1 by its Guid
        /// value. Unlike the NonClonable tests, `source` is passed second and `target` third. The
        /// values held in `source` (45 and 35) are expected back at indices 0 and 1.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.TestMethod]
        public void FloatOneDependency_Max_Limit1()
        {
            // Target side, passed as the third argument. Guid 1 is listed first here; the second
            // half of the test reverses this order.
            IEnumerable<BaseParameter> target = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    // Guid 1's AbsoluteMaximum is 50, and its value 50 sits exactly at that bound.
                    Guid = 1,
                    DataType = ParameterDataType.Float32,
                    ActualValue = 50,
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        Unit = 0,
                        StepSize = 1
                    }
                },
                new Float32Parameter()
                {
                    Guid = 2,
                    DataType = ParameterDataType.Float32,
                    ActualValue = 0,
                    MaxParRef_1 = 1,
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        Unit = 0,
                        StepSize = 1
                    }
                }
            };

            // Source side. Guid 2's 35 is below Guid 1's 45 and below its own AbsoluteMaximum 100,
            // so no limit shown here pushes it.
            IEnumerable<BaseParameter> source = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    // Guid 1's source value 45 lies within 0..50.
                    Guid = 1,
                    DataType = ParameterDataType.Float32,
                    ActualValue = 45,
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        Unit = 0,
                        StepSize = 1
                    }
                },
                new Float32Parameter()
                {
                    Guid = 2,
                    ActualValue = 35,
                    MaxParRef_1 = 1,
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        Unit = 0,
                        StepSize = 1
                    }
                }
            };

            // The id list {1, 2} requests both parameters.
            var @do = CloningHelper.PrepareCloningList(new List<uint>() { 0x1, 0x2 }, source, target);
            // The `as` cast yields null if index 0 is not a Float32Parameter, and reading
            // ActualValue would then throw. 45 is Guid 1's source value.
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue((@do[0] as Float32Parameter).ActualValue == 45);
            // 35 is Guid 2's source value, expected unchanged.
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue((@do[1] as Float32Parameter).ActualValue == 35);

            // Second case: both lists now put Guid 2 first, and its reference changes to
            // MinParRef_1 = 1, a lower limit taken from Guid 1.
            target = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    // Guid 2 in the target holds 0, the bottom of its 0..100 range.
                    Guid = 2,
                    DataType = ParameterDataType.Float32,
                    ActualValue = 0,
                    MinParRef_1 = 1,
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        Unit = 0,
                        StepSize = 1
                    }
                },
                new Float32Parameter()
                {
                    Guid = 1,
                    ActualValue = 50,
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        Unit = 0,
                        StepSize = 1
                    }
                }
            };

            // Guid 2's source value 50 is not below Guid 1's 45, and it is within 0..100.
            source = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    // MinParRef_1 = 1 ties Guid 2's minimum to Guid 1.
                    Guid = 2,
                    ActualValue = 50,
                    MinParRef_1 = 1,
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        Unit = 0,
                        StepSize = 1
                    }
                },
                new Float32Parameter()
                {
                    Guid = 1,
                    ActualValue = 45,
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        Unit = 0,
                        StepSize = 1
                    }
                }
            };

            // Same id list {1, 2} as the first call, although the lists now start with Guid 2.
            @do = CloningHelper.PrepareCloningList(new List<uint>() { 0x1, 0x2 }, source, target);
            // Index 0 must hold 45, Guid 1's source value, even though both lists hold Guid 2
            // first. The result therefore does not follow the lists' order; it matches the id list
            // order {1, 2}.
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue((@do[0] as Float32Parameter).ActualValue == 45);
            // 50 is Guid 2's source value, but the target's Guid 1 also holds 50, so this
            // assertion alone does not tell the two apart.
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue((@do[1] as Float32Parameter).ActualValue == 50);
        }


        /// <summary>
        /// Same layout as FloatOneDependency_Max_Limit1, with MaxParRef_2 rather than MaxParRef_1
        /// in the first case. The second case repeats Limit1's second case, so the expected values
        /// are identical.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.TestMethod]
        public void FloatOneDependency_Max_Limit2()
        {
            // Target side, passed third. No DataType is set on any item in this test, unlike the
            // first case of Limit1.
            IEnumerable<BaseParameter> target = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    // Guid 1's value 50 is at its AbsoluteMaximum of 50.
                    Guid = 1,
                    ActualValue = 50,
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        Unit = 0,
                        StepSize = 1
                    }
                },
                new Float32Parameter()
                {
                    Guid = 2,
                    ActualValue = 0,
                    MaxParRef_2 = 1,
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        Unit = 0,
                        StepSize = 1
                    }
                }
            };

            // Guid 2's 35 stays below Guid 1's 45, the parameter named by MaxParRef_2.
            IEnumerable<BaseParameter> source = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    // Guid 1's source value 45 lies within 0..50.
                    Guid = 1,
                    ActualValue = 45,
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        Unit = 0,
                        StepSize = 1
                    }
                },
                new Float32Parameter()
                {
                    Guid = 2,
                    ActualValue = 35,
                    MaxParRef_2 = 1,
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        Unit = 0,
                        StepSize = 1
                    }
                }
            };

            // `source` second, `target` third, with ids {1, 2}.
            var @do = CloningHelper.PrepareCloningList(new List<uint>() { 0x1, 0x2 }, source, target);
            // Guid 1's source value 45 at index 0.
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue((@do[0] as Float32Parameter).ActualValue == 45);
            // Guid 2's source value 35 at index 1, unchanged.
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue((@do[1] as Float32Parameter).ActualValue == 35);

            // Second case, identical to Limit1's second case: Guid 2 first, using MinParRef_1
            // rather than a _2 reference.
            target = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    // Target Guid 2 at 0, bounded below by Guid 1 through MinParRef_1.
                    Guid = 2,
                    ActualValue = 0,
                    MinParRef_1 = 1,
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        Unit = 0,
                        StepSize = 1
                    }
                },
                new Float32Parameter()
                {
                    Guid = 1,
                    ActualValue = 50,
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        Unit = 0,
                        StepSize = 1
                    }
                }
            };

            // Source Guid 2 at 50, not below Guid 1's 45.
            source = new List<BaseParameter>()
            {
                new Float32Parameter()
                {
                    // MinParRef_1 = 1 again points at Guid 1.
                    Guid = 2,
                    ActualValue = 50,
                    MinParRef_1 = 1,
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 100,
                        AbsoluteMinimum = 0,
                        Unit = 0,
                        StepSize = 1
                    }
                },
                new Float32Parameter()
                {
                    Guid = 1,
                    ActualValue = 45,
                    Float32ParamTypeRef = new Float32ParameterType()
                    {
                        AbsoluteMaximum = 50,
                        AbsoluteMinimum = 0,
                        Unit = 0,
                        StepSize = 1
                    }
                }
            };

            // Same call shape as the first case of this test.
            @do = CloningHelper.PrepareCloningList(new List<uint>() { 0x1, 0x2 }, source, target);
            // 45, Guid 1's source value, is expected first despite the lists' order.
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue((@do[0] as Float32Parameter).ActualValue == 45);
            // 50 is expected at index 1, the same value checked in Limit1's second case.
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.IsTrue((@do[1] as Float32Parameter).ActualValue == 50);
        }
    }
}
