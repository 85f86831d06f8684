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
        FourDecimals,

        // The same values under the names other callers use.
        Absolute = Full,
        Integer = NoDecimals,
        SingleDigit = OneDecimal,
        TwoDigit = TwoDecimals,
        ThreeDigit = ThreeDecimals,
        FourDigit = FourDecimals,
        PfloatIf1 = OneDecimal,
        PfloatIf2 = TwoDecimals,
        PfloatIf3 = ThreeDecimals,
        PfloatIf4 = FourDecimals,

        /// <summary>
        /// Scale of a monitor value that is no float: shown as it is (no meta type gives it)
        /// </summary>
        XPA_PARAM_FLOAT32_AMP_HOUR = 7
    }
}
