/*
 * Holds the splash screen's display values, filled once in the constructor from application-wide
 * sources. These are the application title, a version line built from the localized version label
 * and the simple version info, and flags for developer cloud mode and test builds. Each property
 * raises a change notification when set.
 */
using Jalvetia.Econ.Resource.Localization;
using DORRIFEN.Data;

namespace DORRIFEN.ViewModels.SplashScreen
{
    public class EconSplashScreenViewModel : BaseViewModel
    {
        /// <summary>
        /// The constructor replaces the "title" default with App.Title.
        /// </summary>
        private string _title = "title";
        private string _applInfo;
        private string _version;
        private bool _isFactory;
        private bool _isTestVersion;

        public EconSplashScreenViewModel()
        {
            Title = App.Title;
            Version = AppResources.Txt_Version + " " + EconEnvironment.GetVersionsInfoSimple;
            IsFactory = EconConditional.IsCloudModeDeveloper;
            IsTestVersion = EconEnvironment.IsTestVersion;
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string ApplInfo
        {
            get => _applInfo;
            set => SetProperty(ref _applInfo, value);
        }

        public string Version
        {
            get => _version;
            set => SetProperty(ref _version, value);
        }

        public bool IsFactory
        {
            get => _isFactory;
            set => SetProperty(ref _isFactory, value);
        }

        public bool IsTestVersion
        {
            get => _isTestVersion;
            set => SetProperty(ref _isTestVersion, value);
        }
    }
}
