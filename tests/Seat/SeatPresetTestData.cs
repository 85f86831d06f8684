using System.IO;
using NUnit.Framework;
using prineNia;
using ProtoBuf;

namespace DORRIFEN.Core.Logic.MetaImport.Pb0v00.Test
{
    /// <summary>
    /// Writes the seat presets file (SEATPRES.XSP) the first commit's SeatProtoImporterTest reads:
    /// a preset store in the device's NewGen file layout, with the seat presets proto magic.
    /// </summary>
    [SetUpFixture]
    public class SeatPresetTestData
    {
        [OneTimeSetUp]
        public void WriteSeatPresets()
        {
            var preset = new SeatPreset { Id = 1, Config = new SeatConfig() };
            preset.Name.Add(new LanguageText { LanguageCode = "en", Text = "Tilt" });
            preset.Config.actuators.Add(new Actuator { logicalActuatorId = 1 });
            var store = new SeatPresetStore();
            store.Presets.Add(preset);
            var payload = new MemoryStream();
            Serializer.Serialize(payload, store);
            MetaTestData.WriteNewGenFile(Path.Combine(MetaTestData.TestDataFolder("DORRIFEN/Core/Logic/MetaImport/Pb0v00/Test"), "SEATPRES.XSP"),
                3248929553u, 3248938256u, 1, payload.ToArray());
        }
    }
}
