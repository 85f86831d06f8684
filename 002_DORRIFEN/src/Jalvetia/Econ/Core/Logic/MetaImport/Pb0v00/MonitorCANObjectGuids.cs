using System;

namespace Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00
{      
    /// <summary>
    /// Device identifiers used on the CAN bus. All values lie in one block, from 2147614721 to
    /// 2147614744.
    /// </summary>
    public static class MonitorCANObjectGuids
    {
        /// <summary>
        /// The trailing comments name each device.
        /// </summary>
        public static readonly uint GUID_DEV_AM_QX1_1   = 2147614731;//> Active Rectifier
        public static readonly uint GUID_DEV_AC_QX1     = 2147614734;//> Converter AC1181
        public static readonly uint GUID_DEV_AD_QX1     = 2147614736;//> Converter AD1181
        public static readonly uint GUID_DEV_ECM_QX1_1  = 2147614737;//> Jalvetia ECM2181
        public static readonly uint GUID_DEV_HC_QX1     = 2147614730;//> Traction AC Induction Jalvetia
        public static readonly uint GUID_DEV_LAM_QX1    = 2147614744;//> Lift AC Induktion Inverter AL
        public static readonly uint GUID_DEV_LM_QX1     = 2147614741;//> Logic master Jalvetia
        public static readonly uint GUID_DEV_PB_QX1     = 2147614729;//> BatteryCharger Jalvetia
        public static readonly uint GUID_DEV_SAJ_QX1    = 2147614733;//> Steer Axle Drive Jalvetia 
        public static readonly uint GUID_DEV_SCIM_QX1_1 = 2147614739;//> SCIM 2181
        public static readonly uint GUID_DEV_SPM_QX1    = 2147614740;//> Permanent Magnet Motor Jalvetia

        // local device entries for meta import
        public static readonly uint GUID_DEV_PROGRAMMER = 2147614721;//> Programmer
        public static readonly uint GUID_DEV_LOGICAL_MASTER = 2147614722;//> LogicalMaster
        public static readonly uint GUID_DEV_LOCAL = 2147614723;//> local device (programmer)
        public static readonly uint GUID_DEV_ESM_QX1 = 2147614724;
        public static readonly uint GUID_DEV_CWS_LEFT_QX1 = 2147614725;
        public static readonly uint GUID_DEV_CWS_RIGHT_QX1 = 2147614726;
    }
}
