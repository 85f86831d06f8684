/*
 * Plain holder pairing a uint key with a byte array value.
 */
namespace Jalvetia.Econ.Core.Comm.Monitors
{
    public class KeyValueObject
    {
        public uint Key;
        public byte[] Value;
    }
}
