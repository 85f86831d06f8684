namespace Jalvetia.Econ.Infrastructure.Controls.Popup
{
    /// <summary>
    /// Gobex GUIDs of the device's strings that name where the firmware files go on its card
    /// (the same 0x81E2xxxx row as the other program-file paths the preload reads).
    /// </summary>
    public static class FileOperation
    {
        /// <summary>Path of xfwlist.xpb (the preload reads it as XfwListPath).</summary>
        public const uint GUID_PROG_FILE_XFW_LIST_PATH = 0x81E20000 + 7;

        /// <summary>Folder the .xfw files are written to.</summary>
        public const uint GUID_PROG_FILE_XFW_PATH = 0x81E20000 + 6;
    }
}
