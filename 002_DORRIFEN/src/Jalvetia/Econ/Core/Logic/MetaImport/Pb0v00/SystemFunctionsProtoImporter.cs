/*
 * Reads a system-function definition from a meta file stream. It checks the leading file magic,
 * unpacks the body through LoadProtoBufFile and deserializes the result with protobuf-net.
 */
namespace Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00
{
    using System;
    using System.IO;

    using jalvetia.systemfunctions;

    using ProtoBuf;

    public class SystemFunctionsProtoImporter
    {
        public static SystemFunctionData DoDeserializeSystemFunctionProtoFile(MemoryStream aStream)
        {
            SystemFunctionData retValue = null;
            byte[] buffer = new byte[4];
            if (aStream != null)
            {
                // Rewinds so that the file magic is read from the start, wherever the caller left
                // the stream.
                aStream.Position = 0;
                aStream.Read(buffer, 0, 4);
                // A different leading word, or a null stream, yields null rather than an
                // exception.
                if (BitConverter.ToUInt32(buffer, 0) == 3349597240)
                {
                    uint magic;
                    uint updNum;
                    buffer = LoadProtoBufFile.DoLoadNewGenFile(aStream, out magic, out updNum);
                    if (magic != 3349597232)
                    {
                        throw new ArgumentException("proto-magic field invalid!");
                    }
                    retValue = Serializer.Deserialize<SystemFunctionData>(new MemoryStream(buffer, false));
                }
            }
            return retValue;
        }
    }
}
