using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace PriraTor.Core.Imaging;

/// <summary>
/// Plain image conversions the job flow needs around the imaging toolkits.
/// </summary>
public static class ImageToolkit
{
    /// <summary>
    /// Encodes the image in the given format into a new stream, positioned at its start.
    /// </summary>
    public static MemoryStream WriteImageAsMemoryStream(Image image, ImageFormat format)
    {
        var stream = new MemoryStream();
        image.Save(stream, format);
        stream.Position = 0;
        return stream;
    }
}
