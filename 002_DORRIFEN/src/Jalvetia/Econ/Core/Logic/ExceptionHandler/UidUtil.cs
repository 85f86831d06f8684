using galvitix.econ.Core.Uid;
using Jalvetia.Econ.Core.Comm.Monitors;

namespace Jalvetia.Econ.Core.Logic.ExceptionHandler
{
    /// <summary>
    /// Tells the kind of an error-history uid from its uid type (bits 16 to 30), one of the
    /// UIDT_EH_* severities.
    /// </summary>
    public static class UidUtil
    {
        public static bool UidIsEhAnomaly(uint uid) => IsType(uid, UidTypes.UIDT_EH_ANOMALY);

        public static bool UidIsEhDefect(uint uid) => IsType(uid, UidTypes.UIDT_EH_DEFECT);

        public static bool UidIsEhError(uint uid) => IsType(uid, UidTypes.UIDT_EH_ERROR);

        public static bool UidIsEhFault(uint uid) => IsType(uid, UidTypes.UIDT_EH_FAULT);

        public static bool UidIsEhFailure(uint uid) => IsType(uid, UidTypes.UIDT_EH_FAILURE);

        private static bool IsType(uint uid, UidTypes type) => CanHelper.GetUidType(uid) == (uint)type;
    }
}
