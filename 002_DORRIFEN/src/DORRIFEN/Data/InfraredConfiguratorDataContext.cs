using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using DORRIFEN.Dialogs.Input;
using Jalvetia.Econ.Core.Logic.RemoteControl;
using Jalvetia.RemoteControl;

namespace DORRIFEN.Data
{
    /// <summary>
    /// State of the infrared remote configurator: the menu tree being edited, the copy last read,
    /// written or saved (to tell unsaved changes), the selected entry with its six-button pages,
    /// and the limits of the controller.
    /// </summary>
    public class InfraredConfiguratorDataContext : BaseViewModel
    {
        private const int ButtonsPerPage = 6;

        private Entry _selectedItem;
        private int _activePageNo = 1;
        private bool _isInEditMode;
        private bool _isCommunicationIdle;
        private bool _configOnDeviceExists;

        public InfraredConfiguratorCommandParam InfraredConfiguratorControlCommandParameter { get; set; }

        public ObservableCollection<Entry> MenuEntries { get; } = new ObservableCollection<Entry>();

        public ObservableCollection<Entry> OriginalMenuEntries { get; set; } = new ObservableCollection<Entry>();

        public TreeView MenuTree { get; set; }

        public bool IsOnlineSystem { get; set; }

        public int MaxLevels { get; set; }

        public int MaxNodes { get; set; }

        public int MaxScreens { get; set; }

        /// <summary>
        /// True when the menu differs from the copy last read, written, opened or saved.
        /// </summary>
        public bool HasChanges
        {
            get { return !X1Project.Equals(MenuEntries, OriginalMenuEntries); }
        }

        public bool IsCommunicationIdle
        {
            get { return _isCommunicationIdle; }
            set
            {
                _isCommunicationIdle = value;
                OnPropertyChanged();
            }
        }

        public bool ConfigOnDeviceExists
        {
            get { return _configOnDeviceExists; }
            set
            {
                _configOnDeviceExists = value;
                OnPropertyChanged();
            }
        }

        public bool IsInEditMode
        {
            get { return _isInEditMode; }
            set
            {
                _isInEditMode = value;
                OnPropertyChanged();
            }
        }

        public Entry SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                _activePageNo = 1;
                OnAllPropertiesChanged();
            }
        }

        /// <summary>
        /// The six-button page shown, from 1; a page past the last one is added with empty
        /// functions.
        /// </summary>
        public int ActivePageNo
        {
            get { return _activePageNo; }
            set
            {
                _activePageNo = value;

                if (_selectedItem != null)
                {
                    while (_selectedItem.Functions.Count < _activePageNo * ButtonsPerPage)
                    {
                        _selectedItem.Functions.Add(new Function());
                    }
                }

                OnPropertyChanged();
                OnPropertyChanged(nameof(PagesCount));
                OnPropertyChanged(nameof(ActivePage));
            }
        }

        public int PagesCount
        {
            get
            {
                int count = _selectedItem == null ? 0 : (_selectedItem.Functions.Count + ButtonsPerPage - 1) / ButtonsPerPage;
                return count < 1 ? 1 : count;
            }
        }

        /// <summary>
        /// The six functions of the active page, indexed 0 to 5.
        /// </summary>
        public FunctionPage ActivePage
        {
            get { return new FunctionPage(this, (_activePageNo - 1) * ButtonsPerPage); }
        }

        /// <summary>
        /// Tells the views that labels or types of the selected entry changed.
        /// </summary>
        public void TextChanged()
        {
            OnPropertyChanged(nameof(SelectedItem));
            OnPropertyChanged(nameof(ActivePage));
            OnPropertyChanged(nameof(PagesCount));
        }

        public void LoadFunction(string fileName, int index)
        {
            _selectedItem.Functions[index] = new Function(fileName);
            TextChanged();
        }

        public void LoadFunctionOnActivePage(string fileName, int index)
        {
            LoadFunction(fileName, (_activePageNo - 1) * ButtonsPerPage + index);
        }

        public void DeleteFunction(int index)
        {
            _selectedItem.Functions[index] = new Function();
            TextChanged();
        }

        public void DeleteFunctionOnActivePage(int index)
        {
            DeleteFunction((_activePageNo - 1) * ButtonsPerPage + index);
        }

        /// <summary>
        /// True when the menu has more nodes than the controller takes, or, when adding, when it
        /// has no room for one more.
        /// </summary>
        public bool CheckMaxNodes(bool adding)
        {
            int nodes = AllEntries(MenuEntries).Count();
            return adding ? nodes >= MaxNodes : nodes > MaxNodes;
        }

        public bool CheckMaxScreens(bool adding)
        {
            int screens = AllEntries(MenuEntries).Count(e => e.IsScreen);
            return adding ? screens >= MaxScreens : screens > MaxScreens;
        }

        /// <summary>
        /// True when the menu is nested deeper than the controller takes (the top level is level
        /// 1), or, when adding, when a new level would be too deep.
        /// </summary>
        public bool CheckMaxLevels(bool adding)
        {
            int levels = Depth(MenuEntries);
            return adding ? levels >= MaxLevels : levels > MaxLevels;
        }

        private static System.Collections.Generic.IEnumerable<Entry> AllEntries(ObservableCollection<Entry> entries)
        {
            return entries.SelectMany(e => new[] { e }.Concat(AllEntries(e.Entries)));
        }

        private static int Depth(ObservableCollection<Entry> entries)
        {
            return entries.Count == 0 ? 0 : 1 + entries.Max(e => Depth(e.Entries));
        }

        /// <summary>
        /// A window of six functions of the selected entry.
        /// </summary>
        public class FunctionPage
        {
            private readonly InfraredConfiguratorDataContext _owner;
            private readonly int _offset;

            public FunctionPage(InfraredConfiguratorDataContext owner, int offset)
            {
                _owner = owner;
                _offset = offset;
            }

            public Function this[int index]
            {
                get { return _owner._selectedItem?.Functions[_offset + index]; }
                set
                {
                    _owner._selectedItem.Functions[_offset + index] = value;
                    _owner.TextChanged();
                }
            }
        }
    }
}
