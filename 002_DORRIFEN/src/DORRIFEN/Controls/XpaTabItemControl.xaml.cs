/*
 * Tab header bound to an XpaTabItem: assigning XpaTabItemSource moves the PropertyChanged
 * subscription from the old item to the new one and redraws the dirty mark at once. Later changes
 * of the item are queued to the control's dispatcher before the mark is shown or hidden. Clicks on
 * the tab or its close button are only passed on as OnItemSelect and OnDeleteItem with the control
 * as sender, and the owner applies the highlight through IsSelected.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DORRIFEN.Controls.DataModel;

namespace DORRIFEN.Controls
{
    /// <summary>
    /// One tab of the XpaTabControl: the file's name, a mark while it has unsaved changes, and a
    /// close button unless the tab may not be closed.
    /// </summary>
    public partial class XpaTabItemControl : UserControl
    {
        private XpaTabItem _xpaTabItemSource;
        private bool _isSelected;

        public event EventHandler OnItemSelect;

        public event EventHandler OnDeleteItem;

        public XpaTabItemControl()
        {
            InitializeComponent();
        }

        public XpaTabItem XpaTabItemSource
        {
            get => _xpaTabItemSource;
            set
            {
                // Without unsubscribing, a replaced item would keep this control referenced
                // through its event and keep queueing redraws.
                if (_xpaTabItemSource != null)
                {
                    _xpaTabItemSource.PropertyChanged -= SourcePropertyChanged;
                }

                _xpaTabItemSource = value;
                if (_xpaTabItemSource != null)
                {
                    _xpaTabItemSource.PropertyChanged += SourcePropertyChanged;
                }

                ShowDirtyMark();
            }
        }

        public string HeaderName
        {
            get => Header.Text;
            set => Header.Text = value;
        }

        public string XpaFileName { get; set; }

        public bool WithoutCloseButton
        {
            // Reports true for Hidden as well as Collapsed, though the setter only ever uses
            // Collapsed.
            get => CloseButton.Visibility != Visibility.Visible;
            set => CloseButton.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
        }

        public int ItemIndex { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                TabBorder.Background = value ? SystemColors.HighlightBrush : Brushes.Transparent;
                Header.Foreground = value ? SystemColors.HighlightTextBrush : SystemColors.ControlTextBrush;
            }
        }

        private void SourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // InvokeAsync queues the redraw on the control's thread, so a change raised from
            // another thread does not touch DirtyMark directly; any property change triggers it,
            // not only IsDirty.
            Dispatcher.InvokeAsync(ShowDirtyMark);
        }

        private void ShowDirtyMark()
        {
            // A null source counts as clean: null == true is false, so the mark collapses.
            DirtyMark.Visibility = _xpaTabItemSource?.IsDirty == true ? Visibility.Visible : Visibility.Collapsed;
        }

        private void TabClicked(object sender, MouseButtonEventArgs e)
        {
            OnItemSelect?.Invoke(this, e);
        }

        private void CloseClicked(object sender, RoutedEventArgs e)
        {
            OnDeleteItem?.Invoke(this, e);
        }
    }
}
