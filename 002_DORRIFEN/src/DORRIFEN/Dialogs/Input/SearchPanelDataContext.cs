using DORRIFEN.ViewModels.Main;

namespace DORRIFEN.Dialogs.Input
{
    /// <summary>
    /// The older name of the search box's data, used by the older main window commands.
    /// </summary>
    public class SearchPanelDataContext : SearchPanelViewModel
    {
    }
}
