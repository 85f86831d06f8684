/*
 * Registers the preload files named by a configuration under fixed string Ids: metadata, text and
 * help per language, menu and monitor trees, monitor metadata, seat presets, system functions and
 * an Xfw list. It then turns each file's raw bytes into working data on request.
 * CreatePreloadInfoList must run first, because it fills the static Id dictionary that every
 * DoDeserialize/DoSerialize method reads through GetPreloadContentByKey; the Get* methods take raw
 * bytes directly. Most decoders wrap the bytes in a read-only MemoryStream kept in a public static
 * field and pass it to a proto importer, and the tree, metadata, text and help decoders also check
 * the version. Failures show up as null, empty or false results plus a shared static error code.
 */
using jalvetia.monitortree;
using jalvetia.systemfunctions;
using jalvetia.x1menutree.v00;
using jalvetia.x1meta;
using Jalvetia.Drarodex.Output;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00;
using Jalvetia.Econ.Core.Utilities;
using galvitix.econ.Core.Utilities;
using prineNia;
using belviVel;
using jalvetia.x1metav00;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Logic.XPAHandler.Data;
using ProtoBuf;

namespace Jalvetia.Econ.Core.Logic
{
    /// <summary>
    /// Class that transform file content to working data
    /// </summary>
    public class FilePreloadContentProvider
    {
        #region keyDefinitions

        /// <summary>
        /// Error code stored in _FilePreloadError when a lookup finds no entry or an entry without
        /// Content, or when MenuDataValid rejects one.
        /// </summary>
        private const int FILENOTLOADED = 100;
        /// <summary>
        /// Error code stored by TextFileVersionIsValid when a decoded store carries a major/minor
        /// version outside the accepted window.
        /// </summary>
        private const int TEXTFILENOTSUPPORTED = 110;
        
        /// <summary>
        /// Each stream field holds the MemoryStream last built by the matching decoder over its raw
        /// bytes; every call replaces the previous stream, so readers see only the most recent file
        /// of that kind.
        /// </summary>
        public static MemoryStream TextStream;
        public static MemoryStream HelpStream;
        /// <summary>
        /// Per-language streams filled by the ELanguage overloads of GetGuidTextData and
        /// GetHelptextData; decoding a language again overwrites its earlier stream.
        /// </summary>
        public static Dictionary<ELanguage, MemoryStream> AdditionalTextStreams = new Dictionary<ELanguage, MemoryStream>();
        public static Dictionary<ELanguage, MemoryStream> AdditionalHelpStreams = new Dictionary<ELanguage, MemoryStream>();
        /// <summary>
        /// Replaced by CreatePreloadInfoList when that method gets a non-null list, and extended by
        /// GetGuidTextData(byte[], ELanguage) with any language it decodes that is not yet listed.
        /// </summary>
        public static List<ELanguage> AdditionalLanguages = new List<ELanguage>();
        public static MemoryStream DefaultTextStream;
        public static MemoryStream DefaultHelpStream;
        public static MemoryStream MenuTreeStream;
        public static MemoryStream MonitorTreeStream;
        public static MemoryStream MetaDataStream;
        public static MemoryStream MetaMonitorDataStream;
        public static MemoryStream SeatPresetsStream;
        public static MemoryStream SystemFunctionStream;
        public static MemoryStream XfwListStream;

        /// <summary>
        /// Ids under which CreatePreloadInfoList registers each file; text and help Ids are
        /// TEXTFILE_KEY or HELPFILE_KEY followed by a language code or by "dflt".
        /// </summary>
        public const string METAFILE_KEY =          "META";
        public const string HELPFILE_KEY =          "HLP_";
        public const string TEXTFILE_KEY =          "TXT_";
        public const string MENU_KEY =              "MENU";
        public const string MONTREE_KEY =           "MONMENU";
        public const string MONMETA_KEY =           "MONMETA";
        public const string SEAT_PRESET_KEY =       "SEAT_PRESET";
        public const string SYSFNCT_KEY =           "SysFnct";
        public const string XFW_LIST_KEY =          "XfwList";
        


        /// <summary>
        /// True once CreatePreloadInfoList has registered entries; it does not check whether their
        /// Content is filled.
        /// </summary>
        public static bool FilePreloadContentLoaded { get { return _dictOfLoadedFilesById.Count > 0; } }

        /// <summary>
        /// returns 0 if there is no error since the last reading
        /// </summary>
        public int GetError { get { return _FilePreloadError; } }

        /// <summary>
        /// Ids for the current language, built from the code of
        /// ProtoApplicationContext.CurrentLanguage at the time of the call, so a later language
        /// switch changes which entry they name.
        /// </summary>
        private static string ActiveHelpContentKeyDefinition
        {
            get { return HELPFILE_KEY + LanguageCode(); }
        }
        private static string ActiveTextContentKeyDefinition
        {
            get { return TEXTFILE_KEY + LanguageCode(); }
        }
        /// <summary>
        /// Ids of the default text and help entries, which CreatePreloadInfoList always registers
        /// with the English file paths.
        /// </summary>
        private static string DefaultHelpContentKeyDefinition
        {
            get { return HELPFILE_KEY + "dflt"; }
        }
        private static string DefaultTextContentKeyDefinition
        {
            get { return TEXTFILE_KEY + "dflt"; }
        }
        #endregion

        /// <summary>
        /// _plfList keeps every entry in the order CreatePreloadInfoList built them, duplicates
        /// included; _dictOfLoadedFilesById keeps one entry per Id, the last one added.
        /// </summary>
        private static List<FilePreloadContent> _plfList = new List<FilePreloadContent>();
        /// <summary>
        /// Last error code set: 0 at start, then FILENOTLOADED or TEXTFILENOTSUPPORTED; a later
        /// failure overwrites an earlier one.
        /// </summary>
        private static int _FilePreloadError = 0;
        private static Dictionary<string, FilePreloadContent> _dictOfLoadedFilesById = new Dictionary<string, FilePreloadContent>();

        /// <summary>
        /// Matches by substring: returns the first registered entry, in dictionary enumeration
        /// order, whose Id contains aKey, not one whose Id equals it. On no match or missing
        /// Content it sets FILENOTLOADED. It never returns null, falling back to a new
        /// FilePreloadContent so callers can read Content directly.
        /// </summary>
        public static FilePreloadContent GetPreloadContentByKey(string aKey)
        {
            FilePreloadContent fl = new FilePreloadContent();
            fl = _dictOfLoadedFilesById.FirstOrDefault(pair => pair.Key.Contains(aKey)).Value;

            if (fl == null || fl.Content == null || fl == null)
            {
                _FilePreloadError = FILENOTLOADED;
            }
            return fl ?? new FilePreloadContent();
        }
        public static List<FilePreloadContent> GetPreloadContents
        {
            get { return _plfList; }
        }

        /// <summary>
        /// Builds the Id-to-file registry; it records file names only and reads no bytes. TxtPath
        /// and HlpPath are templates whose "*" is replaced by a language code. English always fills
        /// the "dflt" entries. The current language gets its own entries only when its code differs
        /// from English, and each additional non-English language gets TEXTFILE_KEY/HELPFILE_KEY
        /// plus its code.
        /// </summary>
        public static void CreatePreloadInfoList(GobexPreloadInfos aGobexPreloadInfos, List<ELanguage> additionalLanguages = null)
        {
            if (additionalLanguages != null)
            {
                AdditionalLanguages = additionalLanguages.Clone().ToList();
            }

            // English code, used for the default entries and as the language skipped among the
            // additional ones.
            var languageCode = ProtoApplicationContext.GetLanguageCode(Jalvetia.Drarodex.Output.ELanguage.EE_LANGUAGE_ENGLISH);
            
            List<FilePreloadContent> plfList = new List<FilePreloadContent>();
            plfList.Add(new FilePreloadContent { Id = METAFILE_KEY, Filename = aGobexPreloadInfos.ParamMeta });
            plfList.Add(new FilePreloadContent { Id = DefaultTextContentKeyDefinition, Filename = aGobexPreloadInfos.TxtPath.Replace("*", languageCode) });
            plfList.Add(new FilePreloadContent { Id = DefaultHelpContentKeyDefinition, Filename = aGobexPreloadInfos.HlpPath.Replace("*", languageCode) });
            if (LanguageCode() != languageCode)
            {
                plfList.Add(new FilePreloadContent { Id = ActiveTextContentKeyDefinition, Filename = aGobexPreloadInfos.TxtPath.Replace("*", LanguageCode()) });
                plfList.Add(new FilePreloadContent { Id = ActiveHelpContentKeyDefinition, Filename = aGobexPreloadInfos.HlpPath.Replace("*", LanguageCode()) });
            }

            if (additionalLanguages != null)
            {
                foreach (ELanguage language in additionalLanguages)
                {
                    var addedLanguageCode = ProtoApplicationContext.GetLanguageCode(language);
                    // English is already registered under the "dflt" Ids, so it gets no extra
                    // entry here.
                    if (addedLanguageCode == ProtoApplicationContext.GetLanguageCode(Jalvetia.Drarodex.Output.ELanguage.EE_LANGUAGE_ENGLISH))
                        continue;
                    // If an additional language equals the current one, this Id repeats
                    // ActiveTextContentKeyDefinition; the dictionary built below then keeps this
                    // later entry while _plfList holds both.
                    plfList.Add(new FilePreloadContent { Id = TEXTFILE_KEY + addedLanguageCode, Filename = aGobexPreloadInfos.TxtPath.Replace("*", addedLanguageCode) });
                    plfList.Add(new FilePreloadContent { Id = HELPFILE_KEY + addedLanguageCode, Filename = aGobexPreloadInfos.HlpPath.Replace("*", addedLanguageCode) });
                }
            }
            plfList.Add(new FilePreloadContent { Id = MENU_KEY, Filename = aGobexPreloadInfos.BaseMenutree });
            plfList.Add(new FilePreloadContent { Id = SEAT_PRESET_KEY, Filename = aGobexPreloadInfos.SeatPresets });
            plfList.Add(new FilePreloadContent { Id = MONTREE_KEY, Filename = aGobexPreloadInfos.MonitorTree });
            plfList.Add(new FilePreloadContent { Id = MONMETA_KEY, Filename = aGobexPreloadInfos.MonitorData });
            plfList.Add(new FilePreloadContent { Id = SYSFNCT_KEY, Filename = aGobexPreloadInfos.SysFnct });
            plfList.Add(new FilePreloadContent { Id = XFW_LIST_KEY, Filename = aGobexPreloadInfos.XfwListPath });
            
            // A fresh dictionary drops every entry of a previous call, including any Content
            // already attached to those entries.
            _dictOfLoadedFilesById = new Dictionary<string, FilePreloadContent>();
            foreach (var item in plfList)
            {
                _dictOfLoadedFilesById[item.Id] = item;
            }
            _plfList = plfList; 
        }

        /// <summary>
        /// Returns false for a null argument or when any of ParamMeta, AvailLangs, TxtPath,
        /// HlpPath, BaseMenutree, SeatPresets or SysFnct is null, empty or whitespace. MonitorTree,
        /// MonitorData and XfwListPath are not checked, so they may be blank.
        /// </summary>
        public static bool CheckPreloadInfosComplete(GobexPreloadInfos aGobexPreloadInfos)
        {
            if (aGobexPreloadInfos == null || string.IsNullOrWhiteSpace(aGobexPreloadInfos.ParamMeta) ||
                string.IsNullOrWhiteSpace(aGobexPreloadInfos.AvailLangs) || string.IsNullOrWhiteSpace(aGobexPreloadInfos.TxtPath) ||
                string.IsNullOrWhiteSpace(aGobexPreloadInfos.HlpPath) || string.IsNullOrWhiteSpace(aGobexPreloadInfos.BaseMenutree) ||
                string.IsNullOrWhiteSpace(aGobexPreloadInfos.SeatPresets) || string.IsNullOrWhiteSpace(aGobexPreloadInfos.SysFnct))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null when the menu entry has no Content (FILENOTLOADED) or when GetMenuTree
        /// rejects its version.
        /// </summary>
        public static Dictionary<uint, List<X1MenuNode>> DoDeserializeMenuTree()
        {
            var menuData = GetPreloadContentByKey(MENU_KEY);
            if (!MenuDataValid(menuData))
            {
                return null;
            }
            return GetMenuTree(menuData.Content);
        }

        /// <summary>
        /// Same flow as DoDeserializeMenuTree, applied to the monitor tree entry.
        /// </summary>
        public static Dictionary<uint, List<MonitorNode>> DoDeserializeMonitorTree()
        {
            var menuData = GetPreloadContentByKey(MONTREE_KEY);
            if (!MenuDataValid(menuData))
            {
                return null;
            }
            return GetMonitorTree(menuData.Content);
        }

        public static Dictionary<uint, List<X1MenuNode>> GetMenuTree(byte[] aRawData)
        {
            // The MemoryStream wraps aRawData read-only without copying, and stays in
            // MenuTreeStream after decoding.
            MenuTreeStream = new MemoryStream(aRawData, false);
            Dictionary<uint, List<X1MenuNode>> menuTreeDict;
            // The importer fills menuTreeDict through the out argument and returns the store whose
            // version is checked next; on rejection that filled dictionary is dropped and null is
            // returned.
            X1MenuTreeStore menuTree = MetaProtoImporter.DoDeserializeMenuTree(MenuTreeStream, out menuTreeDict);
            // Check if the structures are compatible for processing with this version of code
            if (!TextFileVersionIsValid(menuTree.minor_version, menuTree.major_version))
            {
                return null;
            }
            return menuTreeDict;
        }

        /// <summary>
        /// Mirrors GetMenuTree for monitor trees: the stream is kept in MonitorTreeStream and a
        /// rejected version returns null.
        /// </summary>
        public static Dictionary<uint, List<MonitorNode>> GetMonitorTree(byte[] aRawData)
        {
            MonitorTreeStream = new MemoryStream(aRawData, false);
            Dictionary<uint, List<MonitorNode>> monitorTreeDict;
            MonitorTreeStore menuTree = MonitorMetaProtoImporter.DoDeserializeMonitorTree(MonitorTreeStream, out monitorTreeDict);
            // Check if the structures are compatible for processing with this version of code
            if (!TextFileVersionIsValid(menuTree.minor_version, menuTree.major_version))
            {
                return null;
            }
            return monitorTreeDict;
        }

        /// <summary>
        /// Passes the entry's Content straight to GetSystemFunctionStore; the result is true only
        /// when the importer returned a store.
        /// </summary>
        public static bool DoDeserializeSystemFunctionsToDataModel(out SystemFunctionData functStore)
        {
            var functData = GetPreloadContentByKey(SYSFNCT_KEY);
            return GetSystemFunctionStore(functData.Content, out functStore);
        }

        public static ModelRoot DoDeserializeMetaFileToDataModel(out X1MetaStore metaStore)
        {
            var metaFile = GetPreloadContentByKey(METAFILE_KEY);
            return GetMetaData(metaFile.Content, out metaStore);
        }

        /// <summary>
        /// On a rejected version this returns null while metaStore still holds the decoded store,
        /// so callers must test the returned root rather than metaStore.
        /// </summary>
        public static ModelRoot GetMetaData(byte[] aRawData, out X1MetaStore metaStore)
        {
            MetaDataStream = new MemoryStream(aRawData, false);
            var aMadelRoot = MetaProtoImporter.DoDeserializeMetaFileToDataModel(MetaDataStream, out metaStore);
            if (!TextFileVersionIsValid(metaStore.minor_version, metaStore.major_version))
            {
                return null;
            }

            return aMadelRoot;
        }

        /// <summary>
        /// Unlike DoDeserializeMetaFileToDataModel, this checks the entry first and sets metaStore
        /// to null when it has no Content.
        /// </summary>
        public static MonitorRoot DoDeserializeMonitorFileToDataModel(out X1MetaStore metaStore)
        {
            var monitorFile = GetPreloadContentByKey(MONMETA_KEY);
            if (!MenuDataValid(monitorFile))
            {
                metaStore = null;
                return null;
            }
            return GetMonitorData(monitorFile.Content, out metaStore);
        }

        /// <summary>
        /// Same as GetMetaData but uses the monitor importer and MetaMonitorDataStream; a rejected
        /// version returns null with metaStore still set.
        /// </summary>
        public static MonitorRoot GetMonitorData(byte[] aRawData, out X1MetaStore metaStore)
        {
            MetaMonitorDataStream = new MemoryStream(aRawData, false);
            var aMadelRoot = MonitorMetaProtoImporter.DoDeserializeMetaFileToDataModel(MetaMonitorDataStream, out metaStore);
            if (!TextFileVersionIsValid(metaStore.minor_version, metaStore.major_version))
            {
                return null;
            }

            return aMadelRoot;
        }

        public static bool DoDeserializeSeatPresetsToDataModel(out SeatPresetStore presetStore, out uint updateNo)
        {
            var seatPresetData = GetPreloadContentByKey(SEAT_PRESET_KEY);
            return GetSeatPresetsStore(seatPresetData.Content, out presetStore, out updateNo);

        }

        public static bool GetSystemFunctionStore(byte[] aRawData, out SystemFunctionData aSystemFunctionStore)
        {
            SystemFunctionStream = new MemoryStream(aRawData, false);
            aSystemFunctionStore = SystemFunctionsProtoImporter.DoDeserializeSystemFunctionProtoFile(SystemFunctionStream);
            return (aSystemFunctionStore != null);
        }

        /// <summary>
        /// True only when a store was decoded and it holds at least one preset; an empty preset
        /// list gives false even though presetStore is set. updateNo is whatever the importer
        /// returned.
        /// </summary>
        public static bool GetSeatPresetsStore(byte[] aRawData, out SeatPresetStore presetStore, out uint updateNo)
        {
            SeatPresetsStream = new MemoryStream(aRawData, false);
            presetStore = MetaProtoImporter.DoDeserializeSeatPresetFileTodataModel(SeatPresetsStream, out updateNo);
            return (presetStore != null && presetStore.Presets.Count > 0);
        }


        public static bool DoDeserializeXfwList(out XfwList xfwList)
        {
            var xfwData = GetPreloadContentByKey(XFW_LIST_KEY);
            return GetXfwList(xfwData.Content, out xfwList);
        }

        /// <summary>
        /// Expects the protobuf payload followed by a 4-byte checksum. Example with 10 bytes: bytes
        /// 0-5 are deserialized, bytes 6-9 are read as a uint in machine byte order and then
        /// zeroed, and Crc32 runs over all 10 bytes. The stored value must therefore be the CRC of
        /// the file with its last four bytes set to 0. Null data or 4 bytes or fewer give an empty
        /// XfwList and false.
        /// </summary>
        public static bool GetXfwList(byte[] aRawData, out XfwList xfwList)
        {
            if (aRawData != null && (aRawData.Length > 4))
            {
                // the trailing 4 bytes hold the CRC and are left out of the deserialized data
                xfwList = Serializer.Deserialize<XfwList>(new MemoryStream(aRawData, 0, aRawData.Length - 4));
                // Read before the zeroing below, which changes the caller's array in place: after
                // this call the cached Content no longer holds its checksum.
                uint fileChecksum = BitConverter.ToUInt32(aRawData, aRawData.Length - 4);
                aRawData[aRawData.Length - 4] = 0;
                aRawData[aRawData.Length - 3] = 0;
                aRawData[aRawData.Length - 2] = 0;
                aRawData[aRawData.Length - 1] = 0;
                // xfwList is already set from the payload, so it is returned even when this
                // comparison yields false.
                return (fileChecksum == Crc32.Compute(aRawData));
            }
            xfwList = new XfwList();
            return false;

        }

        /// <summary>
        /// Decodes the block's Data as a ByteArrayDataContainer and pairs the block's Guid with a
        /// new stream over that container's Buffer.
        /// </summary>
        public static KeyValuePair <uint, MemoryStream> GetByteArrayData(ByteArrayDataBlock dataBlock)
        {
            var byteArrayData = Serializer.Deserialize<ByteArrayDataContainer>(new MemoryStream(dataBlock.Data));
            return new KeyValuePair<uint, MemoryStream>(dataBlock.Guid, new MemoryStream(byteArrayData.Buffer));
        }

        /// <summary>
        /// true reads the "dflt" (English) help entry and false the current-language entry. When
        /// the current language is English, CreatePreloadInfoList registered no current-language
        /// entry under that Id.
        /// </summary>
        public static Dictionary<uint, string> DoSerializeHelpfileToDict(bool aDefaultHelp)
        {
            FilePreloadContent activeFile;
            if (aDefaultHelp)
            {
                activeFile = GetPreloadContentByKey(DefaultHelpContentKeyDefinition);
            }
            else
            {
                activeFile = GetPreloadContentByKey(ActiveHelpContentKeyDefinition);
            }
            
            return GetHelptextData(activeFile.Content, aDefaultHelp);
        }

        /// <summary>
        /// Looks up HELPFILE_KEY plus the language's code; CreatePreloadInfoList registers English
        /// only under "dflt", never under this Id.
        /// </summary>
        public static Dictionary<uint, string> DoSerializeHelpfileToDict(ELanguage language)
        {
            return GetHelptextData(GetPreloadContentByKey(HELPFILE_KEY + ProtoApplicationContext.GetLanguageCode(language)).Content, language);
        }

        /// <summary>
        /// Null data or data of one byte or less gives an empty dictionary without touching the
        /// stored streams. Otherwise the stream goes to DefaultHelpStream or HelpStream, chosen by
        /// aDefaultText, before decoding. A rejected version also yields an empty dictionary, not
        /// null. The 500 is only an initial capacity.
        /// </summary>
        public static Dictionary<uint, string> GetHelptextData(byte[] aRawData, bool aDefaultText)
        {
            if (aRawData != null && aRawData.Length > 1)
            {
                var stream = new MemoryStream(aRawData, false);
                if (aDefaultText)
                {
                    DefaultHelpStream = stream;
                }
                else
                {
                    HelpStream = stream;
                }
                var aTextDictionary = new Dictionary<uint, string>(500);
                string language;
                X1DraftGuidToTextStore textTree = MetaProtoImporter.DoDeserializeHelpFileToDict(stream, aTextDictionary, out language);
                if (!TextFileVersionIsValid(textTree.minor_version, textTree.major_version))
                {
                    return new Dictionary<uint, string>();
                }
                return aTextDictionary;
            }
            return new Dictionary<uint, string>();
        }

        public static Dictionary<uint, string> GetHelptextData(byte[] aRawData, ELanguage language)
        {
            if (aRawData != null && aRawData.Length > 1)
            {
                var stream = new MemoryStream(aRawData, false);
                // Overwrites any earlier help stream for this language before the version check,
                // so a rejected file still replaces it.
                AdditionalHelpStreams[language] = stream;
                var aTextDictionary = new Dictionary<uint, string>(500);
                string lang;
                X1DraftGuidToTextStore textTree = MetaProtoImporter.DoDeserializeHelpFileToDict(stream, aTextDictionary, out lang);
                if (!TextFileVersionIsValid(textTree.minor_version, textTree.major_version))
                {
                    return new Dictionary<uint, string>();
                }
                return aTextDictionary;
            }
            return new Dictionary<uint, string>();
        }

        /// <summary>
        /// Null Content or Content of one byte or less gives an empty dictionary here, because
        /// GetGuidTextData(byte[], bool) does not check its input.
        /// </summary>
        public static Dictionary<uint, string> DoDeserializeTextsFileToDict(bool aDefaultLanguage)
        {
            FilePreloadContent activeFile;
            if (aDefaultLanguage)
            {
                activeFile = GetPreloadContentByKey(DefaultTextContentKeyDefinition);
            }
            else
            {
                activeFile = GetPreloadContentByKey(ActiveTextContentKeyDefinition);
            }
            if (activeFile.Content != null && activeFile.Content.Length > 1)
            {
                return GetGuidTextData(activeFile.Content, aDefaultLanguage);
            }
            return new Dictionary<uint, string>();
        }

        /// <summary>
        /// Same length check as the bool overload, applied to the entry under TEXTFILE_KEY plus the
        /// language's code.
        /// </summary>
        public static Dictionary<uint, string> DoDeserializeTextsFileToDict(ELanguage language)
        {
            var activeFile = GetPreloadContentByKey(TEXTFILE_KEY + ProtoApplicationContext.GetLanguageCode(language));
            if (activeFile != null && activeFile.Content != null && activeFile.Content.Length > 1)
            {
                return GetGuidTextData(activeFile.Content, language);
            }

            return new Dictionary<uint, string>();
        }

        /// <summary>
        /// Stores the stream as DefaultTextStream or TextStream by aDefaultText, fills the
        /// dictionary through the importer and returns an empty dictionary when the version is
        /// rejected; the language read from the file is not used.
        /// </summary>
        public static Dictionary<uint, string> GetGuidTextData(byte[] aRawData, bool aDefaultText)
        {
            var stream = new MemoryStream(aRawData, false);
            if (aDefaultText)
            {
                DefaultTextStream = stream;
            }
            else
            {
                TextStream = stream;
            }
            var aTextDictionary = new Dictionary<uint, string>(500);
            string language;
            X1DraftGuidToTextStore textTree = MetaProtoImporter.DoDeserializeTextsFileToDict(stream, aTextDictionary, out language);
            if (!TextFileVersionIsValid(textTree.minor_version, textTree.major_version))
            {
                return new Dictionary<uint, string>();
            }
            return aTextDictionary;
        }

        /// <summary>
        /// Only null data is refused here; an empty array still reaches the importer. Decoding also
        /// records the language in AdditionalTextStreams and AdditionalLanguages before the version
        /// check.
        /// </summary>
        public static Dictionary<uint, string> GetGuidTextData(byte[] aRawData, ELanguage language)
        {
            if (aRawData != null)
            {
                var stream = new MemoryStream(aRawData, false);
                AdditionalTextStreams[language] = stream;
                if (!AdditionalLanguages.Contains(language))
                {
                    AdditionalLanguages.Add(language);
                }
                var aTextDictionary = new Dictionary<uint, string>(500);
                string lang;
                X1DraftGuidToTextStore textTree = MetaProtoImporter.DoDeserializeTextsFileToDict(stream, aTextDictionary, out lang);
                if (!TextFileVersionIsValid(textTree.minor_version, textTree.major_version))
                {
                    return new Dictionary<uint, string>();
                }
                return aTextDictionary;
            }
            return new Dictionary<uint, string>();
        }

        private static string LanguageCode()
        {
            return ProtoApplicationContext.GetLanguageCode(ProtoApplicationContext.CurrentLanguage);
        }

        /// <summary>
        /// Used for every versioned format, not only text. Accepts only major version 0 with a
        /// minor version from 4112 to 4176 inclusive (SetVersionTo to SetVersionTo +
        /// VersionInterval). For example, minor 4176 passes, while minor 4177 or major 1 fails and
        /// sets TEXTFILENOTSUPPORTED.
        /// </summary>
        private static bool TextFileVersionIsValid(uint aMinor_version, uint aMajor_version)
        {
            const uint VersionInterval = 64;
            const uint SetVersionTo = 4112;

            if (aMajor_version != 0 || (aMinor_version < SetVersionTo || aMinor_version > (SetVersionTo + VersionInterval)))
            {
              _FilePreloadError = TEXTFILENOTSUPPORTED;
              return false;
            }
            return true;
        }

        /// <summary>
        /// Used for the menu tree, monitor tree and monitor metadata entries; a null entry or null
        /// Content fails and sets FILENOTLOADED.
        /// </summary>
        private static bool MenuDataValid(FilePreloadContent aFileData)
        {
            if (aFileData == null || aFileData.Content == null)
            {
                _FilePreloadError = FILENOTLOADED;
                return false;
            }
            return true;
        }
    }
}
