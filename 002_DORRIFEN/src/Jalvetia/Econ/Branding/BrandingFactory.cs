namespace Jalvetia.Econ.Branding
{
    /// <summary>
    /// The brand this build is made for, as its cloud domain code: the generic domain.
    /// </summary>
    public static class BrandingFactory
    {
        public static uint Type => 3;
    }
}
