/*
 * Builds the seat configuration model from a small meta store of integer and float types, edits it
 * through the screens' row wrappers (ActuatorData, BasicFunctionsData, restriction and condition
 * rows) and checks that each edit lands in the underlying model. The first test also serializes
 * the edited configuration with SeatExporter and reads it back with protobuf, so the checks cover
 * what is actually sent. The remaining tests check a single rule each: function id writes,
 * clamping to the meta range, enum wording and function references after an actuator is removed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DORRIFEN.SeatConfiguration.CombinedFunctionsConfiguration;
using DORRIFEN.SeatConfiguration.Restrictions;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration.Model;
using Jalvetia.Econ.Core.Logic.MetaExport;
using jalvetia.x1meta;
using NUnit.Framework;
using prineNia;
using ProtoBuf;
using FunctionIds = ch.jalvetia.econ.Resx.Guids.FunctionIds;

namespace DORRIFEN.Tests.Seat
{
    [TestFixture]
    public class SeatConfigurationTests
    {
        /// <summary>
        /// An Int32 meta type keyed by its type guid, with an absolute range and a step of 1, which
        /// the edited rows check their values against.
        /// </summary>
        private static X1MetaParamTypeInt32 IntegerType(SeatMetaTypeGuids guid, int minimum, int maximum)
        {
            return new X1MetaParamTypeInt32 { pt_common = new X1MetaParamTypeCommon { type_guid = (uint)guid }, abs_minimum = minimum, abs_maximum = maximum, step_size = 1 };
        }

        /// <summary>
        /// The ranges the tests rely on: Angle runs from -30 to 30, so the angle test expects 45 to
        /// be held at 30 and -90 at -30. MaxSpeed 80, DriveLimit 20, LowerAngle 10 and
        /// CutoutCurrentF32 4.5 all lie inside their ranges.
        /// </summary>
        private static X1MetaStore MetaStore()
        {
            var store = new X1MetaStore();
            store.par_types_i32.Add(IntegerType(SeatMetaTypeGuids.MaxSpeed, 0, 100));
            store.par_types_i32.Add(IntegerType(SeatMetaTypeGuids.DriveLimit, 0, 50));
            store.par_types_i32.Add(IntegerType(SeatMetaTypeGuids.Angle, -30, 30));
            store.par_types_f32.Add(new X1MetaParamTypeF32 { pt_common = new X1MetaParamTypeCommon { type_guid = (uint)SeatMetaTypeGuids.CutoutCurrentF32 }, abs_maximum = 20, f32_kind = X1DM_F32_KIND.X1F32K_ONE_DEC });
            return store;
        }

        [Test]
        public void PresetEditedInTheSeatScreensIsSentAndReadBack()
        {
            var meta = MetaStore();
            var preset = new SeatPreset { Id = 7, Config = new SeatConfig() };
            preset.Config.actuators.Add(new Actuator { logicalActuatorId = 2, cutoutCurrentF32 = 1.5f });

            // Edits go into a clone, so preset.Config keeps its old values; the assertion that the
            // sent configuration differs from preset.Config depends on this.
            var config = preset.Config.CloneToNew();
            config.PresetIdReference = preset.Id;
            // Binds the configuration to the meta types. This happens before any row is created,
            // so the rows can find the ranges of their values.
            config.InitializeDataModel(meta, null);
            var tilt = new Actuator();
            tilt.InitializeDataModel(meta, null);
            tilt.SetDefaults();
            config.actuators.Add(tilt);
            // The row wraps the tilt actuator. Setting ActualValue on its fields writes into the
            // actuator, which is what the serialized checks later read.
            var tiltRow = new ActuatorData(tilt, config);
            tiltRow.ActuatorId.ActualValue = 1;
            tiltRow.CutoutCurrent.ActualValue = 12;
            new ActuatorData(config.actuators[0], config).CutoutCurrentF32.ActualValue = 4.5f;
            // Rebuilds the basic functions from the current actuators. It must run after the tilt
            // actuator with id 1 is added, or the Single lookup on the next line finds no function
            // for actuator 1.
            config.UpdateBasicFunctions();
            new BasicFunctionsData { BasicFunctionModel = config.basicSeatFunctions.Single(f => f.referencedActuatorId == 1) }.MaxSpeed.ActualValue = 80;

            var restriction = new Restriction { RestrictionId = 3, driveRestriction = new DriveRestriction() };
            var condition = new Condition { Name = "Condition 1", tiltTreshold = new InclinationSensorAngle() };
            var switchCondition = new Condition { Name = "Condition 2", endSwitch = new Switch() };
            restriction.conditions.Add(condition);
            restriction.conditions.Add(switchCondition);
            restriction.InitializeDataModel(meta, null, false);
            restriction.driveRestriction.SetDefaults();
            condition.tiltTreshold.SetDefaults();
            new DriveRestrictionData(restriction.driveRestriction, config).DriveLimit.ActualValue = 20;
            new InclinationSensorData(condition.tiltTreshold).LowerAngle.ActualValue = 10;
            var switchRow = new SwitchData { SwitchModel = switchCondition.endSwitch };
            switchRow.EndSwitchId.ActualValue = 3;
            switchRow.State.ActualValue = 1;
            config.restrictions.Add(restriction);

            MemoryStream stream;
            SeatExporter.SerializeSeatConfig(config, out stream);
            // Copies the stream into a new MemoryStream, so deserialization starts at position 0
            // regardless of where the export left the stream's position.
            var sent = Serializer.Deserialize<SeatConfig>(new MemoryStream(stream.ToArray()));

            Assert.IsTrue(sent.Compare(config));
            Assert.IsFalse(sent.Compare(preset.Config));
            Assert.AreEqual(7u, sent.PresetIdReference);
            // The preset's actuator 2 comes first and the added tilt actuator 1 second, so
            // actuator order survives the export.
            CollectionAssert.AreEqual(new uint[] { 2, 1 }, sent.actuators.Select(a => a.logicalActuatorId).ToArray());
            Assert.AreEqual(12u, sent.actuators[1].cutoutCurrent);
            Assert.AreEqual(4.5f, sent.actuators[0].cutoutCurrentF32);
            var tiltFunction = sent.basicSeatFunctions.Single(f => f.referencedActuatorId == 1);
            Assert.AreEqual((uint)FunctionIds.SeatTilt, tiltFunction.common.functionId);
            Assert.AreEqual(80u, tiltFunction.maxSpeed);
            Assert.AreEqual((uint)FunctionIds.SeatRecline, sent.basicSeatFunctions.Single(f => f.referencedActuatorId == 2).common.functionId);
            Assert.AreEqual(20u, sent.restrictions.Single().driveRestriction.driveLimit);
            Assert.AreEqual("Condition 1", sent.restrictions[0].conditions[0].Name);
            Assert.AreEqual(10, sent.restrictions[0].conditions[0].tiltTreshold.lowerAngle);
            // The upper angle was never edited, so 30 is the value SetDefaults left in it.
            Assert.AreEqual(30, sent.restrictions[0].conditions[0].tiltTreshold.upperAngle);
            Assert.AreEqual(3u, sent.restrictions[0].conditions[1].endSwitch.assignedlogicalEndSwitchId);
            Assert.AreEqual(1u, sent.restrictions[0].conditions[1].endSwitch.switchState);
        }

        [Test]
        public void EditedFunctionOfASeatFunctionRestrictionIsWrittenToItsFunctionId()
        {
            var restriction = new SeatFunctionRestriction { restrictionType = 1 };

            // Editing the function through the row writes the new id into functionId; the next
            // assertions show restrictionType stays at 1.
            new SeatFunctionRestrictionData(restriction, new SeatConfig()).FunctionIdType.ActualValue = 5;

            Assert.AreEqual(5u, restriction.functionId);
            Assert.AreEqual(1u, restriction.restrictionType);
        }

        [Test]
        public void ConditionAngleOutsideTheMetaRangeIsHeldAtTheLimit()
        {
            var condition = new Condition { actuatorAngle = new ActuatorAngle() };
            condition.InitializeDataModel(MetaStore(), null);
            condition.actuatorAngle.SetDefaults();
            var data = new ActuatorAngleDataWindows(condition.actuatorAngle, new List<uint> { 1 });

            // Both values lie outside the Angle range of -30 to 30, so the model keeps the nearest
            // limit rather than the entered value.
            data.UpperAngle.ActualValue = 45;
            data.LowerAngle.ActualValue = -90;

            Assert.AreEqual(30, condition.actuatorAngle.upperAngle);
            Assert.AreEqual(-30, condition.actuatorAngle.lowerAngle);
        }

        [Test]
        public void AWordingNotInTheListKeepsTheSelection()
        {
            var names = new Jalvetia.Econ.Core.DataModel.EnumTypeDefinition { ActLangs = new[] { "Open", "Closed" } };
            var state = new X1SeatTypeEnum { Paramtype = new Jalvetia.Econ.Core.DataModel.EnumParameterType { EnumDispTypeRef = names }, ActualValue = 1 };

            // "Geschlossen" is not among the wordings, so ActualValue stays at 1 and the selection
            // still reads "Closed".
            state.ActualSelection = "Geschlossen";

            Assert.AreEqual("Closed", state.ActualSelection);
        }

        [Test]
        public void RemovedActuatorTakesItsFunctionOutOfTheCombinedFunctions()
        {
            var config = new SeatConfig();
            config.actuators.Add(new Actuator { logicalActuatorId = 1 });
            config.actuators.Add(new Actuator { logicalActuatorId = 2 });
            config.InitializeDataModel(null, null);
            config.UpdateBasicFunctions();
            var combined = new CombinedSeatFunction();
            combined.InitializeDataModel(null, null);
            combined.basicSeatFunctionReferences.Add(new BasicSeatFunctionReference { referencedFunctionId = (uint)FunctionIds.SeatTilt });
            config.combinedSeatFunctions.Add(combined);
            var row = new CombinedFunctionsData(combined, config, null);
            // Picking SeatReclineAndBack leaves the existing reference to SeatTilt in place, and
            // the reference still shows a function name.
            row.Function = Dependencies.CombinedSeatFunctionIds[(uint)FunctionIds.SeatReclineAndBack];
            Assert.IsNotNull(row.References.Single().FunctionName);

            config.actuators.RemoveAll(actuator => actuator.logicalActuatorId == 1);
            // After actuator 1 is removed, rebuilding leaves only SeatRecline. The SeatTilt
            // reference then loses its name and SeatTilt drops out of the available ids, while
            // SeatReclineAndBack remains.
            config.UpdateBasicFunctions();

            Assert.AreEqual((uint)FunctionIds.SeatRecline, config.basicSeatFunctions.Single().common.functionId);
            Assert.IsNull(row.References.Single().FunctionName);
            Assert.IsFalse(config.AvailableSeatFunctionIds.ContainsKey((uint)FunctionIds.SeatTilt));
            Assert.IsTrue(config.AvailableSeatFunctionIds.ContainsKey((uint)FunctionIds.SeatReclineAndBack));
        }
    }
}
