/*
 * Holds battery statistics for display. Each notifying property stores its value and raises a
 * change notification named with nameof on every assignment, with no equality check, so the view
 * refreshes even when the value is the same. Voltages and the last detection are kept as
 * preformatted strings and the counters as unsigned integers. TextContext and
 * BatteryStatisticsCommandParameter are plain auto-properties, so setting them later does not
 * update an existing binding.
 */
using DORRIFEN.Controls.DataModel.Text;
using DORRIFEN.Data;
using DORRIFEN.Dialogs.Input;
using System.Collections.Generic;

namespace DORRIFEN.ViewModels.BatteryStatistics
{
    public class BatteryModel : BaseViewModel
    {
        public BatteryStatisticsTextContext TextContext { get; set; }
        public BatteryStatisticsCommandParam BatteryStatisticsCommandParameter { get; set; }

        /// <summary>
        /// Starts as an empty list so bindings never see null before the first assignment.
        /// </summary>
        private List<BatteryStatisticItemData> _batteryStatisticItems = new List<BatteryStatisticItemData>();

        private bool _isAvailableAndAllowed;
        public bool IsAvailableAndAllowed
        {
            get => _isAvailableAndAllowed;
            set
            {
                _isAvailableAndAllowed = value;
                RaisePropertyChanged(nameof(IsAvailableAndAllowed));
            }
        }

        private string _minimumBatteryVoltage;
        public string MinimumBatteryVoltage
        {
            get => _minimumBatteryVoltage;
            set
            {
                _minimumBatteryVoltage = value;
                RaisePropertyChanged(nameof(MinimumBatteryVoltage));
            }
        }

        private string _maximumBatteryVoltage;
        public string MaximumBatteryVoltage
        {
            get => _maximumBatteryVoltage;
            set
            {
                _maximumBatteryVoltage = value;
                RaisePropertyChanged(nameof(MaximumBatteryVoltage));
            }
        }

        private uint _underVoltageWarningCount;
        public uint UnderVoltageWarningCount
        {
            get => _underVoltageWarningCount;
            set
            {
                _underVoltageWarningCount = value;
                RaisePropertyChanged(nameof(UnderVoltageWarningCount));
            }
        }

        private uint _underVoltageErrorCount;
        public uint UnderVoltageErrorCount
        {
            get => _underVoltageErrorCount;
            set
            {
                _underVoltageErrorCount = value;
                RaisePropertyChanged(nameof(UnderVoltageErrorCount));
            }
        }

        private uint _chargerConnectedCount;
        public uint ChargerConnectedCount
        {
            get => _chargerConnectedCount;
            set
            {
                _chargerConnectedCount = value;
                RaisePropertyChanged(nameof(ChargerConnectedCount));
            }
        }

        private string _lastDetection;
        public string LastDetection
        {
            get => _lastDetection;
            set
            {
                _lastDetection = value;
                RaisePropertyChanged(nameof(LastDetection));
            }
        }

        /// <summary>
        /// Only replacing the list raises a notification. Adding to or removing from the existing
        /// List does not, so the whole list must be reassigned to refresh the view.
        /// </summary>
        public List<BatteryStatisticItemData> BatteryStatisticItems
        {
            get => _batteryStatisticItems;
            set
            {
                _batteryStatisticItems = value;
                RaisePropertyChanged(nameof(BatteryStatisticItems));
            }
        }
    }
}
