/*** Using Directives ***********************************************************/
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using DORRIFEN.Dialogs.ProgressDialog;

namespace DORRIFEN.Dialogs
{
    /// <summary>
    /// Interaction logic for Progress.xaml
    /// </summary>
    public partial class Progress
    {
        #region Constants

        private const int GWL_STYLE = -16; //Win32 index of the window style
        private const int WS_SYSMENU = 0x80000; //Win32 style flag for the system menu

        #endregion

        #region Impoted DLL Members

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        #endregion

        #region Dependeny Properties
        /// <summary>
        /// LinearHorizontal is the default. WPF does not call the change callback for the default
        /// value itself, so the bars' visibility changes only when ProgressType is set to a
        /// different value.
        /// </summary>
        public static readonly DependencyProperty ProgressTypeProperty = DependencyProperty.Register(
            "ProgressType", typeof (ProgressType), typeof (Progress), 
            new PropertyMetadata(ProgressDialog.ProgressType.LinearHorizontal, ProgressTypePropertyChanged));

        #endregion

        #region Properties
        public ProgressType ProgressType
        {
            get { return (ProgressType) GetValue(ProgressTypeProperty); }
            set { SetValue(ProgressTypeProperty, value); }
        }

        /// <summary>
        /// Write-only. The value goes to both bars and switches both to determinate mode, so
        /// whichever bar is visible shows the same progress.
        /// </summary>
        public double CurentProgress
        {
            set
            {
                BarHorizontal.Value = value;
                BarHorizontal.IsIndeterminate = false;

                BarCircle.Value = value;
                BarCircle.IsIndeterminate = false;
            }
        }

        /// <summary>
        /// Write-only; applies the flag to both bars. A later write to CurentProgress sets both
        /// back to determinate.
        /// </summary>
        public bool IsIndeterminate
        {
            set
            {
                BarHorizontal.IsIndeterminate = value;
                BarCircle.IsIndeterminate = value;
            }

        }
        #endregion

        #region DP Implementation

        /// <summary>
        /// Static callback where owner is the Progress instance whose property changed. Circle
        /// shows only the circular bar and LinearHorizontal shows only the horizontal one; any
        /// other ProgressType value leaves both visibilities as they were.
        /// </summary>
        private static void ProgressTypePropertyChanged(DependencyObject owner,
            DependencyPropertyChangedEventArgs e)
        {
            var progress = (owner as Progress);

            if ((ProgressType) e.NewValue == ProgressDialog.ProgressType.Circle)
            {
                progress.BarCircle.Visibility = Visibility.Visible;
                progress.BarHorizontal.Visibility = Visibility.Collapsed;
            }
            else
            {
                if ((ProgressType) e.NewValue == ProgressDialog.ProgressType.LinearHorizontal)
                {
                    progress.BarHorizontal.Visibility = Visibility.Visible;
                    progress.BarCircle.Visibility = Visibility.Collapsed;
                }
            }
        }
        #endregion

        #region Constructor
        public Progress()
        {
            InitializeComponent();
            // The native window handle is read through WindowInteropHelper, so the style change is
            // done in the Loaded handler, after the window has been created, rather than in the
            // constructor.
            Loaded += WindowLoaded;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            var hwnd = new WindowInteropHelper(this).Handle;
            // Clears only the WS_SYSMENU bit of the current style, which removes the title-bar
            // system menu and its close button. For example, a style of 0x16CF0000 becomes
            // 0x16C70000.
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
        }
        #endregion
    }
}
