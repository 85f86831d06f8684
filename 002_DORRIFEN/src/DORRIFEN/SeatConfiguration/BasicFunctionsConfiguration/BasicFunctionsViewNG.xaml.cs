/*
 * Only loads this view's XAML markup.
 */
using System.Windows;

namespace DORRIFEN.SeatConfiguration.BasicFunctionsConfiguration
{
    public partial class BasicFunctionsViewNG
    {
        public BasicFunctionsViewNG()
        {
            InitializeComponent();
        }
    }
}
