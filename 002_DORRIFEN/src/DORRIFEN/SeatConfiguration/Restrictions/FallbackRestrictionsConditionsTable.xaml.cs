/*
 * Code-behind for a user control whose content comes from its XAML; the constructor only loads
 * that markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORRIFEN.SeatConfiguration.Restrictions
{
    /// <summary>
    /// Interaction logic for FallbackRestrictionsConditionsTable.xaml
    /// </summary>
    public partial class FallbackRestrictionsConditionsTable : UserControl
    {
        public FallbackRestrictionsConditionsTable()
        {
            InitializeComponent();
        }
    }
}
