// Stands in for the CANopen stack and CAN adapter: the programmer access state machine of the simulated X1 node (SDO index 0x2101).
using System;
using System.Collections.Generic;

namespace CanOpenSim
{
    /// <summary>
    /// Subindex 1, write: a u32 trigger (Core.Logic.ProgrammerAccess.Trigger); subindex 2, read: the u32 state
    /// (Core.Logic.ProgrammerAccess.State) it led to. The node starts in Normal (6); an unknown trigger is aborted.
    /// </summary>
    public class ProgrammerAccessServer : ISdoServer
    {
        private static readonly Dictionary<uint, uint> StateByTrigger = new Dictionary<uint, uint>
        {
            { 1, 2 },   // SetStateSwUpdate -> ReadyForSwUpdate
            { 2, 3 },   // SetStatePowerCycleRequired -> WaitForPowerCycle
            { 3, 6 },   // SetStateNormal -> Normal
            { 4, 5 },   // ForceDriveInhibit -> DriveInhibited
            { 7, 4 },   // ForceOutputInhibit -> OutputInhibited
            { 10, 1 },  // SetStateConfigurable -> Configurable
            { 11, 5 },  // RequestDriveInhibit -> DriveInhibited
            { 12, 4 },  // RequestOutputInhibit -> OutputInhibited
            { 13, 1 },  // RequestStateConfigurable -> Configurable
            { 14, 6 },  // RequestStateNormal -> Normal
            { 15, 11 }  // RequestNotReady -> NotReady
        };

        public uint State { get; set; } = 6;

        public byte[] Upload(uint subIndex)
        {
            if (subIndex == 1)
            {
                throw SdoAbort.Exception(SdoAbort.General);
            }

            if (subIndex != 2)
            {
                throw SdoAbort.Exception(SdoAbort.NoSubIndex);
            }

            return BitConverter.GetBytes(State);
        }

        public void Download(uint subIndex, byte[] data)
        {
            if (subIndex != 1)
            {
                throw SdoAbort.Exception(subIndex == 2 ? SdoAbort.ReadOnly : SdoAbort.NoSubIndex);
            }

            if (data.Length != 4)
            {
                throw SdoAbort.Exception(SdoAbort.LengthMismatch);
            }

            if (!StateByTrigger.TryGetValue(BitConverter.ToUInt32(data, 0), out var state))
            {
                throw SdoAbort.Exception(SdoAbort.ValueRange);
            }

            State = state;
        }
    }
}
