/*
 * Constant CANopen object dictionary addresses. Each group pairs one 16-bit index with the
 * sub-indices that reach its status, command, data, version or identity entries. A sub-index has
 * meaning only together with the index of its own group. The two node ids at the end are the only
 * members that are not dictionary addresses.
 */
namespace X1FlashWriterLib.Core {
    public static class SdoIndexes {
        /// <summary>
        /// Sub-indices 1 to 5 below all belong to this index.
        /// </summary>
        public const uint StartmanagerSdoIndex = 0x2FFF;
        public const uint StatusSdoSubIndex = 1;
        public const uint CommandSdoSubIndex = 2;
        public const uint DataSdoSubIndex = 3;
        public const uint DataSizeSdoSubIndex = 4;
        public const uint TransferBlockSizeSubIndex = 5;

        public const uint UpdaterSdoIndex = 0x2FFE;
        /// <summary>
        /// This group starts at sub-index 0, while the other groups here start at 1.
        /// </summary>
        public const uint SlaveStartManagerSubIndex = 0;

        public const uint DeviceControlSdoIndex = 0x2001;
        public const uint DeviceControlCmdSubIndex = 1;

        public const uint ProgrammerAccessSdoIndex = 0x2101;
        public const uint ProgrammerAccessCmdSubIndex = 1;
        public const uint ProgrammerAccessStatusSubIndex = 2;

        public const uint NetworkControlSdoIndex = 0x2012;     // NetworkMaster
        public const uint NetworkControlCmdSubIndex = 1;

        public const uint VersionInfoSdoIndex = 0x2FFD;
        public const uint MainStartManagerSoftwareVersion = 1;
        public const uint MainApplicationSoftwareVersion = 2;
        public const uint MainTestSoftwareVersion = 3;
        public const uint SupervisionStartManagerSoftwareVersion = 4;
        public const uint SupervisionApplicationSoftwareVersion = 5;
        public const uint HardwareVersion = 6;
        public const uint MainStartManagerToolSupportMinVersion = 7;
        public const uint MainApplicationToolSupportMinVersion = 8;
        public const uint GuiResourcesVersion = 9;

        /// <summary>
        /// Index 0x1018 with sub-indices 1 to 4 follows the standard CANopen identity object:
        /// vendor, product, revision, serial.
        /// </summary>
        public const uint IdentitySdoIndex = 0x1018;
        public const uint IdentityVendor = 1;
        public const uint IdentityProduct = 2;
        public const uint IdentityRevision = 3;
        public const uint IdentitySerial = 4;

        public const uint FileTransferSdoIndex = 0x2004;        // Logic Master
        public const uint GobexSdoIndex = 0x2005;               // Logic Master

        /// <summary>
        /// Node ids are typed int, unlike the uint indexes above.
        /// </summary>
        public const int PowerBaseNodeId = 1;
        public const int LogicalMasterNodeId = 2;
    }
}
