/*
 * Checks that edits made through the ESM data context reach the mapping list it was given and
 * survive a protobuf export and read-back. MakeContext builds one switch for every switch position
 * key, each tied to the same device guid, plus an extra switch 5 with no device and two
 * ESM-enabled functions, 10 and 11.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using belviVel;
using jalvetia.x1meta;
using Jalvetia.Econ.Core.DataModel.Mio;
using Jalvetia.Econ.Core.Logic.MetaExport;
using NUnit.Framework;

namespace DORRIFEN.Tests.Mio
{
    [TestFixture]
    public class MioMappingTest
    {
        private static EsmSupportDataContext MakeContext(List<MappedIo> mapping)
        {
            var switches = new ObservableCollection<SwitchDefinition>();
            foreach (uint guid in MioTools.SwitchPosition.Keys)
            {
                var definition = new SwitchDefinition { Guid = guid };
                definition.DeviceGuids.Add(2147549215);
                switches.Add(definition);
            }
            switches.Add(new SwitchDefinition { Guid = 5 });
            return new EsmSupportDataContext
            {
                MioSwitchData = switches,
                MioFunctionData = new ObservableCollection<FunctionDefinition>
                {
                    new FunctionDefinition { Guid = 10, EsmEnabled = 1 },
                    new FunctionDefinition { Guid = 11, EsmEnabled = 1 }
                },
                MioMappedIoConfig = mapping
            };
        }

        [Test]
        public void EditedMappingIsExportedAndReadBack()
        {
            var config = new MappedIoConfig();
            config.mappedIo.Add(new MappedIo { inputId = 5, outputID = 11 });
            config.mappedIo.Add(new MappedIo { inputId = 2161311845, outputID = 11 });
            var context = MakeContext(config.mappedIo);

            // Of the two starting entries only one shows in the non-ESM list. Assigning
            // FunctionPos0 adds a position entry for function 10, and the non-ESM list is replaced
            // by one entry mapping switch 5 to function 10.
            Assert.AreEqual(11u, context.MioMappingDataNoEsm.Single().FunctionGuid);
            context.FunctionPos0 = context.MioFunctionData[0];
            context.MioMappingDataNoEsm.Clear();
            context.MioMappingDataNoEsm.Add(new MappedIo { SwitchReference = context.MioSwitchData.Last(), FunctionReference = context.MioFunctionData[0] });
            context.CleanUp();

            MemoryStream stream;
            MioMappingExporter.SerializeMioMapping(config, out stream);
            var readBack = ProtoBuf.Serializer.Deserialize<MappedIoConfig>(new MemoryStream(stream.ToArray()));

            // The export of config must hold these edits: 2161311843>10 from FunctionPos0, the
            // untouched 2161311845>11, and 5>10 from the replaced entry. Sorting makes the
            // comparison independent of list order.
            var pairs = readBack.mappedIo.Select(io => io.inputId + ">" + io.outputID).OrderBy(s => s).ToList();
            CollectionAssert.AreEqual(new[] { "2161311843>10", "2161311845>11", "5>10" }, pairs);
            // A context built from the read-back list finds function 11 again at position 1.
            Assert.AreEqual(11u, MakeContext(readBack.mappedIo).FunctionPos1.Guid);
        }
    }
}
