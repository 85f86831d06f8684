/*
 * Icon kinds mapped to fixed numeric ids; 6842 is skipped and PlayStation sits lower than the
 * rest.
 */
namespace Jalvetia.RemoteControl
{
    public enum IconType
    {
        Text = 6838,
        Tractor = 6839,
        MouseIR = 6840,
        MouseBT = 6841,
        Click2Phone = 6843,
        PlayStation = 6822
    }
}
