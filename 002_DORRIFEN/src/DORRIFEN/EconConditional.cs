namespace DORRIFEN
{
    /// <summary>
    /// The build variant, chosen by compilation symbols: CLOUD_DEVELOPER (factory build),
    /// CLOUD_DISABLED (build without cloud login, which checks for a web update at start),
    /// OEM, SIGNING_DISABLED and DEBUG. Without them this is the generic cloud build.
    /// </summary>
    public static class EconConditional
    {
#if CLOUD_DEVELOPER
        public static bool IsCloudModeDeveloper => true;
#else
        public static bool IsCloudModeDeveloper => false;
#endif

#if CLOUD_DISABLED
        public static bool IsCloudMode => false;
#else
        public static bool IsCloudMode => !IsCloudModeDeveloper;
#endif

#if OEM
        public static bool IsOemMode => true;
#else
        public static bool IsOemMode => false;
#endif

#if SIGNING_DISABLED
        public static bool IsSigningDisabled => true;
#else
        public static bool IsSigningDisabled => false;
#endif

#if DEBUG
        public static bool IsDebug => true;
#else
        public static bool IsDebug => false;
#endif
    }
}
