// Stands in for the CANopen stack and CAN adapter: the simulated bus, its nodes and their object dictionaries.
using System;
using System.Collections.Generic;
using GalviTix.CanOpen;

namespace CanOpenSim
{
    /// <summary>
    /// SDO abort codes (CiA 301) used by the simulated nodes.
    /// </summary>
    public static class SdoAbort
    {
        public const uint Timeout = 0x05040000;
        public const uint ReadOnly = 0x06010002;
        public const uint NoObject = 0x06020000;
        public const uint LengthMismatch = 0x06070010;
        public const uint LengthTooHigh = 0x06070012;
        public const uint NoSubIndex = 0x06090011;
        public const uint ValueRange = 0x06090030;
        public const uint General = 0x08000000;
        public const uint CannotStore = 0x08000020;

        public static JalvetiaSdoIoException Exception(uint code)
        {
            return new JalvetiaSdoIoException(PortStack.GetPortSdoErrorText(code), code);
        }
    }

    /// <summary>
    /// Server of one object dictionary index whose entries are computed rather than stored.
    /// Throw <see cref="SdoAbort.Exception"/> to abort a transfer.
    /// </summary>
    public interface ISdoServer
    {
        byte[] Upload(uint subIndex);

        void Download(uint subIndex, byte[] data);
    }

    /// <summary>
    /// The simulated bus, reached through <see cref="PortStack"/> with the driver <see cref="CanDriverApi.CONN_SIM"/>.
    /// </summary>
    public static class SimBus
    {
        private static readonly Dictionary<uint, SimNode> Nodes = new Dictionary<uint, SimNode>();

        /// <summary>
        /// Puts an X1 node on the bus (replacing one with the same id): the identity object, the Gobex,
        /// file-transfer, flash-writer and programmer access servers at their indexes (X1FlashWriterLib.Core.SdoIndexes).
        /// </summary>
        public static SimNode AddX1Node(uint nodeId)
        {
            var node = new SimNode();
            node.Attach(SimNode.GobexSdoIndex, node.Gobex);
            node.Attach(SimNode.FileTransferSdoIndex, node.Files);
            node.Attach(SimNode.StartmanagerSdoIndex, node.FlashWriter);
            node.Attach(SimNode.ProgrammerAccessSdoIndex, node.ProgrammerAccess);
            lock (Nodes)
            {
                Nodes[nodeId] = node;
            }

            return node;
        }

        public static void Clear()
        {
            lock (Nodes)
            {
                Nodes.Clear();
            }
        }

        public static SimNode Find(uint nodeId)
        {
            lock (Nodes)
            {
                return Nodes.TryGetValue(nodeId, out var node) ? node : null;
            }
        }
    }

    /// <summary>
    /// One node: NMT state and an object dictionary of byte arrays per index and subindex, with
    /// <see cref="ISdoServer"/> handlers attached to single indexes. Stored entries exist once set through
    /// <see cref="Set"/>; SDO writes replace them, except in the identity (0x1018) and version info (0x2FFD)
    /// objects, which are read only.
    /// </summary>
    public class SimNode
    {
        public const uint IdentitySdoIndex = 0x1018;
        public const uint DeviceControlSdoIndex = 0x2001;
        public const uint FileTransferSdoIndex = 0x2004;
        public const uint GobexSdoIndex = 0x2005;
        public const uint ProgrammerAccessSdoIndex = 0x2101;
        public const uint VersionInfoSdoIndex = 0x2FFD;
        public const uint StartmanagerSdoIndex = 0x2FFF;

        /// <summary>
        /// NMT states as read by <see cref="PortStack.ReadNodeStates"/>.
        /// </summary>
        public const byte Stopped = 4;
        public const byte Operational = 5;
        public const byte PreOperational = 0x7F;

        private readonly Dictionary<uint, SortedDictionary<uint, byte[]>> _entries = new Dictionary<uint, SortedDictionary<uint, byte[]>>();
        private readonly Dictionary<uint, ISdoServer> _servers = new Dictionary<uint, ISdoServer>();

        public SimNode()
        {
            State = PreOperational;
            Gobex = new GobexServer();
            Files = new FileTransferServer();
            FlashWriter = new FlashWriterServer(this);
            ProgrammerAccess = new ProgrammerAccessServer();
            SetIdentity(0, 0, 0, 0);
        }

        /// <summary>
        /// NMT state byte; pre-operational after boot-up.
        /// </summary>
        public byte State { get; set; }

        public GobexServer Gobex { get; }

        public FileTransferServer Files { get; }

        public FlashWriterServer FlashWriter { get; }

        public ProgrammerAccessServer ProgrammerAccess { get; }

        public void SetIdentity(uint vendor, uint product, uint revision, uint serial)
        {
            Set(IdentitySdoIndex, 0, new byte[] { 4 });
            SetUInt32(IdentitySdoIndex, 1, vendor);
            SetUInt32(IdentitySdoIndex, 2, product);
            SetUInt32(IdentitySdoIndex, 3, revision);
            SetUInt32(IdentitySdoIndex, 4, serial);
        }

        public void Attach(uint index, ISdoServer server)
        {
            lock (_entries)
            {
                _servers[index] = server;
            }
        }

        /// <summary>
        /// Sets a stored entry (also one that SDO clients may only read).
        /// </summary>
        public void Set(uint index, uint subIndex, byte[] data)
        {
            lock (_entries)
            {
                if (!_entries.TryGetValue(index, out var subs))
                {
                    subs = new SortedDictionary<uint, byte[]>();
                    _entries.Add(index, subs);
                }

                subs[subIndex] = data;
            }
        }

        public void SetUInt32(uint index, uint subIndex, uint value)
        {
            Set(index, subIndex, BitConverter.GetBytes(value));
        }

        /// <summary>
        /// A stored entry, or null when there is none.
        /// </summary>
        public byte[] Get(uint index, uint subIndex)
        {
            lock (_entries)
            {
                return _entries.TryGetValue(index, out var subs) && subs.TryGetValue(subIndex, out var data) ? data : null;
            }
        }

        internal byte[] Upload(uint index, uint subIndex)
        {
            ISdoServer server;
            lock (_entries)
            {
                if (!_servers.TryGetValue(index, out server))
                {
                    return Stored(index, subIndex);
                }
            }

            lock (server)
            {
                return server.Upload(subIndex);
            }
        }

        internal void Download(uint index, uint subIndex, byte[] data)
        {
            ISdoServer server;
            lock (_entries)
            {
                if (!_servers.TryGetValue(index, out server))
                {
                    Stored(index, subIndex);
                    if (index == IdentitySdoIndex || index == VersionInfoSdoIndex)
                    {
                        throw SdoAbort.Exception(SdoAbort.ReadOnly);
                    }

                    Set(index, subIndex, data);
                    return;
                }
            }

            lock (server)
            {
                server.Download(subIndex, data);
            }
        }

        private byte[] Stored(uint index, uint subIndex)
        {
            if (!_entries.TryGetValue(index, out var subs))
            {
                throw SdoAbort.Exception(SdoAbort.NoObject);
            }

            if (!subs.TryGetValue(subIndex, out var data))
            {
                throw SdoAbort.Exception(SdoAbort.NoSubIndex);
            }

            return (byte[])data.Clone();
        }
    }
}
