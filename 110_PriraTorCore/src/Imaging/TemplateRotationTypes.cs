// Written for the build (not shipped): a field's zone rotation as KfiFieldConfiguration.RotateZoneBy
// stores it, in quarter turns (the desktop's field form writes 1, 2 and 3).
namespace PriraTor.Core.Imaging;

public enum TemplateRotationTypes
{
    None = 0,
    RotateClockwise90 = 1,
    Rotate180 = 2,
    RotateCounterClockwise90 = 3
}
