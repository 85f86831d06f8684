/*
 * Names device kinds together with Programmer, Logical_Master and Local. Values count from zero in
 * declaration order, so inserting or reordering a member changes every later number.
 */
namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// From Ex1_CanDeviceIdDef.h
    /// </summary>
    public enum CanDeviceIdDef
    {
        Advanced_Actuator_Module,
        Attendant,
        Advanced_Display,
        Environmental_ControlModule,
        Handcontrol,
        Light_Actuator_Module,
        Lighting_Module,
        Powerbase,
        Stand_Alone_Joystick,
        Specialty_Control_Input_Module,
        Sip_Puff_Module,
        Programmer,
        Logical_Master,
        Local
    }
}
