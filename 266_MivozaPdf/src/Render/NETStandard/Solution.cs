/*
 * Converts whole rendering surfaces, and single colors, between gray, RGB and CMYK.
 * ConvertColorSpace picks a direct routine from the source and target color space types, treating
 * Separation sources as gray. It sends every other pair through ConvertThroughRgb, which decodes
 * each pixel with the source color space into an ARGB surface and then converts that on to gray or
 * CMYK when asked. The routines move whole rows with GetSpan and SetSpan, using interleaved bytes
 * with alpha last: two per pixel for gray, four for RGB and five for CMYK. Luma supplies the gray
 * weighting used in several places.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
	using System;
	using Mivoza.Pdf.Graphics;
	using Mivoza.Pdf.Rendering.RenderingSurfaces;

	internal class Solution
	{
		public Solution()
		{
		}

		internal static PdfRenderingSurface ConvertColorSpace(PdfRenderingSurface source, int width, int height, PdfColorSpace targetColorSpace)
		{
			PdfRenderingSurface returnValue = null;

			// Separation shares the gray path, so its single component byte is handled exactly
			// like a gray value.
			if (source.ColorSpace.Type == PdfColorSpaceType.DeviceGray || source.ColorSpace.Type == PdfColorSpaceType.Separation)
			{
				if (targetColorSpace.Type == PdfColorSpaceType.DeviceRGB)
				{
					returnValue = GrayToRgb(source, width, height);
				}
				else if (targetColorSpace.Type == PdfColorSpaceType.DeviceCMYK)
				{
					returnValue = GrayToCmyk(source, width, height);
				}
				else
				{
					// Remaining targets, including gray to gray, are rebuilt through an RGB
					// surface.
					returnValue = ConvertThroughRgb(source, width, height, targetColorSpace);
				}
			}
			else if (source.ColorSpace.Type == PdfColorSpaceType.DeviceRGB)
			{
				if (targetColorSpace.Type == PdfColorSpaceType.DeviceGray)
				{
					returnValue = RgbToGray(source, width, height);
				}
				else if (targetColorSpace.Type == PdfColorSpaceType.DeviceCMYK)
				{
					returnValue = RgbToCmyk(source, width, height);
				}
				else
				{
					returnValue = ConvertThroughRgb(source, width, height, targetColorSpace);
				}
			}
			else if (source.ColorSpace.Type == PdfColorSpaceType.DeviceCMYK)
			{
				if (targetColorSpace.Type == PdfColorSpaceType.DeviceGray)
				{
					returnValue = CmykToGray(source, width, height);
				}
				else if (targetColorSpace.Type == PdfColorSpaceType.DeviceRGB)
				{
					returnValue = CmykToRgb(source, width, height);
				}
				else
				{
					returnValue = ConvertThroughRgb(source, width, height, targetColorSpace);
				}
			}
			else
			{
				// Any other source type goes through RGB; an Indexed source then throws in
				// ReadComponents.
				returnValue = ConvertThroughRgb(source, width, height, targetColorSpace);
			}
			return returnValue;
		}

		private static PdfRenderingSurface ConvertThroughRgb(PdfRenderingSurface source, int width, int height, PdfColorSpace targetColorSpace)
		{
			// Starts as the ARGB result and is replaced below only for gray or CMYK targets, so
			// any other target receives RGB.
			PdfArgbIntRenderingSurface surf = new PdfArgbIntRenderingSurface(width, height);
			PdfRenderingSurface returnValue = surf;

			byte[] line = new byte[width * 4];

			double[] data = new double[source.ColorSpace.ColorComponentCount];
			// Each source pixel holds its color components followed by one alpha byte; for
			// example, three components give a stride of 4.
			int stride = source.ColorSpace.ColorComponentCount + 1;
			byte[] span = new byte[stride * width];

			source.ColorSpace.Init();

			for (int y = 0; y < height; y++)
			{
				source.GetSpan(0, y, width, span, 0);

				for (int x = 0; x < width; x++)
				{
					Solution.ReadComponents(source.ColorSpace, span, stride * x, source.ColorSpace.ColorComponentCount, data, 0);
					source.ColorSpace.ConvertToRgb(data, 0, line, 4 * x);

					// The last byte of each source pixel is its alpha, and it goes unchanged into
					// the ARGB alpha slot.
					line[4 * x + 3] = span[stride * x + stride - 1];
				}

				surf.SetSpan(0, y, width, line, 0);
			}

			if (targetColorSpace.Type == PdfColorSpaceType.DeviceGray)
			{
				returnValue = Solution.RgbToGray(surf, width, height);
			}
			else if (targetColorSpace.Type == PdfColorSpaceType.DeviceCMYK)
			{
				returnValue = Solution.RgbToCmyk(surf, width, height);
			}

			return returnValue;
		}

		private static void ReadComponents(PdfColorSpace colorSpace, byte[] source, int sourceOffset, int count, double[] destination, int destinationOffset)
		{
			// Indexed samples are palette indices rather than component levels, so this byte
			// scaling is not applied to them.
			if (colorSpace.Type == PdfColorSpaceType.Indexed)
			{
				throw new NotSupportedException();
			}

			for (int i = 0; i < count; i++)
			{
				// Maps a byte to the 0..1 range; for example, 128 becomes about 0.502.
				destination[destinationOffset + i] = source[sourceOffset + i] / 255.0;
			}
		}

		internal static PdfRenderingSurface GrayToRgb(PdfRenderingSurface source, int width, int height)
		{
			PdfArgbIntRenderingSurface surf = new PdfArgbIntRenderingSurface(width, height);

			byte[] line = new byte[width * 2];
			byte[] blob = new byte[width * 4];

			for (int y = 0; y < height; y++)
			{
				source.GetSpan(0, y, width, line, 0);

				for (int x = 0; x < width; x++)
				{
					// Copies the gray byte into all three color channels; for example, gray 200
					// with alpha 255 becomes 200, 200, 200, 255.
					blob[4 * x] = blob[4 * x + 1] = blob[4 * x + 2] = line[2 * x];
					blob[4 * x + 3] = line[2 * x + 1];
				}

				surf.SetSpan(0, y, width, blob, 0);
			}

			return surf;
		}

		/// <summary>
		/// Gray to CMYK: C, M and Y are zero and the inverted gray byte goes into the K channel,
		/// followed by alpha.
		/// </summary>
		internal static PdfRenderingSurface GrayToCmyk(PdfRenderingSurface source, int width, int height)
		{
			NChannelRenderingSurface surf = new NChannelRenderingSurface(width, height, 5);

			byte[] line = new byte[width * 2];
			byte[] blob = new byte[width * 5];

			for (int y = 0; y < height; y++)
			{
				source.GetSpan(0, y, width, line, 0);

				for (int x = 0; x < width; x++)
				{
					blob[5 * x] = blob[5 * x + 1] = blob[5 * x + 2] = 0x00;
					// Darker gray means more black: gray 200 gives K 55, and gray 0 gives K 255.
					blob[5 * x + 3] = (byte)(255 - line[2 * x]);
					blob[5 * x + 4] = line[2 * x + 1];
				}

				surf.SetSpan(0, y, width, blob, 0);
			}

			return surf;
		}

		internal static PdfRenderingSurface RgbToGray(PdfRenderingSurface source, int width, int height)
		{
			PdfGrayscaleByteRenderingSurface surf = new PdfGrayscaleByteRenderingSurface(width, height);

			byte[] blob = new byte[width * 4];
			byte[] line = new byte[width * 2];

			for (int y = 0; y < height; y++)
			{
				source.GetSpan(0, y, width, blob, 0);

				for (int x = 0; x < width; x++)
				{
					// Gray comes from Luma's weighted sum of the R, G and B bytes, and alpha is
					// carried over from byte 3.
					line[2 * x] = Solution.Luma(blob, 4 * x);
					line[2 * x + 1] = blob[4 * x + 3];
				}

				surf.SetSpan(0, y, width, line, 0);
			}

			return surf;
		}

		internal static PdfRenderingSurface RgbToCmyk(PdfRenderingSurface source, int width, int height)
		{
			NChannelRenderingSurface surf = new NChannelRenderingSurface(width, height, 5);

			byte[] blob = new byte[width * 4];
			byte[] line = new byte[width * 5];

			int r, g, b, comp;
			for (int y = 0; y < height; y++)
			{
				source.GetSpan(0, y, width, blob, 0);

				for (int x = 0; x < width; x++)
				{
					// Inverts each channel into an ink amount before the shared part is moved into
					// K.
					r = 255 - blob[4 * x];
					g = 255 - blob[4 * x + 1];
					b = 255 - blob[4 * x + 2];

					// The smallest ink amount becomes K and is removed from all three channels.
					// For example, RGB 100,100,100 gives C=M=Y=0 and K=155, while 255,128,0 gives
					// C 0, M 127, Y 255 and K 0.
					comp = Math.Min(r, Math.Min(g, b));

					line[5 * x] = (byte)(r - comp);
					line[5 * x + 1] = (byte)(g - comp);
					line[5 * x + 2] = (byte)(b - comp);
					line[5 * x + 3] = (byte)comp;
					line[5 * x + 4] = blob[4 * x + 3];
				}

				surf.SetSpan(0, y, width, line, 0);
			}

			return surf;
		}

		internal static PdfRenderingSurface CmykToGray(PdfRenderingSurface source, int width, int height)
		{
			PdfGrayscaleByteRenderingSurface surf = new PdfGrayscaleByteRenderingSurface(width, height);

			byte[] cmyk = new byte[width * 5];
			byte[] gray = new byte[width * 2];

			int red, green, blue;

			for (int y = 0; y < height; y++)
			{
				source.GetSpan(0, y, width, cmyk, 0);

				for (int x = 0; x < width; x++)
				{
					// Uses the same 77/150/28 weights as Luma, applied to the C, M and Y bytes.
					red = DialogResolver.DisconnectDeployment(cmyk[5 * x], 77);
					green = DialogResolver.DisconnectDeployment(cmyk[5 * x + 1], 150);
					blue = DialogResolver.DisconnectDeployment(cmyk[5 * x + 2], 28);

					// Adds K to the weighted ink and caps the sum at 255, so subtracting it from
					// 255 never yields a negative gray.
					gray[2 * x] = (byte)(255 - Math.Min(red + green + blue + cmyk[5 * x + 3], 255));
					gray[2 * x + 1] = cmyk[5 * x + 4];
				}

				surf.SetSpan(0, y, width, gray, 0);
			}

			return surf;
		}

		internal static PdfRenderingSurface CmykToRgb(PdfRenderingSurface source, int width, int height)
		{
			PdfArgbIntRenderingSurface surf = new PdfArgbIntRenderingSurface(width, height);

			byte[] cmyk = new byte[width * 5];
			double[] cmykDouble = new double[width * 5];
			byte[] argb = new byte[width * 4];

			double red = 0;
			double green = 0;
			double blue = 0;

			for (int y = 0; y < height; y++)
			{
				source.GetSpan(0, y, width, cmyk, 0);

				// The whole row, alpha bytes included, is scaled to 0..1 once, so each pixel can
				// be passed by its offset 5 * x.
				for (int i = 0; i < cmykDouble.Length; i++)
				{
					cmykDouble[i] = cmyk[i] / 255.0;
				}

				for (int x = 0; x < width; x++)
				{
					PdfColorUtility.ConvertCmykToRgb(cmykDouble, 5 * x, ref red, ref green, ref blue);

					// Adding 0.5 before truncation rounds to the nearest byte; for example, 0.5
					// gives 128 rather than 127.
					argb[4 * x] = (byte)(red * 255.0 + 0.5);
					argb[4 * x + 1] = (byte)(green * 255.0 + 0.5);
					argb[4 * x + 2] = (byte)(blue * 255.0 + 0.5);
					argb[4 * x + 3] = cmyk[5 * x + 4];
				}

				surf.SetSpan(0, y, width, argb, 0);
			}

			return surf;
		}

		/// <summary>
		/// Converts one color given as doubles in 0..1. Only RGB and gray targets are handled, and
		/// any other target throws NotSupportedException.
		/// </summary>
		internal static void ConvertColor(PdfColorSpace sourceColorSpace, double[] source, int sourceOffset, PdfColorSpace targetColorSpace, double[] destination, int destinationOffset)
		{
			if (targetColorSpace.Type == PdfColorSpaceType.DeviceRGB)
			{
				if (sourceColorSpace.Type == PdfColorSpaceType.DeviceRGB)
				{
					Array.Copy(source, sourceOffset, destination, destinationOffset, 3);
				}
				else
				{
					byte[] rgb = new byte[3];
					// ConvertToRgb yields bytes, so the result is scaled back to 0..1.
					sourceColorSpace.ConvertToRgb(source, sourceOffset, rgb, 0);
					destination[destinationOffset] = rgb[0] / 255.0;
					destination[destinationOffset + 1] = rgb[1] / 255.0;
					destination[destinationOffset + 2] = rgb[2] / 255.0;
				}
			}
			else if (targetColorSpace.Type == PdfColorSpaceType.DeviceGray)
			{
				byte[] rgb = new byte[3];
				sourceColorSpace.ConvertToRgb(source, sourceOffset, rgb, 0);

				// Gray targets always pass through RGB bytes and then Luma, even when the source
				// is already gray.
				byte gray = Solution.Luma(rgb, 0);
				destination[destinationOffset] = gray / 255.0;
			}
			else
			{
				throw new NotSupportedException();
			}
		}

		internal static byte Luma(byte[] rgb, int offset)
		{
			// The weights 77, 150 and 28 sum to 255, and each channel is raised by one before
			// weighting. So white maps to 256 * 255 >> 8 = 255 and black maps to 255 >> 8 = 0.
			return (byte)((((((rgb[offset] + 1) * 77) + ((rgb[offset + 1] + 1) * 150)) + ((rgb[offset + 2] + 1) * 28)) >> 8));
		}
	}
}
