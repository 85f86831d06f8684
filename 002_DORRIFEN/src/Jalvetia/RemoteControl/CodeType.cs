namespace Jalvetia.RemoteControl
{
    /// <summary>
    /// RC5 and RC6 carry the same numbers as IrCodeType, so a cast between the two keeps them.
    /// </summary>
    public enum CodeType
    {
        Unknown = 0,
        RC5 = 5,
        RC6 = 6
    }
}
