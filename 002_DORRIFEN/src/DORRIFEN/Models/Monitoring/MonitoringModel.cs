/*
 * Tracks which monitor values the user watches and polls their current readings. One list holds
 * the selectable values of the chosen monitor node, the other holds the watched values. Adding or
 * removing a watched value switches the device monitor on or off through the value provider, which
 * exists only on an online system. UpdateMonitoredParameterList fills the watched values from that
 * provider or, offline, from the loaded data container. Availability flags let a system change
 * prune watched values absent from the new node, and starting or stopping a log file pauses or
 * resumes the cloud idle service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Core.Logic.XPAHandler.Data;
using jalvetia.x1menutree.v00;
using Jalvetia.Econ.Core.Comm.Monitors;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00.Logic;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Drarodex.Output;
using DORRIFEN.Logic;
using DORRIFEN.Logic.CloudService;
using DORRIFEN.Utilities;
using DORRIFEN.ViewModels;
using DORRIFEN.ViewModels.Main;
using ImTools;
using Prism.Commands;

namespace DORRIFEN.Models.Monitoring
{
    public class MonitoringModel : BaseModel
    {
        /// <summary>
        /// Optional; every use checks it for null.
        /// </summary>
        private readonly ICloudServiceProvider _cloudServiceProvider;
        private readonly MonitorRoot _monitorRoot;
        /// <summary>
        /// Null on offline systems. The ?. calls on it then skip device activation, and polling
        /// reads offline data instead.
        /// </summary>
        private readonly MonitorValueProvider _monitorValueProvider;

        private bool _isConnected;
        private ObservableCollection<MonitoringParameter> _monitoringParameterList;
        private ObservableCollection<MonitoredParameter> _monitoredParameterList;
        /// <summary>
        /// Busy flag, so a new poll is skipped while an earlier one is still awaiting values.
        /// </summary>
        private bool _readingMonitorValues;
        /// <summary>
        /// Non-null exactly while a log file is running; Start and Stop rely on that.
        /// </summary>
        private MonitoringLogFile _logFile;
        private bool _monitoringLogFileAvailable;
        private bool _monitoringLogFileOn;

        /// <summary>
        /// Keys are compared with the access level cast to byte, so a level with numeric value 3
        /// selects the list stored under key 3. Dictionary keys are unique, so at most one entry
        /// matches. With no match FirstOrDefault gives null, as does a null tree.
        /// </summary>
        public static List<MonitorModelNode> GetMonitorData(EAccessLevel accessLevel, Dictionary<uint, List<jalvetia.monitortree.MonitorNode>> monitorTree)
        {
            if (monitorTree == null) return null;
            return monitorTree.Where(monitorTree => monitorTree.Key == (byte)accessLevel)
                .Select(menuTree => MonitorValueTree.BuildSubNodesList(menuTree.Value))
                .FirstOrDefault();
        }

        public MonitoringModel(ICloudServiceProvider cloudServiceProvider, MainWindowViewModel mainWindowViewModel)
        {
            _cloudServiceProvider = cloudServiceProvider;

            _monitorRoot = mainWindowViewModel.MonitorRoot;

            // Only online systems get a provider. The setting defaults to 0, and only the value 1
            // turns bulk mode on.
            if (mainWindowViewModel._isOnlineSystem)
            {
                ConfUtils.LoadIntegerSetting("connDlg.MonitorBulkEnabled", out int monitorBulkEnabled, 0);

                _monitorValueProvider =
                    new MonitorValueProvider(_monitorRoot, new MonitorCommunication(), monitorBulkEnabled == 1);
            }

            // MonitoringLogFileAvailable ands every value it receives with this flag, so logging
            // stays unavailable offline.
            IsConnected = mainWindowViewModel._isOnlineSystem;

            // create parameter dictionary
            MonitorValueTree.CreateParamDict(_monitorRoot);
        }

        public bool IsConnected
        {
            get => _isConnected;
            set
            {
                // Raises the change notice on every set, even when the value is unchanged;
                // MonitoringLogFileAvailable is not recomputed here.
                _isConnected = value;
                RaisePropertyChanged(nameof(IsConnected));
            }
        }

        public MonitoringTextContext TextContext { get; set; }

        public ObservableCollection<MonitoringParameter> MonitoringParameterList
        {
            get
            {
                // Created lazily, so callers never see null. The setter can replace the whole
                // collection.
                if (_monitoringParameterList == null)
                {
                    _monitoringParameterList = new ObservableCollection<MonitoringParameter>();
                }
                return _monitoringParameterList;
            }
            set
            {
                _monitoringParameterList = value;
                RaisePropertyChanged(nameof(MonitoringParameterList));
            }
        }

        public ObservableCollection<MonitoredParameter> MonitoredParameterList
        {
            get
            {
                // Created on first access and never replaced, since there is no setter. Methods
                // that read _monitoredParameterList directly either check it for null or access
                // this property first.
                if (_monitoredParameterList == null)
                {
                    _monitoredParameterList = new ObservableCollection<MonitoredParameter>();
                }
                return _monitoredParameterList;
            }
        }

        /// <summary>
        /// Fill the parameter list based on the current monitor node selection.
        /// </summary>
        public void InitializeMonitoringParameterList(MonitorModelNode node, MonitorRoot root,
            BaseParameter parameter = null)
        {
            // Clear the current parameter list.
            MonitoringParameterList.Clear();

            // The list is cleared before this check, so a node without leaves ends with an empty
            // list.
            if (node?.Leafs == null)
                return;

            foreach (var leaf in node.Leafs)
            {
                // Skips null leaves, leaves without a value, and values hidden for this root.
                if (leaf == null || leaf.Param == null || ParameterVisibilityHandler.IsHidden(leaf, root))
                    continue;

                // Assigned shows whether the value is already watched, matched by Guid; Selected
                // marks the parameter passed in, if any.
                MonitoringParameterList.Add(new MonitoringParameter
                {
                    Name = this.GetMonitorValueText(leaf),
                    Assigned = MonitoredParameterList.Any(x => x.Guid == leaf.Param.Guid),
                    Selected = parameter != null && parameter.Guid == leaf.Param.Guid,
                    MonitorModelParamItem = leaf
                });
            }
        }

        public void AddParameterToMonitoredParameterList(MonitorModelParam param)
        {
            // The device ID comes from the value's concrete class; it is 0 for kinds other than
            // Int32, Enum and Float32.
            uint deviceId = this.GetMonitorDeviceID(param);

            // The returned task is not awaited, so the entry is added without waiting for
            // activation to finish; the removal methods below wait instead.
            _monitorValueProvider?.ActivateMonitor(true, deviceId, param.Param.Guid);

            // determine the parameter scale type
            Float32Kind scale = Float32Kind.XPA_PARAM_FLOAT32_AMP_HOUR;
            // Every non-float value gets the AMP_HOUR kind; only float values carry their own
            // kind.
            if (param.Param is Float32MonitorValue)
            {
                scale = (param.Param as Float32MonitorValue).Float32ParamTypeRef.Float32Kind;
            }

            // There is no duplicate check: adding a Guid that is already in the list adds a second
            // entry.
            MonitoredParameterList.Add(new MonitoredParameter
            {
                Name = GetMonitorValueText(param),
                Scale = scale,
                Guid = param.Param.Guid,
                DeviceID = GetMonitorDeviceID(param),
                EnumList = GetEnumList(param),
                HourMeterValue = IsHourMeterValue(param.Param)
            });

            // Reads the field, which the Add above has already created through the property.
            MonitoringLogFileAvailable = (_monitoredParameterList.Count > 0);
        }

        public void ResetAllMonitoredParameterAvailabilities()
        {
            // The assignment inside Any evaluates to false, so Any never finds a match and runs
            // through every entry, clearing each flag; the result is discarded.
            _monitoredParameterList?.Any(x => x.Availability = false);
        }

        public void UpdateMonitoredParameterAvailabilities(MonitorModelNode node)
        {
            // A null or empty watch list needs no marking.
            if ((_monitoredParameterList == null) || (_monitoredParameterList.Count < 1)) return;

            foreach (var leaf in node.Leafs) //foreach param in new node
            {
                // Matches on the leaf's ChildGuid; leaves with no watched counterpart are ignored.
                MonitoredParameter monitoredParameter = _monitoredParameterList.FindFirst
                    (x => x.Guid == leaf.ChildGuid); // find param

                if (monitoredParameter != null)
                {
                    monitoredParameter.Availability = true;
                }
            }
        }

        /// <summary>
        /// Removes every entry whose Availability is still false, that is, every entry not marked
        /// by UpdateMonitoredParameterAvailabilities since ResetAllMonitoredParameterAvailabilities
        /// last ran.
        /// </summary>
        public void DeleteAllUnavailableMonitoredParameters() // System change
        {
            if (_monitoredParameterList == null) return;
            // The query is lazy, so each Any and Last below re-reads the current list.
            IEnumerable<MonitoredParameter> unavailables = _monitoredParameterList.Where(x => x.Availability == false);

            while (unavailables.Any())
            {
                // Removing through this overload also deactivates the monitor and unassigns the
                // candidate row. Each removal shrinks the query, so the loop ends when none is
                // left.
                RemoveParameterFromMonitoredParameterList(unavailables.Last());
            }
        }

        public void RemoveParameterFromMonitoredParameterList(MonitorModelParam param)
        {
            // Blocks the caller until deactivation finishes, since Wait is called on the task.
            _monitorValueProvider?.ActivateMonitor(false, GetMonitorDeviceID(param), param.Param.Guid).Wait();

            // remove from Monitored Parameter List
            IEnumerable<MonitoredParameter> monParams =
                MonitoredParameterList.Where(x => x.Guid == param.Param.Guid);

            // Only the first entry with that Guid is removed. Unlike the other overload, this one
            // leaves the candidate's Assigned flag as it is.
            if (monParams.Count() > 0)
            {
                MonitoredParameterList.Remove(monParams.First());
            }

            MonitoringLogFileAvailable = (_monitoredParameterList.Count > 0);
        }

        public void RemoveParameterFromMonitoredParameterList(MonitoredParameter param)
        {
            // Uses the device ID and Guid stored when the entry was added.
            _monitorValueProvider?.ActivateMonitor(false, param.DeviceID, param.Guid).Wait();

            // remove from Monitored Parameter List
            MonitoredParameterList.Remove(param);

            // unassign in Monitoring Parameter List
            IEnumerable<MonitoringParameter> monParams =
                MonitoringParameterList.Where(x => x.MonitorModelParamItem.Param.Guid == param.Guid);

            // Every candidate has a non-null Param, since InitializeMonitoringParameterList
            // skipped the rest; only the first match is unassigned.
            if (monParams.Count() > 0)
            {
                monParams.First().Assigned = false;
            }

            MonitoringLogFileAvailable = (_monitoredParameterList.Count > 0);
        }

        /// <summary>
        /// For integer and float values, builds the display name followed by the unit symbol in
        /// parentheses. A name Voltage with symbol V gives "Voltage (V)"; with no symbol the result
        /// is the name plus a trailing space. Enum values give the name alone, and other kinds and
        /// null input give an empty string.
        /// </summary>
        public string GetMonitorValueText(MonitorModelParam aMonitorValueItem)
        {
            if (aMonitorValueItem == null) return string.Empty;
            if (aMonitorValueItem.Param == null) return string.Empty;

            ParameterDataType dataType = aMonitorValueItem.Param.DataType;
            switch (dataType)
            {
                case ParameterDataType.INT32_TYPE:
                {
                    // The casts rely on DataType matching the concrete class; a mismatch throws
                    // InvalidCastException.
                    var monValue = (Int32MonitorValue)aMonitorValueItem.Param;

                    string unit = JalvetiaUnits.LookupUnitScientificSymbol(monValue.Int32ParamTypeRef.Unit);
                    string unitAsStr = unit != null ? String.Format("({0})", unit) : String.Empty;

                    return String.Format("{0} {1}", monValue.Int32ParamTypeRef.ActLangDisplayName, unitAsStr);
                }
                case ParameterDataType.ENUM_TYPE:
                {
                    var monValue = (EnumMonitorValue)aMonitorValueItem.Param;

                    return monValue.EnumParamTypeRef.ActLangDisplayName;
                }
                case ParameterDataType.FLOAT32_TYPE:
                {
                    var monValue = (Float32MonitorValue)aMonitorValueItem.Param;

                    string unit = JalvetiaUnits.LookupUnitScientificSymbol(monValue.Float32ParamTypeRef.Unit);
                    string unitAsStr = unit != null ? String.Format("({0})", unit) : String.Empty;

                    return String.Format("{0} {1}", monValue.Float32ParamTypeRef.ActLangDisplayName, unitAsStr);
                }
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Reads deviceId from the concrete class named by DataType; other kinds give 0. A null
        /// item or Param throws.
        /// </summary>
        private uint GetMonitorDeviceID(MonitorModelParam aMonitorValueItem)
        {
            switch (aMonitorValueItem.Param.DataType)
            {
                case ParameterDataType.INT32_TYPE:
                {
                    var monValue = (Int32MonitorValue)aMonitorValueItem.Param;
                    return monValue.deviceId;
                }
                case ParameterDataType.ENUM_TYPE:
                {
                    var monValue = (EnumMonitorValue)aMonitorValueItem.Param;
                    return monValue.deviceId;
                }
                case ParameterDataType.FLOAT32_TYPE:
                {
                    var monValue = (Float32MonitorValue)aMonitorValueItem.Param;
                    return monValue.deviceId;
                }
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns the display names of an enum value's enum type, and an empty array for every
        /// other kind or a null Param.
        /// </summary>
        private string[] GetEnumList(MonitorModelParam aMonitorValueItem)
        {
            if (aMonitorValueItem.Param != null && aMonitorValueItem.Param.DataType == ParameterDataType.ENUM_TYPE)
            {
                EnumMonitorValue enumMonValue = aMonitorValueItem.Param as EnumMonitorValue;
                return enumMonValue.EnumParamTypeRef.EnumDispTypeRef.DisplayNames;
            }

            return new string[] { };
        }

        /// <summary>
        /// True only for an integer monitor value whose unit code is 64; float and enum values
        /// never qualify.
        /// </summary>
        private static bool IsHourMeterValue(BaseParameter param)
        {
            if ((param is Int32MonitorValue) && ((param as Int32MonitorValue).Int32ParamTypeRef.Unit == 64))
                return true;

            return false;
        }

        /// <summary>
        /// This is async void, so callers cannot await it. Errors are therefore caught and logged
        /// here, and the busy flag is reset on both paths.
        /// </summary>
        public async void UpdateMonitoredParameterList()
        {
            try
            {
                // If an earlier call is still awaiting, this call returns at once and does
                // nothing.
                if (!_readingMonitorValues)
                {
                    _readingMonitorValues = true;

                    // Guids are copied before the await, so the request is built from the list as
                    // it stood at that moment.
                    var tmpList = new List<uint>();
                    foreach (MonitoredParameter monParam in MonitoredParameterList)
                    {
                        tmpList.Add(monParam.Guid);
                    }

                    var values = new Dictionary<uint, string>();

                    // Online, the provider supplies values for all Guids in one call. Offline,
                    // each value is read from the monitor root and the current data container.
                    if (_monitorValueProvider != null)
                    {
                        values = await _monitorValueProvider.GetMonitorValues(tmpList);
                    }
                    else
                    {
                        foreach (uint id in tmpList)
                        {
                            var paramMonitorValue = _monitorRoot.GetParameterRef(id) as BaseMonitorValue;
                            // Ids not found as monitor values, or with no current container, get
                            // no entry and keep their old displayed value.
                            if (paramMonitorValue != null)
                            {
                                XpaContainerItem container = XpaDataContainerBase.Current();
                                if (container != null)
                                {
                                    // XCL versions up to 2.23 and XCAN versions up to 1.81 take
                                    // the raw path. XCL 2.23 or 1.99 qualifies and 2.24 does not;
                                    // XCAN 1.81 or 0.x qualifies and 1.82 does not. Other
                                    // programmer types always take the patched path.
                                    if ((container.XpaHeaderData.Programmertype == ProgrammerType.XCL &&
                                         (container.XpaHeaderData.Major < 2 ||
                                          ((container.XpaHeaderData.Major == 2) &&
                                           (container.XpaHeaderData.Minor <= 23)))) ||
                                        (container.XpaHeaderData.Programmertype == ProgrammerType.XCAN &&
                                         (container.XpaHeaderData.Major < 1 || ((container.XpaHeaderData.Major == 1) &&
                                                                                (container.XpaHeaderData.Minor <=
                                                                                 81)))))
                                    {
                                        var paramValue = MonitorValueProvider.Create(paramMonitorValue.DataType);
                                        if (paramValue != null)
                                        {
                                            // The simple value is cast to uint, so GetBytes yields
                                            // 4 bytes in machine byte order, and that length is
                                            // passed on.
                                            var paramDataBits =
                                                BitConverter.GetBytes(
                                                    (uint)MonitorRoot.GetSimpleParametersValue(paramMonitorValue));

                                            string strValue = paramValue.GetValue(paramMonitorValue.CANDataType,
                                                paramMonitorValue.conversationFactor, paramDataBits,
                                                (uint)paramDataBits.Length);

                                            values.Add(id, strValue);
                                        }
                                    }
                                    else
                                    {
                                        // Newer versions use the patched actual value formatted
                                        // with its own ToString; a null value becomes an empty
                                        // string.
                                        object paramActualValue =
                                            ParameterPatching
                                                .PatchedActualValue(
                                                    paramMonitorValue);
                                        values.Add(id,
                                            $"{paramActualValue}");
                                    }
                                }
                            }
                        }
                    }

                    // setting the recieved values.
                    foreach (MonitoredParameter monParam in MonitoredParameterList)
                    {
                        // Only entries with a returned value change; the others keep what they
                        // showed before.
                        if (values.TryGetValue(monParam.Guid, out string value))
                        {
                            monParam.Value = value;
                        }
                    }

                    _readingMonitorValues = false;
                }
            }
            catch (Exception ex)
            {
                // Logs the error and clears the flag so the next poll can run.
                Jalvetia.Econ.Core.Utilities.Logging.EconLogger.Log.Error(ex);

                _readingMonitorValues = false;
            }
        }

        public bool MonitoringLogFileAvailable
        {
            get => _monitoringLogFileAvailable;
            // Stores the value anded with IsConnected, so offline it is always false; it is not
            // recomputed when IsConnected changes.
            set => SetProperty(ref _monitoringLogFileAvailable, value && IsConnected);
        }

        public bool MonitoringLogFileOn
        {
            get => _monitoringLogFileOn;
            set => SetProperty(ref _monitoringLogFileOn, value);
        }

        public bool StartMonitoringLogFile(string filename, int interval)
        {
            // Refuses a second log while one is running. Only the empty string is rejected here;
            // null goes on to Start.
            if (_logFile != null || filename == String.Empty)
                return false;
            
            // Created before Start; if Start fails, it is dropped so a later call can try again.
            _logFile = new MonitoringLogFile(this);
            if (_logFile.Start(filename, interval))
            {
                // The cloud idle service is paused while a log runs and resumed by
                // StopMonitoringLogFile.
                if (_cloudServiceProvider != null)
                    _cloudServiceProvider.StopIdleService();
                MonitoringLogFileOn = true;
                return true;
            }
            else
            {
                _logFile = null;
                return false;
            }
        }

        public void StopMonitoringLogFile()
        {
            // With no log running there is nothing to stop, and the idle service is left as it is.
            if (_logFile == null)
                return;

            _logFile.Stop();
            _logFile = null;
            if (_cloudServiceProvider != null)
                _cloudServiceProvider.StartIdleService();
            MonitoringLogFileOn = false;
        }
    }

    /// <summary>
    /// One selectable row in the node's value list. Only Assigned raises a change notice, so
    /// changes to Name or Selected after binding are not announced.
    /// </summary>
    public class MonitoringParameter : BaseModel
    {
        private bool _assigned;

        public string Name { get; set; }
        public bool Assigned
        {
            get => _assigned;
            set
            {
                _assigned = value;
                RaisePropertyChanged(nameof(Assigned));
            }
        }

        public bool Selected { get; set; }

        // store the monitor value item from node
        public MonitorModelParam MonitorModelParamItem { get; set; }
    }

    /// <summary>
    /// Label texts for the monitoring view, with English defaults; each setter goes through
    /// SetProperty.
    /// </summary>
    public class MonitoringTextContext : BaseModel
    {
        private string _Txt_SelectAll = "Select All";
        private string _Txt_Start = "Start";
        private string _Txt_Stop = "Stop";
        private string _Txt_Interval = "Interval";
        private string _Txt_IntervalUnit = "ms";
        private string _Txt_Logging = "Logging";

        public string Txt_SelectAll
        {
            get => _Txt_SelectAll;
            set => SetProperty(ref _Txt_SelectAll, value);
        }
        public string Txt_Start
        {
            get => _Txt_Start;
            set => SetProperty(ref _Txt_Start, value);
        }
        public string Txt_Stop
        {
            get => _Txt_Stop;
            set => SetProperty(ref _Txt_Stop, value);
        }
        public string Txt_Interval
        {
            get => _Txt_Interval;
            set => SetProperty(ref _Txt_Interval, value);
        }
        public string Txt_IntervalUnit
        {
            get => _Txt_IntervalUnit;
            set => SetProperty(ref _Txt_IntervalUnit, value);
        }
        public string Txt_Logging
        {
            get => _Txt_Logging;
            set => SetProperty(ref _Txt_Logging, value);
        }
    }
}
