/*
 * Unit tests for ParameterPatching, which is expected to add a fixed 90 offset to numeric
 * back-angle parameters and to take it off again. Each test builds Int32, Float32, Enum or String
 * parameters, runs PathModelRoot, TrySetPathValue, TryRemovePathValue or TrySetMonitorPathValue on
 * them, and asserts on ActualValue and on the AbsoluteMinimum/AbsoluteMaximum of the attached
 * type. A parameter is chosen either by its own Guid (TotalBackAngleHeadControl) or by its type's
 * Guid (InclinationSensorAngleType or TiltTresholdHeadControlType). The only state the tests share
 * is the static flag ParameterPatching.DisableBackAngle, so each test whose result depends on it
 * sets it before its first call. One further test drives a GobexHandler bulk read with a callback.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.econ.Core.Utilities;
using Jalvetia.Econ.Core.DataModel;
using DORRIFEN.Logic;
using System.Collections.Concurrent;
using DORRIFEN.Core;
using Jalvetia.Econ.Core.Comm.Can;

namespace DORRIFEN.Test
{
    /// <summary>
    /// Holds no fields of its own. Because DisableBackAngle is static, a value set by one test
    /// carries into the next, and MSTest does not promise an order, so tests must not rely on the
    /// flag left by another.
    /// </summary>
    [TestClass()]
    public class ParameterPathTesting 
    {


        /// <summary>
        /// Has no assertion and passes as long as patching a model with an empty
        /// ParameterReferences list does not throw.
        /// </summary>
        [TestMethod]
        public void PathModelRootTestNoParameters()
        {
            


            // Runs with whatever DisableBackAngle value an earlier test left, since this test
            // never sets it.
            ParameterPatching.PathModelRoot(new ModelRoot() );
            


        }

        /// <summary>
        /// Has no assertion: the Guids 1, 12, 123 and 1234 match none of the patch Guids and no
        /// type refs are set, so it only checks that such parameters pass through without throwing.
        /// </summary>
        [TestMethod]
        public void PathModelRootTestNotApplicableParameters()
        {
            // One parameter of each of the four kinds, so every type branch in PathModelRoot is
            // reached.
            ParameterPatching.PathModelRoot(new ModelRoot() { ParameterReferences =
            {
                new EnumParameter() {Guid = 1 },
                new Float32Parameter() {Guid = 12 },
                new Int32Parameter() {Guid = 123 },
                new StringParameter() { Guid = 1234 }

            }

            });
        }

        /// <summary>
        /// Covers three ways a parameter can be selected for patching: by its own Guid with no
        /// type, by its own Guid with a type attached, and by type Guid alone.
        /// </summary>
        [TestMethod]
        public void PathModelRootTestApplicableParameters()
        {
            // Back-angle patching must be turned on here, or the numeric values would stay at 0
            // and the asserts below would fail.
            ParameterPatching.DisableBackAngle = false;
            // All four parameters carry TotalBackAngleHeadControl as their own Guid and have no
            // type ref, so only the parameter Guid can select them here.
            var testModelRoot = new ModelRoot() { ParameterReferences =
            {
                new EnumParameter() {ActualValue=0, Guid = ParameterPatching.TotalBackAngleHeadControl } ,
                new Float32Parameter() {ActualValue=0, Guid = ParameterPatching.TotalBackAngleHeadControl } ,
                new Int32Parameter() {ActualValue=0, Guid = ParameterPatching.TotalBackAngleHeadControl } ,
                new StringParameter() { ActualValue="",Guid = ParameterPatching.TotalBackAngleHeadControl }

            }

            };

            // Changes the parameters in place; the asserts below read them back from the same list
            // by position.
            ParameterPatching.PathModelRoot(testModelRoot);
            
            //Numeric values should be non-zero
            Assert.IsFalse((uint)testModelRoot.ParameterReferences[0].ActualValue==90);
            // 0 becomes 90 for the float parameter, which means the 90 offset was added.
            Assert.IsTrue((float) testModelRoot.ParameterReferences[1].ActualValue == 90);
            Assert.IsTrue((float)testModelRoot.ParameterReferences[1].ActualValue == 90);
            // The Int32 parameter gets the same +90 shift as the float one.
            Assert.IsTrue((int)testModelRoot.ParameterReferences[2].ActualValue == 90);


            //Non numerical not effected
            Assert.IsFalse((object)testModelRoot.ParameterReferences[3].ActualValue == (object)90);

            // Second model: same parameter Guid, but now every parameter has a type ref, so the
            // bounds can be checked as well as the value.
            var PathModel = new ModelRoot() {
                ParameterReferences =
                    {
                        new EnumParameter()
                        {
                            // The enum type ref has no Guid set; the enum is still expected to
                            // stay unpatched.
                            Guid = ParameterPatching.TotalBackAngleHeadControl,
                            EnumParamTypeRef = new EnumParameterType()
                        }
                        }

                };

            // Float type tagged TiltTresholdHeadControlType with a 0..90 range; PathModelRoot is
            // expected to shift that range as well.
            PathModel.ParameterReferences.Add(
                     new Float32Parameter()
                     {
                         Guid = ParameterPatching.TotalBackAngleHeadControl,
                         Float32ParamTypeRef = new Float32ParameterType() { Guid = ParameterPatching.TiltTresholdHeadControlType, AbsoluteMinimum = 0f, AbsoluteMaximum = 90f }
                     });

            // Int32 counterpart of the float entry above, with the same type Guid and the same
            // 0..90 range.
            PathModel.ParameterReferences.Add(
                     new Int32Parameter()
                     {
                         Guid = ParameterPatching.TotalBackAngleHeadControl,
                         Int32ParamTypeRef = new Int32ParameterType() { Guid = ParameterPatching.TiltTresholdHeadControlType, AbsoluteMinimum = 0, AbsoluteMaximum = 90 }
                     });

            // The string parameter has a type ref but no ActualValue, so the check below only
            // confirms it was not set to 90.
            PathModel.ParameterReferences.Add(
                    new StringParameter()
                    {
                        Guid = ParameterPatching.TotalBackAngleHeadControl,
                        StringTypeRef = new StringParameterType()
                    });

            // Patches value and bounds together; the following asserts check each one.
            ParameterPatching.PathModelRoot(PathModel);


            //Numeric values should be non-zero
            Assert.IsFalse((uint)PathModel.ParameterReferences[0].ActualValue == 90);
            // No ActualValue was set on this model, so the expected 90 follows from a default of 0
            // plus the offset.
            Assert.IsTrue((float)PathModel.ParameterReferences[1].ActualValue == 90);


            // Worked example: AbsoluteMinimum 0 + 90 = 90.
            Assert.IsTrue(((Float32Parameter)PathModel.ParameterReferences[1]).Float32ParamTypeRef.AbsoluteMinimum == 90);
            // AbsoluteMaximum 90 + 90 = 180, so the range as a whole moves up by the same offset
            // as the value.
            Assert.IsTrue(((Float32Parameter)PathModel.ParameterReferences[1]).Float32ParamTypeRef.AbsoluteMaximum == 180);

            // The Int32 value follows the same rule as the float value above.
            Assert.IsTrue((int)PathModel.ParameterReferences[2].ActualValue == 90);

            // The Int32 bounds move exactly like the float ones: 0..90 becomes 90..180.
            Assert.IsTrue(((Int32Parameter)PathModel.ParameterReferences[2]).Int32ParamTypeRef.AbsoluteMinimum == 90);
            Assert.IsTrue(((Int32Parameter)PathModel.ParameterReferences[2]).Int32ParamTypeRef.AbsoluteMaximum == 180);

            //Non numerical not effected
            Assert.IsFalse((object)PathModel.ParameterReferences[3].ActualValue == (object)90);

            // Third model: every parameter Guid is 0, so only the type Guid
            // InclinationSensorAngleType can select these parameters for patching.
            var PathModelSensor = new ModelRoot()
            {
                ParameterReferences =
                    {
                        new EnumParameter()
                        {
                            // ActualValue starts at 0 on each numeric entry, so after the patch it
                            // should read exactly 90.
                            ActualValue = 0,
                            Guid = 0,
                            EnumParamTypeRef = new EnumParameterType() { Guid = ParameterPatching.InclinationSensorAngleType  }
                        },
                        new Float32Parameter()
                        {
                            ActualValue = 0,
                            Guid = 0,
                            Float32ParamTypeRef = new Float32ParameterType() { Guid = ParameterPatching.InclinationSensorAngleType, AbsoluteMinimum = 0f, AbsoluteMaximum = 100f }
                        },
                        new Int32Parameter()
                        {
                            ActualValue = 0,
                            Guid = 0,
                            Int32ParamTypeRef = new Int32ParameterType() { Guid = ParameterPatching.InclinationSensorAngleType, AbsoluteMinimum = 0, AbsoluteMaximum = 100 }
                        },
                        new StringParameter()
                        {
                            ActualValue = "",
                            Guid = 0,
                            StringTypeRef = new StringParameterType() { Guid = ParameterPatching.InclinationSensorAngleType  }
                        }
                        }

            };


            // Tests selection by type Guid alone, using a 0..100 range so the shifted bounds
            // differ from the earlier case.
            ParameterPatching.PathModelRoot(PathModelSensor);

            //Numeric values should be non-zero
            Assert.IsFalse((uint)PathModelSensor.ParameterReferences[0].ActualValue == 90);

            // Selection by type Guid gives the same +90 value shift as selection by parameter
            // Guid.
            Assert.IsTrue((float)PathModelSensor.ParameterReferences[1].ActualValue == 90);

            // Lower bound 0 + 90 = 90.
            Assert.IsTrue(((Float32Parameter)PathModelSensor.ParameterReferences[1]).Float32ParamTypeRef.AbsoluteMinimum == 90);
            // Upper bound 100 + 90 = 190, which tells this apart from the 180 seen in the
            // TiltTreshold case.
            Assert.IsTrue(((Float32Parameter)PathModelSensor.ParameterReferences[1]).Float32ParamTypeRef.AbsoluteMaximum == 190);

            Assert.IsTrue((int)PathModelSensor.ParameterReferences[2].ActualValue == 90);

            Assert.IsTrue(((Int32Parameter)PathModelSensor.ParameterReferences[2]).Int32ParamTypeRef.AbsoluteMinimum == 90);
            Assert.IsTrue(((Int32Parameter)PathModelSensor.ParameterReferences[2]).Int32ParamTypeRef.AbsoluteMaximum == 190);

            //Non numerical not effected
            Assert.IsFalse((object)PathModelSensor.ParameterReferences[3].ActualValue == (object)90);
        }


        /// <summary>
        /// Per-parameter patching of Int32 values; unlike PathModelRoot, the bounds are expected to
        /// stay untouched here.
        /// </summary>
        [TestMethod]
        public void SetParameterInt32PathTest()
        {
            // Turns patching on so the matching cases below really change.
            ParameterPatching.DisableBackAngle = false;
            // Int32Parameter with other guid nothing to do
            var p = new Int32Parameter() { Guid = 0, ActualValue = 0};
            // Type Guid 1 and parameter Guid 0 match nothing, so value and bounds must stay as
            // given.
            p.Int32ParamTypeRef = new Int32ParameterType() { Guid = 1 };
            // TrySetPathValue changes the parameter in place and its return value is not checked.
            ParameterPatching.TrySetPathValue(p);
            Assert.IsFalse(p.ActualValue == 90);
            Assert.IsFalse(p.Int32ParamTypeRef.AbsoluteMaximum == 90);
            Assert.IsFalse(p.Int32ParamTypeRef.AbsoluteMaximum == 90);


            // The parameter Guid matches but the type Guid (1) does not.
            var p2 = new Int32Parameter() { Guid = ParameterPatching.TotalBackAngleHeadControl, ActualValue = 0 };
            p2.Int32ParamTypeRef = new Int32ParameterType() { Guid = 1 , AbsoluteMaximum =0, AbsoluteMinimum = 0};
            ParameterPatching.TrySetPathValue(p2);
            // The value still moves 0 -> 90, so a match on the parameter Guid alone is enough.
            Assert.IsTrue(p2.ActualValue == 90);
            // The bounds stay 0..0: TrySetPathValue changes only ActualValue.
            Assert.IsTrue(p2.Int32ParamTypeRef.AbsoluteMaximum == 0);
            Assert.IsTrue(p2.Int32ParamTypeRef.AbsoluteMinimum == 0);

            //TBH, no type
            var p3 = new Int32Parameter() { Guid = ParameterPatching.TotalBackAngleHeadControl, ActualValue = 0 };
            // Int32ParamTypeRef is never assigned here, yet the value is still expected to be
            // patched, so a missing type must not block a match on the parameter Guid.
            ParameterPatching.TrySetPathValue(p3);
            Assert.IsTrue(p3.ActualValue == 90);
            //TBH With, but no replace patch
            var p4 = new Int32Parameter() { Guid = ParameterPatching.TotalBackAngleHeadControl, ActualValue = 0 };
            // Both the parameter Guid and the type Guid match; the value should be shifted only
            // once.
            p4.Int32ParamTypeRef = new Int32ParameterType() { Guid = ParameterPatching.InclinationSensorAngleType, AbsoluteMaximum = 0, AbsoluteMinimum = 0 };
            ParameterPatching.TrySetPathValue(p4);
            // 90 rather than 180, showing that a double match does not add the offset twice.
            Assert.IsTrue(p4.ActualValue == 90);
            Assert.IsTrue(p4.Int32ParamTypeRef.AbsoluteMaximum == 0);
            Assert.IsTrue(p4.Int32ParamTypeRef.AbsoluteMinimum == 0);

            // Parameter Guid 0, so only the InclinationSensorAngleType type Guid can trigger the
            // patch.
            var p5 = new Int32Parameter() { Guid = 0, ActualValue = 0};
            p5.Int32ParamTypeRef = new Int32ParameterType() { Guid = ParameterPatching.InclinationSensorAngleType, AbsoluteMaximum = 0, AbsoluteMinimum = 0 };
            ParameterPatching.TrySetPathValue(p5);
            // A match on the type alone shifts the value 0 -> 90 while the bounds stay 0.
            Assert.IsTrue(p5.ActualValue == 90);
            Assert.IsTrue(p5.Int32ParamTypeRef.AbsoluteMaximum == 0);
            Assert.IsTrue(p5.Int32ParamTypeRef.AbsoluteMinimum == 0);


        }

        /// <summary>
        /// Same first two cases as the Int32 test, but with back-angle patching switched off.
        /// </summary>
        [TestMethod]
        public void SetParameterInt32PathTestDisabled()
        {
            // Int32Parameter with other guid nothing to do
            var p = new Int32Parameter() { Guid = 0, ActualValue = 0 };
            p.Int32ParamTypeRef = new Int32ParameterType() { Guid = 1 };
            // Set after p is built but before any patch call, so every call in this test sees the
            // flag on.
            ParameterPatching.DisableBackAngle = true;
            ParameterPatching.TrySetPathValue(p);
            Assert.IsFalse(p.ActualValue == 90);
            Assert.IsFalse(p.Int32ParamTypeRef.AbsoluteMaximum == 90);
            Assert.IsFalse(p.Int32ParamTypeRef.AbsoluteMaximum == 90);

            // This parameter Guid would match if patching were enabled.
            var p2 = new Int32Parameter() { Guid = ParameterPatching.TotalBackAngleHeadControl, ActualValue = 0 };
            p2.Int32ParamTypeRef = new Int32ParameterType() { Guid = 1 , AbsoluteMaximum = 0, AbsoluteMinimum=0};
            ParameterPatching.TrySetPathValue(p2);
            // With DisableBackAngle true, a matching Guid no longer changes the value.
            Assert.IsFalse(p2.ActualValue == 90);
            Assert.IsFalse(p2.Int32ParamTypeRef.AbsoluteMaximum == 90);
            Assert.IsFalse(p2.Int32ParamTypeRef.AbsoluteMinimum == 90);


        }

        /// <summary>
        /// Float32 version of the set test; it adds cases with TargetScale to show how the offset
        /// scales.
        /// </summary>
        [TestMethod]
        public void SetParameterFloat32PathTest()
        {
            // Patching enabled, since the positive cases below expect changed values.
            ParameterPatching.DisableBackAngle = false;
            // Float32Parameter with other guid nothing to do
            var p = new Float32Parameter() { Guid = 0, ActualValue = 0 };
            // Neither Guid matches, so nothing may change.
            p.Float32ParamTypeRef = new Float32ParameterType() { Guid = 1 };
            ParameterPatching.TrySetPathValue(p);
            Assert.IsFalse(p.ActualValue == 90);
            Assert.IsFalse(p.Float32ParamTypeRef.AbsoluteMaximum == 90);
            Assert.IsFalse(p.Float32ParamTypeRef.AbsoluteMaximum == 90);


            // Matches on the parameter Guid only; the value is expected to become 90 and the
            // bounds to stay 0.
            var p2 = new Float32Parameter() { Guid = ParameterPatching.TotalBackAngleHeadControl, ActualValue = 0 };
            p2.Float32ParamTypeRef = new Float32ParameterType() { Guid = 1 , AbsoluteMaximum =0, AbsoluteMinimum = 0};
            ParameterPatching.TrySetPathValue(p2);
            Assert.IsTrue(p2.ActualValue == 90);
            Assert.IsTrue(p2.Float32ParamTypeRef.AbsoluteMaximum == 0);
            Assert.IsTrue(p2.Float32ParamTypeRef.AbsoluteMinimum == 0);

            // TargetScale 10 with a starting value of 900.
            var p7 = new Float32Parameter() { Guid = ParameterPatching.TotalBackAngleHeadControl, ActualValue = 900 };
            p7.Float32ParamTypeRef = new Float32ParameterType() { Guid = 1, AbsoluteMaximum = 0, AbsoluteMinimum = 0 , TargetScale = 10};
            ParameterPatching.TrySetPathValue(p7);
            // Worked example: 900 + 90 × 10 = 1800, which fits the 90 offset being multiplied by
            // TargetScale before it is added.
            Assert.IsTrue(p7.ActualValue == 1800);
            Assert.IsTrue(p7.Float32ParamTypeRef.AbsoluteMaximum == 0);
            Assert.IsTrue(p7.Float32ParamTypeRef.AbsoluteMinimum == 0);

            //TBH, no type
            var p3 = new Float32Parameter() { Guid = ParameterPatching.TotalBackAngleHeadControl, ActualValue = 0 };
            // No type ref at all; a match on the parameter Guid is still expected to give 0 -> 90.
            ParameterPatching.TrySetPathValue(p3);
            Assert.IsTrue(p3.ActualValue == 90);
            //TBH With, but no replace patch
            var p4 = new Float32Parameter() { Guid = ParameterPatching.TotalBackAngleHeadControl, ActualValue = 0 };
            // Both Guids match; the value should be shifted only once.
            p4.Float32ParamTypeRef = new Float32ParameterType() { Guid = ParameterPatching.InclinationSensorAngleType, AbsoluteMaximum = 0, AbsoluteMinimum = 0 };
            ParameterPatching.TrySetPathValue(p4);
            Assert.IsTrue(p4.ActualValue == 90);
            Assert.IsTrue(p4.Float32ParamTypeRef.AbsoluteMaximum == 0);
            Assert.IsTrue(p4.Float32ParamTypeRef.AbsoluteMinimum == 0);


            // Both Guids match and TargetScale is 10.
            var p8 = new Float32Parameter() { Guid = ParameterPatching.TotalBackAngleHeadControl, ActualValue = 900 };
            p8.Float32ParamTypeRef = new Float32ParameterType() { Guid = ParameterPatching.InclinationSensorAngleType, AbsoluteMaximum = 0, AbsoluteMinimum = 0, TargetScale = 10 };
            ParameterPatching.TrySetPathValue(p8);
            // 1800 again, the same single scaled shift as p7, so a double match does not double
            // it.
            Assert.IsTrue(p8.ActualValue == 1800);
            Assert.IsTrue(p8.Float32ParamTypeRef.AbsoluteMaximum == 0);
            Assert.IsTrue(p8.Float32ParamTypeRef.AbsoluteMinimum == 0);

            // Matches on the type Guid only, with TargetScale left unset.
            var p5 = new Float32Parameter() { Guid = 0, ActualValue = 0 };
            p5.Float32ParamTypeRef = new Float32ParameterType() { Guid = ParameterPatching.InclinationSensorAngleType, AbsoluteMaximum = 0, AbsoluteMinimum = 0 };
            ParameterPatching.TrySetPathValue(p5);
            Assert.IsTrue(p5.ActualValue == 90);
            Assert.IsTrue(p5.Float32ParamTypeRef.AbsoluteMaximum == 0);
            Assert.IsTrue(p5.Float32ParamTypeRef.AbsoluteMinimum == 0);


        }

        /// <summary>
        /// For enum parameters none of the matching cases may set the value to 90.
        /// </summary>
        [TestMethod]
        public void SetParameterEnumPathTest()
        {
            // Patching is turned on, so the unchanged enum values come from the parameter kind and
            // not from the flag.
            ParameterPatching.DisableBackAngle = false;
            // EnumParameter with other guid nothing to do
            var p = new EnumParameter() { Guid = 0, ActualValue = 0 };
            // Neither Guid matches.
            p.EnumParamTypeRef = new EnumParameterType() { Guid = 1 };
            ParameterPatching.TrySetPathValue(p);
            Assert.IsFalse(p.ActualValue == 90);


            //Matching Guid but no referenced parameter type , 
            var p2 = new EnumParameter() { Guid = ParameterPatching.TotalBackAngleHeadControl, ActualValue = 0 };
            // The parameter Guid matches, but the enum still stays unchanged.
            p2.EnumParamTypeRef = new EnumParameterType() { Guid = 1 };
            ParameterPatching.TrySetPathValue(p2);
            Assert.IsFalse(p2.ActualValue == 90);


            //TBH, no type
            var p3 = new EnumParameter() { Guid = ParameterPatching.TotalBackAngleHeadControl, ActualValue = 0 };
            // The parameter Guid matches and no type ref is set; still unchanged.
            ParameterPatching.TrySetPathValue(p3);
            Assert.IsFalse(p3.ActualValue == 90);
            //TBH With, but no replace patch
            var p4 = new EnumParameter() { Guid = ParameterPatching.TotalBackAngleHeadControl, ActualValue = 0 };
            // Both Guids match; the enum is still expected not to become 90.
            p4.EnumParamTypeRef = new EnumParameterType() { Guid = ParameterPatching.InclinationSensorAngleType };
            ParameterPatching.TrySetPathValue(p4);
            Assert.IsFalse(p4.ActualValue == 90);
            

            var p5 = new EnumParameter() { Guid = 0, ActualValue = 0 };
            // A match on the type Guid alone also leaves enums alone.
            p5.EnumParamTypeRef = new EnumParameterType() { Guid = ParameterPatching.InclinationSensorAngleType };
            ParameterPatching.TrySetPathValue(p5);
            Assert.IsFalse(p5.ActualValue == 90);

        }

        /// <summary>
        /// Reverse of the set test: a value that already holds the +90 offset should go back to 0.
        /// </summary>
        [TestMethod]
        public void RemoveParameterInt32PathTest()
        {
            // Enabled, so the matching cases below are undone.
            ParameterPatching.DisableBackAngle = false;
            // Int32Parameter with other guid nothing to do
            var p = new Int32Parameter() { Guid = 0, ActualValue = 90};
            // Neither Guid matches, so 90 must stay 90.
            p.Int32ParamTypeRef = new Int32ParameterType() { Guid = 1 , AbsoluteMinimum = 0, AbsoluteMaximum = 90 };
            ParameterPatching.TryRemovePathValue(p);
            Assert.IsFalse(p.ActualValue == 0);

            // A match on the parameter Guid alone removes the offset: 90 - 90 = 0.
            var p2 = new Int32Parameter() { Guid = ParameterPatching.TotalBackAngleHeadControl, ActualValue = 90 };
            p2.Int32ParamTypeRef = new Int32ParameterType() { Guid = 1 , AbsoluteMinimum = 0, AbsoluteMaximum = 90 };
            ParameterPatching.TryRemovePathValue(p2);
            // Unlike setting, removing has no enum-like exclusion for Int32; the value drops to 0.
            Assert.IsTrue(p2.ActualValue == 0);

            // A match on the type Guid alone also removes it.
            var p5 = new Int32Parameter() { Guid = 0, ActualValue = 90 };
            p5.Int32ParamTypeRef = new Int32ParameterType() { Guid = ParameterPatching.InclinationSensorAngleType , AbsoluteMinimum = 0, AbsoluteMaximum = 90};
            ParameterPatching.TryRemovePathValue(p5);
            Assert.IsTrue(p5.ActualValue == 0);

            // Both Guids match; the result is 0, not -90, so the offset is taken off only once.
            var p3 = new Int32Parameter() { Guid = ParameterPatching.TotalBackAngleHeadControl, ActualValue = 90 };
            p3.Int32ParamTypeRef = new Int32ParameterType() { Guid = ParameterPatching.InclinationSensorAngleType, AbsoluteMinimum = 0, AbsoluteMaximum = 90 };
            ParameterPatching.TryRemovePathValue(p3);
            Assert.IsTrue(p3.ActualValue == 0);

        }

        /// <summary>
        /// Float removal. Each case calls ParamHelper.ScalePendingValue first and then
        /// TryRemovePathValue, so the order of those two calls is part of what is tested.
        /// </summary>
        [TestMethod]
        public void RemoveParameterFloat32PathTest()
        {
            // Enabled, so the matching cases are undone.
            ParameterPatching.DisableBackAngle = false;
            // Float32Parameter with other guid nothing to do
            var p = new Float32Parameter() { Guid = 0, ActualValue = 90 };
            p.Float32ParamTypeRef = new Float32ParameterType() { Guid = 1, AbsoluteMinimum = 0, AbsoluteMaximum = 90 };
            // The call runs on every case, including ones that should not be patched.
            ParamHelper.ScalePendingValue(p);
            ParameterPatching.TryRemovePathValue(p);
            Assert.IsFalse(p.ActualValue == 0);

            // Neither Guid matches while TargetScale is 10, so the value must stay unchanged.
            var p2 = new Float32Parameter() { Guid = 0, ActualValue = 900 };
            p2.Float32ParamTypeRef = new Float32ParameterType() { Guid = 1, AbsoluteMinimum = 0, AbsoluteMaximum = 90 , TargetScale = 10};
            ParamHelper.ScalePendingValue(p2);
            ParameterPatching.TryRemovePathValue(p2);
            Assert.IsFalse(p2.ActualValue == 0);

            // A match on the parameter Guid alone at the default scale: 90 goes to 0.
            var p7 = new Float32Parameter() { Guid = ParameterPatching.TotalBackAngleHeadControl, ActualValue = 90 };
            p7.Float32ParamTypeRef = new Float32ParameterType() { Guid = 1, AbsoluteMinimum = 0, AbsoluteMaximum = 90 };
            ParamHelper.ScalePendingValue(p7);
            ParameterPatching.TryRemovePathValue(p7);
            Assert.IsTrue(p7.ActualValue == 0);

            // With TargetScale 10: 900 - 90 × 10 = 0, the inverse of the p7 case in the set test.
            var p8 = new Float32Parameter() { Guid = ParameterPatching.TotalBackAngleHeadControl, ActualValue = 900 };
            p8.Float32ParamTypeRef = new Float32ParameterType() { Guid = 1, AbsoluteMinimum = 0, AbsoluteMaximum = 90 , TargetScale = 10 };
            ParamHelper.ScalePendingValue(p8);
            ParameterPatching.TryRemovePathValue(p8);
            Assert.IsTrue(p8.ActualValue == 0);


            // Removal selected by the type Guid alone.
            var p11 = new Float32Parameter() { Guid = 0, ActualValue = 90 };
            p11.Float32ParamTypeRef = new Float32ParameterType() { Guid = ParameterPatching.InclinationSensorAngleType, AbsoluteMinimum = 0, AbsoluteMaximum = 90 };
            ParamHelper.ScalePendingValue(p11);
            ParameterPatching.TryRemovePathValue(p11);
            Assert.IsTrue(p11.ActualValue == 0);

            // Force TBH
            var p16 = new Float32Parameter() { Guid = ParameterPatching.TotalBackAngleHeadControl, ActualValue = 90 };
            // Both Guids match; the offset must come off only once, so the result is 0.
            p16.Float32ParamTypeRef = new Float32ParameterType() { Guid = ParameterPatching.InclinationSensorAngleType, AbsoluteMinimum = 0, AbsoluteMaximum = 90 };
            ParamHelper.ScalePendingValue(p16);
            ParameterPatching.TryRemovePathValue(p16);
            Assert.IsTrue(p16.ActualValue == 0);
            // Both Guids match with TargetScale 10; 900 goes to 0.
            var p17 = new Float32Parameter() { Guid = ParameterPatching.TotalBackAngleHeadControl, ActualValue = 900 };
            p17.Float32ParamTypeRef = new Float32ParameterType() { Guid = ParameterPatching.InclinationSensorAngleType, AbsoluteMinimum = 0, AbsoluteMaximum = 90 , TargetScale = 10};
            ParamHelper.ScalePendingValue(p17);
            ParameterPatching.TryRemovePathValue(p17);
            Assert.IsTrue(p17.ActualValue == 0);


        }

        /// <summary>
        /// Has no assertion: it passes if building the handler and starting the bulk read do not
        /// throw.
        /// </summary>
        [TestMethod]
        public void GobexBulkRead_IntegerTest()
        {
            // The cast gives the null literal the type ICanAccess, so GetInstance binds to that
            // parameter type; no CAN access object is supplied.
            var TestHandler = GobexHandler.GetInstance((ICanAccess)null);

            // Mixes selection cases: matches on both Guids with values 180 and 90, a match on the
            // type alone, and a match on the parameter Guid alone with type Guid 1.
            var TestList = new List<BaseParameter>() { new Int32Parameter()
                {
                    // 180 is the already-patched form of 90 under the +90 rule.
                    Guid = ParameterPatching.TotalBackAngleHeadControl , ActualValue = 180,
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                         Guid = ParameterPatching.InclinationSensorAngleType , AbsoluteMinimum = 0 , AbsoluteMaximum = 90
                    }
                }
                , new Int32Parameter()
                {
                    Guid = ParameterPatching.TotalBackAngleHeadControl , ActualValue = 90,
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                         Guid = ParameterPatching.InclinationSensorAngleType , AbsoluteMinimum = 0 , AbsoluteMaximum = 90 
                    }
                }
                 , new Int32Parameter()
                {
                    Guid = 0 , ActualValue = 90,
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                         Guid = ParameterPatching.InclinationSensorAngleType , AbsoluteMinimum = 0 , AbsoluteMaximum = 90
                    }
                }
                 , new Int32Parameter()
                {
                    Guid = ParameterPatching.TotalBackAngleHeadControl , ActualValue = 90,
                    Int32ParamTypeRef = new Int32ParameterType()
                    {
                         Guid = 1 , AbsoluteMinimum = 0 , AbsoluteMaximum = 90
                    }
                }
            };


             // The second argument is null. Results are delivered as a uint-to-byte[] dictionary
             // through the REadGHobexBulkCompleted handler, and nothing here checks them.
             TestHandler.DoReadGobexBulkValuesAsync(TestList,null, new EventHandler<Dictionary<uint,byte[]>>(REadGHobexBulkCompleted));


        }


        /// <summary>
        /// Checks live monitor values: selected sensor Guids get +90 while patching is enabled, and
        /// other Guids pass through.
        /// </summary>
        [TestMethod]
        //Testing MonitorParameterValues
        public void TestMonitorValues()
        {

            // Set first, since the first four asserts expect patched values.
            ParameterPatching.DisableBackAngle = false;
            // Worked example: int 90 + 90 = 180 for both inclination sensor XZ Guids.
            Assert.IsTrue(ParameterPatching.TrySetMonitorPathValue((int)90, ParameterPatching.LmAam1InclinationSensorTiltAngleXZ) == (int)180);
            Assert.IsTrue(ParameterPatching.TrySetMonitorPathValue((int)90, ParameterPatching.LmtAm1InclinationSensorTiltAngleXZ) == (int)180);



            // The float overload gives the same result: 90 becomes 180.
            Assert.IsTrue(ParameterPatching.TrySetMonitorPathValue((float)90, ParameterPatching.LmAam1InclinationSensorTiltAngleXZ) == (float)180);
            Assert.IsTrue(ParameterPatching.TrySetMonitorPathValue((float)90, ParameterPatching.LmtAm1InclinationSensorTiltAngleXZ) == (float)180);


            //Disable Back Angle Correction
            ParameterPatching.DisableBackAngle = true;
            // With the flag on, the value must not become 180.
            Assert.IsFalse(ParameterPatching.TrySetMonitorPathValue((float)90, ParameterPatching.LmAam1InclinationSensorTiltAngleXZ) == (float)180);
            Assert.IsFalse(ParameterPatching.TrySetMonitorPathValue((float)90, ParameterPatching.LmtAm1InclinationSensorTiltAngleXZ) == (float)180);


            // Reset so the pass-through checks below run with patching enabled, and later tests do
            // not inherit the disabled state.
            ParameterPatching.DisableBackAngle = false;



            //Normal Guid, should be unchanged
            Assert.IsTrue(ParameterPatching.TrySetMonitorPathValue(90, 1) == 90);
            // Guids 1 and 2 are not sensor Guids, so 90 comes back as 90 even with patching
            // enabled.
            Assert.IsTrue(ParameterPatching.TrySetMonitorPathValue(90, 2) == 90);



        }

        /// <summary>
        /// Handler signature matching EventHandler&lt;Dictionary&lt;uint, byte[]&gt;&gt;; it
        /// receives raw bytes keyed by a uint.
        /// </summary>
        private void REadGHobexBulkCompleted(object sender, Dictionary<uint, byte[]> e)
        {
            // The loop body is empty, so the entries are enumerated but not checked.
            foreach (var item in e)
            {
            }
        }
    }
}
