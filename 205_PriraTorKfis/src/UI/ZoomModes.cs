namespace PriraTor.Kfis.UI
{
    /// <summary>
    /// BestFit is the default zoom mode.
    /// </summary>
    public enum ZoomModes
    {
        BestFit,
        FitToHeight,
        FitToWidth,
        Cropped,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        FitWidth = FitToWidth,
        Percentage = 4,
    }
}
