/*
 * Holds the uint magic numbers that identify meta, text, menu, seat-preset, monitor and
 * system-function data. Versioned kinds are enums and the rest are constants.
 */
namespace Jalvetia.Econ.Core.Logic
{
    public static class Magic
    {
        public enum MetaMagic : uint
        {
            /// <summary>
            /// Every value here exceeds int.MaxValue, so the enums need the uint base type and the
            /// constants are uint.
            /// </summary>
            MetaMagicV0 = 3248929537,
            /// <summary>
            /// Each V1 value is 16 above its V0 counterpart; the same step holds in ProtoMetaMagic
            /// and TextMagic.
            /// </summary>
            MetaMagicV1 = 3248929553
        }
        public enum ProtoMetaMagic : uint
        {
            ProtoMetaMagicV0 = 3248942336,
            ProtoMetaMagicV1 = 3248942352           
        }
        public enum TextMagic : uint
        {
            TextMagicV0 = 3248929538,
            TextMagicV1 = 3248929554
        }
        public const uint MenuMagic = 3248929555;
        public const uint ProtoMenuMagic = 3248942848;

        public const uint ProtoTextsMagic = 3249345301;
        public const uint SeatPresetsMagic = 3248938256;

        // Device monitor meta data
        public const uint MonitorMetaMagic = 3248933681;
        public const uint MonitorProtoMetaMagic = 3248934148;
        public const uint MonitorMenuMagic = 3265706771;
        public const uint MonitorProtoMenuMagic = 3265720064;

        // System functions
        public const uint SystemFunctionsMagic = 3349597240;

        // System functions internal values
        public const uint SystemFunctionInternalMagic = 3349597232;
    }
}
