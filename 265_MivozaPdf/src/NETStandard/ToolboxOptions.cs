/*
 * Gives an image XObject a uniform opacity through its soft mask. If the image has no SMask, an
 * 8-bit DeviceGray mask of Width × Height bytes, each set to the opacity value, is built,
 * compressed and attached. If an SMask exists, its decoded bytes are rewritten and re-encoded.
 */
namespace Mivoza.Pdf.NetStandard
{
    using Mivoza.Pdf;
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;
    using Mivoza.Pdf.Core.Filters;

    internal class ToolboxOptions
    {
        #region Internal Methods

        /// <summary>
        /// Applies the given opacity to the soft mask of an image stream.
        /// </summary>
        internal static void ApplyOpacity(PdfCosStream image, double opacity)
        {
            // Width and Height are read through AddQueue with 0 passed as the second argument and
            // size the new mask; a 0 value gives an empty mask.
            int widthValue = image.AddQueue("/Width", 0);
            int heightValue = image.AddQueue("/Height", 0);

            PdfCosStream maskCosStream = image[PdfNames.SMask] as PdfCosStream;

            if (maskCosStream == null)
            {
                PdfBlockStream blockStream = new PdfBlockStream();

                for (int i = 0; i < widthValue * heightValue; i++)
                {
                    // Opacity is scaled to 0–255 with rounding: 0.5 gives 127.5 + 0.5 = 128, and
                    // 1.0 gives 255.
                    blockStream.WriteByte((byte)((255.0 * opacity) + 0.5));
                }

                maskCosStream = new PdfCosStream();
                maskCosStream[PdfNames.Width] = new PdfCosNumber(widthValue);
                maskCosStream[PdfNames.Height] = new PdfCosNumber(heightValue);
                maskCosStream[PdfNames.BitsPerComponent] = new PdfCosNumber(8);
                maskCosStream[PdfNames.Filter] = PdfNames.FlateDecode;
                maskCosStream[PdfNames.Subtype] = PdfNames.Image;
                maskCosStream[PdfNames.ColorSpace] = PdfNames.DeviceGray;

                maskCosStream.InternalStream = Filter.RemoveFunction(blockStream);

                // Length is taken from the stored stream after RemoveFunction, not from the raw
                // byte count.
                maskCosStream[PdfNames.Length] = new PdfCosNumber(maskCosStream.Stream.Length);

                image[PdfNames.SMask] = maskCosStream;
            }
            else
            {
                PdfStream maskStream = maskCosStream.DecodedStream;

                byte maskByte = (byte)((255.0 * opacity) + 0.5);

                for (int i = 0; i < maskStream.Length; i++)
                {
                    // Bytes that are 0 stay 0 and every other byte becomes maskByte, so existing
                    // partial values are replaced by the single opacity instead of being
                    // multiplied by it.
                    if (maskStream.Peek() != 0)
                    {
                        maskStream.WriteByte(maskByte);
                    }
                    else
                    {
                        maskStream.WriteByte(0);
                    }
                }

                // The rewritten mask is re-encoded and its Length updated, in the same way as a
                // new mask.
                maskCosStream.InternalStream = Filter.RemoveFunction(maskStream);
                maskCosStream[PdfNames.Length] = new PdfCosNumber(maskCosStream.Stream.Length);
            }
        }

        #endregion Internal Methods
    }
}
