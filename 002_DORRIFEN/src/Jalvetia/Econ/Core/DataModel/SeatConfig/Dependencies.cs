/*
 * Holds fixed lookup tables for seat configuration: device type ids to actuator output and end
 * switch input counts; function, output and sensor ids to display labels; plain numbers to seat
 * function ids; and short module names to device type ids. All tables are static dictionaries
 * filled once, when the class is first used, and labels built from AppResources are taken at that
 * moment. GetMaxActuatorsCount is the only method; it reads ActuatorsOutputNumber to find the
 * largest output count among a list of topology devices. Callers look entries up by key, so every
 * key within a table must be distinct.
 */
using System.Collections.Generic;
using ch.jalvetia.econ.Resx;

namespace Jalvetia.Econ.Core.DataModel.SeatConfiguration
{ 
    /// <summary>
    /// Static class, so it is never instantiated. readonly fixes only each field's reference, so
    /// the dictionary contents can still be changed, and every caller shares them.
    /// </summary>
    public static class Dependencies 
    {
        #region Dependencies ActuatorsOutputNumber
        /// <summary>
        /// Number of outputs for each device type. GetMaxActuatorsCount reads this table, and a
        /// device type missing here counts as 0 outputs there. The four keys are the same device
        /// types that ModulNames maps its short names to.
        /// </summary>
        public static readonly Dictionary<uint, int> ActuatorsOutputNumber = new Dictionary<uint, int>
        {
            {
                (uint) Guids.DeviceTypeGuids.JalvetiaCanAdvancedActuatorModule, (int) 5
            },
            {
                (uint) Guids.DeviceTypeGuids.FocalU2,  (int) 1
            },
            {
                (uint) Guids.DeviceTypeGuids.FocalC2,  (int) 2
            },
            {
                (uint) Guids.DeviceTypeGuids.FocalDdcL,  (int) 2
            },
        };
        #endregion
        #region Dependencies BasicSeatFunctionIds
        /// <summary>
        /// Labels for single seat functions, keyed by function id. The ten user functions get the
        /// AppResources text followed by a number from 1 to 10, while Undefined gets literal text
        /// not taken from AppResources. Each key must be distinct, because the collection
        /// initializer calls Add, which throws on a duplicate and makes the class fail to
        /// initialize.
        /// </summary>
        public static readonly Dictionary<uint, string> BasicSeatFunctionIds = new Dictionary<uint, string>
        { 
            { (uint)Guids.FunctionIds.Undefined,                                             "Undefined" },
            { (uint)Guids.FunctionIds.SeatTilt,                           AppResources.Seat_SeatTilt },
            { (uint)Guids.FunctionIds.SeatRightLeg,                   AppResources.Seat_SeatRightLeg },
            { (uint)Guids.FunctionIds.SeatLeftLeg,                       AppResources.Seat_SeatLeftLeg },
            { (uint)Guids.FunctionIds.SeatRecline,                           AppResources.Seat_SeatRecline },
            { (uint)Guids.FunctionIds.SeatLegs,                                     AppResources.Seat_SeatLegs },
            { (uint)Guids.FunctionIds.SeatElevate,                             AppResources.Seat_SeatElevate },
            { (uint)Guids.FunctionIds.SeatElevateScissors,         AppResources.Seat_SeatElevateScissors},
            { (uint)Guids.FunctionIds.SeatBack,                                   AppResources.Seat_SeatBack },
            { (uint)Guids.FunctionIds.SeatAfpElevation,         AppResources.Seat_SeatAfpElevation },
            { (uint)Guids.FunctionIds.SeatAfpArticulation,    AppResources.Seat_SeatAfpArticulation },
            { (uint)Guids.FunctionIds.SeatAfp,                               AppResources.Seat_SeatAfp},
            { (uint)Guids.FunctionIds.SeatUserFunction1,             AppResources.Seat_UserFunction + " 1" },
            { (uint)Guids.FunctionIds.SeatUserFunction2,               AppResources.Seat_UserFunction + " 2" },
            { (uint)Guids.FunctionIds.SeatUserFunction3,               AppResources.Seat_UserFunction + " 3" },
            { (uint)Guids.FunctionIds.SeatUserFunction4,               AppResources.Seat_UserFunction + " 4" },
            { (uint)Guids.FunctionIds.SeatUserFunction5,               AppResources.Seat_UserFunction + " 5" },
            { (uint)Guids.FunctionIds.SeatUserFunction6,               AppResources.Seat_UserFunction + " 6" },
            { (uint)Guids.FunctionIds.SeatUserFunction7,               AppResources.Seat_UserFunction + " 7" },
            { (uint)Guids.FunctionIds.SeatUserFunction8,               AppResources.Seat_UserFunction + " 8" },
            { (uint)Guids.FunctionIds.SeatUserFunction9,               AppResources.Seat_UserFunction + " 9" },
            { (uint)Guids.FunctionIds.SeatUserFunction10,             AppResources.Seat_UserFunction + " 10" },
        };
        #endregion
        #region Dependencies BasicCustomSeatFunctionIds
        /// <summary>
        /// Covers the same user function ids 1 to 10 as BasicSeatFunctionIds, plus Undefined, but
        /// labels them with Seat_SeatUser instead of Seat_UserFunction. No basic function ids
        /// appear here.
        /// </summary>
        public static readonly Dictionary<uint, string> BasicCustomSeatFunctionIds = new Dictionary<uint, string>
        { 
            { (uint)Guids.FunctionIds.Undefined,                                             "Undefined" },
            { (uint)Guids.FunctionIds.SeatUserFunction1,                  AppResources.Seat_SeatUser + " 1" },
            { (uint)Guids.FunctionIds.SeatUserFunction2,                  AppResources.Seat_SeatUser + " 2" },
            { (uint)Guids.FunctionIds.SeatUserFunction3,                  AppResources.Seat_SeatUser + " 3" },
            { (uint)Guids.FunctionIds.SeatUserFunction4,                  AppResources.Seat_SeatUser + " 4" },
            { (uint)Guids.FunctionIds.SeatUserFunction5,                  AppResources.Seat_SeatUser + " 5" },
            { (uint)Guids.FunctionIds.SeatUserFunction6,                  AppResources.Seat_SeatUser + " 6" },
            { (uint)Guids.FunctionIds.SeatUserFunction7,                  AppResources.Seat_SeatUser + " 7" },
            { (uint)Guids.FunctionIds.SeatUserFunction8,                  AppResources.Seat_SeatUser + " 8" },
            { (uint)Guids.FunctionIds.SeatUserFunction9,                  AppResources.Seat_SeatUser + " 9" },
            { (uint)Guids.FunctionIds.SeatUserFunction10,                 AppResources.Seat_SeatUser + " 10" },           
        };
        #endregion
        #region Dependencies CombinedSeatFunctionIds
        /// <summary>
        /// Labels for function ids that stand for several functions at once. Undefined maps to an
        /// empty string here, not to the literal text used in the two tables above.
        /// </summary>
        public static readonly Dictionary<uint, string> CombinedSeatFunctionIds = new Dictionary<uint, string>
        {
            { (uint)Guids.FunctionIds.Undefined, string.Empty },
            { (uint)Guids.FunctionIds.SeatReclineAndBack,                                           AppResources.Seat_ReclineAndBack },                               
            { (uint)Guids.FunctionIds.SeatReclineAndBackAndLegs,                                    AppResources.Seat_ReclineAndBackAndLegs },                                                  
            { (uint)Guids.FunctionIds.SeatReclineAndLegs,                                           AppResources.Seat_ReclineAndLegs },                               
            { (uint)Guids.FunctionIds.SeatReclineAndLLegAndRLeg,                                    AppResources.Seat_ReclineAndLLegAndRLeg },                                  
            { (uint)Guids.FunctionIds.SeatLLegAndRLeg,                                              AppResources.Seat_LLegAndRLeg },                              
            { (uint)Guids.FunctionIds.SeatAfpArticulationAndElevation,                              AppResources.Seat_AfpArticulationAndElevation },  
            { (uint)Guids.FunctionIds.SeatReclineAndAfp,                                            AppResources.Seat_ReclineAndAfp },
            { (uint)Guids.FunctionIds.SeatReclineAndBackAndAfp,                                     AppResources.Seat_ReclineAndBackAndAfp },
            { (uint)Guids.FunctionIds.SeatReclineAndLegsAndAfp,                                     AppResources.SeatReclineAndAfp }
        };              
        #endregion
        #region Dependencies SeatFunctionsForActuator
        /// <summary>
        /// Maps the literal numbers 1 to 21 to single seat function ids. The entries are not
        /// written in key order, and lookup by key does not depend on that order. Every value here
        /// also has a label in BasicSeatFunctionIds, so a function id found here can be turned into
        /// text there; Undefined is not among the values.
        /// </summary>
        public static readonly Dictionary<uint, uint> SeatFunctionsForActuator = new Dictionary<uint, uint>
        {
            { 7, (uint)Guids.FunctionIds.SeatBack},
            { 3, (uint)Guids.FunctionIds.SeatElevate},
            { 6, (uint)Guids.FunctionIds.SeatLegs},
            { 4, (uint)Guids.FunctionIds.SeatLeftLeg},
            { 5, (uint)Guids.FunctionIds.SeatRightLeg},
            { 2, (uint)Guids.FunctionIds.SeatRecline},
            { 1, (uint)Guids.FunctionIds.SeatTilt},
            { 9, (uint)Guids.FunctionIds.SeatElevateScissors},
            { 10, (uint)Guids.FunctionIds.SeatAfp},
            { 11, (uint)Guids.FunctionIds.SeatAfpArticulation},
            { 8, (uint)Guids.FunctionIds.SeatAfpElevation},
            { 12, (uint)Guids.FunctionIds.SeatUserFunction1},
            { 13, (uint)Guids.FunctionIds.SeatUserFunction2},
            { 14, (uint)Guids.FunctionIds.SeatUserFunction3},
            { 15, (uint)Guids.FunctionIds.SeatUserFunction4},
            { 16, (uint)Guids.FunctionIds.SeatUserFunction5},
            { 17, (uint)Guids.FunctionIds.SeatUserFunction6},
            { 18, (uint)Guids.FunctionIds.SeatUserFunction7},
            { 19, (uint)Guids.FunctionIds.SeatUserFunction8},
            { 20, (uint)Guids.FunctionIds.SeatUserFunction9},
            { 21, (uint)Guids.FunctionIds.SeatUserFunction10},
        };
        #endregion
        #region Dependencies ModulOutputs
        /// <summary>
        /// Output labels keyed by output id, for A1 to A5. Key 0 gives a label made of blanks, so a
        /// lookup for 0 finds an entry that looks empty instead of failing as a missing key.
        /// </summary>
        public static readonly Dictionary<uint, string> ModuleOutputs = new Dictionary<uint, string>
        { 
            { 0,                                   "         " },
            { (uint)Guids.ModuleOutputIds.OutputA1, AppResources.Txt_Output + " A1" },
            { (uint)Guids.ModuleOutputIds.OutputA2, AppResources.Txt_Output + " A2" },
            { (uint)Guids.ModuleOutputIds.OutputA3, AppResources.Txt_Output + " A3" },
            { (uint)Guids.ModuleOutputIds.OutputA4, AppResources.Txt_Output + " A4" },
            { (uint)Guids.ModuleOutputIds.OutputA5, AppResources.Txt_Output + " A5" },
        };
        #endregion
        #region Dependencies EnpSwitchIds
        /// <summary>
        /// Labels for end switch sensor ids. Some entries use their own AppResources texts, and the
        /// others use the end switch text followed by a number; TiltInputSwitch also has an entry.
        /// </summary>
        public static readonly Dictionary<uint, string> EndSwitchIds = new Dictionary<uint, string>
        {
            { (uint)Guids.ModulSensorIds.EndSwitch1,                AppResources.Seat_ElevateDown },             
            { (uint)Guids.ModulSensorIds.EndSwitch2,                AppResources.Seat_ElevateUp },             
            { (uint)Guids.ModulSensorIds.EndSwitch3,                AppResources.Seat_Endswitch + " 1" },             
            { (uint)Guids.ModulSensorIds.EndSwitch4,                AppResources.Seat_Endswitch + " 3" },              
            { (uint)Guids.ModulSensorIds.EndSwitch5,                AppResources.Seat_Endswitch + " 4" },              
            { (uint)Guids.ModulSensorIds.EndSwitch6,                AppResources.Seat_SuspensionLock },              
            { (uint)Guids.ModulSensorIds.EndSwitch7,                AppResources.Seat_Endswitch + " 7" },              
            { (uint)Guids.ModulSensorIds.EndSwitch8,                AppResources.Seat_Endswitch + " 8" },               
            { (uint)Guids.ModulSensorIds.EndSwitch9,                AppResources.Seat_Endswitch + " 9" },            
            { (uint)Guids.ModulSensorIds.TiltInputSwitch,           AppResources.Seat_TiltDown }
        };
        #endregion
        #region Dependencies EndSwitchIdsPhysical
        /// <summary>
        /// Labels for the physical switch inputs SW01 to SW10. They are fixed literal text, so
        /// unlike the tables above they do not depend on AppResources.
        /// </summary>
        public static readonly Dictionary<uint, string> EndSwitchIdsPhysical = new Dictionary<uint, string>
        {
            { (uint)Guids.ModulSensorIds.SW01,                "SW 1" },             
            { (uint)Guids.ModulSensorIds.SW02,                "SW 2" },             
            { (uint)Guids.ModulSensorIds.SW03,                "SW 3" },             
            { (uint)Guids.ModulSensorIds.SW04,                "SW 4" },              
            { (uint)Guids.ModulSensorIds.SW05,                "SW 5" },              
            { (uint)Guids.ModulSensorIds.SW06,                "SW 6" },              
            { (uint)Guids.ModulSensorIds.SW07,                "SW 7" },              
            { (uint)Guids.ModulSensorIds.SW08,                "SW 8" },               
            { (uint)Guids.ModulSensorIds.SW09,                "SW 9" },            
            { (uint)Guids.ModulSensorIds.SW10,                "SW 10" }
        };
        #endregion
        #region Dependencies InclinationSensorIds
        /// <summary>
        /// Inclination sensor labels, also fixed text. Undefined has its own entry, so that id
        /// resolves to a label as well.
        /// </summary>
        public static readonly Dictionary<uint, string> InclinationSensorIds = new Dictionary<uint, string>
        {
            { (uint)Guids.ModulSensorIds.Undefined,                            "UNDEFINED" },
            { (uint)Guids.ModulSensorIds.InclinationSeatRecline,               "INCLINATION SEAT RECLINE" }
        };
        #endregion
        #region Dependencies EndSwitchesInputNumber
        /// <summary>
        /// Number of end switch inputs (SW 1 upwards in EndSwitchIdsPhysical) for each module type
        /// that has any. Own assumption: only the advanced actuator module reads end switches.
        /// </summary>
        public static readonly Dictionary<uint, int> EndSwitchesInputNumber = new Dictionary<uint, int>
        {
            { (uint) Guids.DeviceTypeGuids.JalvetiaCanAdvancedActuatorModule, 10 },
        };
        #endregion
        #region Dependencies ModulNames
        /// <summary>
        /// Keys and values run the other way from the other tables: short module names are the keys
        /// and device type ids the values. The dictionary uses the default string comparer, so
        /// lookup is case-sensitive and a name with different casing is not found.
        /// </summary>
        public static readonly Dictionary<string, uint> ModulNames = new Dictionary<string, uint>
        {
            { "AAM",   (uint) Guids.DeviceTypeGuids.JalvetiaCanAdvancedActuatorModule },
            { "AM-1", (uint) Guids.DeviceTypeGuids.FocalU2 },
            { "AM-2",  (uint) Guids.DeviceTypeGuids.FocalC2 },
            { "LAM", (uint) Guids.DeviceTypeGuids.FocalDdcL },
        };
        #endregion

        #region Function Dependencies
        /// <summary>
        /// Get the max actuator outputs by checking all dependencies of the system devices to the supported ActuatorOutputs.
        /// </summary>
        /// <param name="systemDevices">List with all devices in the system.</param>
        public static int GetMaxActuatorsCount(List<X1TopoDevice> systemDevices)
        {
            // Stays 0 when the list is null or empty, or when no device has a device type listed
            // in ActuatorsOutputNumber, so a result of 0 means no actuator outputs were found.
            int maxAmount = 0;
            // A null list is handled like an empty one and gives 0.
            if (systemDevices != null)
            {
                foreach (var topographyDevice in systemDevices)
                {
                    // Reset for each device, so a count from the previous device never carries
                    // over.
                    int tempAcuatorOutput = 0;
                    // A device without HwVersion has no device type to look up, so it is skipped
                    // and its count stays 0.
                    if (topographyDevice.HwVersion != null)
                    {
                        // TryGetValue sets the out value to 0 when the device type is not in the
                        // table, so unknown types add nothing. Example: devices of type
                        // JalvetiaCanAdvancedActuatorModule (5) and FocalC2 (2) give 5, then 2,
                        // and the result stays 5.
                        Dependencies.ActuatorsOutputNumber.TryGetValue(topographyDevice.HwVersion.DeviceTypeGuid, out tempAcuatorOutput);
                    }
                    if (tempAcuatorOutput != 0)
                    {
                        // Keeps the largest count seen so far, so the order of the devices does
                        // not change the result.
                        maxAmount = maxAmount < tempAcuatorOutput ? tempAcuatorOutput : maxAmount;
                    }
                }
            }
            return maxAmount;
        }
        #endregion 
    }
}
