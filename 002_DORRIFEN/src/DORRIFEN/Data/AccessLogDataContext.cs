/*
 * Backs the access log and change log views with two observable collections of entries, each
 * wrapped once in a ListCollectionView that bound controls can sort, filter or group. It also
 * holds flags for whether the access log is enabled and whether each log is grouped. The views are
 * created in the constructor over the collection instances that exist then, so rows are added to
 * or cleared from those instances. AccessLogEnabled starts true.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Data;
using DORRIFEN.Controls.DataModel.Text;

namespace DORRIFEN.Data
{
    public class AccessLogDataContext : BaseViewModel
    {
        private ListCollectionView _accessLogCollection;
        private ListCollectionView _changeLogCollection;
        private bool _accessLogEnabled;
        private bool _accessLogGrp;
        private bool _changeLogGrp;
        private ObservableCollection<AccessLogData> _accessLogData = new ObservableCollection<AccessLogData>();
        private ObservableCollection<ChangeLogData> _changeLogData = new ObservableCollection<ChangeLogData>();

        public AccessLogDataContext()
        {
            // The view follows Add, Remove and Clear on this exact collection instance through its
            // collection-changed events.
            _accessLogCollection = new ListCollectionView((IList)_accessLogData);
            _changeLogCollection = new ListCollectionView((IList)_changeLogData);
            AccessLogEnabled = true;
        }

        public AccessLogTextContext AccessLogTextContext { get; set; }

        public ObservableCollection<AccessLogData> AccessLogData
        {
            get { return _accessLogData; }
            // Assigning a new collection here raises no notification and does not rebuild
            // AccessLogCollection, which stays on the instance it was created over.
            set { _accessLogData = value; }
        }

        public ObservableCollection<ChangeLogData> ChangeLogData
        {
            get { return _changeLogData; }
            set { _changeLogData = value; }
        }

        public ListCollectionView AccessLogCollection
        {
            get { return _accessLogCollection; }
            set { _accessLogCollection = value; }
        }

        public ListCollectionView ChangeLogCollection
        {
            get { return _changeLogCollection; }
            set { _changeLogCollection = value; }
        }

        public bool AccessLogGrp
        {
            get { return _accessLogGrp; }
            set
            {
                if (_accessLogGrp != value)
                {
                    _accessLogGrp = value;
                }
                // This notification is raised on every set, even when the value did not change, so
                // bound controls refresh each time; the two flags below do the same.
                OnPropertyChanged("AccessLogGrp");
            }
        }

        public bool ChangeLogGrp
        {
            get { return _changeLogGrp; }
            set
            {
                if (_changeLogGrp != value)
                {
                    _changeLogGrp = value;
                }
                OnPropertyChanged("ChangeLogGrp");
            }
        }

        public bool AccessLogEnabled
        {
            get { return _accessLogEnabled; }
            set
            {
                if (_accessLogEnabled != value)
                {
                    _accessLogEnabled = value;
                }
                OnPropertyChanged("AccessLogEnabled");
            }
        }
    }
}
