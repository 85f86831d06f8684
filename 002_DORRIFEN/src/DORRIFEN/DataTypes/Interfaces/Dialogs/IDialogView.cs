using System;

namespace DORRIFEN.DataTypes.Interfaces.Dialogs
{
    /// <summary>
    /// A view shown inside the base dialog; it reports whether each dialog button is enabled.
    /// </summary>
    public interface IDialogView
    {
        event EventHandler<bool> YesButtonStateEvent;

        event EventHandler<bool> NoButtonStateEvent;

        event EventHandler<bool> OkButtonStateEvent;

        event EventHandler<bool> CancelButtonStateEvent;
    }
}
