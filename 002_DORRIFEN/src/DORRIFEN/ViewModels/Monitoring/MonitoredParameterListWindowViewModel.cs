/*
 * Backs a window that lists monitored parameters. It exposes a MonitoringModel through the Model
 * property and two lazily created commands. One command removes the clicked parameter from that
 * model's list. The other closes the window that the view passes in as the command parameter.
 */
using DORRIFEN.Models.Monitoring;
using Prism.Commands;
using System.Windows;

namespace DORRIFEN.ViewModels.Monitoring
{
    /// <summary>
    /// VIewModel for the monitored parameter list window
    /// </summary>
    public class MonitoredParameterListWindowViewModel : BaseViewModel
    {
        private MonitoringModel _monitoringModel;

        #region Commands

        #region RemoveParameterFromMonitorCommand

        private DelegateCommand<object> _removeParameterFromMonitorCommand;

        /// <summary>
        /// The command is built on the first read and cached in the field, so later reads return
        /// the same instance.
        /// </summary>
        public DelegateCommand<object> RemoveParameterFromMonitorCommand =>
            _removeParameterFromMonitorCommand ??
            (_removeParameterFromMonitorCommand = new DelegateCommand<object>(RemoveParameterFromMonitor));

        #endregion

        #region CloseWindow

        private DelegateCommand<object> _closeWindowCommand;

        public DelegateCommand<object> CloseWindowCommand =>
            _closeWindowCommand ?? (_closeWindowCommand = new DelegateCommand<object>(CloseWindow));

        #endregion

        #endregion

        /// <summary>
        /// Monitoring models
        /// </summary>
        public MonitoringModel Model
        {
            get => _monitoringModel;
            set => SetProperty(ref _monitoringModel, value);
        }

        /// <summary>
        ///Remove parameter from monitor
        /// </summary>
        /// <param name="sender"></param>
        private void RemoveParameterFromMonitor(object sender)
        {
            // A command parameter that is not a MonitoredParameter, including null, is ignored. A
            // matching parameter needs Model to be set already, because it is dereferenced without
            // a check.
            if (sender is MonitoredParameter monitoredParameter)
            {
                Model.RemoveParameterFromMonitoredParameterList(monitoredParameter);
            }
        }

        /// <summary>
        /// Close the window
        /// </summary>
        /// <param name="o"></param>
        public virtual void CloseWindow(object o)
        {
            // Only a Window passed as the command parameter is closed; any other value does
            // nothing.
            if (o is Window window)
            {
                window.Close();
            }
        }
    }
}
