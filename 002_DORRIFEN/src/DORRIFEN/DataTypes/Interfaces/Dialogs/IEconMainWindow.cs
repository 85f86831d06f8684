using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DORRIFEN.DataTypes.Interfaces.Dialogs
{
    /// <summary>
    ///   Defines the contract between Econ commander main window and ViewModels contained in this window.
    /// </summary>
    public interface IEconMainWindow
    {
        /// <summary>
        ///   Application dispatcher
        /// </summary>
        Dispatcher ApplicationDispatcher { get; }

        /// <summary>
        ///   MenuTree viewer from left side
        /// </summary>
        ContentControl MenuTreeViewerHolder { get; }

        /// <summary>
        ///   Clear details panel from window
        /// </summary>
        void ClearScreen();

        /// <summary>
        ///   Network topography device information
        /// </summary>
        string X1NetTopoDeviceInfo { set; }

        /// <summary>
        ///   Current main window
        /// </summary>
        Window CurrentWindow { get; }

        /// <summary>
        ///   Busy state indicator
        /// </summary>
        bool ShowBusyState { set; }

        /// <summary>
        ///   Shows control in content area
        /// </summary>
        /// <param name="guiElement"> gui control to display in detail window </param>
        void DisplayInDetailScreen(FrameworkElement guiElement);

        /// <summary>
        ///   Shows a title for the currently viewed window
        /// </summary>
        /// <param name="additionalInfo"> Additional screen information to display</param>
        void ShowTitle(string additionalInfo);

        /// <summary>
        ///   Close application
        /// </summary>
        void Terminate();

        Task<bool> ProcessCommandLineArgs(IList<string> args);
    }
}
