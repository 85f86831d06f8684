/*
 * Twelve bool switches for seat configuration areas, each one paired with a like-named member of
 * ISeatFeatureComponentsVisibility. Every member is settable.
 */
namespace DORRIFEN.Models.Features.Seat
{
    public interface ISeatFeatureComponents
    {
        bool Actuators { get; set; }
        bool Functions { get; set; }
        bool CombinedFunctions { get; set; }
        bool FunctionsOrder { get; set; }
        bool Restrictions { get; set; }
        bool FallbackRestrictions { get; set; }
        bool Mapping { get; set; }
        bool SeatPresets { get; set; }
        bool Save { get; set; }
        bool Delete { get; set; }
        bool AngleRestrictions { get; set; }
        bool FallbackAngleRestrictions { get; set; }
    }
}
