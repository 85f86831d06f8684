using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;

using DORRIFEN.ViewModels;
using Prism.Commands;

namespace DORRIFEN.Models.SystemConfigurations
{
    /// <summary>A set of configuration data for different cars for the current DORRIFEN </summary>
    public class SystemConfigurationsModel : BaseViewModel
    {
        #region Private Fields

        /// <summary>
        /// Starts as Visibility.Visible because that is the enum's zero value, so the add-current
        /// button shows until the owner sets it.
        /// </summary>
        private Visibility _buttonAddCurrentVisible;
        private Visibility _buttonAddXpaVisible;
        private bool _buttonEnabled;
        private int _selectedIndex;
        private DelegateCommand<object> _dataEditedCommand;
        private DelegateCommand<object> _deleteSelectedCommand;
        /// <summary>
        /// Only field given an explicit start value here; the offline hint stays hidden until the
        /// owner sets it.
        /// </summary>
        private Visibility _offlineHintVisible = Visibility.Collapsed;
        private DelegateCommand<object> _loadSelectedCommand;
        private DelegateCommand<object> _saveCurrentCommand;
        private DelegateCommand<object> _saveFromFileCommand;
        private DelegateCommand<RoutedEventArgs> _viewLoadedCommand;

        #endregion Private Fields

        #region Public Constructors

        /// <summary> Constructor for SystemConfigurationsModel </summary>
        public SystemConfigurationsModel()
        {
            // Is used by ConfigurationsView
            DefaultConfigurationsData = new ObservableCollection<DefaultConfigData>();
            // The view wraps the same collection instance, so UpdateCollection must refill it
            // rather than replace it, or the view keeps showing the old items.
            DefaultsConfigsCollView = new ListCollectionView(DefaultConfigurationsData);
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary> Gets or sets the load selected command. </summary>
        /// <value> The load selected command. </value>
        public DelegateCommand<object> LoadSelectedCommand
        {
            get { return _loadSelectedCommand; }
            set { SetProperty(ref _loadSelectedCommand, value); }
        }

        /// <summary> Gets or sets the save current command. </summary>
        /// <value> The save current command. </value>
        public DelegateCommand<object> SaveCurrentCommand
        {
            get { return _saveCurrentCommand; }
            set { SetProperty(ref _saveCurrentCommand, value); }
        }

        /// <summary> Gets or sets the delete selected command. </summary>
        /// <value> The delete selected command. </value>
        public DelegateCommand<object> DeleteSelectedCommand
        {
            get { return _deleteSelectedCommand; }
            set { SetProperty(ref _deleteSelectedCommand, value); }
        }

        /// <summary> Gets or sets the save from file command. </summary>
        /// <value> The save from file command. </value>
        public DelegateCommand<object> SaveFromFileCommand
        {
            get { return _saveFromFileCommand; }
            set { SetProperty(ref _saveFromFileCommand, value); }
        }

        /// <summary> Gets or sets the data edited command. </summary>
        /// <value> The data edited command. </value>
        public DelegateCommand<object> DataEditedCommand
        {
            get { return _dataEditedCommand; }
            set { SetProperty(ref _dataEditedCommand, value); }
        }

        /// <summary> Gets or sets the view loaded command. </summary>
        /// <value> The view loaded command. </value>
        public DelegateCommand<RoutedEventArgs> ViewLoadedCommand
        {
            get { return _viewLoadedCommand; }
            set { SetProperty(ref _viewLoadedCommand, value); }
        }

        /// <summary> Default configurations for the different cars  </summary>
        public ObservableCollection<DefaultConfigData> DefaultConfigurationsData { get; set; } = null;

        /// <summary>Variable to give a hint wich config is actually loaded in the collection</summary>
        public ListCollectionView DefaultsConfigsCollView { get; set; } = null;

        /// <summary>Gets or sets the selected combobox index.</summary>
        /// <value>The selected index.</value>
        public int SelIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Raising only on a real change avoids repeated PropertyChanged events when a
                // binding writes back the same index.
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    RaisePropertyChanged("SelIndex");
                }
            }
        }

        /// <summary> Gets or sets a value indicating whether [offline hint visible]. </summary>
        /// <value> <c>true</c> if [offline hint visible]; otherwise, <c>false</c>. </value>
        public Visibility OfflineHintVisible
        {
            get { return _offlineHintVisible; }
            set
            {
                if (_offlineHintVisible != value)
                {
                    _offlineHintVisible = value;
                    RaisePropertyChanged("OfflineHintVisible");
                }
            }
        }

        /// <summary>Gets or sets a value indicating whether button is enabled.</summary>
        /// <value>Is used to give user visual permission to click.</value>
        public bool BtnEnabled
        {
            get { return _buttonEnabled; }
            set
            {
                if (_buttonEnabled != value)
                {
                    _buttonEnabled = value;

                    // Pushes the flag into every item at the moment it changes; items added later
                    // by UpdateCollection keep their own BtnsEnabled and are not synced until the
                    // flag flips again.
                    foreach (DefaultConfigData DefaultConfigData in DefaultConfigurationsData)
                    {
                        // Each row gets the same value, so per-row buttons follow this single
                        // switch.
                        DefaultConfigData.BtnsEnabled = _buttonEnabled;
                    }

                    RaisePropertyChanged("BtnEnabled");
                }
            }
        }

        /// <summary>Gets or sets a value indicating whether Add-button is visible or not.</summary>
        /// <value>Is used during a file save. only visible when file is loaded. Not visble when save act.data.</value>
        public Visibility BtnAddCurrentVisible
        {
            get { return _buttonAddCurrentVisible; }
            set
            {
                if (_buttonAddCurrentVisible != value)
                {
                    _buttonAddCurrentVisible = value;
                    RaisePropertyChanged("BtnAddCurrentVisible");
                }
            }
        }

        /// <summary>Gets or sets a value indicating whether load file is visible or not.</summary>
        /// <value>Is used to visually give permission to do file load.</value>
        public Visibility BtnAddXpaVisible
        {
            get { return _buttonAddXpaVisible; }
            set
            {
                if (_buttonAddXpaVisible != value)
                {
                    _buttonAddXpaVisible = value;
                    RaisePropertyChanged("BtnAddXpaVisible");
                }
            }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary> Update listviewCollection. </summary>
        /// <param name="data"> The data. </param>
        public void UpdateCollection(List<DefaultConfigData> data)
        {
            // Clear raises a Reset on the collection and each Add raises its own event, so a list
            // of n items gives n+1 notifications; an empty list just leaves the collection empty.
            DefaultConfigurationsData.Clear();

            // A null list throws here after the old items are already cleared, leaving the
            // collection empty.
            foreach (var dataPart in data)
            {
                DefaultConfigurationsData.Add(dataPart);
            }
        }

        #endregion Public Methods
    }
}
