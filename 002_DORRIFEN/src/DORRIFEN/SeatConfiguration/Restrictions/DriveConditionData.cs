/*
 * Adapts a Driving model's state for WPF editing. DrivingType hands out a fresh X1SeatTypeEnum
 * built from the model's state and subscribes to it, so changes made to that object are written
 * back into the model and flagged as specified.
 */
using prineNia;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.DataModel.SeatConfiguration;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace DORRIFEN.SeatConfiguration.Restrictions
{
    public class DriveConditionData : DependencyObject, INotifyPropertyChanged
    {       
        public Driving DrivingModel { get; set; }
              
        /// <summary>
        /// Each read builds a new object and attaches a handler, so edits through a binding reach
        /// the model via SwitchTypeOnPropertyChanged. Returns null when there is no model.
        /// </summary>
        public X1SeatTypeEnum DrivingType 
        {
            get
            {
                if (DrivingModel != null)
                {
                    var driving = new X1SeatTypeEnum { EnumParamTypeRef = DrivingModel.DrivingState, ActualValue = DrivingModel.drivingState };
                    driving.PropertyChanged += SwitchTypeOnPropertyChanged;
                    return driving;
                }

                return null;
            }
            // With no model the assigned value is dropped; otherwise the state and its specified
            // flag are both set.
            set
            {
                if (DrivingModel != null)
                {
                    DrivingModel.drivingState = value.ActualValue;
                    DrivingModel.drivingStateSpecified = true;
                }
            }
        }

        public DriveConditionData(Driving drivingModel)
        {
            DrivingModel = drivingModel;
        }

        /// <summary>
        /// Ignores senders that are not X1SeatTypeEnum, and does nothing while DrivingModel is
        /// null.
        /// </summary>
        private void SwitchTypeOnPropertyChanged(object sender, PropertyChangedEventArgs changedEventArgs)
        {           
            if (DrivingModel != null)
            {
                var switchType = sender as X1SeatTypeEnum;
                if (switchType != null)
                {
                    DrivingModel.drivingState = switchType.ActualValue;
                    DrivingModel.drivingStateSpecified = true;
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
