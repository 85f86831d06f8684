using System;

namespace DORRIFEN.Controls.Interface
{
    /// <summary>
    /// An editor of one parameter value, shown as a tile or as the detail editor of the table.
    /// </summary>
    public interface IParameterControl : IDisposable
    {
        event ParameterControlEvent OnParameterHasChanged;

        event GetHelpTextEvent OnGetHelpText;

        int ControlIndex { get; set; }

        void FocusControl(bool focus);
    }
}
