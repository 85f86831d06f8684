using System.Linq;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00;
using jalvetia.x1meta;

namespace Jalvetia.Econ.Core.DataModel.SeatConfiguration
{
    /// <summary>
    /// The meta types (limits, steps, enumerators) of the seat settings. The values are our own
    /// numbering in the meta object range: no meta file at hand names them.
    /// </summary>
    public enum SeatMetaTypeGuids : uint
    {
        Acceleration = 0x0F000100,
        Deceleration = 0x0F000101,
        MaxSpeed = 0x0F000102,
        Timeout = 0x0F000103,
        ActuatorId = 0x0F000104,
        FunctionId = 0x0F000105,
        CutoutCurrent = 0x0F000106,
        CutoutCurrentF32 = 0x0F000107,
        RestrictionType = 0x0F000108,
        DriveLimit = 0x0F000109,
        DrivingState = 0x0F00010A,
        SwitchState = 0x0F00010B,
        EndSwitchId = 0x0F00010C,
        InclinationSensorId = 0x0F00010D,
        Angle = 0x0F00010E,
        ActuatorPosition = 0x0F00010F,
        TiltAngleDefinition = 0x0F000110,
        TiltAngleDirection = 0x0F000111,
        OutputId = 0x0F000112
    }

    /// <summary>
    /// Builds the parameter types of seat settings from the meta store of the system, by meta type
    /// guid. A guid the store does not hold gives null.
    /// </summary>
    public class MetaTypeFactory
    {
        public static MetaTypeFactory Instance { get; } = new MetaTypeFactory();

        public Int32ParameterType GetIntegerTypeFromMetaStore(uint guid, X1MetaStore metaStore)
        {
            var meta = metaStore?.par_types_i32.FirstOrDefault(pt => pt.pt_common?.type_guid == guid);
            if (meta == null)
            {
                return null;
            }
            var type = new Int32ParameterType();
            MetaProtoImporter.CommonToBaseParamType(meta.pt_common, type);
            type.ImportFromMetaModel(meta);
            type.Unit = meta.pt_common.unit;
            return type;
        }

        public Int32ParameterType GetIntegerTypeFromMetaStore(Guids guid, X1MetaStore metaStore)
        {
            return GetIntegerTypeFromMetaStore((uint)guid, metaStore);
        }

        public Float32ParameterType GetFloatTypeFromMetaStore(uint guid, X1MetaStore metaStore)
        {
            var meta = metaStore?.par_types_f32.FirstOrDefault(pt => pt.pt_common?.type_guid == guid);
            if (meta == null)
            {
                return null;
            }
            var type = new Float32ParameterType();
            MetaProtoImporter.CommonToBaseParamType(meta.pt_common, type);
            type.ImportFromMetaModel(meta);
            type.Float32Kind = (Float32Kind)meta.f32_kind;
            return type;
        }

        /// <summary>
        /// The enumerators come from the enum define the type names; their texts from the text
        /// container.
        /// </summary>
        internal EnumParameterType GetEnumTypeFromMetaStore(uint guid, X1MetaStore metaStore, SystemLanguageStorage textContainer)
        {
            var meta = metaStore?.par_types_enum.FirstOrDefault(pt => pt.pt_common?.type_guid == guid);
            if (meta == null)
            {
                return null;
            }
            var type = new EnumParameterType();
            MetaProtoImporter.CommonToBaseParamType(meta.pt_common, type);
            type.ImportFromMetaModel(meta);
            var define = metaStore.enum_defines.FirstOrDefault(e => e.enum_guid == meta.enumeration_guid);
            if (define != null)
            {
                type.EnumDispTypeRef = new EnumTypeDefinition
                {
                    DispTypeGuid = define.enum_guid,
                    EnumeratorValues = define.etor_values.ToList(),
                    EtorDispNameGuids = define.etor_txt_guids.ToList(),
                    TextContainer = textContainer
                };
                type.EnumDispTypeRef.FilteredEnumeratorValues.AddRange(define.etor_values);
            }
            return type;
        }
    }
}
