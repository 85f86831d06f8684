namespace DORRIFEN.Controls.Interface
{
    /// <summary>
    /// A tile that starts a system function of the device.
    /// </summary>
    public interface ISystemFunctionControl
    {
        int ControlIndex { get; set; }

        bool IsEnable { set; }

        void FocusControl(bool aFocus);
    }
}
