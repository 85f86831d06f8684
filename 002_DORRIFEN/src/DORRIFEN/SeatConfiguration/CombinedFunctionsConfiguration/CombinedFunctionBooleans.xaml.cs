/*
 * Only loads this view's XAML markup and adds no logic.
 */
namespace DORRIFEN.SeatConfiguration.CombinedFunctionsConfiguration
{
    public partial class CombinedFunctionBooleans
    {
        public CombinedFunctionBooleans()
        {
            InitializeComponent();
        }


    }
}
