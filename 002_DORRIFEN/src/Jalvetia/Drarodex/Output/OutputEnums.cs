/*
 * Defines uint-backed enumerations for start-manager objects and states, startup sources, wake-up
 * types, tilt angles, pressure commands, voltage divider, weight and yes/no choices. Each member
 * has an explicit hexadecimal value starting at zero, so its number does not depend on its
 * position in the list. Because default(T) is zero for an enum, an unset field takes the zero
 * member of its type.
 */
namespace Jalvetia.Drarodex.Output
{
    /// <summary>
    /// A field of this type left at default reads as EE_STARTMANAGER_OBJECT_UNKNOWN; the named
    /// objects run from 1 to 5.
    /// </summary>
    public enum EStartmanagerObject : uint
    {
        EE_STARTMANAGER_OBJECT_UNKNOWN = 0X00000000,
        EE_STARTMANAGER_OBJECT_STATUS = 0X00000001,
        EE_STARTMANAGER_OBJECT_COMMAND = 0X00000002,
        EE_STARTMANAGER_OBJECT_DATA = 0X00000003,
        EE_STARTMANAGER_OBJECT_DATASIZE = 0X00000004,
        EE_STARTMANAGER_OBJECT_TRANSFER_BLOCKSIZE = 0X00000005,
    }

    /// <summary>
    /// Values run without gaps from 0 to 0x0A, so EE_STARTMANAGER_STATE_ABORTED is 5 and
    /// EE_STARTMANAGER_STATE_APP_BUFFER_READY is 10; casting a uint outside that range gives an
    /// unnamed value rather than an error.
    /// </summary>
    public enum EStartmanagerState : uint
    {
        EE_STARTMANAGER_STATE_UNKNOWN = 0X00000000,
        EE_STARTMANAGER_STATE_IDLE = 0X00000001,
        EE_STARTMANAGER_STATE_DOWNLOAD = 0X00000002,
        EE_STARTMANAGER_STATE_CRC_CHECK = 0X00000003,
        EE_STARTMANAGER_STATE_FINISHED = 0X00000004,
        EE_STARTMANAGER_STATE_ABORTED = 0X00000005,
        EE_STARTMANAGER_STATE_SKIP = 0X00000006,
        EE_STARTMANAGER_STATE_WAIT_BUFFER = 0X00000007,
        EE_STARTMANAGER_STATE_BUFFER_READY = 0X00000008,
        EE_STARTMANAGER_STATE_WAIT_APP_BUFFER = 0X00000009,
        EE_STARTMANAGER_STATE_APP_BUFFER_READY = 0X0000000A,
    }

    /// <summary>
    /// The highest member, EE_STARTUP_SOURCE_HCS_CHARGER, is 0x16, which is 22.
    /// </summary>
    public enum EStartupSource : uint
    {
        EE_STARTUP_SOURCE_UNKNOWN = 0X00000000,
        EE_STARTUP_SOURCE_KEYLINE = 0X00000001,
        EE_STARTUP_SOURCE_HCQ_SIDLEVER = 0X00000002,
        EE_STARTUP_SOURCE_HCQ_ONOFF_JACK = 0X00000003,
        EE_STARTUP_SOURCE_HCQ_MODE_JACK = 0X00000004,
        EE_STARTUP_SOURCE_HCQ_CHARGER = 0X00000005,
        EE_STARTUP_SOURCE_ADQ_ONOFF_BUTTON = 0X00000006,
        EE_STARTUP_SOURCE_ADQ_ONOFF_JACK = 0X00000007,
        EE_STARTUP_SOURCE_ADQ_MODE_JACK = 0X00000008,
        EE_STARTUP_SOURCE_ADQ_CHARGER = 0X00000009,
        EE_STARTUP_SOURCE_SCIM_MPI_P6_MODE_ONOFF = 0X0000000A,
        EE_STARTUP_SOURCE_SAJ_ONOFF_BUTTON = 0X0000000B,
        EE_STARTUP_SOURCE_SAJ_ONOFF_JACK = 0X0000000C,
        EE_STARTUP_SOURCE_SAJ_MODE_JACK = 0X0000000D,
        EE_STARTUP_SOURCE_AC_ONOFF_BUTTON = 0X0000000E,
        EE_STARTUP_SOURCE_AC_ONOFF_JACK = 0X0000000F,
        EE_STARTUP_SOURCE_AC_MODE_JACK = 0X00000010,
        EE_STARTUP_SOURCE_PB_CHARGER = 0X00000011,
        EE_STARTUP_SOURCE_LONG_ON = 0X00000012,
        EE_STARTUP_SOURCE_HCS_ONOFF_BUTTON = 0X00000013,
        EE_STARTUP_SOURCE_HCS_ONOFF_JACK = 0X00000014,
        EE_STARTUP_SOURCE_HCS_MODE_JACK = 0X00000015,
        EE_STARTUP_SOURCE_HCS_CHARGER = 0X00000016,
    }

    /// <summary>
    /// Members 1 to 4 have the same numbers and matching names as ESystemWakeUpType, so a cast
    /// between the two types keeps LEFT as LEFT; only the zero members are named differently.
    /// </summary>
    public enum ESystemWakeUpHcSajType : uint
    {
        EE_SWUHST_MODE = 0X00000000,
        EE_SWUHST_LEFT = 0X00000001,
        EE_SWUHST_RIGHT = 0X00000002,
        EE_SWUHST_LEFT_RIGHT_LEFT = 0X00000003,
        EE_SWUHST_RIGHT_LEFT_RIGHT = 0X00000004,
    }

    public enum ESystemWakeUpSnpType : uint
    {
        EE_SWUSNPT_LONG_PUFF = 0X00000000,
        EE_SWUSNPT_LONG_SIP = 0X00000001,
    }

    public enum ESystemWakeUpType : uint
    {
        EE_SWUT_D_SUB_MODE = 0X00000000,
        EE_SWUT_LEFT = 0X00000001,
        EE_SWUT_RIGHT = 0X00000002,
        EE_SWUT_LEFT_RIGHT_LEFT = 0X00000003,
        EE_SWUT_RIGHT_LEFT_RIGHT = 0X00000004,
    }

    /// <summary>
    /// The numbers are indexes, not degrees: EE_TAD_90_DEGREE is 2 and EE_TAD_MINUS_90_DEGREE is 1,
    /// so an angle in degrees must be mapped, not cast.
    /// </summary>
    public enum ETiltAngleDefinition : uint
    {
        EE_TAD_0_DEGREE = 0X00000000,
        EE_TAD_MINUS_90_DEGREE = 0X00000001,
        EE_TAD_90_DEGREE = 0X00000002,
        EE_TAD_180_DEGREE = 0X00000003,
    }

    /// <summary>
    /// Shares the EE_TAD_ prefix with ETiltAngleDefinition without conflict, since each enum's
    /// members are in their own scope.
    /// </summary>
    public enum ETiltAngleDirection : uint
    {
        EE_TAD_CLOCKWISE = 0X00000000,
        EE_TAD_COUNTERCLOCKWISE = 0X00000001,
    }

    public enum ETwoPressureCommandConfiguration : uint
    {
        EE_TPCC_SIP_CONTINUOUS = 0X00000000,
        EE_TPCC_PUFF_CONTINUOUS = 0X00000001,
        EE_TPCC_SIP_SHORT_CONTINUOUS = 0X00000002,
        EE_TPCC_PUFF_SHORT_CONTINUOUS = 0X00000003,
    }

    public enum EVoltageDivider : uint
    {
        EE_DISABLE_3_3V = 0X00000000,
        EE_ENABLE_12V = 0X00000001,
    }

    public enum EWeight : uint
    {
        EE_WEIGHT_LIGHT = 0X00000000,
        EE_WEIGHT_MIDDLE = 0X00000001,
        EE_WEIGHT_HEAVY = 0X00000002,
    }

    /// <summary>
    /// YesNo
    /// </summary>
    public enum EYesNo : uint
    {
        /// <summary>
        /// Being zero, EE_YN_NO is also the value of an unset field.
        /// </summary>
        EE_YN_NO = 0X00000000,
        EE_YN_YES = 0X00000001,
    }
}
