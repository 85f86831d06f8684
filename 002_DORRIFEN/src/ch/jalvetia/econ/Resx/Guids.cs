namespace ch.jalvetia.econ.Resx
{
    /// <summary>
    /// Ids of the seat configuration model. The seat configuration stores them as uint values.
    /// </summary>
    public static class Guids
    {
        /// <summary>
        /// Device types of the actuator modules, as the module configuration stores them.
        /// </summary>
        public enum DeviceTypeGuids : uint
        {
            JalvetiaCanAdvancedActuatorModule = 0x8001000B,
            FocalU2 = 0x80010016,
            FocalC2 = 0x80010017,
            FocalDdcL = 0x80010018,
        }

        /// <summary>
        /// Seat functions. The basic functions carry the number of their actuator; 0 is no function.
        /// </summary>
        public enum FunctionIds : uint
        {
            Undefined = 0,
            SeatTilt = 1,
            SeatRecline = 2,
            SeatElevate = 3,
            SeatLeftLeg = 4,
            SeatRightLeg = 5,
            SeatLegs = 6,
            SeatBack = 7,
            SeatAfpElevation = 8,
            SeatElevateScissors = 9,
            SeatAfp = 10,
            SeatAfpArticulation = 11,
            SeatUserFunction1 = 12,
            SeatUserFunction2 = 13,
            SeatUserFunction3 = 14,
            SeatUserFunction4 = 15,
            SeatUserFunction5 = 16,
            SeatUserFunction6 = 17,
            SeatUserFunction7 = 18,
            SeatUserFunction8 = 19,
            SeatUserFunction9 = 20,
            SeatUserFunction10 = 21,
            SeatReclineAndBack = 22,
            SeatReclineAndBackAndLegs = 23,
            SeatReclineAndLegs = 24,
            SeatReclineAndLLegAndRLeg = 25,
            SeatLLegAndRLeg = 26,
            SeatAfpArticulationAndElevation = 27,
            SeatReclineAndAfp = 28,
            SeatReclineAndBackAndAfp = 29,
            SeatReclineAndLegsAndAfp = 30,
        }

        /// <summary>
        /// Outputs of an actuator module; 0 is no output.
        /// </summary>
        public enum ModuleOutputIds : uint
        {
            OutputA1 = 1,
            OutputA2 = 2,
            OutputA3 = 3,
            OutputA4 = 4,
            OutputA5 = 5,
        }

        /// <summary>
        /// Sensors of the modules: logical end switches, physical switches and inclination sensors; 0 is no sensor.
        /// </summary>
        public enum ModulSensorIds : uint
        {
            Undefined = 0,
            EndSwitch1 = 1,
            EndSwitch2 = 2,
            EndSwitch3 = 3,
            EndSwitch4 = 4,
            EndSwitch5 = 5,
            EndSwitch6 = 6,
            EndSwitch7 = 7,
            EndSwitch8 = 8,
            EndSwitch9 = 9,
            TiltInputSwitch = 10,
            SW01 = 11,
            SW02 = 12,
            SW03 = 13,
            SW04 = 14,
            SW05 = 15,
            SW06 = 16,
            SW07 = 17,
            SW08 = 18,
            SW09 = 19,
            SW10 = 20,
            InclinationSeatRecline = 21,
        }
    }
}
