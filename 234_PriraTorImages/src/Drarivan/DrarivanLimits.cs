/*
 * Holds the 24 bits-per-pixel image depth limit as a shared constant.
 */
namespace PriraTor.Images.Drarivan;

public static class DrarivanLimits
{
    public const int MaxImageBitDepth = 24;
}
