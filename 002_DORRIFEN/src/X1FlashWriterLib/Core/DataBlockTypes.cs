namespace X1FlashWriterLib.Core {
    /// <summary>
    /// These are on-file block tags, so every resolved value must stay fixed.
    /// </summary>
    public enum DataBlockTypes
    {
         XfpHeader                       =   0xE854,                                                   // Header for a X1 programmer package optional
         XfwHeader                       =   0xE855,                                                   // HEADER FOR A X1 MULTI SLAVE FIRMWARE UPDATE FILE
         SoftwareDescriptorV1            =   0xE856,
         /// <summary>
         /// Resolves to 0xE857; the application blocks below skip in steps of two.
         /// </summary>
         SoftwareDescriptorV2            =   SoftwareDescriptorV1 + 1,                                 // Descriptor for a Software blob
         MainApplication                 =   0xE860,                                                   // Main application software
         /// <summary>
         /// Resolves to 0xE862, and StartManagerData to 0xE864.
         /// </summary>
         SupervisionApplication          =   MainApplication + 2,                                      // Supervison application software
         StartManagerData                =   SupervisionApplication + 2,                               // Data for Startmanager
         FileDescriptor                  =   0xE870,                                                   // Descriptorfor a File
         /// <summary>
         /// Resolves to 0xE874.
         /// </summary>
         GenericContainerDescriptor      =   FileDescriptor + 4,                                        // Descriptor for a Generic Container
         FileData                        =   0xE880,                                                   // Data of a File Version 1
         FileDataV2                      =   FileData + 1,                                             // Data of a File Version 2
         /// <summary>
         /// FileDataV2 is 0xE881, so this resolves to 0xE890 and GenericSwBinary to 0xE891.
         /// </summary>
         GenericSwBinaryDescriptor       =   FileDataV2 + 15,                                          // Descriptor for a Generic SW Binary
         GenericSwBinary                 =   GenericSwBinaryDescriptor +1                              // Generic SW Binary
   }
} // namespace X1FlashwriterLib.Core
