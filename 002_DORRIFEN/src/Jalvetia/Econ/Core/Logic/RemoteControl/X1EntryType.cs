namespace Jalvetia.Econ.Core.Logic.RemoteControl
{
    /// <summary>
    /// Codes identifying the input that produced an entry.
    /// </summary>
    public class X1EntryType
    {
        public const int NotSet = 0x00;
        /// <summary>
        /// Menu Button, bottom left
        /// </summary>
        public const int Menu = 0x09;
        /// <summary>
        /// Back out Button, top left
        /// </summary>
        public const int Button6 = 0x14;
        /// <summary>
        /// Given in decimal, unlike the hexadecimal values above.
        /// </summary>
        public const int Remote = 21;
        public const int FunctionRemote = 22;
    }
}
