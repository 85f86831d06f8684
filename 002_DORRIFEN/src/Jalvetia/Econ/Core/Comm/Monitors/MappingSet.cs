/*
 * Describes one PDO mapping entry and packs it as (index<<16)+(subIndex<<8)+bits, e.g. index
 * 0x6040, subindex 1, size 2 gives 0x60400110.
 */
#region Using Directives

using System;

#endregion

namespace Jalvetia.Econ.Core.Comm.Monitors
{
    public class MappingSet
    {
        public MappingSet(uint index, uint subIndex, uint size)
        {
            Index = index;
            SubIndex = subIndex;

            // Size arrives in bytes and is stored in bits; 10 is stored as 8 bits.
            if (size == 10)
            {
                //Not allowed as size
                Size = 8;
            }
            else
            {
                Size = size*8;
            }
        }

        public uint Index { get; private set; }

        public uint SubIndex { get; private set; }

        public uint Size { get; private set; }

        public uint GetMapping()
        {
            return (Index << 16) + (SubIndex << 8) + Size;
        }
    }
}
