/*
 * Holds the deskew settings that both deskew enhancements copy into ScanFix DeskewOptions, with a
 * factory for a default set.
 */
using System.Drawing;

namespace PriraTor.Images.Enhancements.Drarivan;

public class ImageDeskewOptions
{
    public double MinimumCorrectableAngle { get; set; }
    public int MinimumConfidence { get; set; }
    public bool MaintainOriginalSize { get; set; }
    public int DeskewQuality { get; set; }
    public Color PadColour { get; set; }

    /// <summary>
    /// MinimumCorrectableAngle is not set here and stays at 0.
    /// </summary>
    public static ImageDeskewOptions CreateDefault()
    {

        var imgDeskewOptions = new ImageDeskewOptions();
        {
            imgDeskewOptions.DeskewQuality = 80;
            imgDeskewOptions.MaintainOriginalSize = true;
            imgDeskewOptions.MinimumConfidence = 70;
            imgDeskewOptions.PadColour = Color.White;
        }
        return imgDeskewOptions;
    }
}
