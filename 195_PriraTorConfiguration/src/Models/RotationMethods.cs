/*
 * Page rotation settings: the quarter turns, the portrait and landscape turns, and the UsingOcr
 * and UsingBcr modes take 0 to 9. Every later name either aliases one of those or gets its own
 * explicit number.
 */
namespace PriraTor.Configuration.Models
{
    public enum RotationMethods
    {
        RotateNone,
        Rotate90,
        Rotate180,
        Rotate270,
        RotatePortraitLeft,
        RotatePortraitRight,
        RotateLandscapeLeft,
        RotateLandscapeRight,
        RotateUsingOcr,
        RotateUsingBcr,
        // Names Core (110) uses; new members.
        Autorotate = 10,
        Barcode = 11,
        BarcodeRotation = 12,
        DetectBarcodeValue = 13,
        LandscapeToPortraitRotateLeft = 14,
        LandscapeToPortraitRotateRight = 15,
        /// <summary>
        /// None shares 0 with RotateNone, so an unset field reads as either name.
        /// </summary>
        None = RotateNone,
        /// <summary>
        /// No member holds 16, 20 or 24; the aliases None, RotateBcr and RotateOcr sit where those
        /// numbers would fall.
        /// </summary>
        Partial = 17,
        PortraitToLandscapeRotateLeft = 18,
        PortraitToLandscapeRotateRight = 19,
        RotateBcr = RotateUsingBcr,
        RotateLandscapeTopLeft = 21,
        RotateLandscapeTopRight = 22,
        RotateLeft = 23,
        RotateOcr = RotateUsingOcr,
        RotatePortraitTopLeft = 25,
        RotatePortraitTopRight = 26,
        RotateRight = 27,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Auto = 28,
        AutoDeskews = 29,
        AutoOM = 30,
        Automatic = 31,
        AutomaticOrientation = 32,
        LandscapeLeft = RotateLandscapeLeft,
        LandscapeRight = RotateLandscapeRight,
        Left90 = 33,
        Osd = 34,
        PortraitLeft = RotatePortraitLeft,
        PortraitRight = RotatePortraitRight,
        Right90 = 35,
        TesseractOcr = 36,
        UsingBcr = RotateUsingBcr,
        UsingOcr = RotateUsingOcr,
    };
}
