/*
 * Holds one recognised barcode: its type, value, confidence, skew and bounding area, with
 * shortcuts to the area's edges.
 */
using System.Drawing;
using PriraTor.Recognition.Barcode;

namespace PriraTor.Core.Recognition.Barcode;

public class BarcodeResult
{
    public required BarcodeTypes BarcodeType { get; init; }

    public required string BarcodeName { get; init; }

    public required string Value { get; set; }

    public required int Confidence { get; init; }

    public required int Skew { get; init; }

    public required Rectangle Area { get; set; }

    public int Left => Area.Left;

    public int Top => Area.Top;

    public int Width => Area.Width;

    public int Height => Area.Height;

    /// <summary>
    /// Maps a skew angle onto a fixed rotation. Example: 90 gives 90, 180 gives 180 and 270 gives
    /// 270. The diagonal bands such as 45, values from 0 to 19, and values of 341 or more all give
    /// 0.
    /// </summary>
    public int SkewToFixedRotation() => Skew switch
    {
        >= 20 and <= 70 => 0,
        >= 71 and <= 109 => 90,
        >= 110 and <= 160 => 0,
        >= 161 and <= 199 => 180,
        >= 200 and <= 250 => 0,
        >= 251 and <= 289 => 270,
        >= 290 and <= 340 => 0,
        _ => 0,
    };
}
