namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// WorkstationDefault is 0; Zoomto200 is 13 under implicit numbering, so new members go at the
    /// end.
    /// </summary>
    public enum WindowPositions
    {
        WorkstationDefault,
        FitToWindow,
        FitToWidth,
        TopLeftCorner,
        TopRightCorner,
        BottomLeftCorner,
        BottomRightCorner,
        FitToWidthTop,
        FitToWidthBottom,
        Zoomto25,
        Zoomto50,
        Zoomto66,
        Zoomto100,
        Zoomto200,
    }
}
