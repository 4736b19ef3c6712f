namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// LeftOfImageView is 0 and the default when unset.
    /// </summary>
    public enum SummaryFrameLocations
    {
        LeftOfImageView,
        RightOfImageView,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Left = LeftOfImageView,
        Right = RightOfImageView,
    }
}
