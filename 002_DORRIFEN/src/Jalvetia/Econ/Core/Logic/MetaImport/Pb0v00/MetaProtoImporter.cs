/*
 * Reads meta, seat-preset, text/help and menu-tree files from a memory stream and turns their
 * protobuf payloads into model objects. Each public entry point rewinds the stream, reads a
 * four-byte outer header and picks a reader from it. New-gen files are unwrapped by
 * LoadProtoBufFile.DoLoadNewGenFile, which returns the payload together with an inner magic and a
 * version number; that inner magic must match the expected file kind. Legacy files carry a length,
 * two CRC32 values and a deflate payload that is checked before and after decompression. For meta
 * files, DoDeserializeProtoMetaToDataModel builds a ModelRoot in stages, and guid-keyed
 * dictionaries carry each stage's results into the later stages that look them up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetia.Econ.Core.DataModel;
using jalvetia.x1meta;
using jalvetia.x1metav00;
using System.IO;
using Jalvetia.Econ.Core.Utilities;
using galvitix.econ.Core.Utilities;
using ProtoBuf;
using jalvetia.x1menutree.v00;
using prineNia;

namespace Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00
{
    /// <summary>
    /// Holds no state of its own. Every method works only on the stream and dictionaries passed in,
    /// and header or checksum mismatches raise ArgumentException.
    /// </summary>
    public static class MetaProtoImporter
    {
        /// <summary>
        /// Outer header values are compared with the first four bytes of a stream. The NewGen
        /// values route to LoadProtoBufFile and the Legacy values route to the CRC and deflate
        /// path.
        /// </summary>
        private const uint NewGenMetaHeaderMagic = 3248929553u;
        private const uint LegacyMetaHeaderMagic = 3248929537u;
        private const uint NewGenTextHeaderMagic = 3248929554u;
        private const uint LegacyTextHeaderMagic = 3248929538u;
        private const uint NewGenMenuHeaderMagic = 3248929555u;
        /// <summary>
        /// Inner magics are returned by DoLoadNewGenFile and name the payload type that follows.
        /// Either of the two meta values is accepted.
        /// </summary>
        private const uint ProtoMetaMagicV1 = 3248942336u;
        private const uint ProtoMetaMagicV2 = 3248942352u;
        private const uint ProtoTextMagic = 3249345301u;
        private const uint ProtoMenuMagic = 3248942848u;
        /// <summary>
        /// Seat-preset files use the same outer header as meta files and are told apart only by
        /// this inner value.
        /// </summary>
        private const uint ProtoSeatPresetMagic = 3248938256u;

        /// <summary>
        /// Rewinds to position 0 and consumes the four header bytes, then hands the stream on. The
        /// legacy reader relies on continuing from just past the header. Any other header value
        /// throws.
        /// </summary>
        internal static ModelRoot DoDeserializeMetaFileToDataModel(MemoryStream memStream, out X1MetaStore outStore)
        {
            byte[] dat = new byte[4];
            memStream.Position = 0;
            memStream.Read(dat, 0, 4);
            uint x1pb0format = BitConverter.ToUInt32(dat, 0);

            if (x1pb0format == NewGenMetaHeaderMagic)
            {
                return DoDeserializeMetaFileToDataModel_NewGen(memStream, out outStore);
            }
            if (x1pb0format == LegacyMetaHeaderMagic)
            {
                return DoDeserializeMetaFileToDataModel_Legacy(memStream, out outStore);
            }
            throw new ArgumentException(string.Format("Magic (legacy/new-gen header) does not match! \r\n Expected:{0} Incoming:{1}",
                Magic.MetaMagic.MetaMagicV1, x1pb0format));
        }

        /// <summary>
        /// Unlike the meta loader, this returns null instead of throwing when the outer header is
        /// not the new-gen meta header, and updateNo then stays 0. When the header matches,
        /// updateNo takes the version number that DoLoadNewGenFile reports.
        /// </summary>
        public static SeatPresetStore DoDeserializeSeatPresetFileTodataModel(MemoryStream memStream, out uint updateNo)
        {
            updateNo = 0;
            byte[] dat = new byte[4];
            memStream.Position = 0;
            memStream.Read(dat, 0, 4);

            SeatPresetStore store = null;
            if (BitConverter.ToUInt32(dat, 0) == NewGenMetaHeaderMagic)
            {
                uint magic;
                var meta = LoadProtoBufFile.DoLoadNewGenFile(memStream, out magic, out updateNo);
                // The outer header is shared with meta files, so this inner check is what rejects
                // a meta file passed here by mistake.
                if (magic != ProtoSeatPresetMagic)
                {
                    throw new ArgumentException(string.Format("Seat Preset Magic does not match! \r\n Expected:{0} Incoming:{1}",
                        ProtoSeatPresetMagic, magic));
                }
                store = Serializer.Deserialize<SeatPresetStore>(new MemoryStream(meta, false));
            }
            return store;
        }

        /// <summary>
        /// Both accepted inner magics are parsed with the same X1MetaStore schema, so V1 and V2
        /// payloads take an identical path from here on.
        /// </summary>
        internal static ModelRoot DoDeserializeMetaFileToDataModel_NewGen(MemoryStream memStream, out X1MetaStore outStore)
        {
            uint magic;
            uint version;
            var meta = LoadProtoBufFile.DoLoadNewGenFile(memStream, out magic, out version);

            if (magic != ProtoMetaMagicV1 &&
                magic != ProtoMetaMagicV2)
            {
                throw new ArgumentException(string.Format("Magic (proto-magic) does not match! \r\n Expected:{0} Incoming:{1}",
                                                           Magic.ProtoMetaMagic.ProtoMetaMagicV1,magic));
            }

            X1MetaStore store;
            var ret = DoDeserializeProtoMetaToDataModel(new MemoryStream(meta, false), out store);
            outStore = store;
            return ret;
        }

        /// <summary>
        /// Expects the stream positioned just after the outer header. The layout that follows is an
        /// int32 length, a CRC32 of the compressed bytes, a CRC32 of the decompressed bytes, and
        /// then that many bytes of deflate data.
        /// </summary>
        internal static ModelRoot DoDeserializeMetaFileToDataModel_Legacy(MemoryStream memStream,
                                                                                 out X1MetaStore outStore)
        {
            byte[] dat = new byte[4];
            memStream.Read(dat, 0, 4);
            int len = BitConverter.ToInt32(dat, 0);
            // Bounds are inclusive. A length of 128 or 524288 (512 KiB) passes, while 127 or
            // 524289 throws before any payload bytes are read.
            if (len < 128 || len > (512 * 1024))
            {
                throw new ArgumentException("Len invalid!");
            }

            memStream.Read(dat, 0, 4);
            uint crc1 = BitConverter.ToUInt32(dat, 0);
            memStream.Read(dat, 0, 4);
            uint crc2 = BitConverter.ToUInt32(dat, 0);

            dat = new byte[len];
            memStream.Read(dat, 0, len);

            // The first checksum covers the compressed bytes, so damaged input is rejected before
            // it reaches the decompressor.
            if (Crc32.Compute(dat) != crc1)
            {
                throw new ArgumentException("CRC (raw input data) does not match!");
            }

            MemoryStream outStm = new MemoryStream(dat, false);
            // 200,000 bytes is only the starting capacity; the stream grows if the decompressed
            // data is larger.
            MemoryStream decStm = new MemoryStream(200 * 1000);
            // leaveOpen is true, so disposing the decompressor leaves outStm open. The data is raw
            // deflate, not gzip, despite the variable name.
            using (System.IO.Compression.DeflateStream gzip =
                new System.IO.Compression.DeflateStream(outStm, System.IO.Compression.CompressionMode.Decompress, true))
            {
                gzip.CopyTo(decStm, 65536);
            } // dispose needed to write last block etc.

            dat = decStm.ToArray();
            // The second checksum covers the decompressed bytes and must pass before protobuf
            // parsing starts.
            if (Crc32.Compute(dat) != crc2)
            {
                throw new ArgumentException("CRC (after decompress) does not match!");
            }

            var inStream = new MemoryStream(dat, false);
            X1MetaStore store;
            var ret = DoDeserializeProtoMetaToDataModel(inStream, out store);
            outStore = store;
            return ret;
        }

        /// <summary>
        /// Order matters: block types, enum definitions, then the four parameter-type maps, block
        /// instances, block arrays, parameter instances, a pass that resolves min/max references,
        /// and finally function definitions. Each stage looks guids up in maps built by earlier
        /// stages. A duplicate guid within one map throws from Dictionary.Add.
        /// </summary>
        internal static ModelRoot DoDeserializeProtoMetaToDataModel(Stream metaStm, out X1MetaStore outStore)
        {
            // The raw store is handed back through outStore, so the caller also gets fields that
            // are not copied into ModelRoot.
            var x1store = Serializer.Deserialize<X1MetaStore>(metaStm);
            outStore = x1store;


            var ret = new ModelRoot();
            // This top-level map holds standalone blocks and arrays side by side. A block that an
            // array claims is later removed from it.
            ret.FuncBlocksAndArraysByGuid = new Dictionary<uint, EntityBase>(32);

            var fbtDefs = x1store.fb_types;
            // Every block type is registered here first, because parameter types, block instances
            // and arrays all resolve their type references through this map.
            Dictionary<uint, FunctionalBlockType> fbtdic = new Dictionary<uint, FunctionalBlockType>(fbtDefs.Count);
            foreach (var fbt in fbtDefs)
            {
                var fbtnew = new FunctionalBlockType()
                {
                    Kind = EntityKind.FunctionalBlockType,
                };
                MetaToFbt(fbt, fbtnew);
                fbtdic.Add(fbt.type_guid, fbtnew);
            }

            Dictionary<uint, EnumTypeDefinition> enudic = null;
            var enums = x1store.enum_defines;
            if (enums != null)
            {
                enudic = new Dictionary<uint, EnumTypeDefinition>(enums.Count);
                foreach (var enu in enums)
                {
                    // enum_style is used only when marked as specified; otherwise the style falls
                    // back to Normal.
                    var style = enu.enum_styleSpecified ? (EnumStyle)enu.enum_style : EnumStyle.Normal; //spec.
                    var enunew = new EnumTypeDefinition()
                    {
                        DispTypeGuid = enu.enum_guid,
                        EnumStyle = style,
                        EnumeratorValues = enu.etor_values,//attention!
                        EtorDispNameGuids = enu.etor_txt_guids//attention!
                    };
                    enudic.Add(enu.enum_guid, enunew);
                }
                ret.EnumDefinesByGuid = enudic;
            }

            Dictionary<uint, EnumParameterType> enupts = null;
            var enupt = x1store.par_types_enum;
            // An enum definitions list that is present but empty still yields a map, so the check
            // below fails only when enum_defines is null. That throws only if enum parameter types
            // exist.
            if (enupt != null && enupt.Count > 0)
            {
                if (enudic == null)
                {
                    throw new ArgumentNullException("enums require enum defines!");
                }
                enupts = new Dictionary<uint, EnumParameterType>(enupt.Count);
                foreach (var pt in enupt)
                {
                    var ptnew = new EnumParameterType();
                    CommonToBaseParamType(pt.pt_common, ptnew, fbtdic);
                    ptnew.DefaultValue = pt.default_val;
                    // Links the display enum definition for this parameter type; see FindDispEnum
                    // for the zero and unknown-guid cases.
                    FindDispEnum(pt, ptnew, enudic);
                    enupts.Add(ptnew.Guid, ptnew);
                }
            }

            Dictionary<uint, Int32ParameterType> intpts = null;
            var intpt = x1store.par_types_i32;
            if (intpt != null && intpt.Count > 0)
            {
                intpts = new Dictionary<uint, Int32ParameterType>(intpt.Count);
                foreach (var pt in intpt)
                {
                    var ptnew = new Int32ParameterType();
                    CommonToBaseParamType(pt.pt_common, ptnew, fbtdic);
                    ptnew.DefaultValue = pt.default_val;
                    // A step size of 0 is read as 1. For example, step_size 0 gives StepSize 1,
                    // and step_size 5 stays 5. The float branch below does the same.
                    ptnew.StepSize = pt.step_size == 0 ? 1 : pt.step_size;
                    ptnew.Unit = pt.pt_common.unit;
                    ptnew.AbsoluteMinimum = pt.abs_minimum;
                    ptnew.AbsoluteMaximum = pt.abs_maximum;

                    intpts.Add(ptnew.Guid, ptnew);
                }
            }

            Dictionary<uint, StringParameterType> stringpts = null;
            var stringpt = x1store.par_types_string;
            if (stringpt != null && stringpt.Count > 0)
            {
                stringpts = new Dictionary<uint, StringParameterType>(stringpt.Count);
                foreach (var pt in stringpt)
                {
                    var ptnew = new StringParameterType();
                    // String parameter types keep their common fields one level deeper, under
                    // pt_bin, so this path differs from the other three types.
                    CommonToBaseParamType(pt.pt_bin.pt_common, ptnew, fbtdic);
                    ptnew.DefaultValue = pt.pt_bin.default_val;
                    ptnew.Unit = pt.pt_bin.pt_common.unit;
                    ptnew.MinLen = pt.pt_bin.min_len;
                    ptnew.MaxLen = pt.pt_bin.max_len;
                    ptnew.EncodingType = pt.encoding_type;

                    stringpts.Add(ptnew.Guid, ptnew);
                }
            }

            Dictionary<uint, Float32ParameterType> floatpts = null;
            var floatpt = x1store.par_types_f32;
            if (floatpt != null && floatpt.Count > 0)
            {
                floatpts = new Dictionary<uint, Float32ParameterType>(floatpt.Count);
                foreach (var pt in floatpt)
                {
                    var ptnew = new Float32ParameterType();
                    CommonToBaseParamType(pt.pt_common, ptnew, fbtdic);
                    ptnew.TargetScale = pt.target_scale;
                    ptnew.DefaultValue = pt.default_val;
                    ptnew.StepSize = pt.step_size == 0 ? 1 : pt.step_size;
                    ptnew.Float32Kind = (Float32Kind)pt.f32_kind;
                    ptnew.Unit = pt.pt_common.unit;
                    ptnew.AbsoluteMinimum = pt.abs_minimum;
                    ptnew.AbsoluteMaximum = pt.abs_maximum;

                    floatpts.Add(ptnew.Guid, ptnew);
                }
            }

            //Func Block "Instances"
            Dictionary<uint, FunctionalBlock> fbdic = null;
            // Block instances are registered both in fbdic, which the parameter stage uses, and in
            // the top-level map. fbdic is not changed by the array stage.
            var fbIns = x1store.fb_instances;
            if (fbIns != null && fbIns.Count > 0)
            {
                fbdic = new Dictionary<uint, FunctionalBlock>(fbIns.Count);
                foreach (var fb in fbIns)
                {
                    var fbnew = new FunctionalBlock()
                    {
                        Kind = EntityKind.ConcreteFunctionalBlock
                    };
                    fbnew.Guid = fb.inst_guid;
                    fbnew.Identification = fb.identificationSpecified ? fb.identification : null;
                    if (fb.name_txt_guidSpecified)
                        fbnew.DisplayNameTextGuid = fb.name_txt_guid;
                    // An fbt_guid of 0 means the block has no type. A nonzero guid that is not in
                    // fbtdic also leaves FbtRef null without an error.
                    if (fb.fbt_guid != 0)
                    {
                        FunctionalBlockType fbtref = null;
                        if (fbtdic.TryGetValue(fb.fbt_guid, out fbtref))
                        {
                            fbnew.FbtRef = fbtref;
                        }
                    }
                    // Starts empty and is filled in the parameter-instance stage, when parameters
                    // whose ref_fb_guid matches this block are attached.
                    fbnew.ParamsByGuid = new Dictionary<uint, BaseParameter>(24);

                    fbdic.Add(fbnew.Guid, fbnew);
                    ret.FuncBlocksAndArraysByGuid.Add(fbnew.Guid, fbnew);
                }
            }


            Dictionary<uint, FunctionalBlockArray> fbarraydic = null;
            var fbArray = x1store.fba_arrays;
            if (fbArray != null && fbArray.Count > 0)
            {
                fbarraydic = new Dictionary<uint, FunctionalBlockArray>(fbArray.Count);
                foreach (var fba in fbArray)
                {
                    // Arrays with a null or empty member list are skipped entirely and appear in
                    // neither fbarraydic nor the top-level map.
                    if (fba.fba_instances != null && fba.fba_instances.Count > 0)
                    {
                        var fbanew = new FunctionalBlockArray()
                        {
                            Kind = EntityKind.FunctionalBlockArray
                        };
                        fbanew.Guid = fba.instarray_guid;
                        fbanew.Identification = fba.identificationSpecified ? fba.identification : null;
                        if (fba.name_txt_guidSpecified)
                            fbanew.DisplayNameTextGuid = fba.name_txt_guid;
                        fbanew.FnBlocksByGuid = new Dictionary<uint, FunctionalBlock>(fba.fba_instances.Count);
                        if (fba.fbt_guidSpecified)
                        {
                            FunctionalBlockType fbtref;
                            if (fbtdic.TryGetValue(fba.fbt_guid, out fbtref))
                            {
                                fbanew.BaseFbtRef = fbtref;
                            }
                        }

                        // Each member guid moves from the top-level map into the array. Guids that
                        // are missing there, or that name something other than a FunctionalBlock,
                        // are ignored. If block 7 is listed by arrays A and B, A removes it from
                        // the top level first, so B's lookup fails and only A holds it.
                        foreach (uint fbinst in fba.fba_instances)
                        {
                            EntityBase outVal;
                            if (ret.FuncBlocksAndArraysByGuid.TryGetValue(fbinst, out outVal))
                            {
                                var fbrefifo = outVal as FunctionalBlock;
                                if (fbrefifo != null)
                                {
                                    ret.FuncBlocksAndArraysByGuid.Remove(fbinst);
                                    fbanew.FnBlocksByGuid.Add(fbinst, fbrefifo);
                                }
                            }
                        }

                        fbarraydic.Add(fbanew.Guid, fbanew);
                        // The array is keyed by its own guid in the same map as the remaining
                        // blocks, so a clash with a standalone block guid throws.
                        ret.FuncBlocksAndArraysByGuid.Add(fbanew.Guid, fbanew);
                    }
                }
            }

            //Parameter Instances

            var parIns = x1store.param_instances;
            // Each instance's type guid is tried against the int, enum, float and string maps in
            // that order, and the first hit decides the parameter kind. An instance whose type is
            // found in none of them is skipped.
            foreach (var par in parIns)
            {
                BaseParameter parnew = null;
                Float32ParameterType floatpt_outval;
                if (intpts != null && intpts.TryGetValue(par.ref_type_guid, out Int32ParameterType intpt_outval))
                {
                    parnew = new Int32Parameter()
                    {
                        DataType = ParameterDataType.Int32,
                        Int32ParamTypeRef = new Int32ParameterType(intpt_outval)
                    };
                }
                else if (enupts != null && enupts.TryGetValue(par.ref_type_guid, out EnumParameterType enupt_outval))
                {
                    parnew = new EnumParameter()
                    {
                        DataType = ParameterDataType.Enum,
                        EnumParamTypeRef = new EnumParameterType(enupt_outval)
                    };
                }
                else if (floatpts != null && floatpts.TryGetValue(par.ref_type_guid, out floatpt_outval))
                {
                    parnew = new Float32Parameter()
                    {
                        DataType = ParameterDataType.Float,
                        Float32ParamTypeRef = new Float32ParameterType(floatpt_outval)
                    };
                }
                else if (stringpts != null && stringpts.TryGetValue(par.ref_type_guid, out StringParameterType stringpt_outval))
                {
                    parnew = new StringParameter()
                    {
                        DataType = ParameterDataType.String,
                        StringTypeRef = new StringParameterType(stringpt_outval)
                    };
                }

                if (parnew != null)
                {
                    parnew.Kind = EntityKind.ConcreteParameter;
                    parnew.Guid = par.inst_guid;
                    parnew.NonClonable = par.non_clonable;
                    // Up to three maximum and three minimum references are kept as raw guids, and
                    // entries past the third are ignored. They are resolved to objects only after
                    // all parameters exist, because a referenced parameter may come later in the
                    // list.
                    if (par.MaxParRef != null)
                    {
                        if (par.MaxParRef.Count >= 1)
                        {
                            parnew.MaxParRef_1 = par.MaxParRef[0];
                        }
                        if (par.MaxParRef.Count >= 2)
                        {
                            parnew.MaxParRef_2 = par.MaxParRef[1];
                        }
                        if (par.MaxParRef.Count >= 3)
                        {
                            parnew.MaxParRef_3 = par.MaxParRef[2];
                        }
                    }
                    if (par.MinParRef != null)
                    {
                        if (par.MinParRef.Count >= 1)
                        {
                            parnew.MinParRef_1 = par.MinParRef[0];
                        }
                        if (par.MinParRef.Count >= 2)
                        {
                            parnew.MinParRef_2 = par.MinParRef[1];
                        }
                        if (par.MinParRef.Count >= 3)
                        {
                            parnew.MinParRef_3 = par.MinParRef[2];
                        }
                    }
                    
                    parnew.DisplayNameTextGuid = par.name_txt_guid;
                    parnew.HelpTextGuid = par.help_txt_guid;

                    FunctionalBlock fbref;
                    // The lookup succeeds for array members too, because fbdic still lists them. A
                    // parameter whose block is not found is built but attached to nothing. A
                    // second parameter with the same guid in one block throws.
                    if (fbdic.TryGetValue(par.ref_fb_guid, out fbref))
                    {
                        parnew.FbRef = fbref;
                        fbref.ParamsByGuid.Add(parnew.Guid, parnew);

                    }
                }
            }


            //now look all maximum references / minimum references
            foreach (var parnewGuid in ret.GetAllparamGuids())
            {
                BaseParameter newPr = ret.GetParameterRef(parnewGuid) as BaseParameter;
                if (newPr != null)
                {
                    if (newPr.MaxParRef_1 != 0)
                    {
                        newPr.MaxParRefReal_1 = ret.GetParameterRef(newPr.MaxParRef_1) as BaseParameter;
                    }

                    if (newPr.MaxParRef_2 != 0)
                    {
                        newPr.MaxParRefReal_2 = ret.GetParameterRef(newPr.MaxParRef_2) as BaseParameter;
                    }

                    if (newPr.MaxParRef_3 != 0)
                    {
                        newPr.MaxParRefReal_3 = ret.GetParameterRef(newPr.MaxParRef_3) as BaseParameter;
                    }

                    if (newPr.MinParRef_1 != 0)
                    {
                        newPr.MinParRefReal_1 = ret.GetParameterRef(newPr.MinParRef_1) as BaseParameter;
                    }

                    if (newPr.MinParRef_2 != 0)
                    {
                        newPr.MinParRefReal_2 = ret.GetParameterRef(newPr.MinParRef_2) as BaseParameter;
                    }

                    if (newPr.MinParRef_3 != 0)
                    {
                        newPr.MinParRefReal_3 = ret.GetParameterRef(newPr.MinParRef_3) as BaseParameter;
                    }
                }
            }


            // Switch, function and combined-function lists are taken from the store as they are,
            // without conversion.
            ret.SwitchDefinitions = x1store.MioSwitches;
            ret.FunctionDefinitions = x1store.MioFunctions;
            ret.CombinedFunctionDefinitions = x1store.CombinedMioFunctions;


            // fills in object references for combined functions 
            foreach (var combinedFunctionDefinition in ret.CombinedFunctionDefinitions)
            {
                combinedFunctionDefinition.FunctionOne =
                    ret.FunctionDefinitions.FirstOrDefault(
                        definition => definition.Guid == combinedFunctionDefinition.GuidFunctionOne);

                combinedFunctionDefinition.FunctionTwo =
                    ret.FunctionDefinitions.FirstOrDefault(
                        definition => definition.Guid == combinedFunctionDefinition.GuidFunctionTwo);
            }

            ret.ExceptionHandlerParams = x1store.ExceptionHdlDef;

            // Counted from the store's instance list, so instances skipped for an unknown type are
            // still included.
            ret.CountOfParams = parIns.Count;

            return ret;
        }

       

        #region "Text/Help file loading"

        /// <summary>
        /// Only the new-gen text header is accepted for help files; legacy headers throw here even
        /// though the texts loader accepts them. Help files are then read by the same reader as
        /// text files.
        /// </summary>
        public static X1DraftGuidToTextStore DoDeserializeHelpFileToDict(MemoryStream memStream,
            Dictionary<uint, string> dict,
            out string lang)
        {
            //load the new gen file into a text dictionary.
            byte[] dat = new byte[4];
            memStream.Position = 0;
            memStream.Read(dat, 0, 4);
            uint x1pb0format = BitConverter.ToUInt32(dat, 0);

            if (x1pb0format == NewGenTextHeaderMagic)
            {
                return DoDeserializeTextsFileToDict_NewGen(memStream, dict, out lang);
            }
            throw new ArgumentException(string.Format("Help magic (legacy/new-gen header) does not match! \r\n Expected:{0} Incoming:{1}",
                Magic.TextMagic.TextMagicV1, x1pb0format));
        }

        /// <summary>
        /// Accepts the new-gen or the legacy text header and rejects anything else.
        /// </summary>
        public static X1DraftGuidToTextStore DoDeserializeTextsFileToDict(
            MemoryStream memStream,
            Dictionary<uint, string> dict,
            out string lang)
        {
            byte[] dat = new byte[4];
            memStream.Position = 0;
            memStream.Read(dat, 0, 4);
            uint x1pb0format = BitConverter.ToUInt32(dat, 0);

            if (x1pb0format == NewGenTextHeaderMagic)
            {
                return DoDeserializeTextsFileToDict_NewGen(memStream, dict, out lang);
            }
            if (x1pb0format == LegacyTextHeaderMagic)
            {
                return DoDeserializeTextsFileToDict_Legacy(memStream, dict, out lang);
            }
            throw new ArgumentException(string.Format("Text magic (legacy/new-gen header) does not match! \r\n Expected:{0} Incoming:{1}",
                Magic.TextMagic.TextMagicV1, x1pb0format));
        }
		
		/// <summary>
		/// Adds every guid-to-text pair to the caller's dictionary. A guid that is already present,
		/// for example from an earlier file loaded into the same dictionary, throws from Add.
		/// </summary>
		public static X1DraftGuidToTextStore DoDeserializeTextsFileToDict_NewGen(
            MemoryStream memStream,
            Dictionary<uint, string> dict,
            out string lang)
        {
            uint magic;
            uint version;
            var meta = LoadProtoBufFile.DoLoadNewGenFile(memStream, out magic, out version);

            if (magic != ProtoTextMagic)
            {
                throw new ArgumentException(string.Format("Meta file magic (proto - magic) does not match! \r\n Expected:{0} Incoming:{1}",
                    ProtoTextMagic, magic));
            }

            var x1store = Serializer.Deserialize<X1DraftGuidToTextStore>(new MemoryStream(meta, false));
            foreach (var g2t in x1store.g2t)
            {
                dict.Add(g2t.guid, g2t.text);
            }
            x1store.g2t.Clear(); //we added to the dict, clear memory
            // Because g2t has just been cleared, the returned store keeps the language and other
            // fields but no longer holds the text entries.
            lang = x1store.language;
            return x1store;
        }

        /// <summary>
        /// Uses the same length, double-CRC and deflate layout and the same bounds as the legacy
        /// meta reader, then fills the dictionary like the new-gen reader.
        /// </summary>
        public static X1DraftGuidToTextStore DoDeserializeTextsFileToDict_Legacy(MemoryStream memStream,
            Dictionary<uint, string> dict, out string lang)
        {
            byte[] dat = new byte[4];
            memStream.Read(dat, 0, 4);
            int len = BitConverter.ToInt32(dat, 0);
            if ((len < 128) || (len > 512 * 1024))
            {
                throw new ArgumentException("Len invalid!");
            }

            memStream.Read(dat, 0, 4);
            uint crc1 = BitConverter.ToUInt32(dat, 0);
            memStream.Read(dat, 0, 4);
            uint crc2 = BitConverter.ToUInt32(dat, 0);

            dat = new byte[len];
            memStream.Read(dat, 0, len);

            if (Crc32.Compute(dat) != crc1)
            {
                throw new ArgumentException("CRC (raw input data) does not match!");
            }

            MemoryStream outStm = new MemoryStream(dat, false);
            MemoryStream decStm = new MemoryStream(200 * 1000);
            using (System.IO.Compression.DeflateStream gzip =
                new System.IO.Compression.DeflateStream(outStm,
                    System.IO.Compression.CompressionMode.Decompress, true))
            {
                gzip.CopyTo(decStm, 65536);
            } // dispose needed to write last block etc.

            dat = decStm.ToArray();
            if (Crc32.Compute(dat) != crc2)
            {
                throw new ArgumentException("CRC (after decompress) does not match!");
            }

            MemoryStream inStream = new MemoryStream(dat, false);
            var x1store = Serializer.Deserialize<X1DraftGuidToTextStore>(inStream);
            foreach (var g2t in x1store.g2t)
            {
                dict.Add(g2t.guid, g2t.text);
            }
            x1store.g2t.Clear(); //we added to the dict, clear memory
            lang = x1store.language;
            return x1store;
        }

        #endregion
        #region "MenuTree file loading"

        /// <summary>
        /// Only the new-gen menu header is accepted; there is no legacy menu path.
        /// </summary>
        public static X1MenuTreeStore DoDeserializeMenuTree(MemoryStream memStream, out Dictionary<uint, List<X1MenuNode>> levelMenu)
        {

            byte[] dat = new byte[4];
            memStream.Position = 0;
            memStream.Read(dat, 0, 4);
            uint x1pb0format = BitConverter.ToUInt32(dat, 0);

            if (x1pb0format == NewGenMenuHeaderMagic)
            {
                return DoDeserializeMenuTreeFile(memStream, out levelMenu);
            }
            throw new ArgumentException("Magic (MenuMagic) does not match!");
        }

        /// <summary>
        /// Builds a map from menu level to that level's root nodes. Two menus with the same level
        /// throw. The lists in the map are the store's own list objects, not copies.
        /// </summary>
        private static X1MenuTreeStore DoDeserializeMenuTreeFile(
            MemoryStream memStream,
            out Dictionary<uint, List<X1MenuNode>> levelMenu)
        {
            uint magic;
            uint version;
            var meta = LoadProtoBufFile.DoLoadNewGenFile(memStream, out magic, out version);

            if (magic != ProtoMenuMagic)
            {
                throw new ArgumentException(string.Format("Menu tree file magic (proto - magic) does not match! \r\n Expected:{0} Incoming:{1}",
                    ProtoMenuMagic, magic));
            }

            var x1store = Serializer.Deserialize<X1MenuTreeStore>(new MemoryStream(meta, false));

            //dictionary-converison: 
            //menu level, list of nodes.
            levelMenu = new Dictionary<uint, List<X1MenuNode>>();
            foreach (var levelMenuInst in x1store.menues)
            {
                levelMenu.Add(levelMenuInst.menu_level, levelMenuInst.root_nodes);
            }

            return x1store;
        }
        #endregion

#region "Utilities"

        /// <summary>
        /// Copies fields shared by all parameter types. One access_rights value sets both the read
        /// and the write group, and when it is unspecified both groups keep their existing values.
        /// An unspecified help text guid becomes 0.
        /// </summary>
        internal static void CommonToBaseParamType(X1MetaParamTypeCommon inco, BaseParameterType outpt, Dictionary<uint, FunctionalBlockType> fbtdic)
        {
            outpt.Kind = EntityKind.AbstractParameter;
            outpt.Guid = inco.type_guid;
            outpt.Identification = inco.identificationSpecified ? inco.identification : null;
            if (inco.name_txt_guidSpecified)
                outpt.DisplayNameTextGuid = inco.name_txt_guid;
            outpt.HelpTextGuid = inco.help_txt_guidSpecified ? inco.help_txt_guid : 0;
            if (inco.access_rightsSpecified)
            {
                outpt.ReadAccessGroup = inco.access_rights;
                outpt.WriteAccessGroup = inco.access_rights;
            } 
            // When no access mode is given, the default is EE_ACCESS_MODE_ALWAYS (0, the value of an unset field).
            outpt.AccessMode = (Jalvetia.Drarodex.Output.EAccessMode) ((inco.access_modeSpecified)? inco.access_mode:((uint) Jalvetia.Drarodex.Output.EAccessMode.EE_ACCESS_MODE_ALWAYS) );
            // FbtRef is set only when a type guid is specified, a map was supplied and the guid is
            // in it. Otherwise the field is left untouched.
            if (inco.ref_fbt_guidSpecified)
            {
                FunctionalBlockType fbtref = null;
                if (fbtdic != null)
                {
                    if (fbtdic.TryGetValue(inco.ref_fbt_guid, out fbtref))
                    {
                        outpt.FbtRef = fbtref;
                    }
                }

            }
        }

        /// <summary>
        /// An enumeration_guid of 0 means no display enum. A nonzero guid missing from enudic also
        /// leaves EnumDispTypeRef untouched without an error.
        /// </summary>
        private static void FindDispEnum(X1MetaParamTypeEnum metin, EnumParameterType outpt,
            Dictionary<uint, EnumTypeDefinition> enudic)
        {
            if (metin.enumeration_guid == 0)
            {
                return; //don't fill in the enum!
            }

            EnumTypeDefinition outval = null;
            if (enudic.TryGetValue(metin.enumeration_guid, out outval))
            {
                outpt.EnumDispTypeRef = outval;
            }
        }

        /// <summary>
        /// Only the guid and identification are copied from the stored type; nothing else on it is
        /// read.
        /// </summary>
        private static void MetaToFbt(X1MetaFuncBlkType infbt, FunctionalBlockType outfbt)
        {
            outfbt.Guid = infbt.type_guid;
            outfbt.Identification = infbt.identificationSpecified ? infbt.identification : null;
        }
		
		/// <summary>
		/// Public overload with no block-type map, so FbtRef is never set through this path.
		/// </summary>
		public static void CommonToBaseParamType(X1MetaParamTypeCommon ptCommon, BaseParameterType outType)
        {
            CommonToBaseParamType(ptCommon, outType, null);
        }

#endregion

    }
}
