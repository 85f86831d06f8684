namespace Jalvetia.RemoteControl
{
    /// <summary>
    /// RC5 and RC6 carry the same numbers as IrCodeType, so a cast between the two keeps them.
    /// </summary>
    public enum CodeType
    {
        Unknown = 0,
        /// <summary>
        /// A code the X1 stores as IRCT_STANDARD without a code type.
        /// </summary>
        Standard = 1,
        RC5 = 5,
        RC6 = 6
    }
}
