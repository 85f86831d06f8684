using System.Threading.Tasks;
using DORRIFEN.ViewModels.Parameter;
using Jalvetia.Econ.Core.DataModel;

namespace DORRIFEN.Controls.Interface
{
    /// <summary>
    /// A parameter tile reports an edited value: changed tells whether it is to be written,
    /// refreshTrigger whether the menu tree is rebuilt afterwards.
    /// </summary>
    public delegate void ParameterControlEvent(ParameterDataContext aParameterData, bool changed, bool refreshTrigger);

    /// <summary>
    /// A parameter control asks for its value to be triggered (written without an edit).
    /// </summary>
    public delegate void ParameterControlTriggerEvent(ParameterDataContext aParameterData);

    /// <summary>
    /// A control hands on the help text of the focused parameter or function.
    /// </summary>
    public delegate void GetHelpTextEvent(string helpText);

    /// <summary>
    /// A control asks to close the parameter screen.
    /// </summary>
    public delegate void CloseControlEvent(bool close);

    /// <summary>
    /// Asks the owner of the menu tree to rebuild it and show the given node again.
    /// </summary>
    public delegate Task MenuRefreshItemEventAsync(MenuModelNode currentMenuNode, int index, bool refreshMenuStructure);
}
