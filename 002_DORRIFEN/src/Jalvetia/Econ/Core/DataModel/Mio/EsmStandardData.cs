namespace Jalvetia.Econ.Core.DataModel.Mio
{
    /// <summary>
    /// The fixed layout of the expansion switch module: eight switch slots a page, and the page
    /// modes. In the two double-function modes the first slot of each half page (left) or the
    /// last (right) carries the static and throttle functions that switch between the pages.
    /// </summary>
    public static class EsmStandardData
    {
        public const int NumberOfIosPerPage = 8;

        public const uint DoubleFunctionNone = 0;

        public const uint DoubleFunctionLeft = 1;

        public const uint DoubleFunctionRight = 2;

        public const uint StaticFunctionGuid = 2213609557;

        public const uint ThrottleFunctionGuid = 2213609548;
    }
}
