/*
 * Backs the access and change log view. The constructor fills in localized column and header
 * texts, wires the view's commands and starts the handler's refresh, and the handler's
 * OnDataLoaded callback rebuilds the access-log rows. Selecting sessions loads each session's
 * change log through the handler. Each entry is matched to a parameter of the current model root
 * and shown with formatted old and new values and a name that includes its menu path. The resolve
 * command asks the cloud service for user details and copies names into both lists; until then the
 * user id stands as the user name.
 */
using DORRIFEN.Logic;
using DORRIFEN.Logic.CloudService;
using DORRIFEN.ViewModels.Main;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.Utilities;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic.CloudClient;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using jalvetia.ex1.logicalMaster.accessAndChangeLog;
using jalvetia.x1menutree.v00;
using DORRIFEN.Controls.DataModel.Text;
using DORRIFEN.Data;
using Prism.Commands;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Documents;
using DORRIFEN.Models.AccessLog;
using System;

namespace DORRIFEN.ViewModels.AccessLog
{
    public class AccessAndChangeLogViewModel : BaseViewModel
    {
        /// <summary>
        /// The handler is subscribed before RefreshAllLogData starts, so the load completion
        /// reaches UpdateAccessLog.
        /// </summary>
        public AccessAndChangeLogViewModel(ICloudServiceProvider cloudService, MainWindowViewModel mainWindowModel)
        {
            _cloudService = cloudService;
            LogData = new AccessLogDataContext();
            LogData.AccessLogTextContext = new AccessLogTextContext
            {
                Txt_AccessLogHeader = AppResources.Txt_TitleAccessLog,
                Txt_ChangeLogHeader = AppResources.Txt_ChangeLogHeader,
                Txt_ColumnGuid = AppResources.Txt_ColumnGuid,
                Txt_ColumnNewVal = AppResources.Txt_ColumnNewVal,
                Txt_ColumnOldVal = AppResources.Txt_ColumnOldVal,
                Txt_ColumnParam = AppResources.Txt_ColumnParam,
                Txt_ColumnTime = AppResources.Txt_ColumnTime,
                Txt_ColumnTimestamp = AppResources.Txt_ColumnTimestamp,
                Txt_ColumnUser = AppResources.Txt_ColumnUser,
                Txt_GroupByParam = AppResources.Txt_GroupByParam,
                Txt_GroupByUser = AppResources.Txt_GroupByUser
            };

            LogData.SessionSelectionChangedCommand = new DelegateCommand<EventArgs<IList>>(SessionSelectedHandler);
            LogData.OnBtnResolveCommand = new DelegateCommand<object>(ResolveHandler);
            LogData.LinkClickedCommand = new DelegateCommand<EventArgs<Hyperlink>>(FollowLink);

            ProgrammersAccess = ProgrammerStateMachineHandler.GetInstance();
            // Null when there is no current data container. GetParameter then returns null and
            // every change entry is skipped.
            ModelRoot = XpaDataContainerBase.Current()?.Modelroot;
            MenuTreeDataModel = mainWindowModel.CurrentMenuTreeMeta();
            _handler = new AccessAndChangeLogHandler();
            _handler.OnDataLoaded += OnHandlerDataLoaded;
            _handler.RefreshAllLogData();
        }

        #region properties

        public AccessLogDataContext LogData { get; }

        private ProgrammerStateMachineHandler ProgrammersAccess { get; set; }
        private ModelRoot ModelRoot { get; set; }
        public List<MenuModelNode> MenuTreeDataModel { private get; set; }

        #endregion
        /// <summary>
        /// Opens the hyperlink's absolute URI in a browser and shows an error if that fails.
        /// </summary>
        private void FollowLink(EventArgs<Hyperlink> handler)
        {
            if (!WebHelper.TryOpenUrl(handler.Value.NavigateUri.AbsoluteUri))
            {
                EconEnvironment.EconMessage(NotificationType.Error, AppResources.Msg_CanNotOpenWebBrowser);
            }
        }

        private void OnHandlerDataLoaded()
        {
            UpdateAccessLog();
        }

        private async void ResolveHandler(object sender)
        {
            await ResolveNames();
        }

        /// <summary>
        /// Collects the SessionID of each selected row. Grouping by parameter name and sorting by
        /// timestamp are applied only when more than one session is selected, and ChangeLogGrp
        /// tells the view whether grouping is on. A null selection changes nothing.
        /// </summary>
        private async void SessionSelectedHandler(EventArgs<IList> handler)
        {
            if (handler?.Value != null)
            {
                List<uint> selectedSessions = new List<uint>();
                foreach (var obj in handler?.Value)
                {
                    selectedSessions.Add((obj as DORRIFEN.Models.AccessLog.AccessLogData).SessionID);
                }
                
                _selectedSessions = selectedSessions.ToArray();
                LogData.ChangeLogCollection.GroupDescriptions.Clear();
                LogData.ChangeLogCollection.SortDescriptions.Clear();
                if (_selectedSessions.Length > 1)
                {
                    LogData.ChangeLogCollection.GroupDescriptions.Add(new PropertyGroupDescription("ParamName"));
                    LogData.ChangeLogCollection.SortDescriptions.Add(new System.ComponentModel.SortDescription("Timestamp", System.ComponentModel.ListSortDirection.Ascending));
                }
                LogData.ChangeLogGrp = LogData.ChangeLogCollection.GroupDescriptions.Count > 0;

                await UpdateChangeLog();
            }
        }

        /// <summary>
        /// Rebuilds the access rows from the handler's list and clears the change rows too, since
        /// they belong to the previous data. The user name starts as the numeric user id. The link
        /// is built from the cloud login URL and that id.
        /// </summary>
        private void UpdateAccessLog()
        {
            List<AccessLogEntry> log = _handler.AccessLog;
            LogData.AccessLogData.Clear();
            LogData.ChangeLogData.Clear();
            foreach (var entry in log)
            {
                UserDetailLink link = new UserDetailLink(_cloudService.LoginUrl, entry.userId.ToString());
                LogData.AccessLogData.Add(new DORRIFEN.Models.AccessLog.AccessLogData
                {
                    SessionID = entry.sessionId,
                    UserID = entry.userId.ToString(),
                    UserName = entry.userId.ToString(),
                    UserLink = link.GetValAsUri(),
                    Timestamp = DORRIFEN.Models.AccessLog.AccessLogData.TimestampConverter(entry.timestamp)
                });
            }
        }

        /// <summary>
        /// Parses each row's UserID and collects each distinct id once, so the cloud service is
        /// queried a single time. Matching users get name, email and access level copied onto their
        /// access rows, and only the name onto change rows. A null reply leaves every row
        /// unchanged.
        /// </summary>
        private async Task ResolveNames()
        {
            DORRIFEN.Models.AccessLog.AccessLogData[] logEntries = LogData.AccessLogData.ToArray();
            List<int> ids = new List<int>(); //contains only unique entries
            foreach (var data in logEntries)
            {
                int id = int.Parse(data.UserID);
                if (!ids.Contains(id)) ids.Add(id);
            }

            var userDetails = await _cloudService.UserDetailInfos(ids);
            if (userDetails != null)
            {
                foreach (var user in userDetails)
                {
                    foreach (var entry in LogData.AccessLogData.Where(u => u.UserID == user.UserId))
                    {
                        entry.UserName = user.UserName;
                        entry.UserEmail = user.UserEmail;
                        entry.UserAccessLevel = user.UserAccessLevel;
                    }
                    foreach (var entry in LogData.ChangeLogData.Where(u => u.UserID == user.UserId))
                    {
                        entry.UserName = user.UserName;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no model root is loaded.
        /// </summary>
        private BaseParameter GetParameter(uint guid)
        {
            BaseParameter param = null;

            if (ModelRoot != null)
            {
                param = (BaseParameter)ModelRoot.GetParameterRef(guid);
            }

            return param;
        }

        /// <summary>
        /// Takes the parameter's own display name when its text guid is non-zero, otherwise the
        /// name of its type, for Enum, Float32, Int32 and String only. Then, for each menu node
        /// whose leaves (direct or under a hidden node) include the parameter, a path suffix is
        /// appended. For example, "Speed" under node "A", child "B" becomes "Speed //A/B". Each
        /// break exits only the innermost loop, so a parameter found in several places gets several
        /// suffixes. An empty name gets no path and falls back to the decimal guid.
        /// </summary>
        private string GetParameterName(BaseParameter param)
        {
            string name = "";

            if (param.DisplayNameTextGuid != 0)
            {
                name = param.ActLangDisplayName;
            }
            else
            {
                switch (param.DataType)
                {
                    case ParameterDataType.Enum:
                        name = (param as EnumParameter).EnumParamTypeRef.ActLangDisplayName;
                        break;
                    case ParameterDataType.Float32:
                        name = (param as Float32Parameter).Float32ParamTypeRef.ActLangDisplayName;
                        break;
                    case ParameterDataType.Int32:
                        name = (param as Int32Parameter).Int32ParamTypeRef.ActLangDisplayName;
                        break;
                    case ParameterDataType.String:
                        name = (param as StringParameter).StringTypeRef.ActLangDisplayName;
                        break;
                }
            }

            if (name.Length > 0)
            {
                //try succeeding pattern for name: target name & holder name & param name
                try
                {
                    if (MenuTreeDataModel != null)
                    {
                        foreach (MenuModelNode node in MenuTreeDataModel)
                        {
                            string parentNodeName = node.Name;
                            if (node.SubEntries != null)
                            {
                                foreach (MenuModelEntry child in node.SubEntries)
                                {
                                    string childNodeied = child.Name;
                                    // hidden node as a child
                                    if (child is MenuModelNode)
                                    {
                                        if ((child as MenuModelNode).HiddenNodes != null)
                                        {
                                            foreach (MenuModelNode hNode in (child as MenuModelNode).HiddenNodes)
                                            {
                                                if (hNode != null)
                                                {
                                                    if (hNode.Leafs != null)
                                                    {
                                                        foreach (MenuModelParam childVm in hNode.Leafs)
                                                        {
                                                            if (childVm.Param != null && param.Guid == childVm.Param.Guid)
                                                            {
                                                                name += " //" + parentNodeName + "/" + childNodeied + "/" + hNode.Name;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                               
                                            }
                                        }
                                        // usual child node
                                        if ((child as MenuModelNode).Leafs != null)
                                        {
                                            foreach (MenuModelParam childVm in ((child as MenuModelNode).Leafs))
                                            {
                                                if (childVm.Param != null)
                                                {
                                                    if (param.Guid == childVm.Param.Guid)
                                                    {
                                                        name += " //" + parentNodeName + "/" + childNodeied;
                                                        break;
                                                    }
                                                }
                                               
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    EconLogger.Log.Error(ex);
                }
            }

            if(string.IsNullOrEmpty(name))
            {
                name = param.Guid.ToString();
            }
            return name;
        }

        /// <summary>
        /// Returns an empty string for a null parameter or value. Enum values become display text
        /// through DataModelHelper, and Int32 values are printed as the unsigned bits, so -1 shows
        /// as "4294967295". A failed lookup is logged and an empty string is returned.
        /// </summary>
        public static string GetParameterValue(BaseParameter param, object val)
        {
            string valStr = "";

            if (param == null || val == null)
                return "";

            // A string parameter's value is shown as text before any unboxing.
            if (param.DataType == ParameterDataType.String)
                return val.ToString();

            // For other types the unboxing cast requires val to be a boxed uint, otherwise it
            // throws outside the try; Float32 reuses the same four bytes, so 0x3F800000 shows as "1".
            byte[] rawBytes = BitConverter.GetBytes((uint)val);
            uint intVal = BitConverter.ToUInt32(rawBytes, 0);
            try
            {
                switch (param.DataType)
                {
                    case ParameterDataType.Enum:
                        valStr = DataModelHelper.LookupEnumValue((param as EnumParameter).EnumParamTypeRef, intVal);
                        break;
                    case ParameterDataType.Float32:
                        valStr = BitConverter.ToSingle(rawBytes, 0).ToString();
                        break;
                    case ParameterDataType.Int32:
                        valStr = intVal.ToString();
                        break;
                    case ParameterDataType.String:
                        // String values are returned as text before the switch.
                        valStr = val.ToString();
                        break;
                }
            }
            catch (Exception ex)
            {
                EconLogger.Log.Error(ex, "Failed to get param value as string!");
            }
           

            return valStr;
        }

        /// <summary>
        /// Sessions are loaded one after another. For each one, the matching access row supplies an
        /// already resolved user name. Rows are added only when both the change log and the access
        /// entry exist, and entries whose guid is not in the model root are dropped. Timestamp and
        /// user of each row come from the session's access entry. An exception in one session is
        /// logged and the loop moves on, and the finally block re-enables the access log even on
        /// failure.
        /// </summary>
        private async Task UpdateChangeLog()
        {
            //disale access log, as we don't know which one sorts which way etc.
            LogData.AccessLogEnabled = false;

            try
            {
                LogData.ChangeLogData.Clear();
                List<ChangeLogEntry> changeLog = new List<ChangeLogEntry>();
                if (_selectedSessions != null && _selectedSessions.Length > 0)
                {
                    foreach (var sessionId in _selectedSessions)
                    {
                        var cl = await _handler.GetChangeLogForSession(sessionId);
                        try
                        {
                            DORRIFEN.Models.AccessLog.AccessLogData accessLogData = null;
                            foreach (DORRIFEN.Models.AccessLog.AccessLogData data in LogData.AccessLogData)
                            {
                                if (data.SessionID == sessionId)
                                {
                                    accessLogData = data;
                                    break;
                                }
                            }
                            if (cl != null)
                            {
                                AccessLogEntry al = _handler.FindAccessLogEntry(sessionId);
                                if (al != null)
                                {
                                    changeLog.AddRange(cl);
                                    foreach (ChangeLogEntry entry in cl)
                                    {
                                        BaseParameter param = GetParameter(entry.guid);
                                        if (param != null)
                                        {
                                            LogData.ChangeLogData.Add(new DORRIFEN.Data.ChangeLogData()
                                            {
                                                Guid = entry.guid,
                                                OldVal = GetParameterValue(param, entry.previousValue),
                                                NewVal = GetParameterValue(param, entry.appliedValue),
                                                ParamName = GetParameterName(param),
                                                SessionID = al.sessionId,
                                                Timestamp = DORRIFEN.Models.AccessLog.AccessLogData.TimestampConverter(al.timestamp),
                                                UserID = al.userId.ToString(),
                                                UserName = accessLogData?.UserName ?? al.userId.ToString()
                                            });
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            EconLogger.Log.Error(ex, "Exception while updating change log!");
                        }
                    }
                }
            }
            finally
            {
                LogData.AccessLogEnabled = true;
            }
        }

        /// <summary>
        /// Set by SessionSelectedHandler; null until the first selection.
        /// </summary>
        private uint[] _selectedSessions;

        private readonly ICloudServiceProvider _cloudService;

        private readonly AccessAndChangeLogHandler _handler;
    }
}
