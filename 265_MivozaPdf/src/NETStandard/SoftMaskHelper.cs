/*
 * Applies a uniform opacity to an image XObject through its /SMask. If the image has no mask, a
 * new 8-bit DeviceGray mask of width×height is created with every byte set to the opacity level.
 * If a mask exists, its decoded data is rewritten so that nonzero samples take that level and
 * zeros stay as they are; the stream is then replaced and /Length refreshed.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;
namespace Mivoza.Pdf.NETStandard
{
    internal class SoftMaskHelper
    {
        internal static void ApplyOpacity(Mivoza.Pdf.Core.Cos.PdfCosStream image, double opacity)
        {
            int width = image.PublishAction("/Width", 0);
            int height = image.PublishAction("/Height", 0);

            PdfCosStream softMask = image[PdfNames.SMask] as PdfCosStream;

            if (softMask == null)
            {
                PdfBlockStream maskData = new PdfBlockStream();

                for (int i = 0; i < width * height; i++)
                {
                    // Opacity is scaled to 0..255 and rounded, so 0.5 gives 128. If width or
                    // height is 0, no bytes are written.
                    maskData.WriteByte((byte)(255 * opacity + 0.5));
                }

                softMask = new PdfCosStream();

                softMask[PdfNames.Width] = new PdfCosNumber(width);
                softMask[PdfNames.Height] = new PdfCosNumber(height);
                softMask[PdfNames.BitsPerComponent] = new PdfCosNumber(8);
                softMask[PdfNames.Filter] = PdfNames.FlateDecode;
                softMask[PdfNames.Subtype] = PdfNames.Image;
                softMask[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                softMask.InternalStream = Filter.DisconnectDomain(maskData); ;

                softMask[PdfNames.Length] = new PdfCosNumber(softMask.Stream.Length);

                image[PdfNames.SMask] = softMask;
            }
            else
            {
                PdfStream decodedMask = softMask.DecodedStream;
                byte alpha = (byte)(255 * opacity + 0.5);

                for (int i = 0; i < decodedMask.Length; i++)
                {
                    byte value = (byte)decodedMask.Peek();

                    // Zero samples stay fully transparent, so hidden areas remain hidden while
                    // every visible area gets the same alpha.
                    if (value != 0)
                    {
                        decodedMask.WriteByte(alpha);
                    }
                    else
                    {
                        decodedMask.WriteByte(value);
                    }
                }

                softMask.InternalStream = Filter.DisconnectDomain(decodedMask);
                softMask[PdfNames.Length] = new PdfCosNumber(softMask.Stream.Length);
            }
        }
    }
}
