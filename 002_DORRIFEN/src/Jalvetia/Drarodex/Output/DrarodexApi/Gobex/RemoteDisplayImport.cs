// Stand-in for the native remote display libraries (the display engine of each chair display
// type, drawn into a window), which are not rebuilt: it takes what the remote display model hands
// it and draws nothing, so the mirror shows its last frame.
using System;
using DORRIFEN.Models.RemoteDisplay;

namespace Jalvetia.Drarodex.Output.DrarodexApi.Gobex
{
    /// <summary>
    /// The display library of one chair display type, as RemoteDisplayModel calls it.
    /// </summary>
    public class RemoteDisplayImport
    {
        public RemoteDisplayImport(RemoteDisplayImportTypeEnum importType)
        {
        }

        public void Init(IntPtr hwnd, IntPtr hinstance, uint devUID, int posX, int posY, int sizeX, int sizeY)
        {
        }

        public void Close()
        {
        }

        /// <summary>
        /// Takes the view table the chair reports; returns its length.
        /// </summary>
        public int UpdateViewTable(byte[] data, int len)
        {
            return len;
        }

        public void SetConfig(DispConfig dc)
        {
        }

        public void SetTextPath(byte[] data, int len)
        {
        }

        /// <summary>
        /// No display library: version 0.
        /// </summary>
        public int GetViewVersion()
        {
            return 0;
        }
    }
}
