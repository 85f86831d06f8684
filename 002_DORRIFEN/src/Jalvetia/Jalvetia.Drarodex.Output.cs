/*
 * Declares uint-based enums for access levels and modes, assigned directions, actuators, beep and
 * button types, deceleration, device commands and combinations, statuses and states, drive
 * notifications, encoders, time format, file transfer arguments, selection values and
 * configuration maps. The enums hold values only and carry no behaviour. Every member has an
 * explicit number, and several sets are sparse, gapped or declared out of numeric order. Code must
 * therefore use the listed values rather than assume a contiguous range or numbering by
 * declaration order.
 */
namespace Jalvetia
{
    namespace Drarodex
    {
        namespace Output
        {
            /// <summary>
            /// Access levels
            /// </summary>
            public enum EAccessLevel : uint
            {
                /// <summary>
                /// Values rise from EE_AL_USER at 0 to EE_AL_DEVELOPER at 15 with gaps, so levels
                /// can be ordered but a value such as 4 names no member. Casting 4 to this enum
                /// still succeeds, since a C# enum accepts any value of its base type.
                /// </summary>
                EE_AL_USER =  0,
                EE_AL_SERVICE = 3,
                EE_AL_DEALER = 6,
                EE_AL_SUBSIDIARY = 8,
                EE_AL_OEM = 10,
                EE_AL_FACTORY = 13,
                EE_AL_DEVELOPER = 15,
                // No level known (yet).
                UNKNOWN = 0xFF
            }

            public enum EAccessMode : uint {
                /// <summary>
                /// The primary modes run from 0x0000 to 0x0005, with Unknown at 0xFFFF. Every
                /// member after Unknown is an alias of one of them.
                /// </summary>
                EE_ACCESS_MODE_ALWAYS = 0x0000,
                EE_ACCESS_MODE_DRIVE_INHIBIT = 0x0001,
                EE_ACCESS_MODE_OUTPUT_INHIBIT = 0x0002,
                EE_ACCESS_MODE_CONFIGURABLE = 0x0003,
                EE_ACCESS_MODE_POWER_CYCLE_REQ = 0x0004,

                /// <summary>
                /// Programmer state for writing a whole configuration (factory/calibration); no
                /// meta file gives it to a parameter. Unknown: a mode no meta file gives.
                /// </summary>
                EE_ACCESS_MODE_PROGRAMMING = 0x0005,
                /// <summary>
                /// Unknown sits far from the other modes at 0xFFFF, so a range check over 0 to 5
                /// excludes it.
                /// </summary>
                Unknown = 0xFFFF,

                // The same values under the names other callers use.
                Always = EE_ACCESS_MODE_ALWAYS,
                /// <summary>
                /// Aliases share values, so a switch may name only one of them per case, and
                /// ToString on such a value may return any of the alias names.
                /// </summary>
                ACCESSMODE_ALWAYS = EE_ACCESS_MODE_ALWAYS,
                NORMAL = EE_ACCESS_MODE_ALWAYS,
                DriveInhibit = EE_ACCESS_MODE_DRIVE_INHIBIT,
                ACCESSMODE_DRIVE_INHIBIT = EE_ACCESS_MODE_DRIVE_INHIBIT,
                OutputInhibit = EE_ACCESS_MODE_OUTPUT_INHIBIT,
                ACCESSMODE_OUTPUT_INHIBIT = EE_ACCESS_MODE_OUTPUT_INHIBIT,
                CONFIGURABLE = EE_ACCESS_MODE_CONFIGURABLE,
                EConfigurable = EE_ACCESS_MODE_CONFIGURABLE,
                EE_ACCESSMODE_CONFIGURABLE = EE_ACCESS_MODE_CONFIGURABLE,
                PowerCycle = EE_ACCESS_MODE_POWER_CYCLE_REQ,
                ACCESSMODE_POWER_CYCLE = EE_ACCESS_MODE_POWER_CYCLE_REQ,
                EACCES_PROV_REQ_PWR_CYCLE = EE_ACCESS_MODE_POWER_CYCLE_REQ,
                Programming = EE_ACCESS_MODE_PROGRAMMING,
                PROGRAMMING = EE_ACCESS_MODE_PROGRAMMING,
                PROGRAM = EE_ACCESS_MODE_PROGRAMMING,
                ACCESSMODE_PROGRAMMING = EE_ACCESS_MODE_PROGRAMMING,
                /// <summary>
                /// EE_ACCESSMODE_FACTORY and ECalibration are aliases of the programming mode,
                /// value 5, not separate modes.
                /// </summary>
                EE_ACCESSMODE_FACTORY = EE_ACCESS_MODE_PROGRAMMING,
                ECalibration = EE_ACCESS_MODE_PROGRAMMING
            }
                        
            public enum EAssignedDirection : uint {
                /// <summary>
                /// EE_DIR_UNKNOWN is 0 and the directions start at 5, leaving 1 to 4 without a
                /// member.
                /// </summary>
                EE_DIR_UNKNOWN = 0x0000,
                /// <summary>
                /// Values 5 to 12 match EAssignedDirectionSelection member for member. For example,
                /// EE_DIR_TWELVE_THREE and EE_ADS_TWELVE_THREE are both 0x000A, so a cast between
                /// the two enums keeps the direction name.
                /// </summary>
                EE_DIR_SIX_THREE = 0x0005,
                EE_DIR_SIX_NINE = 0x0006,
                EE_DIR_NINE_SIX = 0x0007,
                EE_DIR_NINE_TWELVE = 0x0008,
                EE_DIR_TWELVE_NINE = 0x0009,
                EE_DIR_TWELVE_THREE = 0x000A,
                EE_DIR_THREE_TWELVE = 0x000B,
                EE_DIR_THREE_SIX = 0x000C
            }

            /// <summary>
            /// There is no unknown or zero member, so the default value 0 names no member of this
            /// enum.
            /// </summary>
            public enum EAssignedDirectionSelection : uint {
                EE_ADS_SIX_THREE = 0x0005,
                EE_ADS_SIX_NINE = 0x0006,
                EE_ADS_NINE_SIX = 0x0007,
                EE_ADS_NINE_TWELVE = 0x0008,
                EE_ADS_TWELVE_NINE = 0x0009,
                EE_ADS_TWELVE_THREE = 0x000A,
                EE_ADS_THREE_TWELVE = 0x000B,
                EE_ADS_THREE_SIX = 0x000C
            }
            
            public enum EBbcActuator : uint {
                /// <summary>
                /// Values are contiguous from 0 to 0x0015, so a check for value &lt;= 0x0015 covers
                /// every member.
                /// </summary>
                EE_BBC_ACTUATOR_UNKNOWN                             = 0x0000,
                EE_BBC_ACTUATOR_TILT                                = 0x0001,
                EE_BBC_ACTUATOR_RECLINE                             = 0x0002,
                EE_BBC_ACTUATOR_ELEVATE                             = 0x0003,
                EE_BBC_ACTUATOR_LEG_LEFT                            = 0x0004,
                EE_BBC_ACTUATOR_LEG_RIGHT                           = 0x0005,
                /// <summary>
                /// EE_BBC_ACTUATOR_LEGS is a value of its own, not a bitwise combination of the
                /// left and right legs: 4 | 5 gives 5, which is LEG_RIGHT.
                /// </summary>
                EE_BBC_ACTUATOR_LEGS                                = 0x0006,
                EE_BBC_ACTUATOR_BACK                                = 0x0007,
                EE_BBC_ACTUATOR_AFP_ELEVATION                       = 0x0008,
                EE_BBC_ACTUATOR_ELEVATE_SCISSORS_SECOND             = 0x0009,
                EE_BBC_ACTUATOR_AFP                                 = 0x000A,
                EE_BBC_ACTUATOR_AFP_ARTICULATION                    = 0x000B,
                /// <summary>
                /// CUSTOM_n has the value n + 11, so CUSTOM_1 is 0x000C and CUSTOM_10 is 0x0015.
                /// Code converting between a custom slot number and this enum must add or subtract
                /// 11.
                /// </summary>
                EE_BBC_ACTUATOR_CUSTOM_1                            = 0x000C,
                EE_BBC_ACTUATOR_CUSTOM_2                            = 0x000D,
                EE_BBC_ACTUATOR_CUSTOM_3                            = 0x000E,
                EE_BBC_ACTUATOR_CUSTOM_4                            = 0x000F,
                EE_BBC_ACTUATOR_CUSTOM_5                            = 0x0010,
                EE_BBC_ACTUATOR_CUSTOM_6                            = 0x0011,
                EE_BBC_ACTUATOR_CUSTOM_7                            = 0x0012,
                EE_BBC_ACTUATOR_CUSTOM_8                            = 0x0013,
                EE_BBC_ACTUATOR_CUSTOM_9                            = 0x0014,
                EE_BBC_ACTUATOR_CUSTOM_10                           = 0x0015
            }

            public enum EBeepType: uint {
                /// <summary>
                /// EE_BPT_DISABLED is 0, so a default-initialised field of this type starts as
                /// disabled.
                /// </summary>
                EE_BPT_DISABLED = 0x0000,
                EE_BPT_BASIC = 0x0001,
                EE_BPT_ADVANCED = 0x0002,
                EE_BPT_COMMAND = 0x0003
            }

            public enum EButtonType: uint {
                /// <summary>
                /// EE_BTNT_NO_BUTTON is 0, the default; the seven buttons take values 1 to 7.
                /// </summary>
                EE_BTNT_NO_BUTTON = 0,
                EE_BTNT_YES = 1,
                EE_BTNT_NO = 2,
                EE_BTNT_OK = 3,
                EE_BTNT_CANCEL = 4,
                EE_BTNT_ABORT = 5,
                EE_BTNT_RETRY = 6,
                EE_BTNT_IGNORE = 7
            }

            public enum EDecelType: uint {
                /// <summary>
                /// EE_DT_DECEL_STOP is 0 and so is the default of the three deceleration kinds.
                /// </summary>
                EE_DT_DECEL_STOP = 0x00000000,
                EE_DT_QUICK_STOP = 0x00000001,
                EE_DT_SPEED_REDUCE = 0x00000002
            }

            public enum EDeviceControlCommand : uint {
                /// <summary>
                /// EE_DEV_CMD_UNKNOWN is 0, so a default-initialised command is unknown rather than
                /// a real request; the commands run from 1 to 0x0B.
                /// </summary>
                EE_DEV_CMD_UNKNOWN = 0x00000000,
                EE_DEV_CMD_POWERDOWN = 0x00000001,
                EE_DEV_CMD_READ_ERROR_INFO = 0x00000002,
                EE_DEV_CMD_PD_SET_CONFIGURABLE = 0x00000003,
                EE_DEV_CMD_SOFTWAREUPDATE_REQUEST = 0x00000004,
                EE_DEV_CMD_SELFSOFTWAREUPDATE_REQUEST = 0x00000005,
                EE_DEV_CMD_SOFTWAREUPDATE_MODE = 0x00000006,
                EE_DEV_CMD_PREPARE_FOR_POWER_DOWN = 0x00000007,
                EE_DEV_CMD_PREPARE_FOR_SW_UPDATE = 0x00000008,
                EE_DEV_CMD_RESET_LSS_DATA = 0x00000009,
                /// <summary>
                /// Backlight off and on are adjacent values, 0x0A and 0x0B.
                /// </summary>
                EE_DEV_CMD_SWITCH_OFF_BACKLIGHT = 0x0000000A,
                EE_DEV_CMD_SWITCH_ON_BACKLIGHT = 0x0000000B,
            }

            public enum EDeviceCombination: uint
            {
                /// <summary>
                /// Zero means undefined; 1 to 8 are the named combinations.
                /// </summary>
                EE_DEVICE_COMBINATION_UNDEFINED = 0,
                EE_DEVICE_COMBINATION_PB_HCQ_AAM = 1,
                EE_DEVICE_COMBINATION_PB_HCQ_AC_AAM = 2,
                EE_DEVICE_COMBINATION_PB_HCQ_SCIM_AAM = 3,
                EE_DEVICE_COMBINATION_PB_HCQ_SCIM_AC_AAM = 4,
                /// <summary>
                /// Values 5 to 8 repeat the pattern of 1 to 4 with ADQ in place of HCQ and SAJ in
                /// place of SCIM; for example, 3 is PB_HCQ_SCIM_AAM and 7 is PB_ADQ_SAJ_AAM.
                /// </summary>
                EE_DEVICE_COMBINATION_PB_ADQ_AAM = 5,
                EE_DEVICE_COMBINATION_PB_ADQ_AC_AAM = 6,
                EE_DEVICE_COMBINATION_PB_ADQ_SAJ_AAM = 7,
                EE_DEVICE_COMBINATION_PB_ADQ_SAJ_AC_AAM = 8,
            }

            public enum EDeviceControlStatus : uint {
                EE_DEV_STAT_UNKNOWN = 0x00000000,
                EE_DEV_STAT_INIT = 0x00000001,
                /// <summary>
                /// Configurable and operating come in pairs for services (2, 3) and processes (5,
                /// 6), with terminating at 4 between the pairs.
                /// </summary>
                EE_DEV_STAT_SERVICES_CONFIGURABLE = 0x00000002,
                EE_DEV_STAT_SERVICES_OPERATING = 0x00000003,
                EE_DEV_STAT_TERMINATING = 0x00000004,
                EE_DEV_STAT_PROCESSES_CONFIGURABLE = 0x00000005,
                EE_DEV_STAT_PROCESSES_OPERATING = 0x00000006,
                EE_DEV_STAT_READY_FOR_POWER_DOWN = 0x00000007,
                EE_DEV_STAT_READY_FOR_SW_UPDATE = 0x00000008,
                EE_DEV_STAT_SW_UPDATE_MODE = 0x00000009,
                /// <summary>
                /// The three members named as errors sit last, at 0x0A to 0x0C.
                /// </summary>
                EE_DEV_STAT_ERROR_NO_SYSTEM = 0x0000000A,
                EE_DEV_STAT_ERROR = 0x0000000B,
                EE_DEV_STAT_COMMUNICATION_ERROR_STAT_UNKNOWN = 0x0000000C
            }

            public enum EDeviceState: uint
            {
                /// <summary>
                /// This numbering differs from NodeState: casting NodeState.Stopped, which is 4,
                /// gives EE_DEV_IND_PREOPERATIONAL here. A NodeState value must therefore be mapped
                /// by name rather than cast, and EE_DEV_IND_LSS_SWITCH_MODE at 7 has no NodeState
                /// counterpart.
                /// </summary>
                EE_DEV_IND_UNKNOWN = 0,
                EE_DEV_IND_INITIALISING = 1,
                EE_DEV_IND_STOPPED = 2,
                EE_DEV_IND_OPERATIONAL = 3,
                EE_DEV_IND_PREOPERATIONAL = 4,
                EE_DEV_IND_RESETAPPLICATION = 5,
                EE_DEV_IND_RESETCOMMUNICATION = 6,
                EE_DEV_IND_LSS_SWITCH_MODE = 7
            }

            public enum EDoubleCommand : uint {
                /// <summary>
                /// Zero disables; 1 and 2 enable the left or the right side.
                /// </summary>
                EE_DCMD_DISABLE = 0,
                EE_DCMD_ENABLE_LEFT = 1,
                EE_DCMD_ENABLE_RIGHT = 2
            }

            public enum EDriveNotificationCommand: uint {
                EE_DRV_UNKNOWN = 0x0000,
                /// <summary>
                /// Inhibit takes 1 and 2 and rescue takes 3 and 4, each as an enable and disable
                /// pair; the wait and error notifications follow from 5 to 8.
                /// </summary>
                EE_DRV_ENABLE_INHIBIT = 0x0001,
                EE_DRV_DISABLE_INHIBIT = 0x0002,
                EE_DRV_ENABLE_RESCUE = 0x0003,
                EE_DRV_DISABLE_RESCUE = 0x0004,
                EE_DRV_RESCUE_WAIT_NEUTRAL = 0x0005,
                EE_DRV_STOP_WAIT_NEUTRAL = 0x0006,
                EE_DRV_ENCODER_ERROR = 0x0007,
                EE_DRV_EMERGENCY_STOP = 0X0008
            }

            public enum EDriveSupportTechnology: uint {
                /// <summary>
                /// EE_DST_NONE is 0, and caster sensors and gyroscope are the distinct values 1 and
                /// 2. The enum has no Flags attribute, and 1 | 2 = 3 names no member, so both
                /// cannot be combined in one value.
                /// </summary>
                EE_DST_NONE = 0x00000000,
                EE_DST_CASTER_SENSORS = 0x00000001,
                EE_DST_GYROSCOPE = 0x00000002
            }

            public enum EEnableDisable: uint {
                /// <summary>
                /// 0 is disabled and 1 is enabled, which is also the order in which a bool converts
                /// to 0 or 1.
                /// </summary>
                EE_ENADIS_DISABLED = 0,
                EE_ENADIS_ENABLED = 1
            }

            public enum EEncoder: uint {
                /// <summary>
                /// EE_ENCODER_CONNECTED is 0, so a default value reads as connected rather than as
                /// a fault.
                /// </summary>
                EE_ENCODER_CONNECTED = 0x00000000,
                EE_ENCODER_DISCONNECTED = 0x00000001,
                EE_ENCODER_OVERCURRENT = 0x00000002
            }

            public enum EEx1TimeFormat : uint {
                /// <summary>
                /// EE_12H is 0 and therefore the default format.
                /// </summary>
                EE_12H = 0x00000000,
                EE_24H = 0x00000001
            }

            public enum EFiletransferArgument: uint {
                /// <summary>
                /// 1 to 3 are R, W and A and 4 to 6 are their PLUS forms. 7 and 8 select file or
                /// directory, and 9 to 11 are the find first, next and close steps.
                /// </summary>
                EE_FILETRANSFER_ARGUMENT_UNKNOWN = 0,
                EE_FILETRANSFER_ARGUMENT_R = 1,
                EE_FILETRANSFER_ARGUMENT_W = 2,
                EE_FILETRANSFER_ARGUMENT_A = 3,
                EE_FILETRANSFER_ARGUMENT_R_PLUS = 4,
                EE_FILETRANSFER_ARGUMENT_W_PLUS = 5,
                EE_FILETRANSFER_ARGUMENT_A_PLUS = 6,
                EE_FILETRANSFER_ARGUMENT_FILE = 7,
                EE_FILETRANSFER_ARGUMENT_DIRECTORY = 8,
                EE_FILETRANSFER_ARGUMENT_FIND_FIRST = 9,
                EE_FILETRANSFER_ARGUMENT_FIND_NEXT = 10,
                EE_FILETRANSFER_ARGUMENT_FIND_CLOSE = 11
            }

            public enum EClickToPhoneSelect : uint {
                /// <summary>
                /// EE_SWITCH is 0 and therefore the default selection.
                /// </summary>
                EE_SWITCH = 0,
                EE_MODE = 1,
                EE_DOUBLE_LEFT = 2,
                EE_DOUBLE_RIGHT = 3,
                EE_KEYS = 4
            }
            public enum EConfigruationRequestDummyforDefaultConfigurationMap : uint {
                /// <summary>
                /// Members are declared out of numeric order and skip 3: NO5_AD is listed first but
                /// is 5. Each value equals the matching EE_CONFIGURATION_MAP_NOn of
                /// EConfigurationRequest, so NO1_HC casts to EE_CONFIGURATION_MAP_NO1.
                /// </summary>
                EE_CONFIGURATION_MAP_NO5_AD = 5,
                EE_CONFIGURATION_MAP_NO1_HC = 1,
                EE_CONFIGURATION_MAP_NO2_SCIM = 2,
                EE_CONFIGURATION_MAP_NO4_SAJ = 4,
                EE_CONFIGURATION_MAP_NO6_SPM = 6,
                EE_CONFIGURATION_MAP_NO7_SINGLE_SWITCH_SCANNER = 7,
            }
            public enum EConfigurationMapSet : uint {
                /// <summary>
                /// Zero is unknown; the two named sets are 1 and 2.
                /// </summary>
                EE_CFGMAP_SET_UNKNOWN = 0, 
                EE_CFGMAP_SET_PB_HCQ_AM_AC__HCQ_JOYSTICK = 1,
                EE_CFGMAP_SET_PB_HCQ_AM_AC__HCQ_SWITCHED_JOYSTICK = 2
            }

            public enum EConfigurationRequest : uint {
                EE_CONFIGURATION_UNKNOWN = 0,
                /// <summary>
                /// Map numbers 1 to 11 equal their values, so EE_CONFIGURATION_MAP_NO7 is 7.
                /// </summary>
                EE_CONFIGURATION_MAP_NO1 = 1,
                EE_CONFIGURATION_MAP_NO2 = 2,
                EE_CONFIGURATION_MAP_NO3 = 3,
                EE_CONFIGURATION_MAP_NO4 = 4,
                EE_CONFIGURATION_MAP_NO5 = 5,
                EE_CONFIGURATION_MAP_NO6 = 6,
                EE_CONFIGURATION_MAP_NO7 = 7,
                EE_CONFIGURATION_MAP_NO8 = 8,
                EE_CONFIGURATION_MAP_NO9 = 9,
                EE_CONFIGURATION_MAP_NO10 = 10,
                EE_CONFIGURATION_MAP_NO11 = 11,
                /// <summary>
                /// Values from 101 upward are not part of the 1 to 11 map run, so a test for a map
                /// number must check that range rather than value &gt; 0.
                /// </summary>
                EE_CONFIGURATION_MAP_FALLBACK = 101,
                EE_CONFIGURATION_MAP_CLINIC_INPUTSELECTON = 103,
                EE_CONFIGURATION_MAP_CLINIC_INPUTSELECTON_OBSOLETE_NOW = 105,
                EE_CONFIGURATION_MAP_INPUTSELECTON = 109,
                /// <summary>
                /// EE_CONFIGURATION_INIT at 200 is the largest value in this enum.
                /// </summary>
                EE_CONFIGURATION_INIT = 200
            }
        }
    }
}
