namespace Jalvetia.Econ.Core.DataModel
{
    public enum Float32Kind
    {
        /// <summary>
        /// Undefined is 0; the remaining members give the number of decimals shown.
        /// </summary>
        Undefined,
        Full,
        NoDecimals,
        OneDecimal,
        TwoDecimals,
        ThreeDecimals,
        FourDecimals
    }
}
