/*
 * Builds a change-log entry from remote access data: the timestamp, the old and new values and the
 * Guid are copied over, and the Parameter column is filled according to the action type. A
 * parameter change shows the parameter's own name, None shows an empty string, and the other
 * listed actions show a localized label. An action not listed here is not assigned a Parameter by
 * this constructor.
 */
using Jalvetia.Econ.Core.Comm.RemoteAccess;
using Jalvetia.Econ.Core.Comm.RemoteAccess.Client;
using Jalvetia.Econ.Resource.Localization;

namespace DORRIFEN.Data
{
    public class RemoteChangeLogEcon : RemoteChangeLog
    {
        public RemoteChangeLogEcon()
        {
        }

        public RemoteChangeLogEcon(Jalvetia.Econ.Core.Comm.RemoteAccess.ChangeLogData data)
        {
            Timestamp = data.Timestamp;
            OldValue = data.OldValue;
            NewValue = data.NewValue;
            Guid = data.Guid;
            switch (data.Action)
            {
                case ActionType.PhotoAlbum:
                    Parameter = AppResources.Button_PhotoAlbum;
                    return;
                case ActionType.ParameterChange:
                    Parameter = data.ParamName;
                    return;
                case ActionType.None:
                    Parameter = string.Empty;
                    return;
                case ActionType.Infrared:
                    Parameter = AppResources.Button_Infrared;
                    return;
                case ActionType.MappedIo:
                    Parameter = AppResources.Button_MappedIo;
                    return;
                case ActionType.Seat:
                    Parameter = AppResources.Button_Seat;
                    return;
                case ActionType.SeatPresets:
                    Parameter = AppResources.FwUpdate_SeatPresets;
                    return;
            }
        }
    }
}
