/*
 * Backs the list of saved default configurations with an observable collection of entries, wrapped
 * once in a ListCollectionView, plus a selected index and enable and visibility state for the
 * buttons. UpdateCollection refills the collection in place so the view stays attached to it.
 * BtnEnabled pushes its value down to each entry's BtnsEnabled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;

namespace DORRIFEN.Data
{
    public class DefaultConfigDataContext : BaseViewModel
    {
        private ListCollectionView _defaultConfigsCollView;
        private int _selIndex;
        private bool _btnEnabled;
        private Visibility _btnAddCurrentVisible;
        private Visibility _btnAddXpaVisible;
        private ObservableCollection<DefaultConfigData> _defaultConfigsData = new ObservableCollection<DefaultConfigData>();

        public DefaultConfigDataContext()
        {
            // The view is tied to this instance, which is why UpdateCollection clears and refills
            // it instead of assigning a new collection.
            _defaultConfigsCollView = new ListCollectionView((IList)_defaultConfigsData);
        }

        public ObservableCollection<DefaultConfigData> DefaultConfigurationsData
        {
            get { return _defaultConfigsData; }
            set { _defaultConfigsData = value; }
        }

        public ListCollectionView DefaultsConfigsCollView
        {
            get { return _defaultConfigsCollView; }
            set { _defaultConfigsCollView = value; }
        }

        public int SelIndex
        {
            get { return _selIndex; }
            set
            {
                if (_selIndex != value)
                {
                    _selIndex = value;
                    OnPropertyChanged("SelIndex");
                }
            }
        }

        public bool BtnEnabled
        {
            get { return _btnEnabled; }
            set
            {
                if (_btnEnabled != value)
                {
                    _btnEnabled = value;
                    // This loop runs only when the flag changes, and only for entries present at
                    // that moment. Entries added later by UpdateCollection keep whatever
                    // BtnsEnabled they already had.
                    foreach (DefaultConfigData config in DefaultConfigurationsData)
                    {
                        config.BtnsEnabled = _btnEnabled;
                    }
                    OnPropertyChanged("BtnEnabled");
                }
            }
        }

        public Visibility BtnAddCurrentVisible
        {
            get { return _btnAddCurrentVisible; }
            set
            {
                if (_btnAddCurrentVisible != value)
                {
                    _btnAddCurrentVisible = value;
                    OnPropertyChanged("BtnAddCurrentVisible");
                }
            }
        }

        public Visibility BtnAddXpaVisible
        {
            get { return _btnAddXpaVisible; }
            set
            {
                if (_btnAddXpaVisible != value)
                {
                    _btnAddXpaVisible = value;
                    OnPropertyChanged("BtnAddXpaVisible");
                }
            }
        }

        public void UpdateCollection(List<DefaultConfigData> data)
        {
            // Clear and each Add raise collection-changed events, so the view and the bound list
            // update row by row. An empty input list leaves the collection empty.
            _defaultConfigsData.Clear();
            foreach (DefaultConfigData config in data)
            {
                _defaultConfigsData.Add(config);
            }
        }
    }
}
