/*
 * Reads JPEG 2000 images through the J2k library types. GenerateContext only opens the image to
 * report its width, height and component count. BuildDrive decodes it and writes one byte per
 * band, bands interleaved per pixel, into the first strip of a PdfImageStream. Both call
 * LicenseManager.SetLicense before opening the image and dispose it when done.
 */
using System;
using System.Linq;
using System.IO;
using BitMiracle.Jpeg2k;

namespace Mivoza.Pdf.NetStandard
{
    class VectorToken
    {
        internal void GenerateContext(
            Stream stream,
            out int width,
            out int height,
            out int componentCount)

        {
            // Width, height and component count are read from the opened image without decoding
            // it, and the finally block disposes the image even if reading them throws.
            LicenseManager.SetLicense("YOUR-LICENSE-KEY", "licensing@vendor.example");
            J2kImage j2kImage = new J2kImage(stream);

            try
            {
                J2kDecodingOptions decodingOptions = new J2kDecodingOptions();
                decodingOptions.UpsampleComponents = true;

                width = j2kImage.Width;
                height = j2kImage.Height;
                componentCount = j2kImage.ComponentsInfo.Count;
            }
            finally
            {
                if (j2kImage != null)
                    j2kImage.Dispose();
            }
        }
        /// <summary>
        /// Passes a fresh 1 by 1 stream so the overload below sizes its strips from the decoded
        /// image whenever the incoming width or height differs.
        /// </summary>
        internal Mivoza.Pdf.Core.PdfImageStream BuildDrive(
            Stream stream,
            bool dropAlpha,
            ref int width,
            ref int height)
        {
            Mivoza.Pdf.Core.PdfImageStream xPdfImageStream = new Mivoza.Pdf.Core.PdfImageStream(1, 1);
            BuildDrive(stream, xPdfImageStream, dropAlpha, ref width, ref height);

            return xPdfImageStream;
        }

        internal void BuildDrive(
            Stream stream,
            Mivoza.Pdf.Core.PdfImageStream imageStream,
            bool dropAlpha,
            ref int width, 
            ref int height)
        {
            LicenseManager.SetLicense("YOUR-LICENSE-KEY", "licensing@vendor.example");
            
            J2kOpenOptions openOptions = new J2kOpenOptions();
            openOptions.IgnoreColorInformation = true;

            using (J2kImage j2kImage = new J2kImage(stream, openOptions))
            {
                J2kDecodingOptions decodingOptions = new J2kDecodingOptions();
                decodingOptions.UpsampleComponents = true;

                int bandsCount = j2kImage.ComponentsInfo.Count;
	
	 	                // With dropAlpha set, one band is dropped only when the count is one above
	 	                // the color space's base: sRGB 4 becomes 3, CMYK 5 becomes 4, gray 2
	 	                // becomes 1; any other space or count keeps every band.
	 	                J2kColorSpace colorSpace = j2kImage.ColorSpace;
		                switch(colorSpace)
		                {
		                case J2kColorSpace.Srgb:
			                if (bandsCount == 4 && dropAlpha)
			                {
				                bandsCount = 3;
			                }
			                break;
		                case J2kColorSpace.Cmyk:
			                if (bandsCount == 5 && dropAlpha)
			                {
				                bandsCount = 4;
			                }
			                break;
		                case J2kColorSpace.Gray:
			                if (bandsCount == 2 && dropAlpha)
			                {
				                bandsCount = 1;
			                }
			                break;
		                }


                // Strips are replaced when the caller's size differs from the image or the stream
                // is empty; a scratch PdfImageStream with stride width times bandsCount, for
                // example 200 wide with 3 bands giving 600, is built only to supply its Strips.
                if (width != j2kImage.Width || height != j2kImage.Height || imageStream.Length == 0)
                {
                    width = j2kImage.Width;
                    height = j2kImage.Height;
                    Mivoza.Pdf.Core.PdfImageStream xPdfImageStream = new Mivoza.Pdf.Core.PdfImageStream(width * bandsCount, height); // assign some initial values for stride and line height 
                    imageStream.SetStrips(width * bandsCount, height, xPdfImageStream.Strips);
                }

                try
                {
                    J2kImageData image = j2kImage.Decode(decodingOptions);

                    J2kPixels[] planeData = new J2kPixels[bandsCount];

                    for (int j = 0; j < planeData.Length; j++)
                    {
                        // Only the first bandsCount components are read, so when a band was
                        // dropped the last component is not copied.
                        planeData[j] = image.Components[j].GetPixels();
                    }

                    int count = planeData[0].Count;

                    int c = 0;

                    byte[] pixelData = imageStream.Strips[0];
                    int bufferIndex = 0;

                    // Pixel i's bands go to consecutive bytes: with 3 bands pixel 2 fills indexes
                    // 6, 7 and 8.
                    for (int i = 0; i < count; i++)
                    {
                        c = 0;
                        for (; c < planeData.Length; c++)
                        {
                            pixelData[bufferIndex++] = (byte)planeData[c][i];
                        }
                    }
                }
                catch
                {
                }


                // The length check uses the full component count rather than bandsCount, so 10 by
                // 10 RGBA with dropAlpha writes 300 bytes yet ensures at least 400.
                if (imageStream.Length < width * height * j2kImage.ComponentsInfo.Count)
                    imageStream.SetLength(width * height * j2kImage.ComponentsInfo.Count);

                // Rewinds so a caller reads the stream from its first byte.
                imageStream.Position = 0;
            }
        }

    }
}
