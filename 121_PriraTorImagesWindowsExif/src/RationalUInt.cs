/*
 * Unsigned EXIF rational kept as given; ToString renders it as "1234/100".
 */
namespace PriraTor.Images.Windows.Exif;

internal struct RationalUInt
{
    public required uint Numerator { get; init; }
    public required uint Denominator { get; init; }

    public override string ToString()
    {
        return $"{Numerator}/{Denominator}";
    }
}
