namespace Jalvetia.Econ.Core.Comm.RemoteAccess
{
    /// <summary>
    /// Kind of change recorded for a remote access action.
    /// </summary>
    public enum ActionType
    {
        empty,
        paramChanged,
        fileWritten,
        fileDeleted,
        bulkParamChanged,
        binDataWritten,
        byteArrayWritten,
        DirDeleted,
        DirectoryCheck,
        FileCheck,
        DirectoryMake,

        // What a change log entry of the program names: the kind of data changed.
        PhotoAlbum,
        Infrared,
        MappedIo,
        Seat,
        SeatPresets,
        None = empty,
        ParameterChange = paramChanged
    }
}
