using System.IO;
using NUnit.Framework;
using prineNia;
using ProtoBuf;

namespace DORRIFEN.Tests.Seat
{
    [TestFixture]
    public class SeatLegacyFormatTest
    {
        /// <summary>
        /// Unless the new format is forced, the seat configuration is written as its legacy clone:
        /// the modules of the hardware mapping stand in the legacy module list, and the edited
        /// configuration itself is left as it was.
        /// </summary>
        [Test]
        public void LegacyCloneCarriesTheMappedModulesAndLeavesTheConfigurationAlone()
        {
            var config = new SeatConfig();
            config.actuators.Add(new Actuator { logicalActuatorId = 1 });
            var assignment = new HardwareAssignment();
            var module = new Module { assignedModuleTypeId = 0x80010016u, assignedDeviceTypeId = 7 };
            module.actuatorBindings.Add(new ActuatorBinding { logicalActuatorId = 1 });
            assignment.requiredModules.Add(module);
            config.hwAssignments.Add(assignment);

            var legacy = config.CloneToLegacy();
            var stream = new MemoryStream();
            Serializer.Serialize(stream, legacy);
            var written = Serializer.Deserialize<SeatConfig>(new MemoryStream(stream.ToArray()));

            Assert.AreEqual(0x80010016u, written.moduleConfigLegacy.modules[0].assignedModuleTypeId);
            Assert.AreEqual(1u, written.moduleConfigLegacy.modules[0].actuatorBindings[0].logicalActuatorId);
            Assert.AreEqual(1, written.hwAssignments.Count);
            Assert.IsNull(config.moduleConfigLegacy);
        }
    }
}
