/*
 * Backs an access-log view with two observable lists, one of access entries and one of change
 * entries, each wrapped in a ListCollectionView that the view can sort, filter or group. It also
 * holds settable commands for session selection, link clicks and a resolve button, plus flags for
 * grouping and enabling. Entries are added to the observable lists, and the views follow those
 * changes because the wrapped collections report them.
 */
namespace DORRIFEN.Models.AccessLog
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Documents;
    using DORRIFEN.Controls.DataModel.Text;
    using DORRIFEN.Data;
    using DORRIFEN.ViewModels;
    using Prism.Commands;
    using Prism.Events;
    using Jalvetia.Econ.Core.Utilities;


    public class AccessLogDataContext : ViewModels.BaseViewModel
    {
        #region Fields

        private bool _accessLogEnabled;
        private bool _accessLogGrp;
        private bool _changeLogGrp;
        private DelegateCommand<EventArgs<Hyperlink>> _linkClickedCommand;
        private DelegateCommand<object> _onBtnResolveCommand;
        private DelegateCommand<EventArgs<IList>> _sessionSelectionChangedCommand;

        #endregion

        #region Constructor

        public AccessLogDataContext()
        {
            // Property initializers run before this body, so both collections already exist here.
            // Each view keeps the instance passed now, so later assigning a new collection to
            // AccessLogData or ChangeLogData leaves the view showing the old one.
            AccessLogCollection = new ListCollectionView(AccessLogData);
            ChangeLogCollection = new ListCollectionView(ChangeLogData);
            // The field starts false, so this assignment changes it and raises the notification;
            // the access log starts enabled.
            AccessLogEnabled = true;

        }

        #endregion

        #region Properties

        public AccessLogTextContext AccessLogTextContext { get; set; }

        public ListCollectionView AccessLogCollection { get; set; }

        public ListCollectionView ChangeLogCollection { get; set; }

        public ObservableCollection<AccessLogData> AccessLogData { get; set; } = new ObservableCollection<AccessLogData>();

        public ObservableCollection<ChangeLogData> ChangeLogData { get; set; } = new ObservableCollection<ChangeLogData>();

        public DelegateCommand<EventArgs<IList>> SessionSelectionChangedCommand
        {
            get => _sessionSelectionChangedCommand;
            // SetProperty comes from the base view model; the commands are assigned from outside
            // after construction and stay null until then.
            set => SetProperty(ref _sessionSelectionChangedCommand, value);
        }

        public DelegateCommand<EventArgs<Hyperlink>> LinkClickedCommand
        {
            get => _linkClickedCommand;
            set => SetProperty(ref _linkClickedCommand, value);
        }

        public DelegateCommand<object> OnBtnResolveCommand
        {
            get => _onBtnResolveCommand;
            set => SetProperty(ref _onBtnResolveCommand, value);
        }

        public bool AccessLogGrp
        {
            get => _accessLogGrp;
            set
            {
                if (_accessLogGrp != value)
                {
                    _accessLogGrp = value;
                }

                // This notification is raised even when the value is unchanged, so every
                // assignment notifies bound views.
                RaisePropertyChanged(nameof(AccessLogGrp));
            }
        }

        /// <summary>
        /// This follows the same always-notify pattern as AccessLogGrp, and so does
        /// AccessLogEnabled below.
        /// </summary>
        public bool ChangeLogGrp
        {
            get => _changeLogGrp;
            set
            {
                if (_changeLogGrp != value)
                {
                    _changeLogGrp = value;
                }

                RaisePropertyChanged(nameof(ChangeLogGrp));
            }
        }

        public bool AccessLogEnabled
        {
            get => _accessLogEnabled;
            set
            {
                if (_accessLogEnabled != value)
                {
                    
                    _accessLogEnabled = value;

                }

                RaisePropertyChanged(nameof(AccessLogEnabled));
            }
        }

        #endregion

    }
}
