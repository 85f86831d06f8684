/*
 * Exposes one read-only static property per text of the seat configuration and remote access
 * screens. Each one reads its key from the ResourceManager of Localization.AppResources, in that
 * class's Culture. Nothing is cached: every property read does a fresh lookup, so a change of the
 * shared Culture shows on the next read. A key missing from the resources reads as null, which is
 * what ResourceManager.GetString returns for unknown names.
 */
using Localization = Jalvetia.Econ.Resource.Localization;

namespace ch.jalvetia.econ.Resx
{
    /// <summary>
    /// The texts used under this namespace (seat configuration, remote access). They are kept in
    /// the same AppResources.resx as Jalvetia.Econ.Resource.Localization.AppResources.
    /// </summary>
    public class AppResources
    {
        /// <summary>
        /// Internal so that code outside the assembly can't create instances; every member is
        /// static and an instance carries no state.
        /// </summary>
        internal AppResources()
        {
        }

        /// <summary>
        /// Shared lookup behind all properties; when Localization.AppResources.Culture is null,
        /// ResourceManager falls back to the thread's current UI culture.
        /// </summary>
        private static string Get(string name) => Localization.AppResources.ResourceManager.GetString(name, Localization.AppResources.Culture);

        /// <summary>
        /// Each property passes its key as a literal string, so renaming a property leaves the key
        /// it reads unchanged, and the key must match the resx entry exactly.
        /// </summary>
        public static string Module_AAM => Get("Module_AAM");
        public static string Module_AM1 => Get("Module_AM1");
        public static string Module_AM2 => Get("Module_AM2");
        public static string Module_LAM => Get("Module_LAM");
        public static string Msg_Connection_ClosedByServer => Get("Msg_Connection_ClosedByServer");
        public static string Msg_Connection_Lost => Get("Msg_Connection_Lost");
        public static string Msg_WrongChannelOrKey => Get("Msg_WrongChannelOrKey");
        /// <summary>
        /// SeatReclineAndAfp and Seat_ReclineAndAfp read two separate keys, so their texts can
        /// differ, and changing one entry leaves the other as it is.
        /// </summary>
        public static string SeatReclineAndAfp => Get("SeatReclineAndAfp");
        public static string Seat_Actuator_Restriction => Get("Seat_Actuator_Restriction");
        public static string Seat_AfpArticulationAndElevation => Get("Seat_AfpArticulationAndElevation");
        public static string Seat_Drive_Restriction => Get("Seat_Drive_Restriction");
        public static string Seat_ElevateDown => Get("Seat_ElevateDown");
        public static string Seat_ElevateUp => Get("Seat_ElevateUp");
        public static string Seat_Endswitch => Get("Seat_Endswitch");
        public static string Seat_LLegAndRLeg => Get("Seat_LLegAndRLeg");
        public static string Seat_ReclineAndAfp => Get("Seat_ReclineAndAfp");
        public static string Seat_ReclineAndBack => Get("Seat_ReclineAndBack");
        public static string Seat_ReclineAndBackAndAfp => Get("Seat_ReclineAndBackAndAfp");
        public static string Seat_ReclineAndBackAndLegs => Get("Seat_ReclineAndBackAndLegs");
        public static string Seat_ReclineAndLLegAndRLeg => Get("Seat_ReclineAndLLegAndRLeg");
        public static string Seat_ReclineAndLegs => Get("Seat_ReclineAndLegs");
        public static string Seat_SeatAfp => Get("Seat_SeatAfp");
        public static string Seat_SeatAfpArticulation => Get("Seat_SeatAfpArticulation");
        public static string Seat_SeatAfpElevation => Get("Seat_SeatAfpElevation");
        public static string Seat_SeatBack => Get("Seat_SeatBack");
        public static string Seat_SeatElevate => Get("Seat_SeatElevate");
        public static string Seat_SeatElevateScissors => Get("Seat_SeatElevateScissors");
        public static string Seat_SeatLeftLeg => Get("Seat_SeatLeftLeg");
        public static string Seat_SeatLegs => Get("Seat_SeatLegs");
        public static string Seat_SeatRecline => Get("Seat_SeatRecline");
        public static string Seat_SeatRightLeg => Get("Seat_SeatRightLeg");
        public static string Seat_SeatTilt => Get("Seat_SeatTilt");
        public static string Seat_SeatUser => Get("Seat_SeatUser");
        /// <summary>
        /// The doubled prefix is part of the key string too, so the resource entry must be spelled
        /// the same way for this text to be found.
        /// </summary>
        public static string Seat_Seat_Restriction => Get("Seat_Seat_Restriction");
        public static string Seat_SuspensionLock => Get("Seat_SuspensionLock");
        public static string Seat_TiltDown => Get("Seat_TiltDown");
        public static string Seat_UserFunction => Get("Seat_UserFunction");
        public static string Txt_Output => Get("Txt_Output");
    }
}
