namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    /// Startup location of a dialog
    /// </summary>
    public enum WindowStartupLocation
    {
        /// <summary>
        /// The startup position is set manually.
        /// </summary>
        Manual = 0,

        /// <summary>
        /// The startup point is set to the center of the parent form.
        /// </summary>
        CenterOwner = 1,

        /// <summary>
        /// The startup position is set to the center of the current display.
        /// </summary>
        CenterScreen = 2,

        /// <summary>
        /// The startup position is set to the windows default location and is bounded by the size of the parent form.
        /// </summary>
        StaggeredParent = 3,
    }
}
