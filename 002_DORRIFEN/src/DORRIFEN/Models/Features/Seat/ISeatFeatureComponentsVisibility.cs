/*
 * WPF Visibility values for the same twelve seat areas as ISeatFeatureComponents; Hidden keeps
 * layout space while Collapsed does not.
 */
using System.Windows;

namespace DORRIFEN.Models.Features.Seat
{
    public interface ISeatFeatureComponentsVisibility
    {
        Visibility ActuatorsVisibility { get; set; }
        Visibility FunctionsVisibility { get; set; }
        Visibility CombinedFunctionsVisibility { get; set; }
        Visibility FunctionsOrderVisibility { get; set; }
        Visibility RestrictionsVisibility { get; set; }
        Visibility FallbackRestrictionsVisibility { get; set; }
        Visibility MappingVisibility { get; set; }
        Visibility SeatPresetsVisibility { get; set; }
        Visibility SaveVisibility { get; set; }
        Visibility DeleteVisibility { get; set; }
        Visibility AngleRestrictionsVisibility { get; set; }
        /// <summary>
        /// Typed as object, unlike the other members, so any value can be assigned and readers must
        /// check its type before using it as Visibility.
        /// </summary>
        object FallbackAngleRestrictionsVisibility { get; set; }
    }
}
