/*
 * Presents a device's access log and, for the sessions chosen in the view, the parameter changes
 * made in them. The constructor fills one shared data context with localized column texts, then
 * has the handler load all log data. When the handler raises OnDataLoaded, the access rows are
 * rebuilt from its AccessLog list. ShowAccessLog builds a view on that context and wires session
 * selection to UpdateChangeLog and the resolve button to ResolveNames. Change rows need ModelRoot
 * to find each parameter and use DataModel for the menu path, so both should be set before
 * sessions are selected.
 */
using DORRIFEN.Controls;
using DORRIFEN.Data;
using DORRIFEN.Logic.CloudService;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic.CloudClient;
using DORRIFEN.Controls.DataModel.Text;

namespace DORRIFEN.Logic
{
    /// <summary>
    /// Access and change log presenter class
    /// </summary>
    class AccessAndChangeLogPresenter
    {
        /// <summary>
        /// Shared by every control made in ShowAccessLog, so all of them show the same rows.
        /// </summary>
        private AccessLogDataContext _dataContext;
        private AccessAndChangeLogHandler _handler;
        /// <summary>
        /// Null until the view first reports a selection; written by the selection handler and read
        /// by UpdateChangeLog.
        /// </summary>
        private uint[] _selectedSessions;

        /// <summary>
        /// Get/Set the programmers access object
        /// </summary>
        public ProgrammerStateMachineHandler ProgrammersAccess { private get; set; }
        /// <summary>
        /// Get/Set the model root
        /// </summary>
        public ModelRoot ModelRoot { private get; set; }
        /// <summary>
        /// Get/set the x1 access handler
        /// </summary>
        public GobexHandler X1Access { private get; set; }
        /// <summary>
        /// Get/Set the current data model
        /// </summary>
        public List<MenuModelNode> DataModel { private get; set; }
        /// <summary>
        /// Get/set the menu tree presenter
        /// </summary>
        public MenuItemPresenter MenuItemPresenter { private get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public AccessAndChangeLogPresenter()
        {
            _dataContext = new AccessLogDataContext
            {
                AccessLogTextContext = new AccessLogTextContext
                {
                    Txt_AccessLogHeader = Jalvetia.Econ.Resource.Localization.AppResources.Txt_TitleAccessLog,
                    Txt_ChangeLogHeader = Jalvetia.Econ.Resource.Localization.AppResources.Txt_ChangeLogHeader,
                    Txt_ColumnGuid = Jalvetia.Econ.Resource.Localization.AppResources.Txt_ColumnGuid,
                    Txt_ColumnNewVal = Jalvetia.Econ.Resource.Localization.AppResources.Txt_ColumnNewVal,
                    Txt_ColumnOldVal = Jalvetia.Econ.Resource.Localization.AppResources.Txt_ColumnOldVal,
                    Txt_ColumnParam = Jalvetia.Econ.Resource.Localization.AppResources.Txt_ColumnParam,
                    Txt_ColumnTime = Jalvetia.Econ.Resource.Localization.AppResources.Txt_ColumnTime,
                    Txt_ColumnTimestamp = Jalvetia.Econ.Resource.Localization.AppResources.Txt_ColumnTimestamp,
                    Txt_ColumnUser = Jalvetia.Econ.Resource.Localization.AppResources.Txt_ColumnUser,
                    Txt_GroupByParam = Jalvetia.Econ.Resource.Localization.AppResources.Txt_GroupByParam,
                    Txt_GroupByUser = Jalvetia.Econ.Resource.Localization.AppResources.Txt_GroupByUser,
                }
            };

            _handler = new AccessAndChangeLogHandler();
            // The handler is subscribed before the refresh starts, so a load that completes at any
            // later point still rebuilds the access rows.
            _handler.OnDataLoaded += HandlerOnDataLoaded;

            _handler.RefreshAllLogData();
        }

        /// <summary>
        /// Called when the handler is completed with fetching the log files
        /// </summary>
        private void HandlerOnDataLoaded()
        {
            // A reload also clears any shown change rows, but the selected sessions stay stored
            // until the next selection.
            UpdateAccessLog();
        }

        /// <summary>
        /// Create the control and register the event handlers
        /// </summary>
        /// <returns>The control</returns>
        public AccessLogControl ShowAccessLog()
        {
            var ctrl = new AccessLogControl
            {
                DataContext = _dataContext
            };

            // The handler is async, so the view's event returns at the first await while the
            // change log is still loading.
            ctrl.OnSessionSelectionChanged += new OnSessionSelectedDelegate(async (IEnumerable<uint> lst) =>
            {
                _selectedSessions = lst.ToArray();
                // Grouping and sorting are reset on every selection, so a single session shows a
                // flat list in load order.
                _dataContext.ChangeLogCollection.GroupDescriptions.Clear();

                _dataContext.ChangeLogCollection.SortDescriptions.Clear();

                // With two or more sessions, e.g. {3, 7}, rows are grouped by parameter name and
                // sorted by timestamp ascending, so one parameter's changes across both sessions
                // read in time order.
                if (_selectedSessions.Length > 1)
                {
                    _dataContext.ChangeLogCollection.GroupDescriptions.Add(new PropertyGroupDescription("ParamName"));
                    _dataContext.ChangeLogCollection.SortDescriptions.Add(new SortDescription("Timestamp", System.ComponentModel.ListSortDirection.Ascending));
                }

                // The flag is true exactly when the grouping above was added.
                _dataContext.ChangeLogGrp = _dataContext.ChangeLogCollection.GroupDescriptions.Count > 0;
                await UpdateChangeLog();
            });

            ctrl.OnBtnResolveClicked += new Action(async () =>
            {
                // Name resolution only writes into rows that already exist, so pressing it before
                // any log has loaded has no rows to update.
                await ResolveNames();
            });

            return ctrl;
        }

        /// <summary>
        /// Update the access log display
        /// </summary>
        private void UpdateAccessLog()
        {
            // The handler's list is read as is, and each entry becomes one access row in the same
            // order.
            List<jalvetia.ex1.logicalMaster.accessAndChangeLog.AccessLogEntry> aryAccessLog = _handler.AccessLog;

            // clear the ui list views
            _dataContext.AccessLogData.Clear();
            _dataContext.ChangeLogData.Clear();

            foreach (var accLog in aryAccessLog)
            {
                // The link to the user's details is built from the cloud login address and the
                // numeric user id.
                var user_detailsUrl = new UserDetailLink(CloudServiceProvider.LoginUrl, accLog.userId.ToString());

                // UserName starts as the user id in text form; ResolveNames replaces it with the
                // real name once the cloud lookup returns.
                _dataContext.AccessLogData.Add(new AccessLogData()
                {
                    SessionID = accLog.sessionId,
                    UserID = accLog.userId.ToString(),
                    UserName = accLog.userId.ToString(),
                    UserLink = user_detailsUrl.GetValAsUri(),
                    Timestamp = AccessLogData.TimestampConverter(accLog.timestamp)
                });
            }
        }
        /// <summary>
        /// Collects the distinct user ids of the access rows and asks the cloud service for their
        /// details in one call. It then copies name, email and access level into the matching
        /// access rows and only the name into the matching change rows. A row matches when its
        /// UserID text equals the returned UserId.
        /// </summary>
        private async Task ResolveNames()
        {
            var cloudService = new CloudServiceProvider();
            // The rows are copied to an array, so the id scan works on a fixed snapshot.
            AccessLogData[] ary_inData = _dataContext.AccessLogData.ToArray();
            List<int> id_List = new List<int>();
            List<UserDetailInfo> userDetailsInfo;


            foreach (var accessLogData in ary_inData)
            {
                int id = int.Parse(accessLogData.UserID);
                // Each id is sent once: rows for users 5, 5 and 9 give the list [5, 9].
                if (!id_List.Contains(id))
                    id_List.Add(id);
            }
            userDetailsInfo = await cloudService.GetUserData(id_List);

            // A null result leaves every row unchanged.
            if (userDetailsInfo != null)
                // loop through all returned users
                foreach (var user in userDetailsInfo)
                {
                    // access log...
                    foreach (var u in _dataContext.AccessLogData.Where(u => u.UserID == user.UserId))
                    {
                        u.UserName = user.UserName;
                        u.UserEmail = user.UserEmail;
                        u.UserAccessLevel = user.UserAccessLevel;
                    }

                    // Only change rows that exist now are updated here; rows built later by
                    // UpdateChangeLog take the name from their session's access row instead.
                    foreach (var u in _dataContext.ChangeLogData.Where(u => u.UserID == user.UserId))
                     {
                        u.UserName = user.UserName;
                    }
                }
        }

        /// <summary>
        /// Get a parameter object (if possible)
        /// </summary>
        /// <param name="guid">The guid to look for in the model</param>
        /// <returns>The instance or null</returns>
        private Jalvetia.Econ.Core.DataModel.BaseParameter GetParameter(uint guid)
        {
            Jalvetia.Econ.Core.DataModel.BaseParameter rc = null;

            // Without a model root no parameter is found, and UpdateChangeLog then skips every
            // entry.
            if (ModelRoot != null)
                rc = ModelRoot.GetParameterRef(guid);

            return rc;
        }

        /// <summary>
        /// Construct the given parameter name
        /// </summary>
        /// <param name="param">The parameter object</param>
        /// <returns>The string of the shown name</returns>
        private string GetParameterName(Jalvetia.Econ.Core.DataModel.BaseParameter param)
        {
            string rc = "";

            // A parameter's own display name wins. Only when it has none (text guid 0) is the name
            // taken from its type, chosen by data type. Any other data type leaves the name empty,
            // which later falls back to the guid.
            if (param.DisplayNameTextGuid != 0)
                rc = param.ActLangDisplayName;
            else
            {
                // we use a switch statement here, because we want to cast the param to the corresponding base type
                switch (param.DataType)
                {
                    case ParameterDataType.enumeration:
                        rc = ((param as EnumParameter).EnumParamTypeRef.ActLangDisplayName);
                        break;
                    case ParameterDataType.floatingPoint:
                        rc = ((param as Float32Parameter).Float32ParamTypeRef.ActLangDisplayName);
                        break;
                    case ParameterDataType.number:
                        rc = ((param as Int32Parameter).Int32ParamTypeRef.ActLangDisplayName);
                        break;
                    case ParameterDataType.text:
                        rc = ((param as StringParameter).StringTypeRef.ActLangDisplayName);
                        break;
                    default:
                        break;
                }
            }

            // The menu path is searched only for a named parameter. A match under a hidden node of
            // a second-level entry appends " //top/group/hidden", and a direct leaf appends "
            // //top/group". For example, "Speed" as a leaf of Limits under Drive becomes "Speed
            // //Drive/Limits".
            if (rc.Length > 0)
            {
                // if we can find the name in the defined data model, we show the correct path and name
                try
                {
                    // An exception during the search is swallowed, and the name keeps whatever was
                    // appended before it.
                    if (DataModel != null)
                        foreach (var topLvl in DataModel)
                        {

                            String rootItem = topLvl.Name;
                            String group = "";

                            if (topLvl.SubEntries != null)
                                foreach (var midLvl in topLvl.SubEntries)
                                {
                                    // group tracks the second-level entry being searched, so an
                                    // appended path names the node that holds the leaf.
                                    group = midLvl.Name;

                                    // Only second-level entries that are menu nodes are searched;
                                    // other entry types are passed over.
                                    if (midLvl is MenuModelNode)
                                    {
                                        if ((midLvl as MenuModelNode).HiddenNodes != null)
                                            foreach (var painfulEcon in (midLvl as MenuModelNode).HiddenNodes)
                                            {
                                                if (painfulEcon != null && painfulEcon.Leafs != null)
                                                    foreach (MenuModelParam leaf in painfulEcon.Leafs)
                                                    {
                                                        if (leaf.Param != null && param.Guid == leaf.Param.Guid)
                                                        {
                                                            rc = (rc + " //" + rootItem);

                                                            rc = (rc + "/" + group);

                                                            rc = (rc + "/" + painfulEcon.Name);
                                                            // The break ends only the current leaf loop. The
                                                            // search goes on through the remaining nodes, so a
                                                            // parameter placed in several nodes gets one suffix
                                                            // per place.
                                                            break;
                                                        }
                                                    }
                                            }

                                        if ((midLvl as MenuModelNode).Leafs != null)
                                            foreach (MenuModelParam leaf in (midLvl as MenuModelNode).Leafs)
                                            {
                                                if (leaf.Param != null && param.Guid == leaf.Param.Guid)
                                                {
                                                    rc = (rc + " //" + rootItem);
                                                    rc = (rc + "/" + group);
                                                    break;
                                                }
                                            }
                                    }
                                }
                        }
                }
                catch (Exception)
                {}

            }

            if (string.IsNullOrEmpty(rc))
            {
                // A parameter with no usable name is shown by its guid, e.g. guid 42 shows as
                // "42".
                rc = param.Guid.ToString();
            }

            return rc;
        }

        /// <summary>
        /// Convert the given value
        /// </summary>
        /// <param name="param">The parameter for which the value is given</param>
        /// <param name="val">The value</param>
        /// <returns>The parsed string that represents the value</returns>
        public static string GetParameterValue(Jalvetia.Econ.Core.DataModel.BaseParameter param, Object val)
        {
            string rc = "";

            // A missing parameter or a missing value gives an empty string, the same as a value
            // that fails to convert.
            if (param == null || val == null)
                return "";

            // Non-text values are unboxed as UInt32 inside the try, so any other boxed type yields
            // an empty string. For floating point the same four bytes are reinterpreted as a float,
            // so 0x3F800000 shows as "1".
            byte[] aryBytes = null;
            UInt32 lclVal = 0;

            try
            {
                if (param.DataType != ParameterDataType.text)
                {
                    aryBytes = BitConverter.GetBytes((UInt32)val);
                    lclVal = BitConverter.ToUInt32(aryBytes, 0);
                }

                switch (param.DataType)
                {
                    case ParameterDataType.enumeration:
                        // An enumeration value is turned into text by the enum type's lookup with
                        // the numeric value.
                        rc = Jalvetia.Econ.Core.DataModel.DataModelHelper.LookupEnumValue((param as EnumParameter).EnumParamTypeRef, lclVal);
                        break;
                    case ParameterDataType.floatingPoint:
                        rc = BitConverter.ToSingle(aryBytes, 0).ToString();
                        break;
                    case ParameterDataType.number:
                        // Numbers print as unsigned decimals, so a stored 0xFFFFFFFF shows as
                        // 4294967295 rather than -1.
                        rc = lclVal.ToString();
                        break;
                    case ParameterDataType.text:
                        // Text values skip the UInt32 unbox above and are shown as text,
                        // whether boxed as a string or as a number.
                        rc = val.ToString();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {}

            // Any exception in the conversion is thrown before rc is assigned, so the result is
            // then an empty string.
            return rc;
        }

        /// <summary>
        /// Update the change log data
        /// </summary>
        private async Task UpdateChangeLog()
        {
            // The access list is disabled while change rows load and is re-enabled in the finally
            // block, even when a lookup throws.
            _dataContext.AccessLogEnabled = false;
            try
            {
                // clear the ui
                _dataContext.ChangeLogData.Clear();

                List<jalvetia.ex1.logicalMaster.accessAndChangeLog.ChangeLogEntry> changeLog = new List<jalvetia.ex1.logicalMaster.accessAndChangeLog.ChangeLogEntry>();
                // Sessions are fetched one after another in selection order, so rows are added
                // session by session before any sorting the view applies.
                if (_selectedSessions != null && _selectedSessions.Length > 0)
                {
                    foreach (var sessionID in _selectedSessions)
                    {
                        // next, query the change log
                        List<jalvetia.ex1.logicalMaster.accessAndChangeLog.ChangeLogEntry> entries = await _handler.GetChangeLogForSession(sessionID);

                        // A failure in one session drops that session's remaining rows, but the
                        // loop goes on with the next session.
                        try
                        {
                            // find the AccessLogData, because we want to create a direct link to the user info on cloud
                            AccessLogData accessLogData = null;
                            // The access row of the same session supplies the user name, which is
                            // the resolved name if ResolveNames has already run.
                            foreach (var accessItem in _dataContext.AccessLogData)
                            {
                                if (accessItem.SessionID == sessionID)
                                {
                                    accessLogData = accessItem;
                                    break;
                                }
                            }

                            if (entries != null)
                            {
                                var accessLogEntry = _handler.FindAccessLogEntry(sessionID);
                                // Entries are shown only when the handler also knows the session's
                                // access log entry, because the user and the timestamp come from
                                // it.
                                if (accessLogEntry != null)
                                {
                                    changeLog.AddRange(entries);
                                    foreach (var changeLogEntry in entries)
                                    {
                                        Jalvetia.Econ.Core.DataModel.BaseParameter param = GetParameter(changeLogEntry.guid);
                                        // Entries for parameters that the model root does not know
                                        // are left out of the view.
                                        if (param != null)
                                        {

                                            // Each row takes the session's access timestamp, not a
                                            // time of its own, so all changes of one session share
                                            // one timestamp. Without a matching access row, the
                                            // name falls back to the user id.
                                            _dataContext.ChangeLogData.Add(new ChangeLogData()
                                            {
                                                Guid = changeLogEntry.guid,
                                                OldVal = GetParameterValue(param, changeLogEntry.previousValue),
                                                NewVal = GetParameterValue(param, changeLogEntry.appliedValue),
                                                ParamName = GetParameterName(param),
                                                SessionID = accessLogEntry.sessionId,
                                                Timestamp = AccessLogData.TimestampConverter(accessLogEntry.timestamp),
                                                UserID = accessLogEntry.userId.ToString(),
                                                UserName = accessLogData?.UserName ?? accessLogEntry.userId.ToString()
                                            });
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        { }
                    }
                }
            }
            finally
            {
                _dataContext.AccessLogEnabled = true;
            }
        }
    }
}
