/*
 * One settable bool per application area, seventeen in all, covering connection types, editors,
 * logs, cloud, firmware update and chat. Every member shares the same plain bool shape.
 */
namespace DORRIFEN.Models.Features
{
    public interface IFeatureComponents
    {
        bool CanConnect { get; set; }
        bool BthConnect { get; set; }
        bool RemoteConnect { get; set; }
        bool MenuTree { get; set; }
        bool Seat { get; set; }
        bool Mio { get; set; }
        bool Photoalbum { get; set; }
        bool Infrared { get; set; }
        bool SystemInfo { get; set; }
        bool ErrorLog { get; set; }
        bool MonitorTree { get; set; }
        bool BatteryStatistics { get; set; }
        bool CloudOnline { get; set; }
        bool FirmwareUpdate { get; set; }
        bool RemoteDisplay { get; set; }
        bool AccessAndChangeLog { get; set; }
        bool Chat { get; set; }
    }
}
