/*
 * Packs the handler's state and the shared FilePreloadContentProvider streams into an XpaProvider
 * to write an XPA package, and reads such a package back into the handler's fields and those
 * streams. Saving goes SaveXpaFile to PrepareXpaProvider. That method stores the given contents in
 * the fields and builds the header from the version string. It then adds text, help, tree, meta,
 * seat preset, value, exception, device and buffer blocks, each from a Create method that returns
 * null when its source is absent. Loading goes LoadXpaFile or LoadXpaFromRawData to LoadXpa, which
 * clears the shared streams, replaces each field whose block the package holds and then
 * initialises parameter values from the model root. The fields and static streams are shared by
 * both directions, so what the last load left behind is what the next save writes unless the
 * contents replace it.
 */
#region

using System;
using System.CodeDom;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using jalvetia.ex1.logicalMaster.configurationManager;
using jalvetia.ex1.logicalMaster.configurationManager.protobuftypes;
using jalvetia.ex1.logicalMaster.errorHandling;
using jalvetia.x1menutree.v00;
using jalvetia.x1meta;
using prineNia;
using Core.Logic;
using Core.Logic.XPAHandler.Data;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Drarodex.Output;
using ProtoBuf;
using Exception = jalvetia.ex1.logicalMaster.errorHandling.Exception;
using MonitorNode = jalvetia.monitortree.MonitorNode;

#endregion

namespace Core.Logic.XPAHandler.Logic
    {
    public class ParameterHandler
        {
        #region member variables

        /// <summary>
        /// Filled through the out parameter of FilePreloadContentProvider.GetMetaData in LoadXpa,
        /// together with _modelRoot.
        /// </summary>
        private jalvetia.x1meta.X1MetaStore _MetaData;
        /// <summary>
        /// Filled through the out parameter of GetMonitorData in LoadXpa, together with
        /// _monitorRoot.
        /// </summary>
        private jalvetia.x1meta.X1MetaStore _MonitorMetaData;
        private ModelRoot _modelRoot;
        private MonitorRoot _monitorRoot;
        /// <summary>
        /// Read from the first menu tree block of a loaded package; null until a package carrying
        /// one has been loaded.
        /// </summary>
        private Dictionary<uint, List<X1MenuNode>> _menuTree;
        private Dictionary<uint, List<MonitorNode>> _monitorTree;
        private readonly string _actorName;

        /// <summary>
        /// Starts as an empty container with the current magic, so it is non-null before any load
        /// or save; PrepareXpaProvider and LoadXpa replace it.
        /// </summary>
        private ParameterValueDataContainer _ParameterValueDataContainer = new ParameterValueDataContainer
            {
            Magic = ParameterMagic.CURRENT
            };

        /// <summary>
        /// Null until set from contents or a package; PrepareXpaProvider writes the patch value
        /// block only while it is non-null.
        /// </summary>
        private PatchParameterValueDataContainer _PatchParameterValueDataContainer;
        /// <summary>
        /// Rebuilt on each save from contents.NetTopoDevs and on each load from the package's
        /// device blocks.
        /// </summary>
        private List<X1TopoDevice> _deviceList;

        /// <summary>
        /// Same starting state as the parameter container; the monitor value block is written only
        /// while this is non-null.
        /// </summary>
        private ParameterValueDataContainer _MonitorValueDataContainer = new ParameterValueDataContainer
            {
            Magic = ParameterMagic.CURRENT
            };

        /// <summary>
        /// The default dictionaries hold the first text or help entry of a package; the active ones
        /// hold the entry for the current language, or the default dictionary itself when the
        /// package has none.
        /// </summary>
        private Dictionary<uint, string> _defaultHelpData;
        private Dictionary<uint, string> _defaultTextData;
        private Dictionary<uint, string> _activeHelpData;
        private Dictionary<uint, string> _activeTextData;
        /// <summary>
        /// Every other language from the package, keyed by ELanguage; two entries with the same
        /// non-current language make LoadXpa throw.
        /// </summary>
        private Dictionary<ELanguage, Dictionary<uint,string>> _additionalHelpData;
        private Dictionary<ELanguage, Dictionary<uint, string>> _additionalTextData;
        private XpaHeaderDataBlock _XpaHeaderDataBlock;
        private XpaFactoryDefaultsHeaderDataBlock _XpaFactoryHeaderDataBlock;
        /// <summary>
        /// Keyed by guid; each entry becomes its own buffer block on save. A load replaces it only
        /// when the package has buffer blocks, a save only when contents supply buffers.
        /// </summary>
        private Dictionary<uint, MemoryStream> _ByteArrays;
        private SeatPresetStore _SeatPresetsStore;
        /// <summary>
        /// Set together with _SeatPresetsStore from the first seat preset block by
        /// GetSeatPresetsStore.
        /// </summary>
        private uint _SeatPresetUpdateNr;
        /// <summary>
        /// Starts as an empty history; replaced when a loaded package carries an exceptions block.
        /// </summary>
        private ExceptionHistory _ExceptionsData = new ExceptionHistory();

        #endregion

        #region public accessors

        public XpaHeaderDataBlock GetXpaHeaderData
            {
            get { return _XpaHeaderDataBlock; }
            }

        public XpaFactoryDefaultsHeaderDataBlock GetfactoryXpaHeaderData
            {
            get { return _XpaFactoryHeaderDataBlock; }
            }

        public X1MetaStore GetMetaStoreData
            {
            get { return _MetaData; }
            }

        /// <summary>
        /// Null until a save or load supplies buffers; PrepareXpaProvider reads this property when
        /// adding buffer blocks.
        /// </summary>
        public Dictionary<uint, MemoryStream> ByteArrays
            {
            get { return _ByteArrays; }
            }

        public Dictionary<uint, List<X1MenuNode>> GetMenuTree
            {
            get { return _menuTree; }
            }

        public Dictionary<uint, List<MonitorNode>> GetMonitorTree
            {
            get { return _monitorTree; }
            }

        public List<X1TopoDevice> GetDeviceList
            {
            get { return _deviceList; }
            }

        public ModelRoot GetMetaData
            {
            get { return _modelRoot; }
            }

        public MonitorRoot GetMonitorData
            {
            get { return _monitorRoot; }
            }

        public SeatPresetStore SeatPresetStore
            {
            get { return _SeatPresetsStore; }
            }

        public uint SeatPresetUpdateNr
            {
            get { return _SeatPresetUpdateNr; }
            }

        public ExceptionHistory Exceptions
            {
            get { return _ExceptionsData; }
            }

        public Dictionary<uint, string> GetDefaultTextData
            {
            get { return _defaultTextData; }
            }

        public Dictionary<uint, string> GetDefaultHelpData
            {
            get { return _defaultHelpData; }
            }

        public Dictionary<uint, string> GetActiveTextData
            {
            get { return _activeTextData; }
            }

        public Dictionary<uint, string> GetActiveHelpData
            {
            get { return _activeHelpData; }
            }

        public Dictionary<ELanguage, Dictionary<uint, string>> GetAdditionalTextData
            {
            get { return _additionalTextData; }
            }

        public Dictionary<ELanguage, Dictionary<uint, string>> GetAdditionalHelpData
            {
            get { return _additionalHelpData; }
            }

        public ParameterValueDataContainer GetParameterValueData
            {
            get { return _ParameterValueDataContainer; }
            }

        public PatchParameterValueDataContainer GetPatchParameterValueData
            {
            get { return _PatchParameterValueDataContainer; }
            }

        public ParameterValueDataContainer GetMonitorValueData
            {
            get { return _MonitorValueDataContainer; }
            }

        #endregion

        #region construct and event declaration

        public ParameterHandler( string aActorName )
            {
            this._actorName = aActorName;
            }

        private const int UINT32SIZE = sizeof ( UInt32 );
        /// <summary>
        /// PrepareXpaProvider and LoadXpaFile add this event's invocation list as it stands at that
        /// moment to each new provider, so handlers attached later do not receive that provider's
        /// errors; subscribe before saving or loading.
        /// </summary>
        public event XpaErrorMessageEvent OnParameterHandlerError;

        #endregion

        #region pack public methods

        /// <summary>
        /// PrepareXpaProvider runs before the name is checked, so an empty name still replaces the
        /// device list, value containers and buffers with those of contents, then returns false
        /// without writing. Otherwise the result is what XpaFileCreate returns; exceptions from
        /// preparation, such as null NetTopoDevs, propagate.
        /// </summary>
        public bool SaveXpaFile( XpaContents contents, string aFilename )
            {
            var provider = PrepareXpaProvider( contents );
            return aFilename != string.Empty && provider.XpaFileCreate( aFilename );
            }

        /// <summary>
        /// Builds the same provider as a normal save and additionally attaches a factory defaults
        /// header, taken from contents or generated when contents have none.
        /// </summary>
        private XpaProvider PrepareFactoryXpaProvider( XpaContents contents )
            {
            var provider = PrepareXpaProvider( contents );

            var factoryHeader = contents.XpaFactoryHeaderDataBlock;
            factoryHeader = DefineXpaFactoryDefaultsHeaderDataBlock( factoryHeader, contents.Version );
            provider.FactoryHeaderDataBlock = factoryHeader;

            return provider;
            }

        private XpaProvider PrepareXpaProvider( XpaContents contents )
            {
            // Null devices are rejected before any field changes; the exception names the
            // parameter aNetTopoDevs.
            if ( contents.NetTopoDevs == null )
                {
                throw new ArgumentNullException( "aNetTopoDevs" );
                }

            // The new list copies the sequence, so later changes to contents.NetTopoDevs do not
            // alter the handler's list.
            _deviceList = new List<X1TopoDevice>( contents.NetTopoDevs );
            // These three are taken as given, null included; a null patch or monitor container
            // simply leaves its block out below.
            _ParameterValueDataContainer = contents.ParameterValueDataContainer;
            _PatchParameterValueDataContainer = contents.PatchParameterValueDataContainer;
            _MonitorValueDataContainer = contents.MonitorValueDataContainer;
            // Null buffers keep whatever _ByteArrays held from an earlier load or save, and those
            // entries are written as buffer blocks further down.
            if ( contents.ByteArrays != null )
                {
                _ByteArrays = contents.ByteArrays;
                }

            var header = contents.XpaHeaderDataBlock;
            // The header from contents, or a new one, gets its version fields from
            // contents.Version; GetVersion describes the accepted format.
            header = DefineXpaHeaderDataBlock( header, contents.Version );

            var xpaProvider = new XpaProvider( )
                {
                HeaderDataBlock = header
                };

            xpaProvider.OnXpaErrorMessage += OnParameterHandlerError;

            TextDataBlock newBlock;
            // English default text and help blocks come first, each left out when its stream is
            // absent.
            newBlock = CreateDefaultTextDataBlock( );
            if ( newBlock != null )
                {
                xpaProvider.AddTextDataBlock( newBlock );
                }
            var newHelpBlock = CreateDefaultHelpTextDataBlock( );
            if ( newHelpBlock != null )
                {
                xpaProvider.AddTextDataBlock( newHelpBlock );
                }
            // The default blocks are already tagged English, so active-language blocks are added
            // only for another language; with English active, TextStream and HelpStream are not
            // written.
            if ( ProtoApplicationContext.CurrentLanguage != ELanguage.EE_LANGUAGE_ENGLISH )
                {
                newBlock = CreateActiveTextDataBlock( );
                if ( newBlock != null )
                    {
                    xpaProvider.AddTextDataBlock( newBlock );
                    }
                newHelpBlock = CreateActiveHelpTextDataBlock( );
                if ( newHelpBlock != null )
                    {
                    xpaProvider.AddTextDataBlock( newHelpBlock );
                    }
                }

            // Each extra language except the active one gets its own text and help blocks, since
            // the active one was written above. Example: active language A with extra languages A
            // and B adds blocks here only for B.
            if ( FilePreloadContentProvider.AdditionalLanguages != null )
                {
                foreach ( var lang in FilePreloadContentProvider.AdditionalLanguages )
                    {
                    if ( lang != ProtoApplicationContext.CurrentLanguage )
                        {
                        newBlock = CreateTextDataBlock( lang );
                        if ( newBlock != null )
                            {
                            xpaProvider.AddTextDataBlock( newBlock );
                            }

                        newHelpBlock = CreateHelpTextDataBlock( lang );
                        if ( newHelpBlock != null )
                            {
                            xpaProvider.AddTextDataBlock( newHelpBlock );
                            }
                        }
                    }
                }

            // The tree, meta and seat preset blocks are built from the shared
            // FilePreloadContentProvider streams, not from contents; a null stream, or an empty
            // one for all but seat presets, gives no block.
            ConcreteDataBlock newDataBlock;
            newDataBlock = CreateMenuTreeDataBlock( );
            if ( newDataBlock != null )
                {
                xpaProvider.AddDataBlock( newDataBlock );
                }

            newDataBlock = CreateMonitorTreeDataBlock( );
            if ( newDataBlock != null )
                {
                xpaProvider.AddDataBlock( newDataBlock );
                }

            newDataBlock = CreateMetaDataBlock( );
            if ( newDataBlock != null )
                {
                xpaProvider.AddDataBlock( newDataBlock );
                }

            newDataBlock = CreateMonitorMetaDataBlock( );
            if ( newDataBlock != null )
                {
                xpaProvider.AddDataBlock( newDataBlock );
                }

            newDataBlock = CreateSeatPresetsStoreBlock( );
            if ( newDataBlock != null )
                {
                xpaProvider.AddDataBlock( newDataBlock );
                }
			
			//! PARAMETERS
            newDataBlock = CreateParameterValueDataBlock( );
            // The parameter, patch, monitor value and buffer blocks are produced only while a meta
            // data stream is loaded; their Create methods return null otherwise.
            if ( newDataBlock != null )
                {
                xpaProvider.AddDataBlock( newDataBlock );
                }
            if ( _PatchParameterValueDataContainer != null )
                {
                newDataBlock = CreatePatchParameterValueDataBlock( );
                if ( newDataBlock != null )
                    {
                    xpaProvider.AddDataBlock( newDataBlock );
                    }
                }
            if ( _MonitorValueDataContainer != null )
                {
                newDataBlock = CreateMonitorValueDataBlock( );
                if ( newDataBlock != null )
                    {
                    xpaProvider.AddDataBlock( newDataBlock );
                    }
                }
            // contents.Exceptions is written, not _ExceptionsData: null writes no exceptions
            // block, an empty list writes an empty history.
            newDataBlock = CreateExceptionsDataBlock( contents.Exceptions );
            if ( newDataBlock != null )
                {
                xpaProvider.AddDataBlock( newDataBlock );
                }
            // One device block per list entry, in list order.
            foreach ( X1TopoDevice t in _deviceList )
                {
                xpaProvider.AddDataBlock( CreateDeviceListDataBlock( t ) );
                }

            // One buffer block per dictionary entry, each carrying its guid.
            if ( ByteArrays != null )
                {
                foreach ( var ba in ByteArrays )
                    {
                    xpaProvider.AddDataBlock( CreateBuffersValueDataBlock( ba.Key, ba.Value ) );
                    }
                }

            return xpaProvider;
            }

        #endregion

        #region unpack public methods

        /// <summary>
        /// crcOk receives the result of LoadDataFromFile whatever the name. The package is applied
        /// only when the name is not empty and that load succeeded; otherwise false is returned and
        /// the handler's state is left untouched.
        /// </summary>
        public bool LoadXpaFile( string aFileName, out bool crcOk )
            {
            var xpaProvider = new XpaProvider( );
            xpaProvider.OnXpaErrorMessage += OnParameterHandlerError;
            crcOk = xpaProvider.LoadDataFromFile( aFileName );
            return aFileName != string.Empty && crcOk
                ? LoadXpa( xpaProvider )
                : false;
            }

        /// <summary>
        /// Applies the package when LoadDataFromRawData succeeds. No handler is attached to the
        /// provider's OnXpaErrorMessage here, so its errors do not reach OnParameterHandlerError.
        /// </summary>
        public bool LoadXpaFromRawData( byte[] aRawData )
            {
            var xpaProvider = new XpaProvider( );
            return xpaProvider.LoadDataFromRawData( aRawData ) ? LoadXpa( xpaProvider ) : false;
            }

        #endregion

        #region unpack private methods

        /// <summary>
        /// Only blocks present in the package replace the stored values; any part that is missing
        /// keeps the value from before, except the shared block streams, which are cleared first.
        /// </summary>
        private bool LoadXpa( XpaProvider aXpaProvider )
            {
            // The shared block streams are those of the package read last. A block this package
            // lacks must not keep an earlier package's stream, or saving it writes that one.
            FilePreloadContentProvider.MenuTreeStream = null;
            FilePreloadContentProvider.MonitorTreeStream = null;
            FilePreloadContentProvider.MetaDataStream = null;
            FilePreloadContentProvider.MetaMonitorDataStream = null;
            FilePreloadContentProvider.SeatPresetsStream = null;
            FilePreloadContentProvider.DefaultTextStream = null;
            FilePreloadContentProvider.TextStream = null;
            FilePreloadContentProvider.DefaultHelpStream = null;
            FilePreloadContentProvider.HelpStream = null;
            // Each header replaces the stored one only when present; a package without a factory
            // header leaves an earlier one in place.
            if ( aXpaProvider.HeaderDataBlock != null )
                {
                _XpaHeaderDataBlock = aXpaProvider.HeaderDataBlock;
                }
            if ( aXpaProvider.FactoryHeaderDataBlock != null )
                {
                _XpaFactoryHeaderDataBlock = aXpaProvider.FactoryHeaderDataBlock;
                }
            // Entry 0 is always read as the default text, whatever language it carries. The
            // extra-language registries are emptied before any entry is parsed.
            if ( aXpaProvider.GuidTextList != null && aXpaProvider.GuidTextList.Count > 0 )
                {
                FilePreloadContentProvider.AdditionalLanguages.Clear( );
                FilePreloadContentProvider.AdditionalTextStreams.Clear( );
                
                var buffer = aXpaProvider.GuidTextList[ 0 ].Data;
                _defaultTextData = FilePreloadContentProvider.GetGuidTextData(buffer, true);
                
                _additionalTextData = new Dictionary<ELanguage, Dictionary<uint, string>>();
                _activeTextData = null;
                // For entries 1 and up, the one matching the current language becomes active and
                // every other goes into _additionalTextData. Example: entries [default, A, B] with
                // current language B give active B and additional {A}; with current language C the
                // additional set is {A, B} and active falls back to default.
                for (int i = 1; i < aXpaProvider.GuidTextList.Count; i++)
                    {
                    buffer = aXpaProvider.GuidTextList[i].Data;
                    var lang = aXpaProvider.GuidTextList[i].LanguageSetting;

                    var data = FilePreloadContentProvider.GetGuidTextData( buffer, lang );

                    if ( ProtoApplicationContext.CurrentLanguage == lang )
                        {
                        _activeTextData = data;
                        }
                    else
                        {
                        // Dictionary.Add throws ArgumentException when two entries share a
                        // language other than the current one, leaving the load partly applied.
                        _additionalTextData.Add( lang, data );
                        }
                    }
                // With no entry for the current language, the active text is the default
                // dictionary object itself, not a copy.
                if (_activeTextData == null || aXpaProvider.GuidTextList.Count == 1)
                    {
                    _activeTextData = _defaultTextData;
                    }
                }
            // Help text follows the same rules as the text above; only the help stream registry is
            // cleared here.
            if ( aXpaProvider.HelpTextList != null && aXpaProvider.HelpTextList.Count > 0 )
                {
                FilePreloadContentProvider.AdditionalHelpStreams.Clear( );
                byte[] buffer = aXpaProvider.HelpTextList[ 0 ].Data;
                _defaultHelpData = FilePreloadContentProvider.GetHelptextData( buffer, true );
                _additionalHelpData = new Dictionary<ELanguage, Dictionary<uint, string>>();
                _activeHelpData = null;
                for ( int i = 1; i < aXpaProvider.HelpTextList.Count; i++ )
                    {

                    buffer = aXpaProvider.HelpTextList[ i ].Data;
                    var lang = aXpaProvider.HelpTextList[ i ].LanguageSetting;

                    var data = FilePreloadContentProvider.GetHelptextData( buffer, lang );

                    if ( ProtoApplicationContext.CurrentLanguage == lang )
                        {
                        _activeHelpData = data;
                        }
                    else
                        {
                        _additionalHelpData.Add(lang, data);
                        }
                    }
                if (_activeHelpData == null || aXpaProvider.HelpTextList.Count == 1)
                    {
                    _activeHelpData = _defaultHelpData;
                    }
                }


            // Unlike the other parts, the device list is always replaced: a package without device
            // blocks leaves it empty.
            _deviceList = new List<X1TopoDevice>( );
            foreach ( ConcreteDataBlock t in aXpaProvider.DeviceDataList )
                {
                _deviceList.Add( GetDeviceInfo( t.Data ) );
                }

            // Buffers are replaced as a whole when the package has any; a repeated key makes Add
            // throw.
            if ( aXpaProvider.ByteArrayList != null && aXpaProvider.ByteArrayList.Count > 0 )
                {
                _ByteArrays = new Dictionary<uint, MemoryStream>();
                foreach (var t in aXpaProvider.ByteArrayList)
                    {
                    var elem = FilePreloadContentProvider.GetByteArrayData(t);
                    _ByteArrays.Add(elem.Key,elem.Value);
                    }
                }

            // Only the first menu tree block is read; the meta, monitor meta, seat preset, value
            // and monitor tree lists below are read the same way.
            if ( aXpaProvider.MenutreeList != null && aXpaProvider.MenutreeList.Count > 0 )
                {
                var buffer = aXpaProvider.MenutreeList[ 0 ].Data;
                _menuTree = FilePreloadContentProvider.GetMenuTree( buffer );
                }

            if ( aXpaProvider.MetaDataList != null && aXpaProvider.MetaDataList.Count > 0 )
                {
                byte[] buffer = aXpaProvider.MetaDataList[ 0 ].Data;
                // _MetaData is filled through the out parameter together with the returned model
                // root.
                _modelRoot = FilePreloadContentProvider.GetMetaData( buffer, out _MetaData );
                }

            if ( aXpaProvider.MonitorMetaDataList != null && aXpaProvider.MonitorMetaDataList.Count > 0 )
                {
                var buffer = aXpaProvider.MonitorMetaDataList[ 0 ].Data;
                _monitorRoot = FilePreloadContentProvider.GetMonitorData( buffer, out _MonitorMetaData );
                }

            if ( aXpaProvider.SeatPresetsStoreList != null && aXpaProvider.SeatPresetsStoreList.Count > 0 )
                {
                // Both seat preset fields are set together through out parameters.
                FilePreloadContentProvider.GetSeatPresetsStore( aXpaProvider.SeatPresetsStoreList[ 0 ].Data,
                                                               out _SeatPresetsStore, out _SeatPresetUpdateNr );
                }

            // Parameter values are replaced only when the package has them; otherwise the earlier
            // container is kept and is what gets initialised below.
            if ( aXpaProvider.ParamValueDataList != null && aXpaProvider.ParamValueDataList.Count > 0 )
                {
                var buffer = aXpaProvider.ParamValueDataList[ 0 ].Data;
                _ParameterValueDataContainer = ParameterBlockDataProvider.ParameterValueDataFromStream( buffer );
                }

            if ( aXpaProvider.PatchParamValueDataList != null && aXpaProvider.PatchParamValueDataList.Count > 0 )
                {
                byte[] buffer = aXpaProvider.PatchParamValueDataList[ 0 ].Data;
                _PatchParameterValueDataContainer =
                    ParameterBlockDataProvider.PatchParameterValueDataFromStream( buffer );
                }

            if ( aXpaProvider.MonitorValueDataList != null && aXpaProvider.MonitorValueDataList.Count > 0 )
                {
                byte[] buffer = aXpaProvider.MonitorValueDataList[ 0 ].Data;
                _MonitorValueDataContainer = ParameterBlockDataProvider.ParameterValueDataFromStream( buffer );
                }

            if ( aXpaProvider.MonitorTreeList != null && aXpaProvider.MonitorTreeList.Count > 0 )
                {
                var buffer = aXpaProvider.MonitorTreeList[ 0 ].Data;
                _monitorTree = FilePreloadContentProvider.GetMonitorTree( buffer );
                }

            // ExceptionsData is a single block, not a list; protobuf-net parses it into a new
            // history that replaces the old one.
            if ( aXpaProvider.ExceptionsData != null )
                {
						byte[] buffer = aXpaProvider.ExceptionsData.Data;
						_ExceptionsData = ProtoBuf.Serializer.Deserialize<ExceptionHistory>(new MemoryStream(buffer));
                }

					// Runs on every completed load with the model root and parameter container as
					// they now stand, which may come from an earlier package if this one lacked
					// those blocks.
					ParameterValueHandler.InitParameterValues(_modelRoot, _ParameterValueDataContainer);

					// Reaching this line means success; failures while parsing surface as
					// exceptions rather than as false.
					return true;
            }

      private XpaHeaderDataBlock DefineXpaHeaderDataBlock( 
                XpaHeaderDataBlock aXpaHeaderDataBlock, 
                string aVersion )
            {
            var xpaHeaderDataBlock = aXpaHeaderDataBlock;
            // Without a header in contents, a new one of type DorriFen is created. The version fields
            // are always taken from aVersion, including on a header passed in.
            if ( xpaHeaderDataBlock == null )
                {
                xpaHeaderDataBlock = new XpaHeaderDataBlock
                    {
                    Programmertype = ProgrammerType.DorriFen
                    };
                }
            xpaHeaderDataBlock = GetVersion( xpaHeaderDataBlock, aVersion );
            return xpaHeaderDataBlock;
            }

        /// <summary>
        /// Keeps a factory header from contents unchanged. Only a missing one is created, stamped
        /// with the current UTC time as a Windows file time and a random number.
        /// </summary>
        private XpaFactoryDefaultsHeaderDataBlock DefineXpaFactoryDefaultsHeaderDataBlock(
        XpaFactoryDefaultsHeaderDataBlock aXpaFactoryHeaderDataBlock, string aVersion)
            {
            var xpaFactoryHeaderDataBlock = aXpaFactoryHeaderDataBlock;
            if (xpaFactoryHeaderDataBlock == null)
                {
                // The generator is seeded with a millisecond reading (0 to 999), and the drawn
                // value lies between a millisecond reading and Int32.MaxValue, upper bound
                // excluded. Example: at millisecond 250 the value is at least 250.
                var rand = new Random(DateTime.Now.Millisecond);
					xpaFactoryHeaderDataBlock = new XpaFactoryDefaultsHeaderDataBlock
						  {
							  Timestamp = System.DateTime.Now.ToFileTimeUtc(),
							  Random = rand.Next(DateTime.Now.Millisecond, Int32.MaxValue)
						  };
                }
            return xpaFactoryHeaderDataBlock;
            }

        /// <summary>
        /// Precondition: aVersion is non-null and has at least two dot-separated parts, or Split or
        /// the index 1 access throws. Major and Minor are the first two parts, each 0 when it does
        /// not parse as an unsigned 32-bit number.
        /// </summary>
        private XpaHeaderDataBlock GetVersion( 
                XpaHeaderDataBlock aXpaHeaderDataBlock, 
                string aVersion )
            {
            var xpaHeaderDataBlock = aXpaHeaderDataBlock;
            var splittedVersion = aVersion.Split( '.' );

            xpaHeaderDataBlock.Major = ConvertVersionStringToUint( splittedVersion[0] );
            xpaHeaderDataBlock.Minor = ConvertVersionStringToUint( splittedVersion[1] );

            // Make sure release doesn't contain letters eg. "91-alpha" will be converted to "91"
            var release = string.Empty;
            for ( int i = 2; i < splittedVersion.Length; i++ )
                {
                release += splittedVersion[i];
                }
            // Only the text before the first '-' is kept: "1.2.3-rc.4" joins to "3-rc4" and yields
            // release 3.
            release = release.Split( '-' )[0];
            
            xpaHeaderDataBlock.Release = ConvertVersionStringToUint( release );

            return xpaHeaderDataBlock;
            }

        #endregion

        #region data block preparation

        /// <summary>
        /// The source is the shared default text stream; ToArray copies the stream's whole content
        /// regardless of its position. A null or empty stream yields no block, and the block is
        /// always tagged English.
        /// </summary>
        private static TextDataBlock CreateDefaultTextDataBlock( )
            {
            if ( FilePreloadContentProvider.DefaultTextStream == null || FilePreloadContentProvider.DefaultTextStream.Length == 0 )
                {
                return null;
                }

            byte[] buffer = FilePreloadContentProvider.DefaultTextStream.ToArray( );
            return new TextDataBlock
                {
                Data = buffer,
                Tag = ( uint ) XpaDataBlock.EconaText,
                LanguageSetting = ELanguage.EE_LANGUAGE_ENGLISH,
                };
            }

        /// <summary>
        /// Only a null help stream is skipped; an empty one still produces an empty English help
        /// block.
        /// </summary>
        private static TextDataBlock CreateDefaultHelpTextDataBlock()
            {
            if (FilePreloadContentProvider.DefaultHelpStream == null)
                {
                return null;
                }

            byte[] buffer = FilePreloadContentProvider.DefaultHelpStream.ToArray();
            return new TextDataBlock
                {
                Data = buffer,
                Tag = (uint)XpaDataBlock.EconaHelptext,
                LanguageSetting = ELanguage.EE_LANGUAGE_ENGLISH,
                };
            }

        /// <summary>
        /// Tagged with the language active at save time, not the one the stream was loaded for.
        /// </summary>
        private static TextDataBlock CreateActiveTextDataBlock( )
            {
            if ( FilePreloadContentProvider.TextStream == null || FilePreloadContentProvider.TextStream.Length == 0 )
                {
                return null;
                }

            byte[] buffer = FilePreloadContentProvider.TextStream.ToArray( );
            return new TextDataBlock
                {
                Data = buffer,
                Tag = ( uint ) XpaDataBlock.EconaText,
                LanguageSetting = ProtoApplicationContext.CurrentLanguage,
                };
            }

        /// <summary>
        /// As with the default help block, an empty stream is still written.
        /// </summary>
        private static TextDataBlock CreateActiveHelpTextDataBlock()
            {
            if (FilePreloadContentProvider.HelpStream == null)
                {
                return null;
                }

            byte[] buffer = FilePreloadContentProvider.HelpStream.ToArray();
            return new TextDataBlock
                {
                Data = buffer,
                Tag = (uint)XpaDataBlock.EconaHelptext,
                LanguageSetting = ProtoApplicationContext.CurrentLanguage,
                };
            }

        /// <summary>
        /// Returns null when the language has no stream in AdditionalTextStreams or its stream is
        /// empty.
        /// </summary>
        private static TextDataBlock CreateTextDataBlock( ELanguage language )
            {
            MemoryStream ms;
            if ( !FilePreloadContentProvider.AdditionalTextStreams.TryGetValue( language, out ms ) || ms.Length == 0 )
                {
                return null;
                }

            byte[] buffer = ms.ToArray( );
            return new TextDataBlock
                {
                Data = buffer,
                Tag = ( uint ) XpaDataBlock.EconaText,
                LanguageSetting = language,
                };
            }

        /// <summary>
        /// Only a missing entry is skipped; an empty help stream still yields a block.
        /// </summary>
        private static TextDataBlock CreateHelpTextDataBlock( ELanguage language)
            {
            MemoryStream ms;
            if (!FilePreloadContentProvider.AdditionalHelpStreams.TryGetValue(language, out ms))
                {
                return null;
                }

            byte[] buffer = ms.ToArray();
            return new TextDataBlock
                {
                Data = buffer,
                Tag = (uint)XpaDataBlock.EconaHelptext,
                LanguageSetting = language,
                };
            }

        /// <summary>
        /// A null or empty menu tree stream gives no block; the monitor tree block below uses the
        /// same test.
        /// </summary>
        private static ConcreteDataBlock CreateMenuTreeDataBlock( )
            {
            if ( FilePreloadContentProvider.MenuTreeStream == null || FilePreloadContentProvider.MenuTreeStream.Length == 0 )
                {
                return null;
                }

            byte[] buffer = FilePreloadContentProvider.MenuTreeStream.ToArray( );
            return new ConcreteDataBlock
                {
                Data = buffer,
                Tag = ( uint ) XpaDataBlock.EconaMenutree
                };
            }

        private static ConcreteDataBlock CreateMonitorTreeDataBlock()
            {
            if (FilePreloadContentProvider.MonitorTreeStream == null || FilePreloadContentProvider.MonitorTreeStream.Length == 0)
                {
                return null;
                }

            byte[] buffer = FilePreloadContentProvider.MonitorTreeStream.ToArray();
            return new ConcreteDataBlock
                {
                Data = buffer,
                Tag = (uint)XpaDataBlock.EconaMonitortree
                };
            }

        /// <summary>
        /// Uses the same null-or-empty test as the tree blocks; an empty meta stream omits this
        /// block, while the value blocks, which test only for null, are still written.
        /// </summary>
        private ConcreteDataBlock CreateMetaDataBlock()
            {
            if ( FilePreloadContentProvider.MetaDataStream == null || FilePreloadContentProvider.MetaDataStream.Length == 0 )
                {
                return null;
                }

            byte[] buffer = FilePreloadContentProvider.MetaDataStream.ToArray();
            return new ConcreteDataBlock
                {
                Data = buffer,
                Tag = (uint)XpaDataBlock.EconaMeta
                };
            }

        private ConcreteDataBlock CreateMonitorMetaDataBlock( )
            {
            if ( FilePreloadContentProvider.MetaMonitorDataStream == null || FilePreloadContentProvider.MetaMonitorDataStream.Length == 0 )
                {
                return null;
                }

            byte[] buffer = FilePreloadContentProvider.MetaMonitorDataStream.ToArray( );
            return new ConcreteDataBlock
                {
                Data = buffer,
                Tag = (uint)XpaDataBlock.EconaMonitorMeta
                };
            }

        /// <summary>
        /// Any non-null seat preset stream is written, even an empty one. The tag combines the
        /// configuration manager range with the seat preset tag by bitwise OR.
        /// </summary>
        private ConcreteDataBlock CreateSeatPresetsStoreBlock()
            {
            if (FilePreloadContentProvider.SeatPresetsStream == null)
                {
                return null;
                }

            byte[] buffer = FilePreloadContentProvider.SeatPresetsStream.ToArray();
            return new ConcreteDataBlock
                {
                Data = buffer,
                Tag = (uint)XpaDataBlock.From_X1_logicalmaster_configurationmanager_proto | (uint)X1ConfigurationManagerXpaTags.CM_XPA_SEAT_PRESETS
                };
            }
			
		  /// <summary>
		  /// The container's DataBlockStringContainer is emptied before serialising and stays empty
		  /// on the container after the save.
		  /// </summary>
		  private ConcreteDataBlock CreateParameterValueDataBlock( )
            {
            if ( FilePreloadContentProvider.MetaDataStream == null )
                {
                return null;
                }
            _ParameterValueDataContainer.DataBlockStringContainer.Clear( );

            byte[] buffer = ParameterBlockDataProvider.ParameterValueDataToStream( _ParameterValueDataContainer );
            return new ConcreteDataBlock
                {
                Data = buffer,
                Tag = ( uint ) XpaDataBlock.EconaParameterValues
                };
            }

        /// <summary>
        /// Called only when the patch container is non-null; like every value block, it is skipped
        /// when no meta data stream is loaded.
        /// </summary>
        private ConcreteDataBlock CreatePatchParameterValueDataBlock( )
            {
            if ( FilePreloadContentProvider.MetaDataStream == null )
                {
                return null;
                }

            byte[] buffer =
                ParameterBlockDataProvider.PatchParameterValueDataToStream( _PatchParameterValueDataContainer );
            return new ConcreteDataBlock
                {
                Data = buffer,
                Tag = ( uint ) XpaDataBlock.EconaPatchParameterValues
                };
            }

        private ConcreteDataBlock CreateMonitorValueDataBlock( )
            {
            if ( FilePreloadContentProvider.MetaDataStream == null )
                {
                return null;
                }

            byte[] buffer = ParameterBlockDataProvider.ParameterValueDataToStream( _MonitorValueDataContainer );
            return new ConcreteDataBlock
                {
                Data = buffer,
                Tag = ( uint ) XpaDataBlock.EconaMonitorParameterValues
                };
            }

        /// <summary>
        /// Wraps the stream's bytes in a ByteArrayDataContainer marked unchanged with the current
        /// magic, serialises it, and carries the guid alongside the serialised data on the block.
        /// </summary>
        private ConcreteDataBlock CreateBuffersValueDataBlock(uint guid, MemoryStream data)
            {
            if (FilePreloadContentProvider.MetaDataStream == null)
                {
                return null;
                }

            byte[] buffer = ByteArrayDataBlockProvider.ParameterValueDataToStream(
                    new ByteArrayDataContainer
                        {
                        Buffer = data.ToArray(),
                        HasChanged = false,
                        Magic = ByteArrayMagic.CURRENT
                        } );
            return new ByteArrayDataBlock
                {
                Guid = guid,
                Data = buffer,
                Tag = (uint) XpaDataBlock.EconaBuffers
                };

            }

        /// <summary>
        /// Serialises the device with ToByteArray. The list check does not trigger from
        /// PrepareXpaProvider, which assigns a new list before calling this.
        /// </summary>
        private ConcreteDataBlock CreateDeviceListDataBlock( X1TopoDevice aDevice )
            {
            if ( _deviceList == null )
                {
                return null;
                }

            byte[] buffer = aDevice.ToByteArray( );

            return new ConcreteDataBlock
                {
                Data = buffer,
                Tag = ( uint ) XpaDataBlock.EconaDevicelist
                };
            }

        /// <summary>
        /// Wraps the list in a new ExceptionHistory and serialises it with protobuf-net; LoadXpa
        /// reads it back with the matching Deserialize call.
        /// </summary>
        private ConcreteDataBlock CreateExceptionsDataBlock( List<Exception> exceptions )
            {
            if ( exceptions == null )
                {
                return null;
                }

            var exceptionHistory = new ExceptionHistory( );
            exceptionHistory.exception.AddRange( exceptions );
            var ms = new MemoryStream( );
            Serializer.Serialize( ms, exceptionHistory );

            return new ConcreteDataBlock
                {
                Data = ms.ToArray( ),
                Tag = ( uint ) XpaDataBlock.From_X1_ex1_logicalmaster_errorhandling_proto | 0x00000000,
                };
            }

        #endregion

        #region data block de-serialization

        /// <summary>
        /// Each device block's raw bytes are passed whole to the X1TopoDevice constructor.
        /// </summary>
        private X1TopoDevice GetDeviceInfo( byte[] aRawData )
            {
            var deviceListDataBlock = new ConcreteDataBlock( );
            deviceListDataBlock.GetHeaderData( aRawData );

            return new X1TopoDevice( aRawData );
            }

        /// <summary>
        /// Reads a protobuf-net encoded SeatConfig from the whole byte array.
        /// </summary>
        internal SeatConfig DeserializeSeatConfiguration( byte[] aRawdata )
            {
            var ms = new MemoryStream( aRawdata );
            return Serializer.Deserialize<SeatConfig>( ms );
            }

        /// <summary>
        /// Reads a fixed layout in the machine's byte order, starting 4 bytes past aPointerOffset.
        /// Seven 32-bit values sit at offsets 4 to 28, followed by 12-byte, 12-byte and 32-byte
        /// UTF-8 texts at offsets 32, 44 and 56, so the record ends at offset 88. Null characters
        /// in the texts become spaces, keeping their length.
        /// </summary>
        private X1HwVersionInfo GetX1HwVersionInfo( byte[] aRawData, int aPointerOffset )
            {
            var myX1HwVersionInfo = new X1HwVersionInfo
                {
                DeviceTypeGuid = BitConverter.ToUInt32( aRawData, aPointerOffset + 4 ),
                MajorVer = BitConverter.ToUInt32( aRawData, aPointerOffset + 8 ),
                MinorVer = BitConverter.ToUInt32( aRawData, aPointerOffset + 12 ),
                SerialNumber = BitConverter.ToUInt32( aRawData, aPointerOffset + 16 ),
                EcnNumber = BitConverter.ToUInt32( aRawData, aPointerOffset + 20 ),
                HwModifier = BitConverter.ToUInt32( aRawData, aPointerOffset + 24 ),
                DeviceNameTextGuid = BitConverter.ToUInt32( aRawData, aPointerOffset + 28 )
                };

            int offsetCounter = aPointerOffset + 32;
            myX1HwVersionInfo.ManufacturingDate =
                Encoding.UTF8.GetString( aRawData, offsetCounter, 12 ).Replace( '\0', ' ' );

            offsetCounter += 12;
            myX1HwVersionInfo.ModelNumber = Encoding.UTF8.GetString( aRawData, offsetCounter, 12 ).Replace( '\0', ' ' );

            offsetCounter += 12;
            myX1HwVersionInfo.OemInformation =
                Encoding.UTF8.GetString( aRawData, offsetCounter, 32 ).Replace( '\0', ' ' );
            return myX1HwVersionInfo;
            }

        /// <summary>
        /// Reads a fixed layout in the machine's byte order: four 32-bit version values at offsets
        /// 0 to 12, a 4-byte user id at 16, 12-byte date and time texts at 20 and 32, then four
        /// 32-bit values at 44, 48, 52 and 56, ending at offset 60. Null characters in the texts
        /// become spaces.
        /// </summary>
        private X1SwVersionInfo GetX1SwVersionInfo( byte[] aRawData, int aPointerOffset )
            {
            var mySwVersionInfo = new X1SwVersionInfo
                {
                Major = BitConverter.ToUInt32( aRawData, aPointerOffset ),
                Minor = BitConverter.ToUInt32( aRawData, aPointerOffset + 4 ),
                Release = BitConverter.ToUInt32( aRawData, aPointerOffset + 8 ),
                Build = BitConverter.ToUInt32( aRawData, aPointerOffset + 12 )
                };

            int offsetCounter = aPointerOffset + 16;
            mySwVersionInfo.UserId = Encoding.UTF8.GetString( aRawData, offsetCounter, 4 ).Replace( '\0', ' ' ).ToCharArray( );

            offsetCounter += 4;
            mySwVersionInfo.BuildDate = Encoding.UTF8.GetString( aRawData, offsetCounter, 12 ).Replace( '\0', ' ' );

            offsetCounter += 12;
            mySwVersionInfo.BuildTime = Encoding.UTF8.GetString( aRawData, offsetCounter, 12 ).Replace( '\0', ' ' );

            offsetCounter += 12;
            mySwVersionInfo.IdentifierFlags = BitConverter.ToUInt32( aRawData, offsetCounter );

            offsetCounter += 4;
            mySwVersionInfo.SvnRev = BitConverter.ToUInt32( aRawData, offsetCounter );

            offsetCounter += 4;
            mySwVersionInfo.SvnFlags = BitConverter.ToUInt32( aRawData, offsetCounter );

            offsetCounter += 4;
            mySwVersionInfo.SwGuid = BitConverter.ToUInt32( aRawData, offsetCounter );

            return mySwVersionInfo;
            }

        #endregion

        #region Utils

        /// <summary>
        /// Any conversion failure gives 0, whether from empty text, letters, a negative number or
        /// one above UInt32.MaxValue. Example: "12" gives 12, "x" gives 0 and "4294967296" gives 0.
        /// </summary>
        private uint ConvertVersionStringToUint( string aVersion )
            {
            try
                {
                return Convert.ToUInt32( aVersion );
                }
            catch ( System.Exception )
                {
                return 0;
                }
            }

        #endregion
        }
    }
