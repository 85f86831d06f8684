using Prism.Mvvm;

using DORRIFEN.Models.Features.Seat;

namespace DORRIFEN.Models.Features.MainWindow
{
    /// <summary>FeatureComponentsAvailability set from brand feature file. false- feature page hidden/disabled. true- Feature component available</summary>
    public class FeatureComponentsAvailability : BindableBase, IFeatureComponents, ISeatFeatureComponents
    {
        #region Private Fields
        /// <summary>
        /// All switches start true, so a brand file only needs to list what it turns off.
        /// </summary>
        private bool _AccessAndChangeLog = true;
        private bool _actuators = true;
        private bool _angleRestrictions = true;
        private bool _BatteryStatistics = true;
        private bool _BthConnect = true;
        private bool _CanConnect = true;
        private bool _Chat = true;
        /// <summary>
        /// Cloud is the single exception and starts off until a brand enables it.
        /// </summary>
        private bool _CloudOnline = false;
        private bool _combinedFunctions = true;
        private bool _delete = true;
        private bool _ErrorLog = true;
        private bool _fallbackAngleRestrictions = true;
        private bool _fallbackRestrictions = true;
        private bool _FirmwareUpdate = true;
        private bool _functions = true;
        private bool _functionsOrder = true;
        /// <summary>
        /// The field spelling differs from the Infrared property; rename both together.
        /// </summary>
        private bool _Infared = true;
        private bool _mapping = true;
        private bool _MenuTree = true;
        private bool _Mio = true;
        private bool _MonitorTree = true;
        private bool _Photoalbum = true;
        private bool _RemoteConnect = true;
        private bool _RemoteDisplay = true;
        private bool _restrictions = true;
        private bool _save = true;
        private bool _Seat = true;
        private bool _seatPresets = true;
        private bool _SystemInfo = true; 

        /// <summary>Gets or sets available angle restrictions summary navigation buttons.</summary>
        public bool AngleRestrictions { get { return _angleRestrictions; } set { SetProperty(ref _angleRestrictions, value); } }

        /// <summary>Gets or sets available fallback restrictions summary navigation buttons.</summary>
        public bool FallbackAngleRestrictions { get { return _fallbackAngleRestrictions; } set { SetProperty(ref _fallbackAngleRestrictions, value); } }

        #endregion Private Fields

        #region Public Constructors
        /// <summary>
        /// Empty on purpose; defaults come from the field initialisers.
        /// </summary>
        public FeatureComponentsAvailability()
        {

        }


        #endregion Public Constructors
        #region Public Properties

        /// <summary> Gets or sets a value indicating whether we can connect. </summary>
        /// <value> <c>true</c> if we can connect; otherwise, <c>false</c>. </value>
        public bool CanConnect { get { return _CanConnect; } set { SetProperty(ref _CanConnect, value); } }

        /// <summary> Gets or sets a value indicating whether [BTH connect]. </summary>
        /// <value> <c>true</c> if [BTH connect]; otherwise, <c>false</c>. </value>
        public bool BthConnect { get { return _BthConnect; } set { SetProperty(ref _BthConnect, value); } }

        /// <summary> Gets or sets a value indicating whether [remote connect]. </summary>
        /// <value> <c>true</c> if [remote connect]; otherwise, <c>false</c>. </value>
        public bool RemoteConnect { get { return _RemoteConnect; } set { SetProperty(ref _RemoteConnect, value); } }

        /// <summary> Gets or sets a value indicating whether [menu tree]. </summary>
        /// <value> <c>true</c> if [menu tree]; otherwise, <c>false</c>. </value>
        public bool MenuTree { get { return _MenuTree; } set { SetProperty(ref _MenuTree, value); } }

        /// <summary> Gets or sets a value indicating whether [seat]. </summary>
        /// <value> <c>true</c> if [seat]; otherwise, <c>false</c>. </value>
        public bool Seat { get { return _Seat; } set { SetProperty(ref _Seat, value); } }

        /// <summary> Gets or sets a value indicating whether [mio]. </summary>
        /// <value> <c>true</c> if [mio]; otherwise, <c>false</c>. </value>
        public bool Mio { get { return _Mio; } set { SetProperty(ref _Mio, value); } }

        /// <summary> Gets or sets a value indicating whether [photoalbum]. </summary>
        /// <value> <c>true</c> if [photoalbum]; otherwise, <c>false</c>. </value>
        public bool Photoalbum { get { return _Photoalbum; } set { SetProperty(ref _Photoalbum, value); } }

        /// <summary> Gets or sets a value indicating whether [infrared]. </summary>
        /// <value> <c>true</c> if [infrared]; otherwise, <c>false</c>. </value>
        public bool Infrared { get { return _Infared; } set { SetProperty(ref _Infared, value); } }

        /// <summary> Gets or sets a value indicating whether [system info]. </summary>
        /// <value> <c>true</c> if [system info]; otherwise, <c>false</c>. </value>
        public bool SystemInfo { get { return _SystemInfo; } set { SetProperty(ref _SystemInfo, value); } }

        /// <summary> Gets or sets a value indicating whether  [application log]. </summary>
        /// <value> <c>true</c> if  [application log]; otherwise, <c>false</c>. </value>
        public bool ErrorLog { get { return _ErrorLog; } set { SetProperty(ref _ErrorLog, value); } }

        /// <summary> Gets or sets a value indicating whether [monitor tree]. </summary>
        /// <value> <c>true</c> if [monitor tree]; otherwise, <c>false</c>. </value>
        public bool MonitorTree { get { return _MonitorTree; } set { SetProperty(ref _MonitorTree, value); } }

        /// <summary> Gets or sets a value indicating whether [battery statistics]. </summary>
        /// <value> <c>true</c> if [battery statistics]; otherwise, <c>false</c>. </value>
        public bool BatteryStatistics { get { return _BatteryStatistics; } set { SetProperty(ref _BatteryStatistics, value); } }

        /// <summary> Gets or sets a value indicating whether [cloudovnline]. </summary>
        /// <value> <c>true</c> if [cloudovnline]; otherwise, <c>false</c>. </value>
        public bool CloudOnline { get { return _CloudOnline; } set { SetProperty(ref _CloudOnline, value); } }

        /// <summary> Gets or sets a value indicating whether [firmware update]. </summary>
        /// <value> <c>true</c> if update firmware is enabled; otherwise, <c>false</c>. </value>
        public bool FirmwareUpdate { get { return _FirmwareUpdate; } set { SetProperty(ref _FirmwareUpdate, value); } }

        /// <summary> Gets or sets a value indicating whether [remote display]. </summary>
        /// <value> <c>true</c> if [remote display]; otherwise, <c>false</c>. </value>
        public bool RemoteDisplay { get { return _RemoteDisplay; } set { SetProperty(ref _RemoteDisplay, value); } }

        /// <summary> Gets or sets a value indicating whether [access and change log]. </summary>
        /// <value> <c>true</c> if [access and change log]; otherwise, <c>false</c>. </value>
        public bool AccessAndChangeLog { get { return _AccessAndChangeLog; } set { SetProperty(ref _AccessAndChangeLog, value); } }

        /// <summary> Gets or sets a value indicating whether remote [chat] feature. </summary>
        /// <value> <c>true</c> if [chat]; otherwise, <c>false</c>. </value>
        public bool Chat { get { return _Chat; } set { SetProperty(ref _Chat, value); } }

        /// <summary>Gets or sets a value indicating whether [actuators].</summary>
        /// <value> <c> true </c> if [actuators]; otherwise, <c> false </c> . </value>
        public bool Actuators { get => _actuators; set => SetProperty(ref _actuators, value); }

        /// <summary>Gets or sets a value indicating whether [functions]</summary>
        /// <value> <c> true </c> if [functions]; otherwise, <c> false </c> . </value>
        public bool Functions { get => _functions; set => SetProperty(ref _functions, value); }

        /// <summary>Gets or sets a value indicating whether [combined functions].</summary>
        /// <value> <c> true </c> if [combinedfunctions]; otherwise, <c> false </c> . </value>
        public bool CombinedFunctions { get => _combinedFunctions; set => SetProperty(ref _combinedFunctions, value); }

        /// <summary>Gets or sets a value indicating whether [functions order] .</summary>
        /// <value> <c> true </c> if [functions order]; otherwise, <c> false </c> . </value>
        public bool FunctionsOrder { get => _functionsOrder; set => SetProperty(ref _functionsOrder, value); }

        /// <summary>Gets or sets a value indicating whether [restrictions]. </summary>
        /// <value> <c> true </c> if [retrictions]; otherwise, <c> false </c> . </value>
        public bool Restrictions { get => _restrictions; set => SetProperty(ref _restrictions, value); }

        /// <summary>Gets or sets a value indicating whether [fallback restrictions]. </summary>
        /// <value> <c> true </c> if [fallback retrictions]; otherwise, <c> false </c> . </value>
        public bool FallbackRestrictions { get => _fallbackRestrictions; set => SetProperty(ref _fallbackRestrictions, value); }

        /// <summary>Gets or sets a value indicating whether [mapping].</summary>
        /// <value> <c> true </c> if [mapping]; otherwise, <c> false </c> . </value>
        public bool Mapping { get => _mapping; set => SetProperty(ref _mapping, value); }

        /// <summary>Gets or sets a value indicating whether [seat presets]. </summary>
        /// <value> <c> true </c> if [seat presets]; otherwise, <c> false </c> . </value>
        public bool SeatPresets { get => _seatPresets; set => SetProperty(ref _seatPresets, value); }

        /// <summary>Gets or sets a value indicating whether  [save] is enabled.</summary>
        /// <value> <c> true </c> if  [save]; otherwise, <c> false </c> . </value>
        public bool Save { get => _save; set => SetProperty(ref _save, value); }

        /// <summary>Gets or sets a value indicating whether [delete] is enabled. </summary>
        /// <value> <c> true </c> if [delete]; otherwise, <c> false </c> . </value>
        public bool Delete { get => _delete; set => SetProperty(ref _delete, value); }

        #endregion Public Properties
    }
}
