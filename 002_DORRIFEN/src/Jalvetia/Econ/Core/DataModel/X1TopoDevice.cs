/*
 * Models one device of the X1 topology and converts it to and from the fixed-size device block of
 * an XPA file. The byte constructor walks the block by offset: the 8-byte id and state header, the
 * hardware block, then four version slots, each decoded by ReadSwVersion or ReadMinVersion.
 * ToByteArray uses the same offsets with the Write helpers on a zero-filled array, so reading what
 * it writes gives back the same values. Words use BitConverter's machine byte order, and text goes
 * through ReadText and WriteText.
 */
namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// A device of the X1 network topology with its version blocks
    /// </summary>
    public class X1TopoDevice
    {
        public X1TopoDevice()
        {
        }

        /// <summary>
        /// Copy constructor; the version blocks are shared with the source
        /// </summary>
        public X1TopoDevice(X1TopoDevice devCopy)
        {
            // A null source leaves every property at its default: node id 0, state 0 and all
            // version blocks null.
            if (devCopy != null)
            {
                NodeId = devCopy.NodeId;
                NodeState = devCopy.NodeState;
                HwVersion = devCopy.HwVersion;
                MainApplicationSwVersion = devCopy.MainApplicationSwVersion;
                MainApplicationToolSupportMinVersion = devCopy.MainApplicationToolSupportMinVersion;
                MainStMgrSwVersion = devCopy.MainStMgrSwVersion;
                XfpVersion = devCopy.XfpVersion;
            }
        }

        public byte NodeId { get; set; }

        public NodeState NodeState { get; set; }

        public X1HwVersionInfo HwVersion { get; set; }

        public X1SwVersionInfo MainApplicationSwVersion { get; set; }

        public X1MinVersionInfo MainApplicationToolSupportMinVersion { get; set; }

        public X1SwVersionInfo MainStMgrSwVersion { get; set; }

        public X1SwVersionInfo XfpVersion { get; set; }
    
        // The device block of an XPA file: node id and state (u32 each), the hardware version
        // (88 bytes: 4 reserved, seven u32, 12-byte date, 12-byte model number, 32-byte OEM text),
        // then four software versions (60 bytes each: four u32, 4-byte user id, 12-byte date,
        // 12-byte time, four u32). Text is UTF-8, NUL padded.
        private const int HwSize = 88;
        /// <summary>
        /// With these sizes the block is 8 + 88 + 4 * 60 = 336 bytes, and the software slots start
        /// at 96, 156, 216 and 276.
        /// </summary>
        private const int SwSize = 60;

        /// <summary>
        /// Reads a device from the data of its block, as ToByteArray writes it.
        /// </summary>
        public X1TopoDevice(byte[] aRawBlock)
        {
            int offset = 0;
            // The node id is held in a full u32 word and the cast keeps only its low byte, so a
            // word of 0x102 reads as 2.
            NodeId = (byte)System.BitConverter.ToUInt32(aRawBlock, offset);
            // The word is cast to NodeState without checking that it names a defined member.
            NodeState = (NodeState)System.BitConverter.ToUInt32(aRawBlock, offset + 4);
            offset += 8;
            // Bytes offset + 0 to + 3 are the reserved word; they are skipped here and left zero
            // by ToByteArray.
            HwVersion = new X1HwVersionInfo
            {
                DeviceTypeGuid = System.BitConverter.ToUInt32(aRawBlock, offset + 4),
                MajorVer = System.BitConverter.ToUInt32(aRawBlock, offset + 8),
                MinorVer = System.BitConverter.ToUInt32(aRawBlock, offset + 12),
                SerialNumber = System.BitConverter.ToUInt32(aRawBlock, offset + 16),
                EcnNumber = System.BitConverter.ToUInt32(aRawBlock, offset + 20),
                HwModifier = System.BitConverter.ToUInt32(aRawBlock, offset + 24),
                DeviceNameTextGuid = System.BitConverter.ToUInt32(aRawBlock, offset + 28),
                ManufacturingDate = ReadText(aRawBlock, offset + 32, 12),
                ModelNumber = ReadText(aRawBlock, offset + 44, 12),
                OemInformation = ReadText(aRawBlock, offset + 56, 32)
            };
            offset += HwSize;
            // The slots are read at fixed multiples of SwSize rather than by advancing offset, so
            // their order here must match the Write calls in ToByteArray.
            MainApplicationSwVersion = ReadSwVersion(aRawBlock, offset);
            // The second slot holds the tool minimum versions rather than a software version, so
            // it is decoded by ReadMinVersion.
            MainApplicationToolSupportMinVersion = ReadMinVersion(aRawBlock, offset + SwSize);
            MainStMgrSwVersion = ReadSwVersion(aRawBlock, offset + 2 * SwSize);
            XfpVersion = ReadSwVersion(aRawBlock, offset + 3 * SwSize);
        }

        /// <summary>
        /// The data of the device block (without block header); missing versions are written as 0.
        /// </summary>
        public byte[] ToByteArray()
        {
            // The new array is all zero, which gives the NUL padding of text fields and the zero
            // content of null blocks and of the reserved word.
            var data = new byte[8 + HwSize + 4 * SwSize];
            WriteUInt(data, 0, NodeId);
            WriteUInt(data, 4, (uint)NodeState);
            // A null hardware version is written with the default values of a new X1HwVersionInfo.
            var hw = HwVersion ?? new X1HwVersionInfo();
            int offset = 8;
            WriteUInt(data, offset + 4, hw.DeviceTypeGuid);
            WriteUInt(data, offset + 8, hw.MajorVer);
            WriteUInt(data, offset + 12, hw.MinorVer);
            WriteUInt(data, offset + 16, hw.SerialNumber);
            WriteUInt(data, offset + 20, hw.EcnNumber);
            WriteUInt(data, offset + 24, hw.HwModifier);
            WriteUInt(data, offset + 28, hw.DeviceNameTextGuid);
            WriteText(data, offset + 32, 12, hw.ManufacturingDate);
            WriteText(data, offset + 44, 12, hw.ModelNumber);
            WriteText(data, offset + 56, 32, hw.OemInformation);
            offset += HwSize;
            // A null software or minimum version leaves its 60-byte slot all zero, through the
            // null checks in the Write helpers.
            WriteSwVersion(data, offset, MainApplicationSwVersion);
            WriteMinVersion(data, offset + SwSize, MainApplicationToolSupportMinVersion);
            WriteSwVersion(data, offset + 2 * SwSize, MainStMgrSwVersion);
            WriteSwVersion(data, offset + 3 * SwSize, XfpVersion);
            return data;
        }

        private static X1SwVersionInfo ReadSwVersion(byte[] raw, int offset)
        {
            return new X1SwVersionInfo
            {
                Major = System.BitConverter.ToUInt32(raw, offset),
                Minor = System.BitConverter.ToUInt32(raw, offset + 4),
                Release = System.BitConverter.ToUInt32(raw, offset + 8),
                Build = System.BitConverter.ToUInt32(raw, offset + 12),
                UserId = ReadText(raw, offset + 16, 4).ToCharArray(),
                BuildDate = ReadText(raw, offset + 20, 12),
                BuildTime = ReadText(raw, offset + 32, 12),
                IdentifierFlags = System.BitConverter.ToUInt32(raw, offset + 44),
                SvnRev = System.BitConverter.ToUInt32(raw, offset + 48),
                SvnFlags = System.BitConverter.ToUInt32(raw, offset + 52),
                SwGuid = System.BitConverter.ToUInt32(raw, offset + 56)
            };
        }

        // the tool minimum versions take the first 8 words of their version slot
        private static X1MinVersionInfo ReadMinVersion(byte[] raw, int offset)
        {
            // Word i is the signed 32-bit value at offset + 4 * i, so Word(7) reads bytes 28 to 31
            // of the slot.
            int Word(int i) => System.BitConverter.ToInt32(raw, offset + 4 * i);
            return new X1MinVersionInfo
            {
                DorriFen_Major = Word(0), DorriFen_Minor = Word(1), Econi_Major = Word(2), Econi_Minor = Word(3),
                EconA_Major = Word(4), EconA_Minor = Word(5), Hhp1313_Major = Word(6), Hhp1313_Minor = Word(7)
            };
        }

        private static void WriteMinVersion(byte[] data, int offset, X1MinVersionInfo min)
        {
            if (min == null)
            {
                return;
            }
            // The word order here must stay the same as in ReadMinVersion, and the 28 bytes after
            // the eighth word stay zero.
            int[] words = { min.DorriFen_Major, min.DorriFen_Minor, min.Econi_Major, min.Econi_Minor, min.EconA_Major, min.EconA_Minor, min.Hhp1313_Major, min.Hhp1313_Minor };
            for (int i = 0; i < words.Length; i++)
            {
                // The cast to uint keeps the bit pattern, so -1 is written as 0xFFFFFFFF and reads
                // back as -1 through ToInt32.
                WriteUInt(data, offset + 4 * i, (uint)words[i]);
            }
        }

        private static void WriteSwVersion(byte[] data, int offset, X1SwVersionInfo sw)
        {
            if (sw == null)
            {
                return;
            }
            WriteUInt(data, offset, sw.Major);
            WriteUInt(data, offset + 4, sw.Minor);
            WriteUInt(data, offset + 8, sw.Release);
            WriteUInt(data, offset + 12, sw.Build);
            // The user id is a char array; a null array is written as an empty field, and only its
            // first 4 UTF-8 bytes fit.
            WriteText(data, offset + 16, 4, sw.UserId == null ? null : new string(sw.UserId));
            WriteText(data, offset + 20, 12, sw.BuildDate);
            WriteText(data, offset + 32, 12, sw.BuildTime);
            WriteUInt(data, offset + 44, sw.IdentifierFlags);
            WriteUInt(data, offset + 48, sw.SvnRev);
            WriteUInt(data, offset + 52, sw.SvnFlags);
            WriteUInt(data, offset + 56, sw.SwGuid);
        }

        private static string ReadText(byte[] raw, int offset, int length)
        {
            // Decodes the whole fixed field and trims only trailing NULs, so a 12-byte field
            // holding "AB" and ten zero bytes gives "AB".
            return System.Text.Encoding.UTF8.GetString(raw, offset, length).TrimEnd('\0');
        }

        private static void WriteText(byte[] data, int offset, int length, string text)
        {
            // A null text counts as empty and leaves the field zero.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text ?? string.Empty);
            // Only as many bytes as fit are copied: a 40-byte OEM text keeps its first 32 bytes,
            // and a shorter text leaves the rest of the field zero.
            System.Buffer.BlockCopy(bytes, 0, data, offset, System.Math.Min(bytes.Length, length));
        }

        private static void WriteUInt(byte[] data, int offset, uint value)
        {
            // Copies the value's four bytes in BitConverter's machine order, the same order the
            // ToUInt32 reads expect.
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(value), 0, data, offset, 4);
        }
    }
}
