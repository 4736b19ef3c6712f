namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Implicit values run 0 to 3; None is the default value.
    /// </summary>
    public enum PointRotationTypes
    {
        None,
        Rotate90,
        Rotate180,
        Rotate270,
    }
}
