/*
 * Shows a remote display simulator in its own window and mirrors the model's image and size to the
 * view. The window is created in the constructor but only shown by ShowDisplaySimulatorWindow,
 * which sets the static IsShown flag. Its Loaded event obtains the native window and module
 * handles, initializes the simulator with them and starts capturing. CloseWindow reverses these
 * steps: it stops capturing, closes and releases the window, then detaches from and disposes the
 * model. After closing, the instance cannot show its window again.
 */
using DORRIFEN.Models.RemoteDisplay;
using Prism.Commands;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Jalvetia.Econ.Core.Utilities.Logging;

namespace DORRIFEN.ViewModels.RemoteDisplay
{
    public class RemoteDisplayViewModel : BaseViewModel
    {
        DisplaySimulatorWindow _displaySimulatorWindow;

        /// <summary>
        /// Places the window 10 units right of and below the given position; for example, Left 100
        /// becomes 110.
        /// </summary>
        private const int _displaySimulatorWindowPositionOffset = 10;
       
        /// <summary>
        /// Static, so this flag is shared by every instance; it gates both the start in Loaded and
        /// the work in CloseWindow.
        /// </summary>
        public static bool IsShown { get; set; }

        public RemoteDisplayModel Model { get; private set; }

        public RemoteDisplayViewModel(Main.MainWindowViewModel mainWindowViewModel)
        {
            Model = new RemoteDisplayModel(mainWindowViewModel.NetTopoDevices);
            Model.PropertyChanged += OnModelPropertyChanged;

            DisplayWidth = Model.DisplaySimulatorWidth;
            DisplayHeight = Model.DisplaySimulatorHeight;

            _displaySimulatorWindow = new DisplaySimulatorWindow();
            // The window is sized from the initial display size plus 2 in each direction; later
            // scaling changes do not resize it.
            _displaySimulatorWindow.Width = _displayWidth + 2;
            _displaySimulatorWindow.Height = _displayHeight + 2;
            _displaySimulatorWindow.Loaded += DisplaySimulatorWindow_Loaded;
        }

        /// <summary>
        /// Maps the model's property names to this view model's names, so bindings on
        /// DisplayContent, DisplayWidth and DisplayHeight follow the model.
        /// </summary>
        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(RemoteDisplayModel.DisplaySimulatorContent))
            {
                RaisePropertyChanged(nameof(DisplayContent));
            }
            else if (e.PropertyName == nameof(RemoteDisplayModel.DisplaySimulatorWidth))
            {
                RaisePropertyChanged(nameof(DisplayWidth));
            }
            else if (e.PropertyName == nameof(RemoteDisplayModel.DisplaySimulatorHeight))
            {
                RaisePropertyChanged(nameof(DisplayHeight));
            }
        }

        public double WindowPositionLeft
        {
            set => _displaySimulatorWindow.Left = value + _displaySimulatorWindowPositionOffset;
        }

        public double WindowPositionTop
        {
            set => _displaySimulatorWindow.Top = value + _displaySimulatorWindowPositionOffset;
        }

        public BitmapImage DisplayContent
        {
            get => Model.DisplaySimulatorContent;
        }

        private double _displayWidth;
        public double DisplayWidth
        {
            get => _displayWidth;

            set
            {
                _displayWidth = value;
                RaisePropertyChanged(nameof(DisplayWidth));
            }
        }

        private double _displayHeight;
        public double DisplayHeight
        {
            get => _displayHeight;

            set
            {
                _displayHeight = value;
                RaisePropertyChanged(nameof(DisplayHeight));
            }
        }

        public Window ShowDisplaySimulatorWindow(Window window)
        {
            IsShown = true;

            // Returns null when there is no owner, or when the window was already released by
            // CloseWindow; IsShown is set to true even then.
            if (window != null && _displaySimulatorWindow != null)
            {
                _displaySimulatorWindow.Owner = window;
                _displaySimulatorWindow.Show();
                return _displaySimulatorWindow;
            }

            return (null);
        }

        private async void DisplaySimulatorWindow_Loaded(object sender, RoutedEventArgs e)
        {
            EconLogger.Log.Trace("Display simulator window loaded.");

            if (IsShown)
            {
                // EnsureHandle creates the native window handle if it does not exist yet, so a
                // valid handle is available to pass to the simulator.
                IntPtr windowHandle = new WindowInteropHelper(Window.GetWindow(_displaySimulatorWindow)).EnsureHandle();
                IntPtr moduleHandle = Marshal.GetHINSTANCE(GetType().Module);

                if ((windowHandle != IntPtr.Zero) && (moduleHandle != IntPtr.Zero))
                {
                    // Capturing starts only if initialization reports success.
                    if (await Model.InitializeDisplaySimulatorAsync(windowHandle, moduleHandle))
                    {
                        await Model.StartDisplaySimulatorCapturingAsync();
                    }
                }
                else
                {
                    EconLogger.Log.Error("No valid handle to start display simulator!");
                }
            }
        }

        DelegateCommand<object> _setScalingFactorCommand;
        public DelegateCommand<object> SetScalingFactorCommand
        {
            get => _setScalingFactorCommand ?? (_setScalingFactorCommand = new DelegateCommand<object>(SetScalingFactor));
        }

        /// <summary>
        /// A string parameter parsed with the invariant culture scales the model size; example:
        /// "1.5" on a width of 320 gives 480. A null, non-string or unparseable parameter, such as
        /// "1,5", uses factor 1 and restores the model size.
        /// </summary>
        protected virtual void SetScalingFactor(object o)
        {
            double scalingFactor = 1;
            string param = o as string;
            if (param != null && double.TryParse(param, NumberStyles.Float, CultureInfo.InvariantCulture, out double f))
            {
                scalingFactor = f;
                
                EconLogger.Log.Trace($"SetScalingFactor {scalingFactor}");
            }

            DisplayWidth = Model.DisplaySimulatorWidth * scalingFactor;
            DisplayHeight = Model.DisplaySimulatorHeight * scalingFactor;
        }

        DelegateCommand<object> _closeWindowCommand;
        public DelegateCommand<object> CloseWindowCommand
        {
            get => _closeWindowCommand ?? (_closeWindowCommand = new DelegateCommand<object>(CloseWindow));
        }

        public virtual async void CloseWindow(object o)
        {
            // IsShown is cleared before the first await, so a second close while the first is
            // still in progress returns at once.
            if (!IsShown)
                return;

            IsShown = false;

            EconLogger.Log.Trace("Close remote display view...");

            Application.Current.MainWindow.Focus();

            // stop simulator
            await Model.StopDisplaySimulatorCapturingAsync();

            if (_displaySimulatorWindow != null)
            {
                // The Loaded handler is detached before closing so a released window no longer
                // refers to this view model.
                _displaySimulatorWindow.Loaded -= DisplaySimulatorWindow_Loaded;
                _displaySimulatorWindow.Close();
                _displaySimulatorWindow = null;
            }
            
            // dispose model
            Model.PropertyChanged -= OnModelPropertyChanged;
            // The model is disposed last, after capturing has stopped and the window is gone.
            Model.Dispose();
        }
    }
}
