namespace DORRIFEN.Views.Fullscreen.Cloud
{
    using System.Windows.Controls;

    /// <summary>
    /// The signed-in cloud user's details, shown in the base dialog.
    /// </summary>
    public partial class UserDetailsView : UserControl
    {
        public UserDetailsView()
        {
            InitializeComponent();
        }
    }
}
