using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using galvitix.econ.Core.Utilities;
using jalvetia.systemfunctions;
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
    }

    /// <summary>
    /// The NewGen layout: file marker, then update no, generation, protobuf magic, reserved,
    /// crypto option (0), two reserved words, compressed length and CRC, raw length and CRC (all
    /// little-endian 32 bit), then the raw-deflate data.
    /// </summary>
    internal static void WriteNewGenFile(string path, uint fileMarker, uint protoMagic, uint updateNo, byte[] raw)
    {
        var compressed = new MemoryStream();
        using (var deflate = new DeflateStream(compressed, CompressionLevel.Optimal, true))
        {
            deflate.Write(raw, 0, raw.Length);
        }
        byte[] data = compressed.ToArray();
        uint[] words = { fileMarker, updateNo, 0, protoMagic, 0, 0, 0, 0, (uint)data.Length, Crc32.Compute(data), (uint)raw.Length, Crc32.Compute(raw) };
        using (var file = File.Create(path))
        {
            foreach (uint word in words)
            {
                file.Write(BitConverter.GetBytes(word), 0, 4);
            }
            file.Write(data, 0, data.Length);
        }
    }

    internal static string TestDataFolder(string testFolder, [CallerFilePath] string thisFile = "")
    {
        string folder = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "../../002_DORRIFEN/src", testFolder, "TestData"));
        Directory.CreateDirectory(folder);
        return folder;
    }
}
