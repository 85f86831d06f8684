/*
 * Holds state shared between the main window and its views: recent files, the main command, search
 * panel state, application function parameters and a memory text. Properties with backing fields
 * raise PropertyChanged on set so bindings refresh; the auto-properties raise nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using DORRIFEN.Data;
using DORRIFEN.Controls.DataModel;

namespace DORRIFEN.Dialogs.Input
{
    /// <summary>
    /// Plain holder with no change notification, so bindings do not see edits to an entry already
    /// shown.
    /// </summary>
    public class RecentFileData
    {
        public string FileName
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }
    }
   
    /// <summary>
    /// Object Reference to communicate between MainWindow and the model Views.
    /// </summary>
    public class MainWindowCommandParam : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Replacing the collection raises no PropertyChanged; bindings see only additions and
        /// removals inside the ObservableCollection.
        /// </summary>
        public ObservableCollection<RecentFileData> RecentFiles
        {
            get;
            set;
        }

        public ICommand MainWindowCommand
        {
            get;
            set;
        }


        /// <summary>
        /// Starts as a new instance, so SearchDataContext is null only if a caller sets it to null.
        /// </summary>
        SearchPanelDataContext _searchDataContext = new SearchPanelDataContext();

        public SearchPanelDataContext SearchDataContext
        {
            get
            {
                return _searchDataContext;
            }
            set 
            {
                _searchDataContext = value;
                // The name is passed as a string, so it must be kept equal to the property name
                // when the property is renamed.
                OnPropertyChanged("SearchDataContext");
            }
        }

        AppFunctionParams _appFunctionParams = new AppFunctionParams();

        public AppFunctionParams ApplicationFunctionParams
        {
            get
            {
                return _appFunctionParams;
            }
            set
            {
                _appFunctionParams = value;
                OnPropertyChanged("ApplicationFunctionParams");
            }
        }


        /// <summary>
        /// Stored as ready-made text; no formatting happens here.
        /// </summary>
        private string _totalMemory;
        public string TotalMemory
        {
            get
            {
                return _totalMemory;
            }
            set
            {
                _totalMemory = value;
                OnPropertyChanged("TotalMemory");
            }
        }

        /// <summary>
        /// CallerMemberName supplies the name only when the argument is omitted; the setters here
        /// pass it explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
