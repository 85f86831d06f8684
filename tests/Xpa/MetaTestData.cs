using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using galvitix.econ.Core.Utilities;
using Core.Logic.XPAHandler;
using Core.Logic.XPAHandler.Data;
using Core.Logic.XPAHandler.Logic;
using jalvetia.systemfunctions;
using jalvetia.x1meta;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using NUnit.Framework;
using ProtoBuf;

/// <summary>
/// Writes the device meta files the first commit's import tests read (TestData beside each test),
/// before any test runs: protobuf payloads in the device's "NewGen" file layout.
/// </summary>
[SetUpFixture]
public class MetaTestData
{
    [OneTimeSetUp]
    public void WriteMetaFiles()
    {
        var sysfunc = new SystemFunctionData();
        sysfunc.SystemFunctions.Add(new SystemFunction { Guid = 0x12345678 });
        sysfunc.SystemFunctions.Add(new SystemFunction { Guid = 0x12345679 });
        var payload = new MemoryStream();
        Serializer.Serialize(payload, sysfunc);
        WriteNewGenFile(Path.Combine(TestDataFolder("DORRIFEN/Core/Logic/MetaImport/Pb0v00/Test"), "sysfunc.xmd"),
            Magic.SystemFunctionsMagic, Magic.SystemFunctionInternalMagic, 1, payload.ToArray());

        WriteNewGenFile(Path.Combine(TestDataFolder("Core/Logic/MetaImport/Test"), "monitor.xmd"),
            Magic.MonitorMetaMagic, Magic.MonitorProtoMetaMagic, 1, Proto(MonitorMeta()));

        // Master.xpa and Compared.xpa (one value changed), written by the program's XPA writer.
        string xpaFolder = Path.GetFullPath(Path.Combine(TestDataFolder("DORRIFEN/Test"), ".."));
        WriteXpa(Path.Combine(xpaFolder, "Master.xpa"), 25.5f);
        WriteXpa(Path.Combine(xpaFolder, "Compared.xpa"), 30f);
    }

    /// <summary>
    /// A monitor meta with one float monitor value served by node 1 in a TPDO.
    /// </summary>
    internal static X1MetaStore MonitorMeta()
    {
        var store = new X1MetaStore { major_version = 0, minor_version = 4112 };
        store.fb_instances.Add(new X1MetaFuncBlkInstance { inst_guid = 0x100 });
        store.par_types_f32.Add(new X1MetaParamTypeF32
        {
            pt_common = new X1MetaParamTypeCommon
            {
                type_guid = 0x200,
                mon_attr = new X1MetaMonitorAttributes
                {
                    device_id = 1, object_type = MonitorObjectType.OBJECT_TYPE_TPDO, data_type = MonitorDataType.Data_Type_Float32,
                    data_size = 4, index = 0x2100, sub_index = 2, conversion_factor = 0.5f
                }
            },
            abs_maximum = 100
        });
        store.param_instances.Add(new X1MetaParamInstance { inst_guid = 0x300, ref_type_guid = 0x200, ref_fb_guid = 0x100 });
        return store;
    }

    /// <summary>
    /// A parameter meta with one block holding a float (0x30) and an int (0x31) parameter.
    /// </summary>
    internal static X1MetaStore ParameterMeta()
    {
        var store = new X1MetaStore { major_version = 0, minor_version = 4112 };
        store.fb_instances.Add(new X1MetaFuncBlkInstance { inst_guid = 0x10 });
        store.par_types_f32.Add(new X1MetaParamTypeF32 { pt_common = new X1MetaParamTypeCommon { type_guid = 0x20 }, abs_maximum = 100, step_size = 0.5f });
        store.par_types_i32.Add(new X1MetaParamTypeInt32 { pt_common = new X1MetaParamTypeCommon { type_guid = 0x21 }, abs_maximum = 100, step_size = 1 });
        store.param_instances.Add(new X1MetaParamInstance { inst_guid = 0x30, ref_type_guid = 0x20, ref_fb_guid = 0x10 });
        store.param_instances.Add(new X1MetaParamInstance { inst_guid = 0x31, ref_type_guid = 0x21, ref_fb_guid = 0x10 });
        return store;
    }

    private static void WriteXpa(string path, float floatValue)
    {
        ModelRoot model = FilePreloadContentProvider.GetMetaData(
            NewGenFile((uint)Magic.MetaMagic.MetaMagicV1, (uint)Magic.ProtoMetaMagic.ProtoMetaMagicV1, 1, Proto(ParameterMeta())), out _);
        ((Float32Parameter)model.GetParameterRef(0x30)).ActualValue = floatValue;
        ((Int32Parameter)model.GetParameterRef(0x31)).ActualValue = 7;
        ParameterValueDataContainer values;
        ParameterValueHandler.DuplicateRootModelToContainer(model, out values);

        var contents = new XpaContents
        {
            NetTopoDevs = new[] { new X1TopoDevice { NodeId = 1, HwVersion = new X1HwVersionInfo { SerialNumber = 42 } } },
            ParameterValueDataContainer = values,
            Version = "1.0.0"
        };
        new ParameterHandler("test").SaveXpaFile(contents, path);
        // The writer takes its streams from the shared provider: leave none behind for the tests.
        FilePreloadContentProvider.MetaDataStream = null;
    }

    /// <summary>
    /// The NewGen layout: file marker, then update no, generation, protobuf magic, reserved,
    /// crypto option (0), two reserved words, compressed length and CRC, raw length and CRC (all
    /// little-endian 32 bit), then the raw-deflate data.
    /// </summary>
    internal static void WriteNewGenFile(string path, uint fileMarker, uint protoMagic, uint updateNo, byte[] raw)
    {
        File.WriteAllBytes(path, NewGenFile(fileMarker, protoMagic, updateNo, raw));
    }

    internal static byte[] NewGenFile(uint fileMarker, uint protoMagic, uint updateNo, byte[] raw)
    {
        var compressed = new MemoryStream();
        using (var deflate = new DeflateStream(compressed, CompressionLevel.Optimal, true))
        {
            deflate.Write(raw, 0, raw.Length);
        }
        byte[] data = compressed.ToArray();
        uint[] words = { fileMarker, updateNo, 0, protoMagic, 0, 0, 0, 0, (uint)data.Length, Crc32.Compute(data), (uint)raw.Length, Crc32.Compute(raw) };
        var file = new MemoryStream();
        foreach (uint word in words)
        {
            file.Write(BitConverter.GetBytes(word), 0, 4);
        }
        file.Write(data, 0, data.Length);
        return file.ToArray();
    }

    internal static byte[] Proto<T>(T message)
    {
        var payload = new MemoryStream();
        Serializer.Serialize(payload, message);
        return payload.ToArray();
    }

    internal static string TestDataFolder(string testFolder, [CallerFilePath] string thisFile = "")
    {
        string folder = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "../../002_DORRIFEN/src", testFolder, "TestData"));
        Directory.CreateDirectory(folder);
        return folder;
    }
}
