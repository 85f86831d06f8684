/*
 * Bindable toolbar state raising INotifyPropertyChanged, mostly one IsXEnabled flag per area as in
 * IFeatureComponents. The remote connection has both visibility and enabled flags. There is no
 * firmware update flag, while IsToolBarEnabled covers the whole bar.
 */
using System.ComponentModel;
using DORRIFEN.Models.MainWindow;

namespace DORRIFEN.ViewModels.Main
{
    public interface IMainToolBarViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Get-only, so bindings read the command parameter but cannot replace it.
        /// </summary>
        MainWindowCommandParam CommandParam { get; }
        bool IsCanConnectEnabled { get; set; }
        bool IsBluetoothConnectEnabled { get; set; }
        bool IsRemoteConnectVisible { get; set; }
        bool IsRemoteConnectEnabled { get; set; }
        bool IsMenuTreeEnabled { get; set; }
        bool IsSeatEnabled { get; set; }
        bool IsMioEnabled { get; set; }
        bool IsPhotoAlbumEnabled { get; set; }
        bool IsInfraredEnabled { get; set; }
        bool IsSystemInfoEnabled { get; set; }
        bool IsErrorLogEnabled { get; set; }
        bool IsMonitorTreeEnabled { get; set; }
        bool IsBatteryStatisticsEnabled { get; set; }
        bool IsCloudOnlineEnabled { get; set; }
        bool IsRemoteDisplayEnabled { get; set; }
        bool IsAccessAndChangeLogEnabled { get; set; }
        bool IsChatEnabled { get; set; }
        bool IsToolBarEnabled { get; set; }
    }
}
