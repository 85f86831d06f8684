namespace Jalvetia.Econ.Core.Logic.RemoteControl
{
    /// <summary>
    /// Buttons of the remote screens, in the order of X1Project.RemoteButtonLabels.
    /// </summary>
    public enum RemoteButton
    {
        OnOff,
        ChannelUp,
        ChannelDown,
        VolumeUp,
        VolumeDown,
        Number0,
        Number1,
        Number2,
        Number3,
        Number4,
        Number5,
        Number6,
        Number7,
        Number8,
        Number9
    }
}
