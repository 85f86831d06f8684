/*
 * Shares the active brand feature model and a read-only mode flag.
 */
using DORRIFEN.Models.Features;

namespace DORRIFEN.ViewModels.Features
{
    public interface IFeaturesVisibilityService
    {
        BrandFeaturesModel CurrentBrandModel { get; set; }
        bool ReadModeOnly { get; set; }
    }
}
