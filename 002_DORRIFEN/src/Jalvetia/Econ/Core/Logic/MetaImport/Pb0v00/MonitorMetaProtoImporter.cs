/*
 * Turns the device's protobuf monitor files into the app's data model. Both public methods first
 * run LoadNewGenFile, which checks the outer file magic and the inner protobuf magic before
 * handing back the payload, and then deserialize that payload with protobuf-net. The meta path
 * builds a MonitorRoot in BuildMonitorRoot in three steps: enum definitions, then functional
 * blocks, then parameter instances, each step looking up by guid what an earlier step stored. The
 * tree path only indexes the deserialized menus by their level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using jalvetia.monitortree;
using jalvetia.x1meta;
using Jalvetia.Econ.Core.DataModel;
using ProtoBuf;

namespace Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00
{
    /// <summary>
    /// Reads the device's monitor files ("NewGen" layout): the monitor meta file into a MonitorRoot
    /// of monitor values, and the monitor tree into its menus by level.
    /// </summary>
    public static class MonitorMetaProtoImporter
    {
        public static MonitorRoot DoDeserializeMetaFileToDataModel(MemoryStream memStream, out X1MetaStore outStore)
        {
            // Either magic check throws ArgumentException on a mismatch, so a wrong file fails
            // before any deserialization.
            byte[] meta = LoadNewGenFile(memStream, Magic.MonitorMetaMagic, Magic.MonitorProtoMetaMagic);
            // The deserialized store goes to the caller through outStore and is also passed to
            // BuildMonitorRoot.
            outStore = Serializer.Deserialize<X1MetaStore>(new MemoryStream(meta, false));
            return BuildMonitorRoot(outStore);
        }

        public static MonitorTreeStore DoDeserializeMonitorTree(MemoryStream memStream, out Dictionary<uint, List<MonitorNode>> levelMenu)
        {
            byte[] data = LoadNewGenFile(memStream, Magic.MonitorMenuMagic, Magic.MonitorProtoMenuMagic);
            var store = Serializer.Deserialize<MonitorTreeStore>(new MemoryStream(data, false));

            levelMenu = new Dictionary<uint, List<MonitorNode>>();
            foreach (var menu in store.menues)
            {
                // The dictionary holds the same list objects as the store, and Add throws
                // ArgumentException if two menus share a menu_level.
                levelMenu.Add(menu.menu_level, menu.root_nodes);
            }
            return store;
        }

        private static byte[] LoadNewGenFile(MemoryStream memStream, uint fileMagic, uint protoMagic)
        {
            byte[] dat = new byte[4];
            // Rewinds first, so the check does not depend on where the caller left the stream;
            // after the read, the stream is four bytes in when it is passed on.
            memStream.Position = 0;
            memStream.Read(dat, 0, 4);
            uint magic = BitConverter.ToUInt32(dat, 0);
            if (magic != fileMagic)
            {
                throw new ArgumentException(string.Format("Monitor file magic does not match! \r\n Expected:{0} Incoming:{1}", fileMagic, magic));
            }

            // The inner magic and the payload come from DoLoadNewGenFile; its third output is
            // discarded.
            byte[] data = LoadProtoBufFile.DoLoadNewGenFile(memStream, out magic, out _);
            if (magic != protoMagic)
            {
                throw new ArgumentException(string.Format("Monitor file magic (proto-magic) does not match! \r\n Expected:{0} Incoming:{1}", protoMagic, magic));
            }
            return data;
        }

        private static MonitorRoot BuildMonitorRoot(X1MetaStore store)
        {
            var root = new MonitorRoot
            {
                FuncBlocksAndArraysByGuid = new Dictionary<uint, EntityBase>(32),
                EnumDefinesByGuid = new Dictionary<uint, EnumTypeDefinition>()
            };

            // Enum definitions are read first so that the enum parameters below can find theirs in
            // EnumDefinesByGuid; a repeated enum_guid makes Add throw.
            foreach (var enu in store.enum_defines)
            {
                root.EnumDefinesByGuid.Add(enu.enum_guid, new EnumTypeDefinition
                {
                    DispTypeGuid = enu.enum_guid,
                    EnumStyle = enu.enum_styleSpecified ? (EnumStyle)enu.enum_style : EnumStyle.Normal,
                    EnumeratorValues = enu.etor_values,
                    EtorDispNameGuids = enu.etor_txt_guids
                });
            }

            // Blocks go into this local map as well as into the root, so that each parameter can
            // be attached to its block by ref_fb_guid.
            var blocks = new Dictionary<uint, FunctionalBlock>(store.fb_instances.Count);
            foreach (var fb in store.fb_instances)
            {
                var block = new FunctionalBlock
                {
                    Kind = EntityKind.ConcreteFunctionalBlock,
                    Guid = fb.inst_guid,
                    Identification = fb.identificationSpecified ? fb.identification : null,
                    ParamsByGuid = new Dictionary<uint, BaseParameter>(24)
                };
                if (fb.name_txt_guidSpecified)
                {
                    block.DisplayNameTextGuid = fb.name_txt_guid;
                }
                blocks.Add(block.Guid, block);
                root.FuncBlocksAndArraysByGuid.Add(block.Guid, block);
            }

            // ToDictionary throws if two types of one kind share a type_guid.
            var int32Types = store.par_types_i32.ToDictionary(t => t.pt_common.type_guid);
            var enumTypes = store.par_types_enum.ToDictionary(t => t.pt_common.type_guid);
            var floatTypes = store.par_types_f32.ToDictionary(t => t.pt_common.type_guid);

            foreach (var par in store.param_instances)
            {
                BaseMonitorValue monitor = null;
                X1MetaParamTypeCommon common = null;
                // A parameter's type is looked up as int32, then enum, then float, and the first
                // kind holding the guid wins.
                if (int32Types.TryGetValue(par.ref_type_guid, out X1MetaParamTypeInt32 int32Type))
                {
                    var type = new Int32MonitorType { Unit = int32Type.pt_common.unit };
                    MetaProtoImporter.CommonToBaseParamType(int32Type.pt_common, type);
                    type.ImportFromMetaModel(int32Type);
                    monitor = new Int32MonitorValue { DataType = ParameterDataType.Int32, Int32ParamTypeRef = type };
                    common = int32Type.pt_common;
                }
                else if (enumTypes.TryGetValue(par.ref_type_guid, out X1MetaParamTypeEnum enumType))
                {
                    var type = new EnumMonitorType();
                    MetaProtoImporter.CommonToBaseParamType(enumType.pt_common, type);
                    type.ImportFromMetaModel(enumType);
                    // An enumeration_guid with no definition gets an empty EnumTypeDefinition
                    // instead of null.
                    type.EnumDispTypeRef = root.EnumDefinesByGuid.TryGetValue(enumType.enumeration_guid, out EnumTypeDefinition enumDefinition)
                        ? enumDefinition
                        : new EnumTypeDefinition();
                    monitor = new EnumMonitorValue { DataType = ParameterDataType.Enum, EnumParamTypeRef = type };
                    common = enumType.pt_common;
                }
                else if (floatTypes.TryGetValue(par.ref_type_guid, out X1MetaParamTypeF32 floatType))
                {
                    var type = new Float32MonitorType { Unit = floatType.pt_common.unit };
                    MetaProtoImporter.CommonToBaseParamType(floatType.pt_common, type);
                    type.ImportFromMetaModel(floatType);
                    monitor = new Float32MonitorValue { DataType = ParameterDataType.Float, Float32ParamTypeRef = type };
                    common = floatType.pt_common;
                }

                // A parameter whose type guid is in none of the three maps gets no monitor value
                // and is skipped.
                if (monitor == null)
                {
                    continue;
                }

                monitor.Kind = EntityKind.ConcreteParameter;
                monitor.Guid = par.inst_guid;
                monitor.DisplayNameTextGuid = par.name_txt_guid;
                monitor.HelpTextGuid = par.help_txt_guid;
                // common is not null here, because every branch that sets monitor also sets it.
                var attributes = common.mon_attr;
                // Without monitor attributes, the CAN fields keep their defaults.
                if (attributes != null)
                {
                    monitor.deviceId = attributes.device_id;
                    monitor.CANtype = (ObjectType)attributes.object_type;
                    monitor.CANDataType = attributes.data_type;
                    // These casts keep only the low bits; for example, an index of 0x12345 becomes
                    // 0x2345 and a sub_index of 0x101 becomes 1.
                    monitor.dataSize = (ushort)attributes.data_size;
                    monitor.localServiceId = (ushort)attributes.local_service_id;
                    monitor.remoteServiceId = (ushort)attributes.remote_service_id;
                    monitor.index = (ushort)attributes.index;
                    monitor.subIndex = (byte)attributes.sub_index;
                    monitor.conversationFactor = attributes.conversion_factor;
                    monitor.bytePosition = attributes.byte_position;
                }

                // The monitor is reachable from the root only through its block, so when
                // ref_fb_guid names no block the monitor is not stored.
                if (blocks.TryGetValue(par.ref_fb_guid, out FunctionalBlock block))
                {
                    monitor.FbRef = block;
                    // Add throws if the block already holds a parameter with this guid.
                    block.ParamsByGuid.Add(monitor.Guid, monitor);
                }
            }

            // The count covers all parameter instances in the store, including those skipped above
            // or not attached to a block.
            root.CountOfParams = store.param_instances.Count;
            return root;
        }
    }
}
