/*
 * Builds the data context for a battery statistics view from device data and lets its reset button
 * write a reset back to the device. The constructor first creates the context, whose item list is
 * laid out from the statistic values. It then wires the command into the context and sets the
 * connection flag. Without device data, a zero-filled set is laid out and an empty data object is
 * kept in its place. A reset updates the stored flag and date, marks the programmer state machine
 * as needing a power cycle, writes through GobexHandler.GetInstance and reports the outcome as a
 * message.
 */
using System.Collections.Generic;

namespace DORRIFEN.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Jalvetia.Econ.Core.Comm;
    using jalvetia_ex1_bbc_battery_statistic;
    using DORRIFEN.Data;
    using DORRIFEN.Controls.DataModel.Text;
    using DORRIFEN.Dialogs.Input;

    public class BatteryStastisticsControlPresenter
    {
        #region "attribute"

        /// <summary>
        /// the hold of the ProgrammerStateMachineHandler instance
        /// </summary>
        private ProgrammerStateMachineHandler _programmerStateMachineHandler;
        /// <summary>
        /// Null when no device data was passed in; CreateBatteryStatisticItems then replaces it
        /// with a new object, so it stays set for the rest of the presenter's life.
        /// </summary>
        private BatteryStatisticData _batteryStatisticData;
        private BatteryStastisticsDataContext _BatteryStastisticsDataContext;
        #endregion

        #region "property"

        /// <summary>
        /// the property, which holds the created batterystastisticsdatacontext instance
        /// </summary>
        public BatteryStastisticsDataContext GetDataContext { get { return _BatteryStastisticsDataContext; } }

        #endregion

        #region "constructor"

        /// <summary>
        /// constructor of the BatteryStastisticsControlPresenter
        /// </summary>
        /// <param name="aProgrammerStateMachineHandler"></param>
        /// <param name="aBatteryStatisticData"></param>
        /// <param name="aIsOnlineSystem"></param>
        public BatteryStastisticsControlPresenter(ProgrammerStateMachineHandler aProgrammerStateMachineHandler, BatteryStatisticData aBatteryStatisticData, bool aIsOnlineSystem)
        {
            _programmerStateMachineHandler = aProgrammerStateMachineHandler;
            _batteryStatisticData = aBatteryStatisticData;

            // Order matters: the context must exist before CreateCommand stores the command in it,
            // and IsConnected is set on the finished context.
            CreateDataContext();
            CreateCommand();

            _BatteryStastisticsDataContext.IsConnected = aIsOnlineSystem;
        }

        #endregion

        #region private methods

        /// <summary>
        /// process the creation of the battery statistic data context
        /// </summary>
        private void CreateDataContext()
        {
            _BatteryStastisticsDataContext = new BatteryStastisticsDataContext();
            // The items are built right after the context is created, because reading device data
            // also writes voltages, counts and the date into this context.
            _BatteryStastisticsDataContext.BatteryStatisticItems = CreateBatteryStatisticItems();
            _BatteryStastisticsDataContext.TextContext = new BatteryStatisticsTextContext();
            _BatteryStastisticsDataContext.TextContext.Btn_StatReset = Jalvetia.Econ.Resource.Localization.AppResources.Btn_StatReset;
            _BatteryStastisticsDataContext.TextContext.Txt_EndBdiState = Jalvetia.Econ.Resource.Localization.AppResources.Txt_EndBdiState;
            _BatteryStastisticsDataContext.TextContext.Txt_StartBdiState = Jalvetia.Econ.Resource.Localization.AppResources.Txt_StartBdiState;
            _BatteryStastisticsDataContext.TextContext.Txt_VoltageOverView = Jalvetia.Econ.Resource.Localization.AppResources.Txt_VoltageOverView;
            _BatteryStastisticsDataContext.TextContext.Txt_MinVoltage = Jalvetia.Econ.Resource.Localization.AppResources.Txt_MinVoltage;
            _BatteryStastisticsDataContext.TextContext.Txt_MaxVoltage = Jalvetia.Econ.Resource.Localization.AppResources.Txt_MaxVoltage;
            _BatteryStastisticsDataContext.TextContext.Txt_Statistics = Jalvetia.Econ.Resource.Localization.AppResources.Txt_Statistics;
            _BatteryStastisticsDataContext.TextContext.Txt_UnderVoltageWarningCount = Jalvetia.Econ.Resource.Localization.AppResources.Txt_UnderVoltageWarningCount;
            _BatteryStastisticsDataContext.TextContext.Txt_UnderVoltageErrorCount = Jalvetia.Econ.Resource.Localization.AppResources.Txt_UnderVoltageErrorCount;
            _BatteryStastisticsDataContext.TextContext.Txt_ChargerConnectedCount = Jalvetia.Econ.Resource.Localization.AppResources.Txt_ChargerConnectedCount;
            _BatteryStastisticsDataContext.TextContext.Txt_LastDetection = Jalvetia.Econ.Resource.Localization.AppResources.Txt_LastDetection;
        }

        /// <summary>
        /// create the BatteryStatisticItem instances
        /// </summary>
        private List<BatteryStatisticItemData> CreateBatteryStatisticItems()
        {
            List<uint> batteryStatisticData = new List<uint>();
            
            // Without device data, the layout is built from 65 zeros and the new empty data object
            // takes the field's place; otherwise the values come from its statData list.
            if(_batteryStatisticData == null)
            {
                _batteryStatisticData = new BatteryStatisticData();
                // here is the activer part, where the creation of default datac.
                batteryStatisticData = CreateDefaultData();
            }
            else
            {
                batteryStatisticData = CreateDataContextFromProtoFile(batteryStatisticData);
            }

            List<BatteryStatisticItemData> batteryStatisticItemDataList = new List<BatteryStatisticItemData>();
            // Values are cut into columns of shrinking height: column 0 takes 11 values, column 1
            // takes 10, and so on down to 2 for column 9, a triangle of 65 values.
            // aRowNumberCounter holds the index of the value that closes the current column: 10,
            // then 20, 29, 37, 44, 50, 55, 59, 62, 64.
            int itemCounter = 0;
            int aColumnNumber = 0;
            int aRowNumberCounter = 10;

            List<uint> aStatisticItemList = new List<uint>();
            foreach(uint newStatisticItem in batteryStatisticData)
            {
                aStatisticItemList.Add(newStatisticItem);
                // Values past the last closed column are left out of the layout, e.g. with 15
                // values only the first 11 appear.
                if(itemCounter == aRowNumberCounter)
                {
                    batteryStatisticItemDataList.AddRange(AssignBatteryStatisticData(aColumnNumber, aStatisticItemList));
                    aColumnNumber++;
                    // Each closed column shortens the next one by one value, so the closing index
                    // advances by 11 minus the new column number.
                    aRowNumberCounter = aRowNumberCounter + (11 - aColumnNumber);
                    aStatisticItemList = new List<uint>();
                }
                itemCounter++;
            }

            return batteryStatisticItemDataList;
        }

        /// <summary>
        /// Create the BatteryStatisticItems data content
        /// </summary>
        /// <param name="batteryStatisticData"></param>
        /// <returns></returns>
        private List<uint> CreateDataContextFromProtoFile(List<uint> batteryStatisticData)
        {
            // The passed list is replaced by the device's statData, which becomes the list laid
            // out in columns.
            batteryStatisticData = _batteryStatisticData.statData;
            // Voltages are shown with two decimals, e.g. 12.345 becomes "12.35", using the current
            // culture's decimal separator.
            _BatteryStastisticsDataContext.MaximumBatteryVoltage = string.Format("{0:0.00}", _batteryStatisticData.maxLimitBatteryVoltage);
            _BatteryStastisticsDataContext.MinimumBatteryVoltage = string.Format("{0:0.00}", _batteryStatisticData.minLimitBatteryVoltage);
            _BatteryStastisticsDataContext.ChargerConnectedCount = _batteryStatisticData.chargerConnectedCount;

            try
            {
                // The date is built from the stored year, month and day. A combination that
                // DateTime rejects, such as month 0, throws, and the fixed year-99 date below is
                // shown instead.
                _BatteryStastisticsDataContext.LastDetection = string.Format("{0:MM/dd/yy}", new DateTime((int)_batteryStatisticData.lastDeletionDateYear, (int)_batteryStatisticData.lastDeletionDateMonth, (int)_batteryStatisticData.lastDeletionDateDay));
            }
            catch
            {
                _BatteryStastisticsDataContext.LastDetection = string.Format("{0:MM/dd/yy}", new DateTime(99, 1, 1));
            }

            _BatteryStastisticsDataContext.UnderVoltageErrorCount = _batteryStatisticData.undervoltageErrorCount;
            _BatteryStastisticsDataContext.UnderVoltageWarningCount = _batteryStatisticData.undervoltageWarningCount;

            return batteryStatisticData;
        }

        /// <summary>
        /// Create and assign the BatteryStatisticItemData
        /// </summary>
        /// <param name="aColumnNumber"></param>
        /// <param name="aStatisticItemList"></param>
        private List<BatteryStatisticItemData> AssignBatteryStatisticData(int aColumnNumber, List<uint> aStatisticItemList)
        {
            List<BatteryStatisticItemData> batteryStatisticItemDataList = new List<BatteryStatisticItemData>();

            // Rows are numbered from the first value down: a column of 3 values gets rows 2, 1 and
            // 0, and rows 3 to 10 are then filled with empty items, so every column holds 11
            // items.
            int rowNumberCounter = aStatisticItemList.Count - 1; //10
            foreach (uint aStatisticItem  in aStatisticItemList)
            {
                // assign real data for the number
                BatteryStatisticItemData aBatteryStatisticItemData = new BatteryStatisticItemData();
                aBatteryStatisticItemData.ColumnNumber = aColumnNumber;
                aBatteryStatisticItemData.RowNumber = rowNumberCounter;
                aBatteryStatisticItemData.ValueText = string.Format("{0}", aStatisticItem);
                aBatteryStatisticItemData.ItemValue = aStatisticItem;
                batteryStatisticItemDataList.Add(aBatteryStatisticItemData);

                rowNumberCounter--;
            }

            for (int rowCounter = aStatisticItemList.Count; rowCounter < 11; rowCounter++) // 11 - 3 = 8
            { 
                // generate empty default Statistic Data
                BatteryStatisticItemData aBatteryStatisticItemData = new BatteryStatisticItemData();

                aBatteryStatisticItemData.ColumnNumber = aColumnNumber;
                aBatteryStatisticItemData.RowNumber = rowCounter;
                aBatteryStatisticItemData.Empty = true;
                batteryStatisticItemDataList.Add(aBatteryStatisticItemData);
            }

            return batteryStatisticItemDataList;
        }

        /// <summary>
        /// process the creation of the commands
        /// </summary>
        private void CreateCommand()
        {
            // The command object calls back into Command, and the view reaches it through the
            // context's command parameter.
            BatteryStatisticsCommand lBatteryStatisticsCommand = new BatteryStatisticsCommand();
            lBatteryStatisticsCommand.BatteryStatisticsFunction = Command;
            _BatteryStastisticsDataContext.BatteryStatisticsCommandParameter = new BatteryStatisticsCommandParam();
            _BatteryStastisticsDataContext.BatteryStatisticsCommandParameter.BatteryCommand = lBatteryStatisticsCommand;
        }

        /// <summary>
        /// the performing of the command
        /// </summary>
        /// <param name="aParameter"></param>
        /// <returns></returns>
        private bool Command(BatteryCommandType aParameter)
        {
            // DoNothing is not handled and reports false. Every other command is dispatched and
            // reports true, before any write completes.
            if (aParameter == BatteryCommandType.DoNothing)
            {
                return false;
            }

            InvokeButtonCommandEvent(aParameter);
            return true;
        }

        /// <summary>
        /// handling the button click for the batterystatistics view
        /// </summary>
        /// <param name="aCommandType"></param>
        private async void InvokeButtonCommandEvent(BatteryCommandType aCommandType)
        {
            // Only SetReset does anything here. Both outcomes are shown as an information message,
            // with a different text for success and for failure.
            if (aCommandType == BatteryCommandType.SetReset)
            {
                SystemWritingResponse lResultResponse = await WriteResetBatteryStatistic();
                if (lResultResponse == SystemWritingResponse.Ok)
                {
                    EconEnvironment.EconMessage(MessageHandler.MessageType.Information, Jalvetia.Econ.Resource.Localization.AppResources.Msg_BatteryStatisticsWritten);
                }
                else
                {
                    EconEnvironment.EconMessage(MessageHandler.MessageType.Information, Jalvetia.Econ.Resource.Localization.AppResources.Msg_BatteryStatisticsWriteError);
                }
            }
        }

        /// <summary>
        /// process the reset of the battery statistic values
        /// </summary>
        /// <returns></returns>
        private Task<SystemWritingResponse> WriteResetBatteryStatistic()
        {
            if (_batteryStatisticData == null)
            {
                // Wrapping the error in a task lets the caller await both paths the same way.
                return Task.Run(() => { return SystemWritingResponse.Error; });
            }
            
            // resets the value to its default values
            _batteryStatisticData.dataNotReset = false;
            // Only the not-reset flag and the deletion date are changed here before the whole
            // object is written; the date uses the local clock.
            _batteryStatisticData.lastDeletionDateYear = (uint)DateTime.Now.Year;
            _batteryStatisticData.lastDeletionDateMonth = (uint)DateTime.Now.Month;
            _batteryStatisticData.lastDeletionDateDay = (uint)DateTime.Now.Day;

            return DoRestBatteryStatistic(_batteryStatisticData);
        }

        /// <summary>
        /// process the function to write the battery statistic value on the device
        /// </summary>
        /// <param name="aBatteryStatisticData"></param>
        /// <returns></returns>
        private Task<SystemWritingResponse> DoRestBatteryStatistic(BatteryStatisticData aBatteryStatisticData)
        {
            // The state machine is switched to require a power cycle before the write starts,
            // whatever the write's result turns out to be.
            _programmerStateMachineHandler.ProgrammersStateMachine.EnterStatePowerCycleRequired(true);
            // The write goes through the instance returned by GobexHandler.GetInstance, not
            // through any handler passed to this presenter.
            return GobexHandler.GetInstance().DoResetBatteryStatisticConfigAsync(aBatteryStatisticData);
        }

        /// <summary>
        /// this function is used when no value received from a device for testing of the StasicticsUI
        /// </summary>
        /// <returns></returns>
        private List<uint> CreateDefaultData()
        {
            List<uint> testdata = new List<uint>();
            // 65 zeros exactly fill the ten columns of 11 down to 2 values.
            for (int i = 0; i < 65; i++)
            {
                testdata.Add(0);
            }
            return testdata;
        }

        #endregion
    }
}
