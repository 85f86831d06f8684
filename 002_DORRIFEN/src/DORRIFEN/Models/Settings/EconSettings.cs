using Jalvetia.Econ.Core.Logic;
using Jalvetia.Econ.Core.Utilities;
using Jalvetia.Econ.Core.Utilities.Logging;
using GalviTix.CanOpen;
using DORRIFEN.DataTypes.Enums;
using DORRIFEN.Logic;
using DORRIFEN.Logic.Branded;
using Jalvetia.Drarodex.Output;
using Prism.Events;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using BackAngleType = DORRIFEN.DataTypes.Enums.BackAngleType;

namespace DORRIFEN.Models.Settings
{
    /// <summary>
    /// Holds the application settings. Several setters also push their value into static or global
    /// state through OnPropertyChanged, so the order in which they are assigned matters.
    /// </summary>
    public class EconSettings : INotifyPropertyChanged
    {
        #region Fields

        private readonly IEventAggregator _eventAggregator;
        private readonly IBrandAccessLevelService _brandAccessLevelService;
        private int _canChannel;
        private CanDriverApi _configType;
        private bool _allLevelsVisible;
        private bool _enableWebUpdateCheck;
        private bool _enableTargetUpdateCheck;
        private bool _enableSystemClockSync;
        private bool _enablePatchMode;
        private string _webUpdateUri;
        private string _q3DcHost;
        private string _ecsHost;
        private string _remoteChannel;
        private bool _disclaimerConfirmed;
        private ELanguage _currentLanguage;
        private ObservableCollection<ELanguage> _xpaLanguages;
        private BackAngleType _backAngleConfiguration;
        private string _myEvvodorCloudService;
        private string _myEvvodorAuthorityService;
        private int _maxEsmPages;

        #endregion

        #region Public Events

        /// <summary>
        ///     Occurs when property is changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="EconSettings" /> class.
        /// </summary>
        public EconSettings()
        {
            // The backing fields are set directly here. This bypasses OnPropertyChanged, so
            // ApplicationStettingsProvider is not told about the default connection type.
            _canChannel = 105;
            _configType = CanDriverApi.CsVCI2_1;
            EnableWebUpdateCheck = true;
            EnableTargetUpdateCheck = true;
            XpaLanguages = new ObservableCollection<ELanguage>();
            // Starts as empty rather than null, so bindings and Copy get a string.
            RemoteChannel = string.Empty;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="EconSettings" /> class.
        /// </summary>
        /// <param name="eventAggregator"></param>
        /// <param name="brandAccessLevelService"></param>
        public EconSettings(IEventAggregator eventAggregator, IBrandAccessLevelService brandAccessLevelService) : this()
        {
            // _brandAccessLevelService is only set by this constructor. With the parameterless
            // constructor, AccessLevel and MaxAccessLevel throw when used.
            _brandAccessLevelService = brandAccessLevelService;
            _eventAggregator = eventAggregator;
            // The subscription ties this instance to the aggregator. Access level changes from
            // elsewhere refresh the bound AccessLevel and MaxAccessLevel.
            _eventAggregator.GetEvent<DataTypes.Events.AccessLevelChangedEvent>()
                .Subscribe(BrandingInfoAccessLevelChanged);
        }

        /// <summary>
        /// The branding info access level changed.
        /// </summary>
        /// <param name="accessLevelChangedEventArgs">
        /// The access level changed event args.
        /// </param>
        private void BrandingInfoAccessLevelChanged(DataTypes.Events.AccessLevelChangedEventArgs accessLevelChangedEventArgs)
        {
            // The values from the event are only logged. The new levels are read from the service
            // instead.
            EconLogger.Log.Trace(string.Format("AccessLevel: {0}, MaxAccessLevel: {1}", accessLevelChangedEventArgs.AccessLevel, accessLevelChangedEventArgs.MaxAccessLevel));

            // Assigning the service's own value back to itself does not write anything, but it
            // still raises PropertyChanged for the binding.
            this.AccessLevel = _brandAccessLevelService.CurrentAccessLevel;
            this.MaxAccessLevel = _brandAccessLevelService.CurrentMaxAccessLevel;
        }

        /// <summary>
        /// The copy.
        /// </summary>
        /// <param name="copy">
        /// The copy.
        /// </param>
        public void Copy(EconSettings copy)
        {
            // The assignments go through the setters so that every side effect runs again,
            // including the connection type, the global language and the parameter visibility.
            CanChannel = copy.CanChannel;
            ConfigType = copy.ConfigType;
            CurrentLanguage = copy.CurrentLanguage;
            // The collection reference is shared, not copied. After this call, both settings
            // objects edit the same list.
            XpaLanguages = copy.XpaLanguages;
            AllLevelsVisible = copy.AllLevelsVisible;
            // Some values are read from the other object's fields directly; this yields the same
            // values as its getters.
            EnableWebUpdateCheck = copy._enableWebUpdateCheck;
            EnableTargetUpdateCheck = copy._enableTargetUpdateCheck;
            EnableSystemClockSync = copy._enableSystemClockSync;
            EnablePatchMode = copy._enablePatchMode;
            WebUpdateUri = copy._webUpdateUri;
            Q3DCHost = copy._q3DcHost;
            EcsHost = copy._ecsHost;
            RemoteChannel = copy.RemoteChannel;
            DisclaimerConfirmed = copy.DisclaimerConfirmed;
            BackAngleConfiguration = copy.BackAngleConfiguration;
            MyEvvodorAuthorityService = copy.MyEvvodorAuthorityService;
            // Access levels and MaxEsmPages are not copied.
            MyEvvodorCloudService = copy.MyEvvodorCloudService;
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets CurrentLanguage
        /// </summary>
        public ELanguage CurrentLanguage
        {
            get { return this._currentLanguage; }
            set
            {
                // Only a real change runs the global language update and the refresh of every
                // binding. Setting the same language again does nothing.
                if (this._currentLanguage != value)
                {
                    this._currentLanguage = value;
                    this.OnPropertyChanged("CurrentLanguage");
                    // The Is* flags depend on CurrentLanguage, so they are raised again here for
                    // the menu checkmarks.
                    this.RefreshLanguageCheckmarks();
                    EconLogger.Log.Trace("Current Language changed: " + this._currentLanguage);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether is english.
        /// </summary>
        public bool IsEnglish
        {
            get
            {
                return this.CurrentLanguage == ELanguage.EE_LANGUAGE_ENGLISH;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is deutsch.
        /// </summary>
        public bool IsDeutsch
        {
            get
            {
                return this.CurrentLanguage == ELanguage.EE_LANGUAGE_DEUTSCH;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is italiano.
        /// </summary>
        public bool IsItaliano
        {
            get
            {
                return this.CurrentLanguage == ELanguage.EE_LANGUAGE_ITALIANO;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is francais.
        /// </summary>
        public bool IsFrancais
        {
            get
            {
                return this.CurrentLanguage == ELanguage.EE_LANGUAGE_FRANCAIS;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is espanol.
        /// </summary>
        public bool IsEspanol
        {
            get
            {
                return this.CurrentLanguage == ELanguage.EE_LANGUAGE_ESPANOL;
            }
        }


        /// <summary>
        /// The refresh language checkmarks.
        /// </summary>
        public void RefreshLanguageCheckmarks()
        {
            this.OnPropertyChanged("IsEnglish");
            this.OnPropertyChanged("IsDeutsch");
            this.OnPropertyChanged("IsItaliano");
            this.OnPropertyChanged("IsFrancais");
            this.OnPropertyChanged("IsEspanol");
        }

        /// <summary>
        ///     Gets or sets XpaLanguages
        /// </summary>
        public ObservableCollection<ELanguage> XpaLanguages
        {
            get { return this._xpaLanguages; }
            set
            {
                this._xpaLanguages = value;
                this.OnPropertyChanged("XpaLanguages");
                // string.Join throws if the value is null, so assigning null fails here after the
                // property has already been stored and announced.
                EconLogger.Log.Trace("Additional XPA Languages changed: " + string.Join(",", _xpaLanguages));
            }
        }

        /// <summary>
        ///     Gets or sets AllLevelsVisible
        /// </summary>
        public bool AllLevelsVisible
        {
            get { return this._allLevelsVisible; }
            set
            {
                this._allLevelsVisible = value;
                // This is mirrored into a static flag, so it affects every user of
                // ParameterVisibilityHandler, not just this instance.
                ParameterVisibilityHandler.SetVisibilityOptionInactive = value;
                this.OnPropertyChanged("AllLevelsVisible");
                EconLogger.Log.Trace(string.Format("Show all parameters changed: {0}", this._allLevelsVisible));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether EnableWebUpdateCheck
        /// </summary>
        public bool EnableWebUpdateCheck
        {
            get
            {
                return this._enableWebUpdateCheck; 
            }
            set
            {
                this._enableWebUpdateCheck = value;
                this.OnPropertyChanged("EnableWebUpdateCheck");
                EconLogger.Log.Trace(string.Format("Enable WebUpdateCheck changed: {0}",
                    this._enableWebUpdateCheck));
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether EnableTargetUpdateCheck
        /// </summary>
        public bool EnableTargetUpdateCheck
        {
            get { return this._enableTargetUpdateCheck; }
            set
            {
                this._enableTargetUpdateCheck = value;
                this.OnPropertyChanged("EnableTargetUpdateCheck");
                EconLogger.Log.Trace(string.Format("Enable TargetUpdateCheck changed: {0}",
                    this._enableTargetUpdateCheck));
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating EnableSystemClockSync
        /// </summary>
        public bool EnableSystemClockSync
        {
            get { return this._enableSystemClockSync; }
            set
            {
                this._enableSystemClockSync = value;
                this.OnPropertyChanged("EnableSystemClockSync");
                EconLogger.Log.Trace(string.Format("Enable SystemClockSync changed: {0}",
                    this._enableSystemClockSync));
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether EnablePatchMode
        /// </summary>
        public bool EnablePatchMode
        {
            get { return this._enablePatchMode; }
            set
            {
                this._enablePatchMode = value;
                this.OnPropertyChanged("EnablePatchMode");
                EconLogger.Log.Trace(string.Format("Enable PatchMode changed: {0}",
                    this._enablePatchMode));
            }
        }

        /// <summary>
        ///     Gets or sets ConfigType
        /// </summary>
        public CanDriverApi ConfigType
        {
            get { return _configType; }
            set
            {
                // There is no equality check. Every assignment pushes the type to
                // ApplicationStettingsProvider again through OnPropertyChanged.
                _configType = value;
                OnPropertyChanged("ConfigType");
            }
        }

        /// <summary>
        ///     Gets or sets CanChannel
        /// </summary>
        public int CanChannel
        {
            get { return _canChannel; }
            set
            {
                _canChannel = value;
                OnPropertyChanged("CanChannel");
            }
        }

        /// <summary>
        ///     Gets or sets the WebUpdateUri
        /// </summary>
        public string WebUpdateUri
        {
            get { return _webUpdateUri; }
            set
            {
                _webUpdateUri = value;
                OnPropertyChanged("WebUpdateUri");
            }
        }

        /// <summary>
        ///     Gets or sets the Q3DCHost
        /// </summary>
        public string Q3DCHost
        {
            get { return _q3DcHost; }
            set
            {
                _q3DcHost = value;
                OnPropertyChanged("Q3DCHost");
            }
        }

        /// <summary>
        ///     Gets or sets the ECSHost
        /// </summary>
        public string EcsHost
        {
            get { return _ecsHost; }
            set
            {
                _ecsHost = value;
                OnPropertyChanged("EcsHost");
            }
        }

        /// <summary>
        ///     Gets or sets the RemoteChannel
        /// </summary>
        public string RemoteChannel
        {
            get { return _remoteChannel; }
            set
            {
                _remoteChannel = value;
                OnPropertyChanged("RemoteChannel");
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the Disclaimer confirmed
        /// </summary>
        public bool DisclaimerConfirmed
        {
            get { return _disclaimerConfirmed; }
            set
            {
                _disclaimerConfirmed = value;
                OnPropertyChanged("DisclaimerConfirmed");
            }
        }

        /// <summary>
        ///     Gets or sets the back angle configuration
        /// </summary>
        public BackAngleType BackAngleConfiguration
        {
            get { return _backAngleConfiguration; }
            set
            {
                _backAngleConfiguration = value;
                OnPropertyChanged("BackAngleConfiguration");
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating the myEvvodor Authority service
        /// </summary>
        public string MyEvvodorAuthorityService
        {
            get { return _myEvvodorAuthorityService; }
            set
            {
                _myEvvodorAuthorityService = value;
                OnPropertyChanged("MyEvvodorAuthorityService");
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating the myEvvodor Cloud service
        /// </summary>
        public string MyEvvodorCloudService
        {
            get { return _myEvvodorCloudService; }
            set
            {
                _myEvvodorCloudService = value;
                OnPropertyChanged("MyEvvodorCloudService");
            }
        }

        public int MaxEsmPages 
        { 
            get => _maxEsmPages;
            set
            {
                _maxEsmPages = value;
                OnPropertyChanged(nameof(MaxEsmPages));
            } 
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Certain property names first push their value into global state, then listeners are
            // notified. Names not listed here only notify.
            switch (propertyName)
            {
                case nameof(ConfigType):
                    ApplicationStettingsProvider.SetConnectingType(ConfigType);
                    break;
                case nameof(BackAngleConfiguration):
                    // Only the Legacy back angle disables back angle patching. Every other
                    // BackAngleType enables it.
                    ParameterPatching.DisableBackAngle = BackAngleConfiguration == BackAngleType.Legacy;
                    break;
                case nameof(CurrentLanguage):
                    ProtoApplicationContext.CurrentLanguage = CurrentLanguage;
                    ApplicationStettingsProvider.SetCurrentGuiLanguage(CurrentLanguage);
                    // The open files and the online-system tab take the new language. A copy read
                    // from the settings file has no aggregator and tells nobody.
                    _eventAggregator?.GetEvent<DataTypes.Events.LanguageChangedEvent>().Publish(new DataTypes.Events.LanguageChangedEventArgs { Language = CurrentLanguage });
                    // A null property name tells WPF that every property changed, so all bindings
                    // re-read the newly localized text.
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
                    break;
            }

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Gets the current access level
        /// </summary>
        [XmlIgnore]
        public EAccessLevel AccessLevel
        {
            get
            {
                return this._brandAccessLevelService.CurrentAccessLevel;
            }

            set
            {
                // The value is written to the service only on a real change. The notification is
                // raised either way.
                if (this._brandAccessLevelService.CurrentAccessLevel != value)
                {
                    this._brandAccessLevelService.CurrentAccessLevel = value;
                }

                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the current maximum access level
        /// </summary>
        [XmlIgnore]
        public EAccessLevel MaxAccessLevel
        {
            get
            {
                return this._brandAccessLevelService.CurrentMaxAccessLevel;
            }

            set
            {
                if (this._brandAccessLevelService.CurrentMaxAccessLevel != value)
                {
                    this._brandAccessLevelService.CurrentMaxAccessLevel = value;
                }

                this.OnPropertyChanged();
            }
        }
    }
}
