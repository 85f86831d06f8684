/*
 * Reads and writes a text block with a language setting at byte 16 and the text data starting at
 * byte 20.
 */
using System;
using Jalvetia.Drarodex.Output;
using galvitix.econ.Core.Utilities;

namespace Core.Logic.XPAHandler.Data
{
    /// <summary>
    /// For text format
    /// </summary>
    public class TextDataBlock : ConcreteDataBlock
    {
        public TextDataBlock()
        {
            
        }
        public TextDataBlock(byte[] aRawData)
        {
            GetHeaderData(aRawData);
            // ToChar reads two bytes, and the byte cast keeps only the low one.
            LanguageSetting =  (ELanguage)(byte) BitConverter.ToChar(aRawData, 16);
            GetDataBuffer(aRawData, 20);    //actual data 
        }

        public ELanguage LanguageSetting { get; set; }

        public override byte[] GetData()
        {
            // The language is written as a 4-byte value, which fills bytes 16 to 19 ahead of the
            // data.
            return ByteArrayExtension.Combine(BitConverter.GetBytes((uint)LanguageSetting), this.Data);
        }
    }
}
