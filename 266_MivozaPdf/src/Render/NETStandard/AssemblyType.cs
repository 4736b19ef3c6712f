/*
 * Draws a raster image onto a rendering surface through a transform matrix, one destination row at
 * a time. DrawImage adjusts the matrix, decides between nearest and bilinear sampling, inverts the
 * image-to-device mapping into 16.16 fixed-point steps and calls the chosen row routine once for
 * each clipped device row, handing it that row's starting source position. Each row routine walks
 * its pixels and steps the source position. Where the sample falls outside the source image it
 * leaves the destination unchanged; otherwise it composites the sample into the destination pixel.
 * There are three families: general per-byte compositing, a two-byte source spread over a
 * four-byte destination, and a one-byte mask tinting the destination with a given colour, with
 * per-pixel arithmetic done by DialogResolver.
 */
using System;
using Mivoza.Pdf.Rendering.RenderingSurfaces;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Render.NetStandard
{
    /// <summary>
    /// Holds only static members; DrawImage is the single entry point, and every other method is a
    /// private helper reached from it directly or through the VectorEventArgs delegate.
    /// </summary>
    internal class AssemblyType
    {
		/// <summary>
		/// Weight is a 16-bit fraction in 0..65535 taken from the low half of a 16.16 coordinate,
		/// so the shift divides by 65536; e.g. a = 0, b = 255, weight = 32768 gives 255*32768
		/// &gt;&gt; 16 = 127.
		/// </summary>
		private static int Lerp(int a, int b, int weight)
		{
			return a + (((b - a) * weight) >> 16);
		}

		/// <summary>
		/// Blends the top pair and the bottom pair by fx first, then blends those two results by
		/// fy; with fx = fy = 0 it returns topLeft unchanged.
		/// </summary>
		private static int BilinearInterpolate(int topLeft, int topRight, int bottomLeft, int bottomRight, int fx, int fy)
		{
			return Lerp(Lerp(topLeft, topRight, fx), Lerp(bottomLeft, bottomRight, fx), fy);
		}

		private static void GetClampedPixel(PdfRenderingSurface surface, int width, int height, int channels, int x, int y, byte[] pixel)
		{
			// Writes the sample at the start of the buffer.
			GetClampedPixel(surface, width, height, channels, x, y, pixel, 0);
		}

		/// <summary>
		/// Out-of-range coordinates are pulled to the nearest edge, so the x+1 and y+1 neighbours
		/// of the last column or row repeat the edge pixel instead of reading outside the image;
		/// the pixel index is row-major, y*width+x.
		/// </summary>
		private static void GetClampedPixel(PdfRenderingSurface surface, int width, int height, int channels, int x, int y, byte[] pixel, int offset)
		{
			if (x < 0)
			{
				x = 0;
			}
			if (y < 0)
			{
				y = 0;
			}
			if (x >= width)
			{
				x = width - 1;
			}
			if (y >= height)
			{
				y = height - 1;
			}
			surface.GetNthPixel(y * width + x, pixel, offset);
		}

		/// <summary>
		/// Composites one destination row of count pixels, sampling the source bilinearly at 16.16
		/// fixed-point positions u, v that advance by du, dv per pixel, with the source
		/// contribution scaled by the constant alpha.
		/// </summary>
		private static void BlendRowBilinearWithOpacity(PdfRenderingSurface dst, int dstX, int dstY, PdfRenderingSurface src, int u, int v, int du, int dv, int count, int alpha, bool isHorizontal)
		{
			int i, pixelFormatIndex = dst.IncreaseConnection;
			byte[] baseGray1 = new byte[pixelFormatIndex], baseGray2 = new byte[pixelFormatIndex], baseGray3 = new byte[pixelFormatIndex], baseGray4 = new byte[pixelFormatIndex], baseGray = new byte[pixelFormatIndex];
			// i4 is the destination pixel index relative to the surface origin dst.X, dst.Y,
			// row-major by dst.Width; it advances for every pixel, skipped or not, keeping
			// destination and source steps in lockstep.
			int i4 = (dstY - dst.Y) * dst.Width + (dstX - dst.X);
			int red;
			int iY, x, y, x0, y0;
			int width = src.Width, height = src.Height;
			while (count-- > 0)
			{
				x = u >> 16;
				y = v >> 16;
				// Samples whose integer part lies outside the source leave the destination pixel
				// untouched; only the +1 neighbours can fall off the edge, and GetClampedPixel
				// handles those.
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					int m = dst.GetNthPixel(i4, baseGray, 0);
					// The low 16 bits are the fractional position between the sampled pixel and
					// its right or lower neighbour.
					x0 = u & 0xffff;
					y0 = v & 0xffff;
					GetClampedPixel(src, width, height, pixelFormatIndex, x, y, baseGray1);
					GetClampedPixel(src, width, height, pixelFormatIndex, x + 1, y, baseGray2);
					GetClampedPixel(src, width, height, pixelFormatIndex, x, y + 1, baseGray3);
					GetClampedPixel(src, width, height, pixelFormatIndex, x + 1, y + 1, baseGray4);
					// The interpolated last byte, passed with alpha through DisconnectDeployment
					// and subtracted from 255, becomes the weight iY that the existing destination
					// bytes keep.
					red = BilinearInterpolate(baseGray1[pixelFormatIndex - 1], baseGray2[pixelFormatIndex - 1], baseGray3[pixelFormatIndex - 1], baseGray4[pixelFormatIndex - 1], x0, y0);
					iY = 255 - DialogResolver.DisconnectDeployment(red, alpha);
					// Every byte, the last included, becomes the alpha-scaled interpolated source
					// plus the destination byte scaled by iY, cast to byte.
					for (i = 0; i < pixelFormatIndex; i++)
					{
						red = BilinearInterpolate(baseGray1[i], baseGray2[i], baseGray3[i], baseGray4[i], x0, y0);
						baseGray[i] = (byte)(DialogResolver.DisconnectDeployment(red, alpha) + DialogResolver.DisconnectDeployment(baseGray[i], iY));
					}
					dst.SetNthPixel(i4, baseGray, 0);
				}
				i4++;
				u += du;
				v += dv;
			}
		}

		/// <summary>
		/// Same row walk as BlendRowBilinearWithOpacity, but the source has two bytes per pixel and
		/// the destination four: source byte 0 feeds destination bytes 0 to 2 and source byte 1
		/// feeds byte 3. DrawImage chooses it only for a four-byte surface with a two-byte image.
		/// </summary>
		private static void BlendRowGrayAlphaBilinearWithOpacity(PdfRenderingSurface dst, int dstX, int dstY, PdfRenderingSurface src, int u, int v, int du, int dv, int count, int alpha, bool isHorizontal)
		{
			int pixelFormatIndex = dst.IncreaseConnection;
			byte[] baseGray1 = new byte[2], baseGray2 = new byte[2], baseGray3 = new byte[2], baseGray4 = new byte[2], baseGray = new byte[pixelFormatIndex];
			int i4 = (dstY - dst.Y) * dst.Width + (dstX - dst.X);
			int iColor, red, iY, x, y, x0, y0;
			int width = src.Width, height = src.Height;
			while (count-- > 0)
			{
				x = u >> 16;
				y = v >> 16;
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					dst.GetNthPixel(i4, baseGray, 0);
					x0 = u & 0xffff;
					y0 = v & 0xffff;
					GetClampedPixel(src, width, height, 2, x, y, baseGray1);
					GetClampedPixel(src, width, height, 2, x + 1, y, baseGray2);
					GetClampedPixel(src, width, height, 2, x, y + 1, baseGray3);
					GetClampedPixel(src, width, height, 2, x + 1, y + 1, baseGray4);
					// Source byte 1 gives the destination weight iY; source byte 0 is interpolated
					// once and reused for the first three destination bytes.
					red = BilinearInterpolate(baseGray1[1], baseGray2[1], baseGray3[1], baseGray4[1], x0, y0);
					iY = 255 - DialogResolver.DisconnectDeployment(red, alpha);
					iColor = BilinearInterpolate(baseGray1[0], baseGray2[0], baseGray3[0], baseGray4[0], x0, y0);
					iColor = DialogResolver.DisconnectDeployment(iColor, alpha);
					baseGray[0] = (byte)(iColor + DialogResolver.DisconnectDeployment(baseGray[0], iY));
					baseGray[1] = (byte)(iColor + DialogResolver.DisconnectDeployment(baseGray[1], iY));
					baseGray[2] = (byte)(iColor + DialogResolver.DisconnectDeployment(baseGray[2], iY));
					// The fourth byte uses interpolated source byte 1 scaled by alpha, composited
					// the same way as the colour bytes.
					baseGray[3] = (byte)(DialogResolver.DisconnectDeployment(red, alpha) + DialogResolver.DisconnectDeployment(baseGray[3], iY));
					dst.SetNthPixel(i4, baseGray, 0);
				}
				i4++;
				u += du;
				v += dv;
			}
		}

		/// <summary>
		/// Nearest-neighbour variant with opacity: each destination pixel takes the single source
		/// pixel at the integer part of u, v, and source pixels whose last byte is 0 are skipped
		/// without writing.
		/// </summary>
		private static void BlendRowNearestWithOpacity(PdfRenderingSurface dst, int dstX, int dstY, PdfRenderingSurface src, int u, int v, int du, int dv, int count, int alpha, bool isHorizontal)
		{
			int i, pixelFormatIndex = dst.IncreaseConnection;
			byte[] baseGray = new byte[pixelFormatIndex], srcGray = new byte[pixelFormatIndex];
			int i4 = (dstY - dst.Y) * dst.Width + (dstX - dst.X);
			int x, y;
			int width = src.Width, height = src.Height;
			while (count-- > 0)
			{
				x = u >> 16;
				y = v >> 16;
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					// Here the destination is read into srcGray and the source into baseGray; the
					// result is built in srcGray and written back.
					int m = dst.GetNthPixel(i4, srcGray, 0);
					src.GetNthPixel(y * width + x, baseGray, 0);
					if (baseGray[pixelFormatIndex - 1] > 0)
					{
						// alpha*last/255 is integer division before dividing by 255.0, giving a
						// weight between 0 and 1; e.g. alpha 128 and last byte 255 give 32640/255
						// = 128, then 128/255.0 ≈ 0.502.
						double iM = alpha * baseGray[pixelFormatIndex - 1] / 255 / 255.0;
						for (i = 0; i < pixelFormatIndex; i++)
						{
							// Linear mix in floating point, truncated to byte: source share iM,
							// destination share 1 - iM.
							srcGray[i] = (byte)(baseGray[i] * iM + srcGray[i] * (1.0 - iM));
						}
						dst.SetNthPixel(i4, srcGray, 0);
					}
				}
				i4++;
				u += du;
				v += dv;
			}
		}

		/// <summary>
		/// Nearest-neighbour, alpha-scaled counterpart of BlendRowGrayAlphaBilinearWithOpacity for
		/// a two-byte source on a four-byte destination.
		/// </summary>
		private static void BlendRowGrayAlphaNearestWithOpacity(PdfRenderingSurface dst, int dstX, int dstY, PdfRenderingSurface src, int u, int v, int du, int dv, int count, int alpha, bool isHorizontal)
		{
			// The four-byte output buffer is read from the destination, so each blend starts
			// from the existing pixel.
			byte[] srcGray = new byte[2], baseGray = new byte[4];
			int i4 = (dstY - dst.Y) * dst.Width + (dstX - dst.X);
			int iB, iColor, x, y;
			int width = src.Width, height = src.Height;
			while (count-- > 0)
			{
				x = u >> 16;
				y = v >> 16;
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					int m = src.GetNthPixel(y * width + x, srcGray, 0);
					dst.GetNthPixel(i4, baseGray, 0);
					// iB is 255 minus the source's second byte scaled by alpha, and is the weight
					// every existing destination byte keeps.
					iB = 255 - DialogResolver.DisconnectDeployment(srcGray[1], alpha);
					iColor = DialogResolver.DisconnectDeployment(srcGray[0], alpha);
					baseGray[0] = (byte)(iColor + DialogResolver.DisconnectDeployment(baseGray[0], iB));
					baseGray[1] = (byte)(iColor + DialogResolver.DisconnectDeployment(baseGray[1], iB));
					baseGray[2] = (byte)(iColor + DialogResolver.DisconnectDeployment(baseGray[2], iB));
					baseGray[3] = (byte)(DialogResolver.DisconnectDeployment(srcGray[1], alpha) + DialogResolver.DisconnectDeployment(baseGray[3], iB));
					dst.SetNthPixel(i4, baseGray, 0);
				}
				i4++;
				u += du;
				v += dv;
			}
		}

		/// <summary>
		/// Full-opacity form of BlendRowBilinearWithOpacity: interpolated source bytes are added
		/// unscaled and the destination keeps a share set by 255 minus the interpolated last byte.
		/// </summary>
		private static void BlendRowBilinear(PdfRenderingSurface dst, int dstX, int dstY, PdfRenderingSurface src, int u, int v, int du, int dv, int count, bool isHorizontal)
		{
			int i, pixelFormatIndex = dst.IncreaseConnection;
			byte[] baseGray1 = new byte[pixelFormatIndex], baseGray2 = new byte[pixelFormatIndex], baseGray3 = new byte[pixelFormatIndex], baseGray4 = new byte[pixelFormatIndex], baseGray = new byte[pixelFormatIndex];
			int i4 = (dstY - dst.Y) * dst.Width + (dstX - dst.X);
			int red;
			int iY, x, y, x0, y0;
			int width = src.Width, height = src.Height;
			while (count-- > 0)
			{
				x = u >> 16;
				y = v >> 16;
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					int m = dst.GetNthPixel(i4, baseGray, 0);
					x0 = u & 0xffff;
					y0 = v & 0xffff;
					GetClampedPixel(src, width, height, pixelFormatIndex, x, y, baseGray1);
					GetClampedPixel(src, width, height, pixelFormatIndex, x + 1, y, baseGray2);
					GetClampedPixel(src, width, height, pixelFormatIndex, x, y + 1, baseGray3);
					GetClampedPixel(src, width, height, pixelFormatIndex, x + 1, y + 1, baseGray4);
					red = BilinearInterpolate(baseGray1[pixelFormatIndex - 1], baseGray2[pixelFormatIndex - 1], baseGray3[pixelFormatIndex - 1], baseGray4[pixelFormatIndex - 1], x0, y0);
					iY = 255 - red;
					// red is reused for each channel inside the loop, so iY has to be taken from
					// the last byte before the loop starts.
					for (i = 0; i < pixelFormatIndex; i++)
					{
						red = BilinearInterpolate(baseGray1[i], baseGray2[i], baseGray3[i], baseGray4[i], x0, y0);
						baseGray[i] = (byte)(red + DialogResolver.DisconnectDeployment(baseGray[i], iY));
					}
					dst.SetNthPixel(i4, baseGray, 0);
				}
				i4++;
				u += du;
				v += dv;
			}
		}

		/// <summary>
		/// Full-opacity form of BlendRowGrayAlphaBilinearWithOpacity: source byte 0 is added
		/// unscaled to destination bytes 0 to 2 and source byte 1 to byte 3.
		/// </summary>
		private static void BlendRowGrayAlphaBilinear(PdfRenderingSurface dst, int dstX, int dstY, PdfRenderingSurface src, int u, int v, int du, int dv, int count, bool isHorizontal)
		{
			byte[] baseGray1 = new byte[2], baseGray2 = new byte[2], baseGray3 = new byte[2], baseGray4 = new byte[2], baseGray = new byte[4];
			int i4 = (dstY - dst.Y) * dst.Width + (dstX - dst.X);
			int iColor, red, iY, x, y, x0, y0;
			int width = src.Width, height = src.Height;
			while (count-- > 0)
			{
				x = u >> 16;
				y = v >> 16;
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					int m = dst.GetNthPixel(i4, baseGray, 0);
					x0 = u & 0xffff;
					y0 = v & 0xffff;
					GetClampedPixel(src, width, height, 2, x, y, baseGray1);
					GetClampedPixel(src, width, height, 2, x + 1, y, baseGray2);
					GetClampedPixel(src, width, height, 2, x, y + 1, baseGray3);
					GetClampedPixel(src, width, height, 2, x + 1, y + 1, baseGray4);
					red = BilinearInterpolate(baseGray1[1], baseGray2[1], baseGray3[1], baseGray4[1], x0, y0);
					iY = 255 - red;
					iColor = BilinearInterpolate(baseGray1[0], baseGray2[0], baseGray3[0], baseGray4[0], x0, y0);
					baseGray[0] = (byte)(iColor + DialogResolver.DisconnectDeployment(baseGray[0], iY));
					baseGray[1] = (byte)(iColor + DialogResolver.DisconnectDeployment(baseGray[1], iY));
					baseGray[2] = (byte)(iColor + DialogResolver.DisconnectDeployment(baseGray[2], iY));
					baseGray[3] = (byte)(red + DialogResolver.DisconnectDeployment(baseGray[3], iY));
					dst.SetNthPixel(i4, baseGray, 0);
				}
				i4++;
				u += du;
				v += dv;
			}
		}

		/// <summary>
		/// Unlike the other row routines, reads the whole destination run once with GetSpan into a
		/// buffer of dst.IncreaseConnection times count bytes, edits it in place and writes it back
		/// with SetSpan, so pixels whose samples are skipped are rewritten with their own values.
		/// </summary>
		private static void BlendRowNearest(PdfRenderingSurface dst, int dstX, int dstY, PdfRenderingSurface src, int u, int v, int du, int dv, int count, bool isHorizontal)
		{
			int i, pixelFormatIndex = dst.IncreaseConnection;
			byte[] baseGray = new byte[src.IncreaseConnection], srcGray = new byte[pixelFormatIndex * count];
			// i4 is a byte offset into that buffer, stepping by the destination's per-pixel byte
			// count rather than by one.
			int i4 = 0;
			dst.GetSpan(dstX - dst.X, dstY - dst.Y, count, srcGray, 0);
			int iA, x, y;
			// i3 counts the loop down so count stays intact for the final SetSpan.
			int i3 = count;
			int width = src.Width, height = src.Height;
			int red = 0;
			while (i3-- > 0)
			{
				x = u >> 16;
				y = v >> 16;
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					int m = src.GetNthPixel(y * width + x, baseGray, 0);
					// iA is 255 minus the source's last byte and picks one of three cases: 0
					// copies the source bytes straight over, 1 to 254 adds the source to the
					// destination scaled by iA, and 255 leaves the destination bytes as read.
					iA = 255 - baseGray[pixelFormatIndex - 1];
					if (iA == 0)
					{
						Array.Copy(baseGray, 0, srcGray, i4, pixelFormatIndex);
					}
					else if (iA < 255)
					{
						for (i = 0; i < pixelFormatIndex; i++)
						{
							red = baseGray[i] + DialogResolver.DisconnectDeployment(srcGray[i4 + i], iA);
							srcGray[i4 + i] = (byte)red;
						}
					}
				}
				i4 += pixelFormatIndex;
				u += du;
				v += dv;
			}
			dst.SetSpan(dstX - dst.X, dstY - dst.Y, count, srcGray, 0);
		}

		/// <summary>
		/// Full-opacity nearest-neighbour gray-alpha routine: destination bytes 0 to 2 become
		/// source byte 0 plus the old byte scaled by 255 minus source byte 1, and byte 3 gets
		/// source byte 1 the same way.
		/// </summary>
		private static void BlendRowGrayAlphaNearest(PdfRenderingSurface dst, int dstX, int dstY, PdfRenderingSurface src, int u, int v, int du, int dv, int count, bool isHorizontal)
		{
			byte[] baseGray = new byte[2], srcGray = new byte[4];
			int i4 = (dstY - dst.Y) * dst.Width + (dstX - dst.X);
			int iB, x, y;
			int width = src.Width,height = src.Height;
			while (count-- > 0)
			{
				x = u >> 16;
				y = v >> 16;
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					int m = src.GetNthPixel(y * width + x, baseGray, 0);
					dst.GetNthPixel(i4, srcGray, 0);
					iB = 255 - baseGray[1];
					srcGray[0] = (byte)(baseGray[0] + DialogResolver.DisconnectDeployment(srcGray[0], iB));
					srcGray[1] = (byte)(baseGray[0] + DialogResolver.DisconnectDeployment(srcGray[1], iB));
					srcGray[2] = (byte)(baseGray[0] + DialogResolver.DisconnectDeployment(srcGray[2], iB));
					srcGray[3] = (byte)(baseGray[1] + DialogResolver.DisconnectDeployment(srcGray[3], iB));
					dst.SetNthPixel(i4, srcGray, 0);
				}
				i4++;
				u += du;
				v += dv;
			}
		}

		/// <summary>
		/// Tints the destination with color, using a one-byte-per-pixel source as a mask sampled
		/// bilinearly; the colour's own opacity comes from its byte at colorOffset +
		/// dst.IncreaseConnection - 1.
		/// </summary>
		private static void BlendRowMaskBilinear(PdfRenderingSurface dst, int dstX, int dstY, PdfRenderingSurface src, int u, int v, int du, int dv, int count, byte[] color, int colorOffset, bool isHorizontal)
		{
			int pixelFormatIndex = dst.IncreaseConnection;
			int iAlpha = color[colorOffset + pixelFormatIndex - 1];
			byte[] baseGray = new byte[4], srcGray = new byte[pixelFormatIndex];
			int i4 = (dstY - dst.Y) * dst.Width + (dstX - dst.X);
			int i, iRGB, x0, y0, x, y;
			int width = src.Width, height = src.Height;
			while (count-- > 0)
			{
				x = u >> 16;
				y = v >> 16;	
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					int m = dst.GetNthPixel(i4, srcGray, 0);
					x0 = u & 0xffff;
					y0 = v & 0xffff;
					// The four one-byte neighbours are packed into one four-byte buffer at offsets
					// 0 to 3, in the order BilinearInterpolate expects: top-left, top-right,
					// bottom-left, bottom-right.
					GetClampedPixel(src, width, height, 1, x, y, baseGray, 0);
					GetClampedPixel(src, width, height, 1, x + 1, y, baseGray, 1);
					GetClampedPixel(src, width, height, 1, x, y + 1, baseGray, 2);
					GetClampedPixel(src, width, height, 1, x + 1, y + 1, baseGray, 3);
					// The interpolated mask value goes through GenerateContext and is combined
					// with iAlpha by BuildDrive into the single weight iRGB used for every channel
					// of this pixel.
					iRGB = DialogResolver.BuildDrive(DialogResolver.GenerateContext(BilinearInterpolate(baseGray[0], baseGray[1], baseGray[2], baseGray[3], x0, y0)), iAlpha);
					for (i = 0; i < pixelFormatIndex - 1; i++)
					{
						srcGray[i] = (byte)DialogResolver.GenerateAction(color[i], srcGray[i], iRGB);
					}
					// After the loop i equals dst.IncreaseConnection - 1, so this writes the last
					// byte, blending 255 rather than a colour byte.
					srcGray[i] = (byte)DialogResolver.GenerateAction(255, srcGray[i], iRGB);
					dst.SetNthPixel(i4, srcGray, 0);
				}
				i4++;
				u += du;
				v += dv;
			}
		}

		/// <summary>
		/// Nearest-neighbour form of BlendRowMaskBilinear that batches the run: GetNthPixels reads
		/// count destination pixels starting at linear index i3, the buffer is edited per pixel and
		/// SetNthPixels writes them all back.
		/// </summary>
		private static void BlendRowMaskNearest(PdfRenderingSurface dst, int dstX, int dstY, PdfRenderingSurface src, int u, int v, int du, int dv, int count, byte[] color, int colorOffset, bool isHorizontal)
		{
			int pixelFormatIndex = dst.IncreaseConnection;
			int iAlpha = color[colorOffset + pixelFormatIndex - 1];
			byte[] baseGray = new byte[pixelFormatIndex], srcGray = new byte[pixelFormatIndex * count];
			int i4 = 0;
			int i, iRGB, x, y;
			int i3 = (dstY - dst.Y) * dst.Width + (dstX - dst.X);
			int width = src.Width, height = src.Height;
			dst.GetNthPixels(i3, count, srcGray, 0);
			while (count-- > 0)
			{
				x = u >> 16;
				y = v >> 16;
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					// Only byte 0 of the sampled source pixel is used as the mask value.
					int m = src.GetNthPixel(y * width + x, baseGray, 0);
					iRGB = DialogResolver.BuildDrive(DialogResolver.GenerateContext(baseGray[0]), iAlpha);
					for (i = 0; i < pixelFormatIndex - 1; i++)
					{
						srcGray[i4 + i] = (byte)DialogResolver.GenerateAction(color[i], srcGray[i4 + i], iRGB);
					}
					srcGray[i4 + i] = (byte)DialogResolver.GenerateAction(255, srcGray[i4 + i], iRGB);
				}
				i4 += pixelFormatIndex;
				u += du;
				v += dv;
			}
			// The loop leaves count at -1, so the pixel count is recovered from the buffer length.
			dst.SetNthPixels(i3, (srcGray.Length / pixelFormatIndex), srcGray, 0);
		}

		/// <summary>
		/// Chooses by opacity: 255 takes the unscaled path, 1 to 254 the alpha-scaled path, and
		/// anything else draws nothing. The unused colour parameters let all six DrawRow methods
		/// share the VectorEventArgs signature.
		/// </summary>
		private static void DrawRowBilinear(PdfRenderingSurface dst, int dstX, int dstY, PdfRenderingSurface src, int u, int v, int du, int dv, int count, int alpha, byte[] color, int colorOffset, bool isHorizontal)
		{
			if (alpha == 255)
			{
				BlendRowBilinear(dst, dstX, dstY, src, u, v, du, dv, count, isHorizontal);
			}
			else if (alpha > 0)
			{
				BlendRowBilinearWithOpacity(dst, dstX, dstY, src, u, v, du, dv, count, alpha, isHorizontal);
			}
		}

		/// <summary>
		/// Same opacity dispatch as DrawRowBilinear, for the two-byte source on a four-byte
		/// destination.
		/// </summary>
		private static void DrawRowGrayAlphaBilinear(PdfRenderingSurface dst, int dstX, int dstY, PdfRenderingSurface src, int u, int v, int du, int dv, int count, int alpha, byte[] color, int colorOffset, bool isHorizontal)
		{
			if (alpha == 255)
			{
				BlendRowGrayAlphaBilinear(dst, dstX, dstY, src, u, v, du, dv, count, isHorizontal);
			}
			else if (alpha > 0)
			{
				BlendRowGrayAlphaBilinearWithOpacity(dst, dstX, dstY, src, u, v, du, dv, count, alpha, isHorizontal);
			}
		}

		/// <summary>
		/// Same opacity dispatch, with nearest-neighbour sampling.
		/// </summary>
		private static void DrawRowNearest(PdfRenderingSurface dst, int dstX, int dstY, PdfRenderingSurface src, int u, int v, int du, int dv, int count, int alpha, byte[] color, int colorOffset, bool isHorizontal)
		{
			if (alpha == 255)
			{
				BlendRowNearest(dst, dstX, dstY, src, u, v, du, dv, count, isHorizontal);
			}
			else if (alpha > 0)
			{
				BlendRowNearestWithOpacity(dst, dstX, dstY, src, u, v, du, dv, count, alpha, isHorizontal);
			}
		}

		/// <summary>
		/// Same opacity dispatch for the nearest-neighbour gray-alpha routines.
		/// </summary>
		private static void DrawRowGrayAlphaNearest(PdfRenderingSurface dst, int dstX, int dstY, PdfRenderingSurface src, int u, int v, int du, int dv, int count, int alpha, byte[] color, int colorOffset, bool isHorizontal)
		{
			if (alpha == 255)
			{
				BlendRowGrayAlphaNearest(dst, dstX, dstY, src, u, v, du, dv, count, isHorizontal);
			}
			else if (alpha > 0)
			{
				BlendRowGrayAlphaNearestWithOpacity(dst, dstX, dstY, src, u, v, du, dv, count, alpha, isHorizontal);
			}
		}

		/// <summary>
		/// Mask rows ignore alpha; their opacity comes from the colour's last byte inside
		/// BlendRowMaskBilinear.
		/// </summary>
		private static void DrawRowMaskBilinear(PdfRenderingSurface dst, int dstX, int dstY, PdfRenderingSurface src, int u, int v, int du, int dv, int count, int alpha, byte[] color, int colorOffset, bool isHorizontal)
		{
			BlendRowMaskBilinear(dst, dstX, dstY, src, u, v, du, dv, count, color, colorOffset, isHorizontal);
		}

		/// <summary>
		/// As with the bilinear mask, alpha is not consulted here.
		/// </summary>
		private static void DrawRowMaskNearest(PdfRenderingSurface dst, int dstX, int dstY, PdfRenderingSurface src, int u, int v, int du, int dv, int count, int alpha, byte[] color, int colorOffset, bool isHorizontal)
		{
			BlendRowMaskNearest(dst, dstX, dstY, src, u, v, du, dv, count, color, colorOffset, isHorizontal);
		}

		/// <summary>
		/// Draws image through matrix, which maps the unit square onto the device, limited to clip;
		/// a non-null color makes the image act as a tinting mask, and alpha scales opacity on the
		/// non-mask paths.
		/// </summary>
		internal static void DrawImage(GraphicImage image, PdfRenderingSurface surface, BoundingBox clip, PdfMatrix matrix, byte[] color, int colorOffset, int alpha)
		{
			// When SolutionContext.IsAxisAligned accepts the matrix, the scale and shear terms are
			// rounded away from zero and the translation floored; e.g. M11 = 99.3 becomes 100, M22
			// = -49.2 becomes -50 and TX = 10.7 becomes 10.
			if (SolutionContext.IsAxisAligned(matrix))
			{
				matrix.M11 = matrix.M11 < 0.0 ? Math.Floor(matrix.M11) : Math.Ceiling(matrix.M11);
				matrix.M12 = matrix.M12 < 0.0 ? Math.Floor(matrix.M12) : Math.Ceiling(matrix.M12);
				matrix.M21 = matrix.M21 < 0.0 ? Math.Floor(matrix.M21) : Math.Ceiling(matrix.M21);
				matrix.M22 = matrix.M22 < 0.0 ? Math.Floor(matrix.M22) : Math.Ceiling(matrix.M22);
				matrix.TX = Math.Floor(matrix.TX);
				matrix.TY = Math.Floor(matrix.TY);
			}
			// True only when M11 and M22 are nonzero and M12 and M21 are zero; it is passed to
			// each row routine as isHorizontal.
			bool isAxisAligned = matrix.M11 != 0.0 ? ((matrix.M12 != 0.0 || matrix.M21 != 0.0) ? false : (matrix.M22 == 0.0 ? false : true)) : false;
			bool smooth = false;
			if (!SolutionContext.IsAxisAligned(matrix))
			{
				smooth = true;
			}
			// Each basis vector's length is the image's size on the device along that axis;
			// drawing it larger than the image's pixel width or height turns on bilinear sampling,
			// as does a matrix IsAxisAligned rejects.
			if (Math.Sqrt(matrix.M11 * matrix.M11 + matrix.M12 * matrix.M12) > image.Image.Width)
			{
				smooth = true;
			}
			if (Math.Sqrt(matrix.M21 * matrix.M21 + matrix.M22 * matrix.M22) > image.Image.Height)
			{
				smooth = true;
			}

			// Images without Interpolate return to nearest sampling once either axis is enlarged
			// more than twofold, even for a rotated matrix; e.g. width 100 drawn 150 wide stays
			// smooth, 250 wide does not.
			if (!image.Interpolate)
			{
				if (Math.Sqrt(matrix.M11 * matrix.M11 + matrix.M12 * matrix.M12) > image.Image.Width * 2)
				{
					smooth = false;
				}
				if (Math.Sqrt(matrix.M21 * matrix.M21 + matrix.M22 * matrix.M22) > image.Image.Height * 2)
				{
					smooth = false;
				}
			}
			// The device box of the unit square, intersected with clip, fixes the whole-pixel rows
			// and columns visited; if iHeight ends up zero or less, the row loop does not run.
			double[] c = matrix.TransformRectangle(0, 0, 1, 1);
			BoundingBox bounds = new BoundingBox(c[0], c[1], c[2], c[3]);
			bounds = BoundingBox.Intersect(bounds, clip);
			int iX = bounds.X1, iY = bounds.Y1, iWidth = bounds.X2 - bounds.X1, iHeight = bounds.Y2 - bounds.Y1;
			// user combines the pixel-to-unit-square scale with its vertical flip, the unit
			// translation and matrix, then is inverted; the start and step values below use it to
			// map device pixel positions to source pixel positions.
			PdfMatrix user = new PdfMatrix();
			user.Scale((1.0 / image.Image.Width), -(1.0 / image.Image.Height));
			user.Multiply(new PdfMatrix(1, 0, 0, 1, 0, 1), true);
			user.Multiply(matrix, true);
			user.Invert();
			// The inverse's coefficients become 16.16 fixed-point steps: iDx and iDxx are the
			// source x and y change per device column, iDyx and iDyy per device row.
			int iDx = (int)(user.M11 * 65536), iDxx = (int)(user.M12 * 65536), iDyx = (int)(user.M21 * 65536), iDyy = (int)(user.M22 * 65536);
			// Starting sample for device pixel (iX, iY), plus half a step in each direction so
			// sampling lands at the centre of the device pixel; e.g. iDx = 32768 (half a source
			// pixel per column) with iDyx = 0 adds 16384.
			int x = (int)(iDx * iX + iDyx * iY + user.TX * 65536 + ((iDx + iDyx) >> 1));
			int y = (int)(iDxx * iX + iDyy * iY + user.TY * 65536 + ((iDxx + iDyy) >> 1));
			VectorEventArgs context = null;
			// A four-byte surface with a two-byte image always takes a gray-alpha routine, whether
			// or not color is set; otherwise smooth picks bilinear or nearest and a non-null color
			// picks the mask routines.
			if (surface.IncreaseConnection == 4 && image.Image.IncreaseConnection == 2)
			{
				context = smooth ? new VectorEventArgs(DrawRowGrayAlphaBilinear) : new VectorEventArgs(DrawRowGrayAlphaNearest);
			}
			else if (smooth)
			{
				context = color == null ? new VectorEventArgs(DrawRowBilinear) : new VectorEventArgs(DrawRowMaskBilinear);
			}
			else
			{
				context = color != null ? new VectorEventArgs(DrawRowMaskNearest) : new VectorEventArgs(DrawRowNearest);
			}
			PdfRenderingSurface iSource = image.Image;
			// Each call handles one device row; the row's start advances by the per-row steps
			// iDyx, iDyy, while the routine advances by iDx, iDxx per column.
			while (iHeight-- > 0)
			{
				context(surface, iX, iY, iSource, x, y, iDx, iDxx, iWidth, alpha, color, colorOffset, isAxisAligned);
				iY++;
				x += iDyx;
				y += iDyy;
			}
		}
    }
}
