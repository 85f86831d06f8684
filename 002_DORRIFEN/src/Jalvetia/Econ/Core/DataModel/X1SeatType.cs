using System.ComponentModel;

namespace Jalvetia.Econ.Core.DataModel
{
    /// <summary>
    /// Base of the seat settings shown on a data grid: the parameter type that gives their
    /// limits and texts, and change notification
    /// </summary>
    public class X1SeatType : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public BaseParameterType Paramtype { get; set; }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
