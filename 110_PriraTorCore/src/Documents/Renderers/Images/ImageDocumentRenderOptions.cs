/*
 * Output image format, the multi-page switch for TIFF, and the folder for temporary build files.
 */
using Drarivan.ImagXpressSdk;

namespace PriraTor.Core.Documents.Renderers.Images;

public class ImageDocumentRenderOptions : IRenderOptions
{
    public string TempBuildFolder { get; set; }
    public ImageXFormat DocumentFormat { get; set; }
    public bool MultiPage { get; set; }
}
