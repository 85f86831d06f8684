// Messages of the meta file (X1MetaStore): function block, enum and parameter type definitions,
// parameter instances, MIO switch and function definitions and the exception handler table.
namespace jalvetia.x1meta
{
    [global::ProtoBuf.ProtoContract(Name = @"X1MetaStore")]
    public partial class X1MetaStore : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Field 1 of the meta store. Like every non-nullable number here, a zero is not written
        /// and an absent field reads back as 0, so the file cannot tell an explicit 0 from a
        /// missing one.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"major_version")]
        public uint major_version { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"minor_version")]
        public uint minor_version { get; set; }

        /// <summary>
        /// Each list is get-only, created with the store and never null, and reading a file appends
        /// to it. Entries in different lists point at each other only through plain uint guid
        /// fields, and nothing in these classes checks that a named guid exists.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"fb_types")]
        public global::System.Collections.Generic.List<X1MetaFuncBlkType> fb_types { get; } = new global::System.Collections.Generic.List<X1MetaFuncBlkType>();

        [global::ProtoBuf.ProtoMember(4, Name = @"enum_defines")]
        public global::System.Collections.Generic.List<X1MetaEnumDefine> enum_defines { get; } = new global::System.Collections.Generic.List<X1MetaEnumDefine>();

        /// <summary>
        /// The parameter types are split by value kind into four lists. The enum, int and float
        /// kinds carry their shared part in pt_common, while the string kind reaches it one step
        /// further down, through pt_bin.pt_common.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, Name = @"par_types_enum")]
        public global::System.Collections.Generic.List<X1MetaParamTypeEnum> par_types_enum { get; } = new global::System.Collections.Generic.List<X1MetaParamTypeEnum>();

        [global::ProtoBuf.ProtoMember(6, Name = @"par_types_i32")]
        public global::System.Collections.Generic.List<X1MetaParamTypeInt32> par_types_i32 { get; } = new global::System.Collections.Generic.List<X1MetaParamTypeInt32>();

        /// <summary>
        /// The store has no list of X1MetaParamTypeBin. That type is only ever read as the pt_bin
        /// part of an entry here.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, Name = @"par_types_string")]
        public global::System.Collections.Generic.List<X1MetaParamTypeString> par_types_string { get; } = new global::System.Collections.Generic.List<X1MetaParamTypeString>();

        [global::ProtoBuf.ProtoMember(8, Name = @"par_types_f32")]
        public global::System.Collections.Generic.List<X1MetaParamTypeF32> par_types_f32 { get; } = new global::System.Collections.Generic.List<X1MetaParamTypeF32>();

        [global::ProtoBuf.ProtoMember(9, Name = @"fb_instances")]
        public global::System.Collections.Generic.List<X1MetaFuncBlkInstance> fb_instances { get; } = new global::System.Collections.Generic.List<X1MetaFuncBlkInstance>();

        [global::ProtoBuf.ProtoMember(10, Name = @"fba_arrays")]
        public global::System.Collections.Generic.List<X1MetaFuncBlkArray> fba_arrays { get; } = new global::System.Collections.Generic.List<X1MetaFuncBlkArray>();

        /// <summary>
        /// Function block instances, arrays and parameter instances are three separate lists, each
        /// entry keyed by its own guid field (inst_guid or instarray_guid).
        /// </summary>
        [global::ProtoBuf.ProtoMember(11, Name = @"param_instances")]
        public global::System.Collections.Generic.List<X1MetaParamInstance> param_instances { get; } = new global::System.Collections.Generic.List<X1MetaParamInstance>();

        /// <summary>
        /// The switch, function and combined function lists. A combined entry stores only two uint
        /// guids, and its FunctionOne and FunctionTwo objects stay null after reading.
        /// </summary>
        [global::ProtoBuf.ProtoMember(12, Name = @"MioSwitches")]
        public global::System.Collections.Generic.List<SwitchDefinition> MioSwitches { get; } = new global::System.Collections.Generic.List<SwitchDefinition>();

        [global::ProtoBuf.ProtoMember(13, Name = @"MioFunctions")]
        public global::System.Collections.Generic.List<FunctionDefinition> MioFunctions { get; } = new global::System.Collections.Generic.List<FunctionDefinition>();

        [global::ProtoBuf.ProtoMember(14, Name = @"CombinedMioFunctions")]
        public global::System.Collections.Generic.List<CombinedFunctionDefinition> CombinedMioFunctions { get; } = new global::System.Collections.Generic.List<CombinedFunctionDefinition>();

        /// <summary>
        /// One ExceptionHandlerParams per entry, kept in file order. Nothing here merges entries
        /// that share an ErrorId.
        /// </summary>
        [global::ProtoBuf.ProtoMember(15, Name = @"ExceptionHdlDef")]
        public global::System.Collections.Generic.List<ExceptionHandlerParams> ExceptionHdlDef { get; } = new global::System.Collections.Generic.List<ExceptionHandlerParams>();

        /// <summary>
        /// Fields read from a file that this class does not declare are kept here and written back
        /// out, so they survive a read and write.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"X1MetaFuncBlkType")]
    public partial class X1MetaFuncBlkType : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// type_guid is a plain uint, so a type with guid 0 writes no field 1 and reads back the
        /// same.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"type_guid")]
        public uint type_guid { get; set; }

        /// <summary>
        /// identification is optional. The backing field stays null until the value is set or read,
        /// and null is kept distinct from an empty string.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"identification")]
        public string identification
        {
            // An unset value reads as "", so callers never get null here. Use
            // identificationSpecified to tell an unset value from a stored empty string.
            get { return __pbn__identification ?? ""; }
            // Assigning null makes the field unset again, the same as Resetidentification.
            set { __pbn__identification = value; }
        }
        /// <summary>
        /// XmlIgnore keeps XmlSerializer from writing the flag as an element of its own.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore]
        public bool identificationSpecified
        {
            get { return __pbn__identification != null; }
            // Setting true on an unset field stores the getter's current result, "", so an empty
            // string is then written. Setting false drops any value. Example: on a new object,
            // identificationSpecified = true makes identification "" and
            // ShouldSerializeidentification return true.
            set { if (!value) __pbn__identification = null; else if (__pbn__identification == null) __pbn__identification = identification; }
        }
        /// <summary>
        /// protobuf-net calls this to decide whether to write field 2, so only a non-null backing
        /// value reaches the file.
        /// </summary>
        public bool ShouldSerializeidentification() => __pbn__identification != null;
        public void Resetidentification() => __pbn__identification = null;
        private string __pbn__identification;

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"X1MetaEnumDefine")]
    public partial class X1MetaEnumDefine : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"enum_guid")]
        public uint enum_guid { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"enum_style")]
        public X1DM_ENUMDEF_STYLE enum_style
        {
            // An unset style reads as the enum's zero member. Check enum_styleSpecified to know
            // whether the file had a style at all.
            get { return __pbn__enum_style.GetValueOrDefault(); }
            set { __pbn__enum_style = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool enum_styleSpecified
        {
            get { return __pbn__enum_style != null; }
            set { if (!value) __pbn__enum_style = null; else if (__pbn__enum_style == null) __pbn__enum_style = enum_style; }
        }
        public bool ShouldSerializeenum_style() => __pbn__enum_style != null;
        public void Resetenum_style() => __pbn__enum_style = null;
        /// <summary>
        /// Null means field 2 was absent. Any stored member, including the zero one, is written.
        /// </summary>
        private X1DM_ENUMDEF_STYLE? __pbn__enum_style;

        /// <summary>
        /// etor_values and etor_txt_guids are two independent repeated fields, and nothing here
        /// keeps their counts equal. Code that pairs them by index must allow for different
        /// lengths.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"etor_values")]
        public global::System.Collections.Generic.List<uint> etor_values { get; } = new global::System.Collections.Generic.List<uint>();

        [global::ProtoBuf.ProtoMember(4, Name = @"etor_txt_guids")]
        public global::System.Collections.Generic.List<uint> etor_txt_guids { get; } = new global::System.Collections.Generic.List<uint>();

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"X1MetaMonitorAttributes")]
    public partial class X1MetaMonitorAttributes : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// In these messages the monitor attributes are reached only through
        /// X1MetaParamTypeCommon.mon_attr, which is null when absent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"allwaysregistrable")]
        public bool allwaysregistrable { get; set; }

        // Where the device serves the monitor value (node, CANopen object and place in it).
        [global::ProtoBuf.ProtoMember(2, Name = @"device_id")]
        public uint device_id { get; set; }

        /// <summary>
        /// An enum field with no Specified flag. Its zero member is not written, and it is also
        /// what an absent field reads back as.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"object_type")]
        public MonitorObjectType object_type { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"data_type")]
        public MonitorDataType data_type { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"data_size")]
        public uint data_size { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"local_service_id")]
        public uint local_service_id { get; set; }

        [global::ProtoBuf.ProtoMember(7, Name = @"remote_service_id")]
        public uint remote_service_id { get; set; }

        [global::ProtoBuf.ProtoMember(8, Name = @"index")]
        public uint index { get; set; }

        [global::ProtoBuf.ProtoMember(9, Name = @"sub_index")]
        public uint sub_index { get; set; }

        /// <summary>
        /// conversion_factor is a float written as fixed 32 bits. An absent field reads back as
        /// 0.0f, and nothing in this class gives it another default.
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, Name = @"conversion_factor")]
        public float conversion_factor { get; set; }

        [global::ProtoBuf.ProtoMember(11, Name = @"byte_position")]
        public uint byte_position { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"X1MetaParamTypeCommon")]
    public partial class X1MetaParamTypeCommon : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The common part shared by the typed parameter definitions. Fields 2 to 7 are optional
        /// with Specified flags, field 8 is a plain uint and field 9 is a nested message.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"type_guid")]
        public uint type_guid { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"identification")]
        public string identification
        {
            get { return __pbn__identification ?? ""; }
            set { __pbn__identification = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool identificationSpecified
        {
            get { return __pbn__identification != null; }
            set { if (!value) __pbn__identification = null; else if (__pbn__identification == null) __pbn__identification = identification; }
        }
        public bool ShouldSerializeidentification() => __pbn__identification != null;
        public void Resetidentification() => __pbn__identification = null;
        private string __pbn__identification;

        [global::ProtoBuf.ProtoMember(3, Name = @"name_txt_guid")]
        public uint name_txt_guid
        {
            // This follows the identification pattern, with 0 as the unset value. name_txt_guid
            // reads 0 both when absent and when a 0 was stored, and only name_txt_guidSpecified
            // tells the two apart.
            get { return __pbn__name_txt_guid.GetValueOrDefault(); }
            set { __pbn__name_txt_guid = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool name_txt_guidSpecified
        {
            get { return __pbn__name_txt_guid != null; }
            // Setting the flag true on an unset field stores 0, which is then written to the file.
            set { if (!value) __pbn__name_txt_guid = null; else if (__pbn__name_txt_guid == null) __pbn__name_txt_guid = name_txt_guid; }
        }
        public bool ShouldSerializename_txt_guid() => __pbn__name_txt_guid != null;
        public void Resetname_txt_guid() => __pbn__name_txt_guid = null;
        private uint? __pbn__name_txt_guid;

        [global::ProtoBuf.ProtoMember(4, Name = @"help_txt_guid")]
        public uint help_txt_guid
        {
            get { return __pbn__help_txt_guid.GetValueOrDefault(); }
            set { __pbn__help_txt_guid = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool help_txt_guidSpecified
        {
            get { return __pbn__help_txt_guid != null; }
            set { if (!value) __pbn__help_txt_guid = null; else if (__pbn__help_txt_guid == null) __pbn__help_txt_guid = help_txt_guid; }
        }
        public bool ShouldSerializehelp_txt_guid() => __pbn__help_txt_guid != null;
        public void Resethelp_txt_guid() => __pbn__help_txt_guid = null;
        private uint? __pbn__help_txt_guid;

        [global::ProtoBuf.ProtoMember(5, Name = @"access_rights")]
        public uint access_rights
        {
            // Example: access_rights = 0 makes access_rightsSpecified true and writes field 5 with
            // value 0. Resetaccess_rights then leaves the getter returning 0 but drops field 5
            // from the output.
            get { return __pbn__access_rights.GetValueOrDefault(); }
            set { __pbn__access_rights = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool access_rightsSpecified
        {
            get { return __pbn__access_rights != null; }
            set { if (!value) __pbn__access_rights = null; else if (__pbn__access_rights == null) __pbn__access_rights = access_rights; }
        }
        public bool ShouldSerializeaccess_rights() => __pbn__access_rights != null;
        public void Resetaccess_rights() => __pbn__access_rights = null;
        private uint? __pbn__access_rights;

        [global::ProtoBuf.ProtoMember(6, Name = @"access_mode")]
        public uint access_mode
        {
            get { return __pbn__access_mode.GetValueOrDefault(); }
            set { __pbn__access_mode = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool access_modeSpecified
        {
            get { return __pbn__access_mode != null; }
            set { if (!value) __pbn__access_mode = null; else if (__pbn__access_mode == null) __pbn__access_mode = access_mode; }
        }
        public bool ShouldSerializeaccess_mode() => __pbn__access_mode != null;
        public void Resetaccess_mode() => __pbn__access_mode = null;
        private uint? __pbn__access_mode;

        [global::ProtoBuf.ProtoMember(7, Name = @"ref_fbt_guid")]
        public uint ref_fbt_guid
        {
            get { return __pbn__ref_fbt_guid.GetValueOrDefault(); }
            set { __pbn__ref_fbt_guid = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool ref_fbt_guidSpecified
        {
            get { return __pbn__ref_fbt_guid != null; }
            set { if (!value) __pbn__ref_fbt_guid = null; else if (__pbn__ref_fbt_guid == null) __pbn__ref_fbt_guid = ref_fbt_guid; }
        }
        public bool ShouldSerializeref_fbt_guid() => __pbn__ref_fbt_guid != null;
        public void Resetref_fbt_guid() => __pbn__ref_fbt_guid = null;
        private uint? __pbn__ref_fbt_guid;

        /// <summary>
        /// unit has no Specified flag, so a 0 unit is not written and cannot be told apart from an
        /// absent one.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, Name = @"unit")]
        public uint unit { get; set; }

        /// <summary>
        /// A nested message that is null when field 9 is absent, so readers must check it before
        /// use.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9, Name = @"mon_attr")]
        [global::System.ComponentModel.DefaultValue(null)]
        public X1MetaMonitorAttributes mon_attr { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"X1MetaParamTypeEnum")]
    public partial class X1MetaParamTypeEnum : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// pt_common is null when absent, and the typed fields below are still read. A type can
        /// therefore arrive without its type_guid, identification and texts.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"pt_common")]
        [global::System.ComponentModel.DefaultValue(null)]
        public X1MetaParamTypeCommon pt_common { get; set; }

        /// <summary>
        /// default_val and enumeration_guid are plain uints, so an enum default of 0 is not
        /// written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"default_val")]
        public uint default_val { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"enumeration_guid")]
        public uint enumeration_guid { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"X1MetaParamTypeInt32")]
    public partial class X1MetaParamTypeInt32 : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"pt_common")]
        [global::System.ComponentModel.DefaultValue(null)]
        public X1MetaParamTypeCommon pt_common { get; set; }

        /// <summary>
        /// All six int fields read 0 when absent. Nothing here checks that abs_minimum,
        /// soft_minimum, soft_maximum and abs_maximum rise in that order, or that default_val lies
        /// between them.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"default_val")]
        public int default_val { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"step_size")]
        public int step_size { get; set; }

        /// <summary>
        /// protobuf-net writes an int as a varint of its two's complement, so a negative bound such
        /// as -1 takes ten bytes on the wire.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"abs_minimum")]
        public int abs_minimum { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"abs_maximum")]
        public int abs_maximum { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"soft_minimum")]
        public int soft_minimum { get; set; }

        [global::ProtoBuf.ProtoMember(7, Name = @"soft_maximum")]
        public int soft_maximum { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"X1MetaParamTypeF32")]
    public partial class X1MetaParamTypeF32 : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"pt_common")]
        [global::System.ComponentModel.DefaultValue(null)]
        public X1MetaParamTypeCommon pt_common { get; set; }

        /// <summary>
        /// Float fields use the fixed 32-bit wire type, so each present value takes four bytes
        /// whatever it is. 0.0f is left out like other zeros.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"default_val")]
        public float default_val { get; set; }

        /// <summary>
        /// The float bounds are plain fields, so NaN or infinity read from a file stay as they are.
        /// Nothing here clamps them.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"step_size")]
        public float step_size { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"abs_minimum")]
        public float abs_minimum { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"abs_maximum")]
        public float abs_maximum { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"soft_minimum")]
        public float soft_minimum { get; set; }

        [global::ProtoBuf.ProtoMember(7, Name = @"soft_maximum")]
        public float soft_maximum { get; set; }

        [global::ProtoBuf.ProtoMember(8, Name = @"target_scale")]
        public float target_scale { get; set; }

        [global::ProtoBuf.ProtoMember(9, Name = @"f32_kind")]
        public X1DM_F32_KIND f32_kind { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"X1MetaParamTypeBin")]
    public partial class X1MetaParamTypeBin : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Reached only as X1MetaParamTypeString.pt_bin. pt_common may be null here too, so
        /// reaching a string type's common part takes two null checks.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"pt_common")]
        [global::System.ComponentModel.DefaultValue(null)]
        public X1MetaParamTypeCommon pt_common { get; set; }

        /// <summary>
        /// A byte array that is null when field 2 is absent. Callers must not assume a non-null
        /// default.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"default_val")]
        [global::System.ComponentModel.DefaultValue(null)]
        public byte[] default_val { get; set; }

        /// <summary>
        /// min_len and max_len are plain uints read as 0 when absent. Nothing here checks that
        /// min_len is at most max_len, or that default_val's length falls between them.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"min_len")]
        public uint min_len { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"max_len")]
        public uint max_len { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"X1MetaParamTypeString")]
    public partial class X1MetaParamTypeString : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// pt_bin is null when absent, and then the string type carries neither its common part nor
        /// its length limits.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"pt_bin")]
        [global::System.ComponentModel.DefaultValue(null)]
        public X1MetaParamTypeBin pt_bin { get; set; }

        /// <summary>
        /// A plain number, not an enum, so this class does not limit which values it holds.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"encoding_type")]
        public uint encoding_type { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"X1MetaFuncBlkInstance")]
    public partial class X1MetaFuncBlkInstance : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// inst_guid and fbt_guid are plain uints, while identification and name_txt_guid are
        /// optional with Specified flags.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"inst_guid")]
        public uint inst_guid { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"identification")]
        public string identification
        {
            get { return __pbn__identification ?? ""; }
            set { __pbn__identification = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool identificationSpecified
        {
            get { return __pbn__identification != null; }
            set { if (!value) __pbn__identification = null; else if (__pbn__identification == null) __pbn__identification = identification; }
        }
        public bool ShouldSerializeidentification() => __pbn__identification != null;
        public void Resetidentification() => __pbn__identification = null;
        private string __pbn__identification;

        [global::ProtoBuf.ProtoMember(3, Name = @"name_txt_guid")]
        public uint name_txt_guid
        {
            get { return __pbn__name_txt_guid.GetValueOrDefault(); }
            set { __pbn__name_txt_guid = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool name_txt_guidSpecified
        {
            get { return __pbn__name_txt_guid != null; }
            set { if (!value) __pbn__name_txt_guid = null; else if (__pbn__name_txt_guid == null) __pbn__name_txt_guid = name_txt_guid; }
        }
        public bool ShouldSerializename_txt_guid() => __pbn__name_txt_guid != null;
        public void Resetname_txt_guid() => __pbn__name_txt_guid = null;
        private uint? __pbn__name_txt_guid;

        /// <summary>
        /// Here fbt_guid is a plain uint. In X1MetaFuncBlkArray the field with the same name and
        /// number is optional with a Specified flag, so only there can a stored 0 be told from an
        /// absent one.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"fbt_guid")]
        public uint fbt_guid { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"X1MetaFuncBlkArray")]
    public partial class X1MetaFuncBlkArray : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"instarray_guid")]
        public uint instarray_guid { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"identification")]
        public string identification
        {
            get { return __pbn__identification ?? ""; }
            set { __pbn__identification = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool identificationSpecified
        {
            get { return __pbn__identification != null; }
            set { if (!value) __pbn__identification = null; else if (__pbn__identification == null) __pbn__identification = identification; }
        }
        public bool ShouldSerializeidentification() => __pbn__identification != null;
        public void Resetidentification() => __pbn__identification = null;
        private string __pbn__identification;

        [global::ProtoBuf.ProtoMember(3, Name = @"name_txt_guid")]
        public uint name_txt_guid
        {
            get { return __pbn__name_txt_guid.GetValueOrDefault(); }
            set { __pbn__name_txt_guid = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool name_txt_guidSpecified
        {
            get { return __pbn__name_txt_guid != null; }
            set { if (!value) __pbn__name_txt_guid = null; else if (__pbn__name_txt_guid == null) __pbn__name_txt_guid = name_txt_guid; }
        }
        public bool ShouldSerializename_txt_guid() => __pbn__name_txt_guid != null;
        public void Resetname_txt_guid() => __pbn__name_txt_guid = null;
        private uint? __pbn__name_txt_guid;

        [global::ProtoBuf.ProtoMember(4, Name = @"fbt_guid")]
        public uint fbt_guid
        {
            get { return __pbn__fbt_guid.GetValueOrDefault(); }
            set { __pbn__fbt_guid = value; }
        }
        [global::System.Xml.Serialization.XmlIgnore]
        public bool fbt_guidSpecified
        {
            get { return __pbn__fbt_guid != null; }
            set { if (!value) __pbn__fbt_guid = null; else if (__pbn__fbt_guid == null) __pbn__fbt_guid = fbt_guid; }
        }
        public bool ShouldSerializefbt_guid() => __pbn__fbt_guid != null;
        public void Resetfbt_guid() => __pbn__fbt_guid = null;
        private uint? __pbn__fbt_guid;

        /// <summary>
        /// The array's instance guids in the order read from the file. Duplicates are kept as read.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, Name = @"fba_instances")]
        public global::System.Collections.Generic.List<uint> fba_instances { get; } = new global::System.Collections.Generic.List<uint>();

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"X1MetaParamInstance")]
    public partial class X1MetaParamInstance : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The links of a parameter instance are plain uint fields, so a link of 0 is not written
        /// and reads back as 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"inst_guid")]
        public uint inst_guid { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"ref_type_guid")]
        public uint ref_type_guid { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"ref_fb_guid")]
        public uint ref_fb_guid { get; set; }

        /// <summary>
        /// A bool: false is left out when writing and is also what an absent field reads as.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"non_clonable")]
        public bool non_clonable { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"name_txt_guid")]
        public uint name_txt_guid { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"help_txt_guid")]
        public uint help_txt_guid { get; set; }

        /// <summary>
        /// MaxParRef and MinParRef are repeated uint fields that are empty when absent. Each can
        /// hold any number of entries, not just one.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, Name = @"MaxParRef")]
        public global::System.Collections.Generic.List<uint> MaxParRef { get; } = new global::System.Collections.Generic.List<uint>();

        [global::ProtoBuf.ProtoMember(8, Name = @"MinParRef")]
        public global::System.Collections.Generic.List<uint> MinParRef { get; } = new global::System.Collections.Generic.List<uint>();

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"SwitchDefinition")]
    public partial class SwitchDefinition : global::System.ComponentModel.INotifyPropertyChanged, global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"Guid")]
        public uint Guid { get; set; }

        /// <summary>
        /// Get-only and never null. The copy constructor fills the new object's own list from the
        /// original's, so the two lists stay separate.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"DeviceGuids")]
        public global::System.Collections.Generic.List<uint> DeviceGuids { get; } = new global::System.Collections.Generic.List<uint>();

        [global::ProtoBuf.ProtoMember(3, Name = @"Unused")]
        public uint Unused { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"FunctionDefinition")]
    public partial class FunctionDefinition : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"Guid")]
        public uint Guid { get; set; }

        /// <summary>
        /// EsmEnabled is a uint, not a bool, so values other than 0 and 1 survive a read and write.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"EsmEnabled")]
        public uint EsmEnabled { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"IsPartOfDoubleFunction")]
        public bool IsPartOfDoubleFunction { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"CombinedFunctionDefinition")]
    public partial class CombinedFunctionDefinition : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Only these two guids are stored. Nothing here checks that they differ or that either
        /// matches an entry in MioFunctions.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"GuidFunctionOne")]
        public uint GuidFunctionOne { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"GuidFunctionTwo")]
        public uint GuidFunctionTwo { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract(Name = @"ExceptionHandlerParams")]
    public partial class ExceptionHandlerParams : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// ErrorId is a uint and ErrorIdLiteral is a separate string. Nothing here keeps the two
        /// consistent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"ErrorId")]
        public uint ErrorId { get; set; }

        /// <summary>
        /// The DefaultValue attribute matches the initializer. protobuf-net leaves out a string
        /// equal to "", and an absent field leaves the initial "" in place, so reading never
        /// produces null here.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"ErrorIdLiteral")]
        [global::System.ComponentModel.DefaultValue("")]
        public string ErrorIdLiteral { get; set; } = "";

        [global::ProtoBuf.ProtoMember(3, Name = @"DisplayNo")]
        public uint DisplayNo { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"ErrorTextGuid")]
        public uint ErrorTextGuid { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"HelpTextGuid")]
        public uint HelpTextGuid { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"PopupTextGuid")]
        public uint PopupTextGuid { get; set; }

        /// <summary>
        /// PopupType and AccessLevel are plain numbers, not enums, so this class does not limit
        /// their values.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, Name = @"PopupType")]
        public uint PopupType { get; set; }

        [global::ProtoBuf.ProtoMember(8, Name = @"AccessLevel")]
        public uint AccessLevel { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Switch definitions are shown and copied by the ESM views, which listen for changes.
    /// </summary>
    public partial class SwitchDefinition
    {
        /// <summary>
        /// The event has no ProtoMember, so its subscribers are neither written nor taken over by
        /// the copy constructor.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Declaring the copy constructor removes C#'s implicit parameterless one. This empty
        /// constructor keeps new SwitchDefinition() available to protobuf-net and to other callers.
        /// </summary>
        public SwitchDefinition()
        {
        }

        /// <summary>
        /// Copies the three field values into a new object with its own DeviceGuids list. Extension
        /// data and PropertyChanged subscribers stay with the original.
        /// </summary>
        public SwitchDefinition(SwitchDefinition toCopy)
        {
            Guid = toCopy.Guid;
            // The guids are uint values, so AddRange copies them, and later changes to either list
            // do not affect the other.
            DeviceGuids.AddRange(toCopy.DeviceGuids);
            Unused = toCopy.Unused;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call reads the event once. It does nothing when no one
            // subscribes, and it does not fail if the last handler leaves between the check and
            // the call.
            PropertyChanged?.Invoke(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }

    public partial class CombinedFunctionDefinition
    {
        /// <summary>
        /// The definitions named by GuidFunctionOne and GuidFunctionTwo; the importer fills them in.
        /// </summary>
        public FunctionDefinition FunctionOne { get; set; }
        /// <summary>
        /// Neither property has a ProtoMember, so both are left out when writing and stay null
        /// after reading until code sets them.
        /// </summary>
        public FunctionDefinition FunctionTwo { get; set; }
    }
}
