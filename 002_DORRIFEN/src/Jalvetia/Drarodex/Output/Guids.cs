namespace Jalvetia.Drarodex.Output
{
    /// <summary>
    /// Device type guids (as X1HwVersionInfo.DeviceTypeGuid gives them) and guids of the
    /// controller's objects read over Gobex. Nothing in the tree gives the controller's own
    /// numbers for these: the values are fixed here, distinct, and must stay stable (device types
    /// in 0x8001F0xx, objects in 0x0F00xxxx, ranges that no known guid uses).
    /// </summary>
    public enum Guids : uint
    {
        // device types
        ControlBox = 0x8001F001,
        ControlBoxHi = 0x8001F002,
        DeviceId_DriveManager3Phase = 0x8001F003,
        DeviceId_HCB507 = 0x8001F004,
        DeviceId_HCM507 = 0x8001F005,
        DeviceId_HCM507_Fallback = 0x8001F006,
        DeviceId_HCM507_Fallback2 = 0x8001F007,
        DeviceId_SafeHydraulicControlBoard = 0x8001F008,
        DeviceId_SafeHydraulicControlBoard_Fallback = 0x8001F009,
        ExtHeadAndLegRest = 0x8001F00A,
        ExtHeadAndLegRestHi = 0x8001F00B,
        ExtHm3Hl = 0x8001F00C,
        GUID_CAN2FMS_GATEWAY_RECEIVER = 0x8001F00D,
        GUID_FATIGUE_CAM_IR_SENSOR = 0x8001F00E,
        GUID_FATIGUE_CAM_TARGET = 0x8001F00F,
        GUID_INSTRUMENT_CLUSTER = 0x8001F010,
        GUID_INSTRUMENT_CLUSTER_DISPLAY = 0x8001F011,
        InfraredIndicator = 0x8001F012,
        InfraredTransmitter = 0x8001F013,
        JoystickExtenderUserInterface = 0x8001F014,
        JoystickInDetailUserInterface = 0x8001F015,
        JoystickMiniUserInterface = 0x8001F016,
        VelHmiDEInput = 0x8001F017,

        // data blocks of the controller (configuration files)
        Ep801Guid = 0x0F000001,
        Ep861Guid = 0x0F000002,
        Ep1038Guid = 0x0F000003,
        GUID_CBELE_METADATA_DSC00F_RO = 0x0F000010,
        GUID_CBELE_METADATA_DSC010_RO = 0x0F000011,
        GUID_CBELE_METADATA_DSC011_RO = 0x0F000012,

        // versions of the meta files on the controller
        GUID_CBELE_META_INFO_PARAM_RO = 0x0F000020,
        GUID_CBELE_META_INFO_TEXT_RO = 0x0F000021,
        GUID_CBELE_META_INFO_HELP_RO = 0x0F000022,
        GUID_CBELE_META_INFO_MENUTREE_RO = 0x0F000023,
        GUID_CBELE_META_INFO_MONITOR_RO = 0x0F000024,
        GUID_CBELE_META_INFO_MONITORTREE_RO = 0x0F000025,
        GUID_CBELE_META_INFO_PHOTOPATH_RO = 0x0F000026,
        GUID_CBELE_META_INFO_DEFAULTPARAM_RO = 0x0F000027,
        GUID_CBELE_META_INFO_SYSFUNCTION_RO = 0x0F000028,
        GUID_CBELE_META_INFO_SEATPRESETS_RO = 0x0F000029,
        GUID_CBELE_META_INFO_ERRORDATA_RO = 0x0F00002A,
        GUID_CBELE_META_INFO_XFWLIST_RO = 0x0F00002B,

        // parameters and meta types
        GUID_X1_COMMON_CHAIR_SERIALNUMBER_1_RW = 0x0F000040,
        FallbackTreeAngleMetatype = 0x0F000041,
        FsmDiBatteryService = 0x0F000042,
        FsmDiLanguage = 0x0F000043,
        Key_IRConfig_Revision = 0x0F000044,
        Key_IR_Menu_Max_Indent_Level = 0x0F000045,
        Key_IR_Menu_Max_Menu_Nodes = 0x0F000046,
        Key_IR_Menu_Max_Screens = 0x0F000047,

        // programmer access state machine over Bluetooth: the state (read) and the trigger (written)
        GUID_X1_PROGRAMMER_ACCESS_STATUS_RO = 0x0F000050,
        GUID_X1_PROGRAMMER_ACCESS_CMD_WO = 0x0F000051,
    }
}
