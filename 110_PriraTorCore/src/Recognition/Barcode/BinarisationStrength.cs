// Written for the build (not shipped): binarisation thresholds handed to BinariseEnhancement before
// barcode reading (the unique-colour count at 300 dpi below which a colour page is taken as bitonal; the
// enhancement profiles default to 33000, a weak binarisation takes half of that).
namespace PriraTor.Core.Recognition.Barcode;

public static class BinarisationStrength
{
    public const int Weak = 16500;
}
