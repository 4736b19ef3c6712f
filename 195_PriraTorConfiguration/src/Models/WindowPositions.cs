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

        // Names used by callers in other files; an alias only where the name says the same member.
        BestFit = 14,
        CropBottomLeft = 15,
        CropBottomRight = 16,
        CropDoubleTopLeft = 17,
        CropFullTopLeft = 18,
        CropHalfTopLeft = 19,
        CropQuarterTopLeft = 20,
        CropTopLeft = 21,
        CropTopRight = 22,
        CropTwoThirdsTopLeft = 23,
        FillWidthBottomLeft = 24,
        FillWidthTopLeft = 25,
        TopLeft = 26,
    }
}
