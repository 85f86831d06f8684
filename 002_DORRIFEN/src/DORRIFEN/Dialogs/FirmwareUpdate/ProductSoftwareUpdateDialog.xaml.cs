/*
 * A dialog that writes the seat presets binary file to a connected device, shows write progress
 * and closes itself when an access level change message arrives. When the window loads, it removes
 * the title bar system menu and subscribes to the global message distributer; unloading removes
 * that subscription. Clicking execute disables the button and starts WriteSeatPresets. That method
 * marks the programmer state machine as needing a power cycle, reads the target path from the
 * device, writes the file with DisplayProgress as the progress callback, and then colours the exit
 * button by the result.
 */
using System;
using System.Windows;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using DORRIFEN.Logic;
using Jalvetia.Econ.Resource.Localization;
using System.Windows.Interop;
using System.Windows.Media;
using MessageHandler;
using MessageHandler.Interface;
using Jalvetia.Econ.Core;

namespace DORRIFEN.Dialogs.FirmwareUpdate
{
    public partial class SeatPresetsUpdateDialog : Window, IReceiveMessage
    {
        #region IMessagereceiverMethods
        /// <summary>
        /// The check runs through Dispatcher.InvokeAsync, so Close runs on the window's UI thread
        /// whichever thread delivers the message; the window closes only when both the type and the
        /// text match.
        /// </summary>
        public void GetMessage(MessageHandler.MessageProvider messageProvider)
        {
            Dispatcher.InvokeAsync(() =>
            {
                if (messageProvider.Type == MessageType.ACCESSLEVEL_CHANGED && messageProvider.Text.Equals(StandardisedMessages.ACCESSLEVEL_CHANGED))
                {
                    Close();
                }
            });
        }
        #endregion

        #region DLLIMports
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// These are the window style index and the system menu style bit that WindowLoaded clears.
        /// </summary>
        private const int GwlStyle = -16;
        private const int WsSysmenu = 0x80000;
        #endregion

        #region properties
        public ProgrammerStateMachineHandler ProgrammersAccess
        {
            private get;
            set;
        }
        public GobexHandler X1Access
        {
            private get;
            set;
        }
        #endregion

        public SeatPresetsUpdateDialog()
        {
            InitializeComponent();
        }

        #region methods

        private async void WriteSeatPresets()
        {
            if (ProgrammersAccess != null)
            {
                // The power cycle requirement is entered before anything is written, so it stays
                // set even when the write later fails.
                ProgrammersAccess.ProgrammersStateMachine.EnterStatePowerCycleRequired(true);
            }

            string targetPath = null;
            bool result;
            // Any exception here, including one from a null X1Access, is logged as a debug message
            // and counted as a failed write.
            try
            {
                targetPath = await X1Access.ReadGobexStringAsync(0x81E2000C);
                byte[] presetBytes = File.ReadAllBytes(EconEnvironment.EconSeatPresetsBinFilePath);

                result = await X1Access.WriteFileAsync(targetPath, presetBytes, DisplayProgress);
            }
            catch (Exception ex)
            {
                EconEnvironment.EconMessage(MessageType.DEBUG_MESSAGE, ex.Message);
                result = false;
            }
            
            // The bar is set to 100 on success and on failure, so it never stays part-filled.
            DisplayProgress(this, 100);
            // The exit button becomes usable only once the write has finished.
            ExitButton.IsEnabled = true;
            if (result)
            {
                ExitButton.Content = AppResources.Btn_Close;
                ExitButton.Background = Brushes.Green;
                UpdateProgressBar.Foreground = Brushes.Green;
                UpdateText.Content = AppResources.Txt_Done;
            }
            else
            {
                EconEnvironment.EconMessage(MessageType.ERROR, AppResources.FwUpdate_presets_update_failed);
                EconEnvironment.EconMessage(MessageType.DEBUG_MESSAGE, "Write File to target failed: " + targetPath);
                ExitButton.Content = AppResources.Btn_Close;
                ExitButton.Background = Brushes.Red;
            }
        }

        #endregion

        #region eventhandler
        
        void WindowLoaded(object sender, RoutedEventArgs e)
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            // Reads the current style, clears only the system menu bit and writes the style back,
            // which removes the close box from the title bar.
            SetWindowLong(hwnd, GwlStyle, GetWindowLong(hwnd, GwlStyle) & ~WsSysmenu);
            if (App.GlobalMessageDistributer != null)
            {
                App.GlobalMessageDistributer.AddSubscription(this, new MessageHandler.MessageTypeFilter(new MessageType[] { MessageType.ACCESSLEVEL_CHANGED }));
            }
        }

        void WindowUnloaded(object sender, RoutedEventArgs e)
        {
            if (App.GlobalMessageDistributer != null)
            {
                // Removing the subscription stops the distributer from sending messages to a
                // window that is no longer shown.
                App.GlobalMessageDistributer.DeleteSubscription(this);
            }
        }

        private void DoUpdateSeatPresets(object sender, RoutedEventArgs e)
        {
            // Disabling the button first stops a second click from starting a second write while
            // the first is still running.
            ExecuteButton.IsEnabled = false;
            WriteSeatPresets();
        }

        private void DisplayProgress(object sender, int progress)
        {
            // Dispatcher.Invoke lets the write call this from any thread and blocks that caller
            // until the bar shows the new value.
            UpdateProgressBar.Dispatcher.Invoke(() => UpdateProgressBar.Value = progress);            
        }

        private void DoShowReleaseNotes(object sender, RoutedEventArgs e)
        {
            if (File.Exists(EconEnvironment.EconSeatPresetsPdfFilePath))
            {
                // The path becomes a file URI opened through the shell, so the system's default
                // viewer shows it; nothing happens if the file is missing.
                Process.Start(new ProcessStartInfo(new Uri(EconEnvironment.EconSeatPresetsPdfFilePath).ToString()) { UseShellExecute = true });
            }
        }
        #endregion
    }
}
