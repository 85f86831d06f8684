namespace Jalvetia.Drarodex.Output
{
    /// <summary>
    /// File-transfer commands of the device, as sent over Bluetooth (ftcmd_guid) and as the command
    /// byte of the file-transfer SDO index. The short names are the same commands under the names the
    /// Bluetooth access uses.
    /// </summary>
    public enum EFiletransferCommand : uint
    {
        EE_FILETRANSFER_COMMAND_OPEN = 1,
        EE_FILETRANSFER_COMMAND_READ = 2,
        EE_FILETRANSFER_COMMAND_WRITE = 3,
        EE_FILETRANSFER_COMMAND_CLOSE = 4,
        EE_FILETRANSFER_COMMAND_IS_EXISTING = 5,
        EE_FILETRANSFER_COMMAND_MAKE_DIRECTORY = 6,
        EE_FILETRANSFER_COMMAND_REMOVE_DIRECTORY = 7,
        EE_FILETRANSFER_COMMAND_FILE_DELETE = 8,
        EE_FILETRANSFER_COMMAND_CANCEL = 9,
        EE_FILETRANSFER_COMMAND_LIST = 10,
        EE_FILETRANSFER_COMMAND_RENAME = 11,
        EE_FILETRANSFER_COMMAND_SEEK = 12,
        EE_FILETRANSFER_COMMAND_TELL = 13,
        EE_FILETRANSFER_COMMAND_FINISH = 14,
        EE_FILETRANSFER_COMMAND_FIND_DATA = 15,
        FindDirectory = EE_FILETRANSFER_COMMAND_IS_EXISTING,
        MakeDirectory = EE_FILETRANSFER_COMMAND_MAKE_DIRECTORY,
        RemoveDirectory = EE_FILETRANSFER_COMMAND_REMOVE_DIRECTORY,
        RemoveFile = EE_FILETRANSFER_COMMAND_FILE_DELETE
    }
}
