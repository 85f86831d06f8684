using Jalvetia.Econ.Core.DataModel;

namespace jalvetia.parameterdb.v00
{
    /// <summary>
    /// Asks whether the menu may be used now; false while a system function runs.
    /// </summary>
    public delegate bool CheckMenuActiveEvent();

    /// <summary>
    /// A sub-entry of a menu was selected: its node and its index in the menu.
    /// </summary>
    public delegate void MenuSubItemEvent(MenuModelNode subMenuNode, int index);
}
