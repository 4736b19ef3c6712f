// Written for the build (not shipped): KfiFieldConfiguration.PositionRelativeToZone holds the 1-based
// number of the field whose zone this one moves with; 0 means the field's own zone.
namespace PriraTor.Core.Kfis;

public static class RelativeZoneOptions
{
    public const int ThisZone = 0;
}
