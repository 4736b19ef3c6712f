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
        Cropped
    }
}
