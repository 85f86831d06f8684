namespace DORRIFEN.Dialogs
{

    /// <summary>
    /// Interaction logic for EconSplashScreen.xaml
    /// </summary>
    public partial class EconSplashScreen 
    {
        #region Constructor
        /// <summary>
        /// Only loads the XAML layout.
        /// </summary>
        public EconSplashScreen()
        {
            InitializeComponent();
        }
        #endregion
    }
}
