/*
 * Internal set of four bool flags for seat mapping features.
 */
namespace DORRIFEN.Models.Features.Seat
{
    internal interface ISeatMappingFeature
    {
        bool Actuators { get; set; }
        bool Endswitches { get; set; }
        bool Copy { get; set; }
        bool Remove { get; set; }
    }
}
