namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// LeftOfImageView is 0 and the default when unset.
    /// </summary>
    public enum SummaryFrameLocations
    {
        LeftOfImageView,
        RightOfImageView
    }
}
