namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// RotateNone is 0; Rotate90 here is 1, unlike PointRotationTypes.Rotate90.
    /// </summary>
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
    };
}
