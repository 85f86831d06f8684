/*
 * Builds the battery statistics screen model from the battery statistic record that the main
 * window model holds. The model gets localized labels, voltage limits, counters, the last reset
 * date, and a grid of counter values laid out in columns that get shorter from left to right. When
 * no record exists, an empty record and 65 zero values are shown instead. The reset button reaches
 * Command through a command parameter object. A SetReset request stamps today's date into the
 * record, puts the device into the power-cycle-required state, writes the record asynchronously,
 * and then reports the outcome as a notification.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Jalvetia.Econ.Core.Comm;
using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Utilities.Logging;
using Jalvetia.Econ.Resource.Localization;
using jalvetia_ex1_bbc_battery_statistic;
using DORRIFEN.Controls.DataModel.Text;
using DORRIFEN.Data;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.Dialogs.Input;
using DORRIFEN.Logic;
using DORRIFEN.ViewModels.Main;

namespace DORRIFEN.ViewModels.BatteryStatistics
{
    public class BatteryStatisticsViewModel : BaseViewModel
    {
        private readonly ProgrammerStateMachineHandler _programmerStateMachineHandler;
        /// <summary>
        /// Record shown and reset by this screen. CreateBatteryStatisticItems replaces a null value
        /// with a new empty record, so the field is non-null after construction.
        /// </summary>
        private BatteryStatisticData _batteryStatisticData;

        #region public


        /// <summary>
        /// Model must exist before its availability flag is set, so CreateDataContext runs first.
        /// </summary>
        public BatteryStatisticsViewModel(MainWindowViewModel mainWindowModel)
        {
            _programmerStateMachineHandler = ProgrammerStateMachineHandler.GetInstance();
            _batteryStatisticData = mainWindowModel.BatteryStatistics;

            CreateDataContext();
            CreateCommand();

            // An offline system keeps the screen disabled. An online system enables it when no
            // remote session is connected, or when the remote session has a non-default access
            // level.
            Model.IsAvailableAndAllowed = false;
            if (mainWindowModel._isOnlineSystem && !mainWindowModel.RemoteConnected)
            {
                Model.IsAvailableAndAllowed = true;
            }
            else if (mainWindowModel._isOnlineSystem && mainWindowModel.RemoteConnected)
            {
                if (AppFunctionParams.Instance.RemoteAccessLevel != default(Jalvetia.Drarodex.Output.EAccessLevel))
                {
                    Model.IsAvailableAndAllowed = true;
                }
            }
        }

        #endregion

        #region properties

        public BatteryModel Model { get; private set; }

        #endregion

        #region private metods

        private void CreateDataContext()
        {
            Model = new BatteryModel();

            #region Create TextContext

            Model.TextContext = new BatteryStatisticsTextContext();

            Model.TextContext.Btn_StatReset = AppResources.Btn_StatReset;
            Model.TextContext.Txt_EndBdiState = AppResources.Txt_EndBdiState;
            Model.TextContext.Txt_StartBdiState = AppResources.Txt_StartBdiState;
            Model.TextContext.Txt_VoltageOverView = AppResources.Txt_VoltageOverView;
            Model.TextContext.Txt_MinVoltage = AppResources.Txt_MinVoltage;
            Model.TextContext.Txt_MaxVoltage = AppResources.Txt_MaxVoltage;
            Model.TextContext.Txt_Statistics = AppResources.Txt_Statistics;
            Model.TextContext.Txt_UnderVoltageWarningCount = AppResources.Txt_UnderVoltageWarningCount;
            Model.TextContext.Txt_UnderVoltageErrorCount = AppResources.Txt_UnderVoltageErrorCount;
            Model.TextContext.Txt_ChargerConnectedCount = AppResources.Txt_ChargerConnectedCount;
            Model.TextContext.Txt_LastDetection = AppResources.Txt_LastDetection;

            #endregion

            Model.BatteryStatisticItems = CreateBatteryStatisticItems();
        }

        /// <summary>
        /// Turns the flat counter list into grid cells. Column 0 takes the first 11 values and each
        /// following column takes one fewer: 11, 10, 9 and so on. So 65 values fill columns 0 to 9
        /// exactly (11+10+...+2 = 65).
        /// </summary>
        private List<BatteryStatisticItemData> CreateBatteryStatisticItems()
        {
            List<uint> batteryStatisticData = new List<uint>();
            // Without a record, a new empty record and 65 zeros are used, and the model's voltage,
            // counter and date properties are left unset.
            if (_batteryStatisticData == null)
            {
                _batteryStatisticData = new BatteryStatisticData();
                batteryStatisticData = CreateDefaultData();
            }
            else
            {
                batteryStatisticData = CreateDataContextFromProtoFile(batteryStatisticData);
            }

            List<BatteryStatisticItemData> solutionList = new List<BatteryStatisticItemData>();
            int index = 0;
            int addIndex = 0;

            //Add ten at the first column because of the heads up middle row text
            int columnSize = 10;
            List<uint> newStatisticItemList = new List<uint>();
            foreach (var statisticItem in batteryStatisticData)
            {
                newStatisticItemList.Add(statisticItem);

                // columnSize is the zero-based index of the current column's last value. Trace:
                // index 10 closes column 0 with 11 values, then 10+(11-1)=20 closes column 1 with
                // 10 values, then 20+9=29 closes column 2 with 9. Values after the last closed
                // column are not added to the result.
                if (index == columnSize)
                {
                    solutionList.AddRange(AssignBatteryStatisticData(addIndex, newStatisticItemList));
                    addIndex++;

                    //Max size of column is 11
                    columnSize = columnSize + (11 - addIndex);
                    newStatisticItemList = new List<uint>();
                }

                index++;
            }

            return solutionList;
        }

        private List<uint> CreateDataContextFromProtoFile(List<uint> batteryStatisticData)
        {
            // The passed list is replaced by the record's own statistic list, which is returned
            // for the caller to lay out.
            batteryStatisticData = _batteryStatisticData.statData;
            // Voltage limits are shown with two decimals in the current culture, e.g. 12.5 becomes
            // "12.50".
            Model.MaximumBatteryVoltage = string.Format("{0:0.00}", _batteryStatisticData.maxLimitBatteryVoltage);
            Model.MinimumBatteryVoltage = string.Format("{0:0.00}", _batteryStatisticData.minLimitBatteryVoltage);
            Model.ChargerConnectedCount = _batteryStatisticData.chargerConnectedCount;
            try
            {
                // The slash in the format becomes the current culture's date separator. A stored
                // year, month or day that forms no valid date, such as month 0, makes the DateTime
                // constructor throw.
                Model.LastDetection = string.Format("{0:MM/dd/yy}", new DateTime((int) _batteryStatisticData.lastDeletionDateYear,
                    (int) _batteryStatisticData.lastDeletionDateMonth, (int) _batteryStatisticData.lastDeletionDateDay));
            }
            catch (Exception e)
            {
                EconLogger.Log.Error(e);
                // The fallback shows 1 January of year 99, i.e. "01/01/99" with a slash separator.
                Model.LastDetection = string.Format("{0:MM/dd/yy}", new DateTime(99, 1, 1));
            }

            Model.UnderVoltageErrorCount = _batteryStatisticData.undervoltageErrorCount;
            Model.UnderVoltageWarningCount = _batteryStatisticData.undervoltageWarningCount;
            return batteryStatisticData;
        }
       
        /// <summary>
        /// Builds the 11 cells of one column from its values.
        /// </summary>
        private List<BatteryStatisticItemData> AssignBatteryStatisticData(int columnNumber, List<uint> statisticItemList)
        {
            List<BatteryStatisticItemData> solutionList = new List<BatteryStatisticItemData>();

            //Assign the given list of statistic items to add at the give column
            //The row number is reversed because they must be added from the down to the up
            int rowNumber = statisticItemList.Count - 1;
            // Values are placed bottom-up, so the first value gets the highest used row. With 9
            // values, they take rows 8 down to 0, and rows 9 and 10 are added as empty cells, so
            // every column has 11 rows.
            foreach (var statItem in statisticItemList)
            {
                BatteryStatisticItemData statisticItem = new BatteryStatisticItemData
                {
                    ColumnNumber = columnNumber,
                    RowNumber = rowNumber,
                    ValueText = $"{statItem}",
                    ItemValue = statItem,
                };
                solutionList.Add(statisticItem);
                rowNumber--;
            }

            //Fill rest of the rows as "empty"
            for (var i = statisticItemList.Count; i < 11; i++)
            {
                BatteryStatisticItemData statisticItem = new BatteryStatisticItemData
                {
                    ColumnNumber = columnNumber,
                    RowNumber = i,
                    Empty = true,
                };
                solutionList.Add(statisticItem);
            }

            return solutionList;
        }

        private void CreateCommand()
        {
            // The command object calls back into Command, and the model passes it to the view
            // inside the parameter object.
            BatteryStatisticsCommand batteryStatisticsCommand = new BatteryStatisticsCommand();
            batteryStatisticsCommand.BatteryStatisticsFunction = Command;

            Model.BatteryStatisticsCommandParameter = new BatteryStatisticsCommandParam
            {
                BatteryCommand = batteryStatisticsCommand
            };
        }

        /// <summary>
        /// Returns false for DoNothing so the caller can tell that nothing was started.
        /// </summary>
        private bool Command(BatteryCommandType parameter)
        {
            if (parameter == BatteryCommandType.DoNothing)
            {
                return false;
            }

            // InvokeButtonCommandEvent is async void, so true is returned as soon as the work
            // starts, not when the write completes.
            InvokeButtonCommandEvent(parameter);
            return true;
        }

        private async void InvokeButtonCommandEvent(BatteryCommandType aCommandType)
        {
            // Only SetReset starts work; any other type is ignored after Command has already
            // returned true.
            if (aCommandType == BatteryCommandType.SetReset)
            {
                SystemWritingResponse writingCompleted = await WriteResetBatteryStatistic();
                // Any result other than Succeed is reported as a write error; both messages use
                // the Information notification type.
                if (writingCompleted == SystemWritingResponse.Succeed)
                {
                    EconEnvironment.EconMessage(NotificationType.Information, AppResources.Msg_BatteryStatisticsWritten);
                }
                else
                {
                    EconEnvironment.EconMessage(NotificationType.Information, AppResources.Msg_BatteryStatisticsWriteError);
                }
            }
        }

        private Task<SystemWritingResponse> WriteResetBatteryStatistic()
        {
            // With no record, a task yielding FailedState is returned and nothing is written.
            if (_batteryStatisticData == null)
            {
                return Task<SystemWritingResponse>.Run(() => 
                    SystemWritingResponse.FailedState);
            }

            // The record is changed in place before writing. It is marked as reset, and today's
            // local date becomes its last deletion date, which is the date shown as LastDetection.
            _batteryStatisticData.dataNotReset = false;
            _batteryStatisticData.lastDeletionDateYear = (uint) DateTime.Now.Year;
            _batteryStatisticData.lastDeletionDateMonth = (uint) DateTime.Now.Month;
            _batteryStatisticData.lastDeletionDateDay = (uint) DateTime.Now.Day;

            return DoResetBatteryStatistic(_batteryStatisticData);
        }

        private Task<SystemWritingResponse> DoResetBatteryStatistic(BatteryStatisticData batteryStatisticData)
        {
            // The power-cycle-required state is entered before the write starts, whatever the
            // write's result.
            _programmerStateMachineHandler.ProgrammersStateMachine.EnterStatePowerCycleRequired(true);
            return GobexHandler.GetInstance().DoResetBatteryStatisticConfigAsync(batteryStatisticData);
        }

        private List<uint> CreateDefaultData()
        {
            List<uint> solution = new List<uint>();
            // 65 is the count that the column layout fills exactly: 11+10+...+2.
            for (int i = 0; i < 65; i++)
            {
                solution.Add(0);
            }

            return solution;
        }
        #endregion
    }
}
