/*
 * Holds the XPH header block. The default constructor gives it the XPH tag. The raw-data
 * constructor parses the header and takes the payload after the 16-byte header. GetData returns
 * the payload as one buffer and never returns null.
 */
using Core.Logic.XPAHandler.Data;
using galvitix.econ.Core.Utilities;

namespace Core.Logic.XpaHandler
{
    public class XphHeaderDataBlock : ConcreteDataBlock
    {
        private const uint XphTag = 59493;
        private const int HeaderSize = 16;

        public XphHeaderDataBlock()
        {
            Tag = XphTag;
        }

        public XphHeaderDataBlock(byte[] aRawData)
        {
            GetHeaderData(aRawData);
            // The payload starts at offset 16, right after the header bytes.
            GetDataBuffer(aRawData, HeaderSize);
        }

        public override byte[] GetData()
        {
            // When saving XPH, this is called.  Combine the data and return it.
            byte[] buffer = ByteArrayExtension.Combine(new byte[][] { this.Data });
            
            // An empty array replaces null, so callers saving the XPH always receive a buffer.
            if (buffer == null)
            {
                buffer = new byte[0];
            }
            
            return buffer;
        }
    }
}
