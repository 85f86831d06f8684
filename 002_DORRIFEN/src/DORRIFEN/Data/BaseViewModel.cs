/*
 * Serves as the base for these view models: it raises PropertyChanged for one named property, or
 * with an empty name to signal that all properties changed at once.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DORRIFEN.Data
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name when no name is passed.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnAllPropertiesChanged()
        {
            OnPropertyChanged(string.Empty);
        }
    }
}
