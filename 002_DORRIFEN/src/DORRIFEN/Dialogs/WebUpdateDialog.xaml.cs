/*
 * Window built around a WebUpdatePresenter. Its buttons start a version check, start the updater,
 * close the window, or open release notes, and the presenter's data context feeds the bindings.
 * The presenter reports back through two events. A finished download relabels the cancel button
 * with the localized done text and a positive gradient brush. A terminate request stores a flag
 * taken from the event and closes the window. DoTerminateApplication exposes that flag after the
 * window has closed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Jalvetia.Econ.Resource.Localization;
using DORRIFEN.Logic;

namespace DORRIFEN.Dialogs
{
    public partial class WebUpdateDialog : IDisposable
    {
        #region Data Members 

        private readonly WebUpdatePresenter _webUpdatePresenter;
        private bool _terminateApplication;
        #endregion
        public bool DoTerminateApplication => _terminateApplication;



        #region Constructor
        public WebUpdateDialog()
        {
            InitializeComponent();
            _webUpdatePresenter = new WebUpdatePresenter(true);
            _webUpdatePresenter.OnTerminateApplication += TerminateApplication;
            _webUpdatePresenter.OnDownloadFinished += OnDownloadFinished;
            DataContext = _webUpdatePresenter.DataContext;
        }
        #endregion

        #region Events
    		
        void TerminateApplication(object sender, EventArgs e)
        {
            // The presenter passes its terminate decision as the event sender, so the sender must
            // be a boxed bool or this cast throws.
            _terminateApplication = (bool) sender;
            Close();
        } 
       
        private void OnUpdate(object sender, RoutedEventArgs e)
        {
            _webUpdatePresenter.StartWebUpdater();
        }

        /// <summary>
        /// Closing through this handler disposes the presenter first; closing through
        /// TerminateApplication does not.
        /// </summary>
        private void OnClose(object sender, RoutedEventArgs e)
        {
            _webUpdatePresenter.Dispose();
            Close();
        }

        private void OnCheckVersion(object sender, RoutedEventArgs e)
        {
            _webUpdatePresenter.CheckForNewVersion();
        }

        private void OnDownloadFinished(object sender, EventArgs e)
        {
            CancelButton.Content = AppResources.Txt_Done;
            // FindResource throws if no resource named PositiveGradientBrush can be found.
            CancelButton.Background = (LinearGradientBrush)FindResource("PositiveGradientBrush");
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// See base class <see cref="IDisposable.Dispose"/>
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

        #region known by IDispose Id not found

        /// <summary>
        /// One handler serves the release-notes buttons and picks the action by the button's Name.
        /// A sender that is not a Button, or a button with another name, does nothing.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031", Justification = "An exeption is expected.")]
        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;

            if (button == null)
            {
                return;
            }

            if (button.Name.Equals("EconReleaseNotesButton"))
            {
                WebUpdatePresenter.ShowApplicationReleaseNotes();
            }

            if (button.Name.Equals("SeatReleaseNotesButton"))
            {
                WebUpdatePresenter.ShowPresetsReleaseNotes();
            }

            if (button.Name.Equals("FwReleaseNotesButton"))
            {
                WebUpdatePresenter.ShowFirmwareReleaseNotes();

            }
        }
        #endregion


    }
}
