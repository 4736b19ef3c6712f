using System;
using Mivoza.Pdf.Rendering.RenderingSurfaces;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Render.NetStandard
{
    internal class AssemblyType
    {
		private static int GenerateContext(int captionHandle, int lastColor, int filterSet)
		{
			// Linear interpolation in 16.16 fixed point: the weight runs 0..65535, so with weight
			// 32768 between 0 and 200 the result is 100.
			return captionHandle + (((lastColor - captionHandle) * filterSet) >> 16);
		}

		private static int BuildDrive(int captionHandle, int lastColor, int filterSet, int userDataCollection, int line, int childWindow)
		{
			// Bilinear: blend the top pair and the bottom pair along x, then blend those results
			// along y.
			return GenerateContext(GenerateContext(captionHandle, lastColor, line), GenerateContext(filterSet, userDataCollection, line), childWindow);
		}

		private static void ListStore(PdfRenderingSurface captionHandle, int lastColor, int filterSet, int userDataCollection, int line, int childWindow, byte[] lineDisposed)
		{
			ListStore(captionHandle, lastColor, filterSet, userDataCollection, line, childWindow, lineDisposed, 0);
		}

		private static void ListStore(PdfRenderingSurface captionHandle, int lastColor, int filterSet, int userDataCollection, int line, int childWindow, byte[] lineDisposed, int syncObjectMap)
		{
			// Coordinates are clamped to the image edges so the x + 1 and y + 1 neighbours on the
			// last row or column reuse the edge pixel instead of reading outside the image.
			if (line < 0)
			{
				line = 0;
			}
			if (childWindow < 0)
			{
				childWindow = 0;
			}
			if (line >= lastColor)
			{
				line = lastColor - 1;
			}
			if (childWindow >= filterSet)
			{
				childWindow = filterSet - 1;
			}
			// Pixel index is row-major: row times width plus column.
			captionHandle.GetNthPixel(childWindow * lastColor + line, lineDisposed, syncObjectMap);
		}

		private static void FindEditor(PdfRenderingSurface captionHandle, int lastColor, int filterSet, PdfRenderingSurface userDataCollection, int line, int childWindow, int lineDisposed, int syncObjectMap, int childFilter, int windowSet, bool firstFilter)
		{
			int i, pixelFormatIndex = captionHandle.IncreaseConnection;
			byte[] baseGray1 = new byte[pixelFormatIndex], baseGray2 = new byte[pixelFormatIndex], baseGray3 = new byte[pixelFormatIndex], baseGray4 = new byte[pixelFormatIndex], baseGray = new byte[pixelFormatIndex];
			// Surface index of the first destination pixel, relative to the surface's own origin.
			int i4 = (filterSet - captionHandle.Y) * captionHandle.Width + (lastColor - captionHandle.X);
			int red;
			int iY, x, y, x0, y0;
			int width = userDataCollection.Width, height = userDataCollection.Height;
			while (childFilter-- > 0)
			{
				x = line >> 16;
				y = childWindow >> 16;
				// Positions whose integer part falls outside the source leave the destination
				// pixel untouched, but the counters still advance so later pixels stay aligned.
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					int m = captionHandle.GetNthPixel(i4, baseGray, 0);
					x0 = line & 0xffff;
					y0 = childWindow & 0xffff;
					ListStore(userDataCollection, width, height, pixelFormatIndex, x, y, baseGray1);
					ListStore(userDataCollection, width, height, pixelFormatIndex, x + 1, y, baseGray2);
					ListStore(userDataCollection, width, height, pixelFormatIndex, x, y + 1, baseGray3);
					ListStore(userDataCollection, width, height, pixelFormatIndex, x + 1, y + 1, baseGray4);
					// The last channel is alpha; its interpolated value scaled by the opacity sets
					// how much of the existing pixel survives.
					red = BuildDrive(baseGray1[pixelFormatIndex - 1], baseGray2[pixelFormatIndex - 1], baseGray3[pixelFormatIndex - 1], baseGray4[pixelFormatIndex - 1], x0, y0);
					iY = 255 - DialogResolver.DisconnectDeployment(red, windowSet);
					for (i = 0; i < pixelFormatIndex; i++)
					{
						red = BuildDrive(baseGray1[i], baseGray2[i], baseGray3[i], baseGray4[i], x0, y0);
						// Source over destination for premultiplied values: the scaled source plus
						// the destination times the remaining coverage.
						baseGray[i] = (byte)(DialogResolver.DisconnectDeployment(red, windowSet) + DialogResolver.DisconnectDeployment(baseGray[i], iY));
					}
					captionHandle.SetNthPixel(i4, baseGray, 0);
				}
				i4++;
				line += lineDisposed;
				childWindow += syncObjectMap;
			}
		}

		private static void QuoteVector(PdfRenderingSurface captionHandle, int lastColor, int filterSet, PdfRenderingSurface userDataCollection, int line, int childWindow, int lineDisposed, int syncObjectMap, int childFilter, int windowSet, bool firstFilter)
		{
			int pixelFormatIndex = captionHandle.IncreaseConnection;
			// The source has two channels, gray then alpha, while the destination holds four.
			byte[] baseGray1 = new byte[2], baseGray2 = new byte[2], baseGray3 = new byte[2], baseGray4 = new byte[2], baseGray = new byte[pixelFormatIndex];
			int i4 = (filterSet - captionHandle.Y) * captionHandle.Width + (lastColor - captionHandle.X);
			int iColor, red, iY, x, y, x0, y0;
			int width = userDataCollection.Width, height = userDataCollection.Height;
			while (childFilter-- > 0)
			{
				x = line >> 16;
				y = childWindow >> 16;
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					captionHandle.GetNthPixel(i4, baseGray, 0);
					x0 = line & 0xffff;
					y0 = childWindow & 0xffff;
					ListStore(userDataCollection, width, height, 2, x, y, baseGray1);
					ListStore(userDataCollection, width, height, 2, x + 1, y, baseGray2);
					ListStore(userDataCollection, width, height, 2, x, y + 1, baseGray3);
					ListStore(userDataCollection, width, height, 2, x + 1, y + 1, baseGray4);
					red = BuildDrive(baseGray1[1], baseGray2[1], baseGray3[1], baseGray4[1], x0, y0);
					iY = 255 - DialogResolver.DisconnectDeployment(red, windowSet);
					iColor = BuildDrive(baseGray1[0], baseGray2[0], baseGray3[0], baseGray4[0], x0, y0);
					iColor = DialogResolver.DisconnectDeployment(iColor, windowSet);
					// The gray value is written into the three colour channels, and alpha goes
					// into the fourth.
					baseGray[0] = (byte)(iColor + DialogResolver.DisconnectDeployment(baseGray[0], iY));
					baseGray[1] = (byte)(iColor + DialogResolver.DisconnectDeployment(baseGray[1], iY));
					baseGray[2] = (byte)(iColor + DialogResolver.DisconnectDeployment(baseGray[2], iY));
					baseGray[3] = (byte)(DialogResolver.DisconnectDeployment(red, windowSet) + DialogResolver.DisconnectDeployment(baseGray[3], iY));
					captionHandle.SetNthPixel(i4, baseGray, 0);
				}
				i4++;
				line += lineDisposed;
				childWindow += syncObjectMap;
			}
		}

		private static void GenerateAction(PdfRenderingSurface captionHandle, int lastColor, int filterSet, PdfRenderingSurface userDataCollection, int line, int childWindow, int lineDisposed, int syncObjectMap, int childFilter, int windowSet, bool firstFilter)
		{
			int i, pixelFormatIndex = captionHandle.IncreaseConnection;
			byte[] baseGray = new byte[pixelFormatIndex], srcGray = new byte[pixelFormatIndex];
			int i4 = (filterSet - captionHandle.Y) * captionHandle.Width + (lastColor - captionHandle.X);
			int x, y;
			int width = userDataCollection.Width, height = userDataCollection.Height;
			while (childFilter-- > 0)
			{
				x = line >> 16;
				y = childWindow >> 16;
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					int m = captionHandle.GetNthPixel(i4, srcGray, 0);
					userDataCollection.GetNthPixel(y * width + x, baseGray, 0);
					// Fully transparent source pixels are skipped so the destination keeps its
					// value.
					if (baseGray[pixelFormatIndex - 1] > 0)
					{
						// Combined weight of the opacity and the source alpha, 0..1; for opacity
						// 255 and alpha 128 it is about 0.5.
						double iM = windowSet * baseGray[pixelFormatIndex - 1] / 255 / 255.0;
						for (i = 0; i < pixelFormatIndex; i++)
						{
							srcGray[i] = (byte)(baseGray[i] * iM + srcGray[i] * (1.0 - iM));
						}
						captionHandle.SetNthPixel(i4, srcGray, 0);
					}
				}
				i4++;
				line += lineDisposed;
				childWindow += syncObjectMap;
			}
		}

		private static void DisconnectDeployment(PdfRenderingSurface captionHandle, int lastColor, int filterSet, PdfRenderingSurface userDataCollection, int line, int childWindow, int lineDisposed, int syncObjectMap, int childFilter, int windowSet, bool firstFilter)
		{
			// The four-byte output buffer is read from the destination, so each blend starts
			// from the existing pixel.
			byte[] srcGray = new byte[2], baseGray = new byte[4];
			int i4 = (filterSet - captionHandle.Y) * captionHandle.Width + (lastColor - captionHandle.X);
			int iB, iColor, x, y;
			int width = userDataCollection.Width, height = userDataCollection.Height;
			while (childFilter-- > 0)
			{
				x = line >> 16;
				y = childWindow >> 16;
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					int m = userDataCollection.GetNthPixel(y * width + x, srcGray, 0);
					captionHandle.GetNthPixel(i4, baseGray, 0);
					iB = 255 - DialogResolver.DisconnectDeployment(srcGray[1], windowSet);
					iColor = DialogResolver.DisconnectDeployment(srcGray[0], windowSet);
					baseGray[0] = (byte)(iColor + DialogResolver.DisconnectDeployment(baseGray[0], iB));
					baseGray[1] = (byte)(iColor + DialogResolver.DisconnectDeployment(baseGray[1], iB));
					baseGray[2] = (byte)(iColor + DialogResolver.DisconnectDeployment(baseGray[2], iB));
					baseGray[3] = (byte)(DialogResolver.DisconnectDeployment(srcGray[1], windowSet) + DialogResolver.DisconnectDeployment(baseGray[3], iB));
					captionHandle.SetNthPixel(i4, baseGray, 0);
				}
				i4++;
				line += lineDisposed;
				childWindow += syncObjectMap;
			}
		}

		private static void CloneAssistant(PdfRenderingSurface captionHandle, int lastColor, int filterSet, PdfRenderingSurface userDataCollection, int line, int childWindow, int lineDisposed, int syncObjectMap, int childFilter, bool windowSet)
		{
			int i, pixelFormatIndex = captionHandle.IncreaseConnection;
			byte[] baseGray1 = new byte[pixelFormatIndex], baseGray2 = new byte[pixelFormatIndex], baseGray3 = new byte[pixelFormatIndex], baseGray4 = new byte[pixelFormatIndex], baseGray = new byte[pixelFormatIndex];
			int i4 = (filterSet - captionHandle.Y) * captionHandle.Width + (lastColor - captionHandle.X);
			int red;
			int iY, x, y, x0, y0;
			int width = userDataCollection.Width, height = userDataCollection.Height;
			while (childFilter-- > 0)
			{
				x = line >> 16;
				y = childWindow >> 16;
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					int m = captionHandle.GetNthPixel(i4, baseGray, 0);
					x0 = line & 0xffff;
					y0 = childWindow & 0xffff;
					ListStore(userDataCollection, width, height, pixelFormatIndex, x, y, baseGray1);
					ListStore(userDataCollection, width, height, pixelFormatIndex, x + 1, y, baseGray2);
					ListStore(userDataCollection, width, height, pixelFormatIndex, x, y + 1, baseGray3);
					ListStore(userDataCollection, width, height, pixelFormatIndex, x + 1, y + 1, baseGray4);
					red = BuildDrive(baseGray1[pixelFormatIndex - 1], baseGray2[pixelFormatIndex - 1], baseGray3[pixelFormatIndex - 1], baseGray4[pixelFormatIndex - 1], x0, y0);
					// Opacity is full here, so the source alpha is used unscaled.
					iY = 255 - red;
					for (i = 0; i < pixelFormatIndex; i++)
					{
						red = BuildDrive(baseGray1[i], baseGray2[i], baseGray3[i], baseGray4[i], x0, y0);
						baseGray[i] = (byte)(red + DialogResolver.DisconnectDeployment(baseGray[i], iY));
					}
					captionHandle.SetNthPixel(i4, baseGray, 0);
				}
				i4++;
				line += lineDisposed;
				childWindow += syncObjectMap;
			}
		}

		private static void IncreaseQueue(PdfRenderingSurface captionHandle, int lastColor, int filterSet, PdfRenderingSurface userDataCollection, int line, int childWindow, int lineDisposed, int syncObjectMap, int childFilter, bool windowSet)
		{
			byte[] baseGray1 = new byte[2], baseGray2 = new byte[2], baseGray3 = new byte[2], baseGray4 = new byte[2], baseGray = new byte[4];
			int i4 = (filterSet - captionHandle.Y) * captionHandle.Width + (lastColor - captionHandle.X);
			int iColor, red, iY, x, y, x0, y0;
			int width = userDataCollection.Width, height = userDataCollection.Height;
			while (childFilter-- > 0)
			{
				x = line >> 16;
				y = childWindow >> 16;
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					int m = captionHandle.GetNthPixel(i4, baseGray, 0);
					x0 = line & 0xffff;
					y0 = childWindow & 0xffff;
					ListStore(userDataCollection, width, height, 2, x, y, baseGray1);
					ListStore(userDataCollection, width, height, 2, x + 1, y, baseGray2);
					ListStore(userDataCollection, width, height, 2, x, y + 1, baseGray3);
					ListStore(userDataCollection, width, height, 2, x + 1, y + 1, baseGray4);
					red = BuildDrive(baseGray1[1], baseGray2[1], baseGray3[1], baseGray4[1], x0, y0);
					iY = 255 - red;
					iColor = BuildDrive(baseGray1[0], baseGray2[0], baseGray3[0], baseGray4[0], x0, y0);
					baseGray[0] = (byte)(iColor + DialogResolver.DisconnectDeployment(baseGray[0], iY));
					baseGray[1] = (byte)(iColor + DialogResolver.DisconnectDeployment(baseGray[1], iY));
					baseGray[2] = (byte)(iColor + DialogResolver.DisconnectDeployment(baseGray[2], iY));
					baseGray[3] = (byte)(red + DialogResolver.DisconnectDeployment(baseGray[3], iY));
					captionHandle.SetNthPixel(i4, baseGray, 0);
				}
				i4++;
				line += lineDisposed;
				childWindow += syncObjectMap;
			}
		}

		private static void RemoveFunction(PdfRenderingSurface captionHandle, int lastColor, int filterSet, PdfRenderingSurface userDataCollection, int line, int childWindow, int lineDisposed, int syncObjectMap, int childFilter, bool windowSet)
		{
			int i, pixelFormatIndex = captionHandle.IncreaseConnection;
			// The whole destination row is read once into a buffer, blended in memory, and written
			// back in one call.
			byte[] baseGray = new byte[userDataCollection.IncreaseConnection], srcGray = new byte[pixelFormatIndex * childFilter];
			int i4 = 0;
			captionHandle.GetSpan(lastColor - captionHandle.X, filterSet - captionHandle.Y, childFilter, srcGray, 0);
			int iA, x, y;
			int i3 = childFilter;
			int width = userDataCollection.Width, height = userDataCollection.Height;
			int red = 0;
			while (i3-- > 0)
			{
				x = line >> 16;
				y = childWindow >> 16;
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					int m = userDataCollection.GetNthPixel(y * width + x, baseGray, 0);
					iA = 255 - baseGray[pixelFormatIndex - 1];
					// An opaque source pixel replaces the destination directly; a fully
					// transparent one (iA = 255) leaves it unchanged.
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
				// The buffer offset advances by one pixel's channels whether or not the pixel was
				// drawn, keeping it in step with the destination position.
				i4 += pixelFormatIndex;
				line += lineDisposed;
				childWindow += syncObjectMap;
			}
			captionHandle.SetSpan(lastColor - captionHandle.X, filterSet - captionHandle.Y, childFilter, srcGray, 0);
		}

		private static void ClearQueue(PdfRenderingSurface captionHandle, int lastColor, int filterSet, PdfRenderingSurface userDataCollection, int line, int childWindow, int lineDisposed, int syncObjectMap, int childFilter, bool windowSet)
		{
			byte[] baseGray = new byte[2], srcGray = new byte[4];
			int i4 = (filterSet - captionHandle.Y) * captionHandle.Width + (lastColor - captionHandle.X);
			int iB, x, y;
			int width = userDataCollection.Width,height = userDataCollection.Height;
			while (childFilter-- > 0)
			{
				x = line >> 16;
				y = childWindow >> 16;
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					int m = userDataCollection.GetNthPixel(y * width + x, baseGray, 0);
					captionHandle.GetNthPixel(i4, srcGray, 0);
					iB = 255 - baseGray[1];
					srcGray[0] = (byte)(baseGray[0] + DialogResolver.DisconnectDeployment(srcGray[0], iB));
					srcGray[1] = (byte)(baseGray[0] + DialogResolver.DisconnectDeployment(srcGray[1], iB));
					srcGray[2] = (byte)(baseGray[0] + DialogResolver.DisconnectDeployment(srcGray[2], iB));
					srcGray[3] = (byte)(baseGray[1] + DialogResolver.DisconnectDeployment(srcGray[3], iB));
					captionHandle.SetNthPixel(i4, srcGray, 0);
				}
				i4++;
				line += lineDisposed;
				childWindow += syncObjectMap;
			}
		}

		private static void ConnectGroup(PdfRenderingSurface captionHandle, int lastColor, int filterSet, PdfRenderingSurface userDataCollection, int line, int childWindow, int lineDisposed, int syncObjectMap, int childFilter, byte[] windowSet, int firstFilter, bool currentCategory)
		{
			int pixelFormatIndex = captionHandle.IncreaseConnection;
			// The alpha of the mask colour is read from its last channel at the given offset.
			int iAlpha = windowSet[firstFilter + pixelFormatIndex - 1];
			byte[] baseGray = new byte[4], srcGray = new byte[pixelFormatIndex];
			int i4 = (filterSet - captionHandle.Y) * captionHandle.Width + (lastColor - captionHandle.X);
			int i, iRGB, x0, y0, x, y;
			int width = userDataCollection.Width, height = userDataCollection.Height;
			while (childFilter-- > 0)
			{
				x = line >> 16;
				y = childWindow >> 16;	
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					int m = captionHandle.GetNthPixel(i4, srcGray, 0);
					x0 = line & 0xffff;
					y0 = childWindow & 0xffff;
					// The source is read as one channel here: the mask coverage, with the four
					// neighbours packed into one buffer.
					ListStore(userDataCollection, width, height, 1, x, y, baseGray, 0);
					ListStore(userDataCollection, width, height, 1, x + 1, y, baseGray, 1);
					ListStore(userDataCollection, width, height, 1, x, y + 1, baseGray, 2);
					ListStore(userDataCollection, width, height, 1, x + 1, y + 1, baseGray, 3);
					// Interpolated coverage is converted and combined with the colour's alpha to
					// give the blend weight for every channel.
					iRGB = DialogResolver.BuildDrive(DialogResolver.GenerateContext(BuildDrive(baseGray[0], baseGray[1], baseGray[2], baseGray[3], x0, y0)), iAlpha);
					for (i = 0; i < pixelFormatIndex - 1; i++)
					{
						srcGray[i] = (byte)DialogResolver.GenerateAction(windowSet[i], srcGray[i], iRGB);
					}
					// After the loop i equals the alpha index; alpha is blended toward full
					// opacity rather than toward a colour value.
					srcGray[i] = (byte)DialogResolver.GenerateAction(255, srcGray[i], iRGB);
					captionHandle.SetNthPixel(i4, srcGray, 0);
				}
				i4++;
				line += lineDisposed;
				childWindow += syncObjectMap;
			}
		}

		private static void AttachXmlFile(PdfRenderingSurface captionHandle, int lastColor, int filterSet, PdfRenderingSurface userDataCollection, int line, int childWindow, int lineDisposed, int syncObjectMap, int childFilter, byte[] windowSet, int firstFilter, bool currentCategory)
		{
			int pixelFormatIndex = captionHandle.IncreaseConnection;
			int iAlpha = windowSet[firstFilter + pixelFormatIndex - 1];
			byte[] baseGray = new byte[pixelFormatIndex], srcGray = new byte[pixelFormatIndex * childFilter];
			int i4 = 0;
			int i, iRGB, x, y;
			int i3 = (filterSet - captionHandle.Y) * captionHandle.Width + (lastColor - captionHandle.X);
			int width = userDataCollection.Width, height = userDataCollection.Height;
			// Pixels are fetched as one run starting at the first destination index and stored
			// back by the same index and count at the end.
			captionHandle.GetNthPixels(i3, childFilter, srcGray, 0);
			while (childFilter-- > 0)
			{
				x = line >> 16;
				y = childWindow >> 16;
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					int m = userDataCollection.GetNthPixel(y * width + x, baseGray, 0);
					iRGB = DialogResolver.BuildDrive(DialogResolver.GenerateContext(baseGray[0]), iAlpha);
					for (i = 0; i < pixelFormatIndex - 1; i++)
					{
						srcGray[i4 + i] = (byte)DialogResolver.GenerateAction(windowSet[i], srcGray[i4 + i], iRGB);
					}
					srcGray[i4 + i] = (byte)DialogResolver.GenerateAction(255, srcGray[i4 + i], iRGB);
				}
				i4 += pixelFormatIndex;
				line += lineDisposed;
				childWindow += syncObjectMap;
			}
			captionHandle.SetNthPixels(i3, (srcGray.Length / pixelFormatIndex), srcGray, 0);
		}

		private static void IncreaseControl(PdfRenderingSurface captionHandle, int lastColor, int filterSet, PdfRenderingSurface userDataCollection, int line, int childWindow, int lineDisposed, int syncObjectMap, int childFilter, int windowSet, byte[] firstFilter, int currentCategory, bool filterLength)
		{
			// Opacity 255 takes the routines without opacity scaling; 0 draws nothing; values in
			// between scale every sample by the opacity.
			if (windowSet == 255)
			{
				CloneAssistant(captionHandle, lastColor, filterSet, userDataCollection, line, childWindow, lineDisposed, syncObjectMap, childFilter, filterLength);
			}
			else if (windowSet > 0)
			{
				FindEditor(captionHandle, lastColor, filterSet, userDataCollection, line, childWindow, lineDisposed, syncObjectMap, childFilter, windowSet, filterLength);
			}
		}

		private static void CloneDevice(PdfRenderingSurface captionHandle, int lastColor, int filterSet, PdfRenderingSurface userDataCollection, int line, int childWindow, int lineDisposed, int syncObjectMap, int childFilter, int windowSet, byte[] firstFilter, int currentCategory, bool filterLength)
		{
			if (windowSet == 255)
			{
				IncreaseQueue(captionHandle, lastColor, filterSet, userDataCollection, line, childWindow, lineDisposed, syncObjectMap, childFilter, filterLength);
			}
			else if (windowSet > 0)
			{
				QuoteVector(captionHandle, lastColor, filterSet, userDataCollection, line, childWindow, lineDisposed, syncObjectMap, childFilter, windowSet, filterLength);
			}
		}

		private static void QuoteOutline(PdfRenderingSurface captionHandle, int lastColor, int filterSet, PdfRenderingSurface userDataCollection, int line, int childWindow, int lineDisposed, int syncObjectMap, int childFilter, int windowSet, byte[] firstFilter, int currentCategory, bool filterLength)
		{
			if (windowSet == 255)
			{
				RemoveFunction(captionHandle, lastColor, filterSet, userDataCollection, line, childWindow, lineDisposed, syncObjectMap, childFilter, filterLength);
			}
			else if (windowSet > 0)
			{
				GenerateAction(captionHandle, lastColor, filterSet, userDataCollection, line, childWindow, lineDisposed, syncObjectMap, childFilter, windowSet, filterLength);
			}
		}

		private static void DisableEmulator(PdfRenderingSurface captionHandle, int lastColor, int filterSet, PdfRenderingSurface userDataCollection, int line, int childWindow, int lineDisposed, int syncObjectMap, int childFilter, int windowSet, byte[] firstFilter, int currentCategory, bool filterLength)
		{
			if (windowSet == 255)
			{
				ClearQueue(captionHandle, lastColor, filterSet, userDataCollection, line, childWindow, lineDisposed, syncObjectMap, childFilter, filterLength);
			}
			else if (windowSet > 0)
			{
				DisconnectDeployment(captionHandle, lastColor, filterSet, userDataCollection, line, childWindow, lineDisposed, syncObjectMap, childFilter, windowSet, filterLength);
			}
		}

		private static void AttachContext(PdfRenderingSurface captionHandle, int lastColor, int filterSet, PdfRenderingSurface userDataCollection, int line, int childWindow, int lineDisposed, int syncObjectMap, int childFilter, int windowSet, byte[] firstFilter, int currentCategory, bool filterLength)
		{
			// Masked drawing ignores opacity and passes the colour array and offset through.
			ConnectGroup(captionHandle, lastColor, filterSet, userDataCollection, line, childWindow, lineDisposed, syncObjectMap, childFilter, firstFilter, currentCategory, filterLength);
		}

		private static void TestContext(PdfRenderingSurface captionHandle, int lastColor, int filterSet, PdfRenderingSurface userDataCollection, int line, int childWindow, int lineDisposed, int syncObjectMap, int childFilter, int windowSet, byte[] firstFilter, int currentCategory, bool filterLength)
		{
			AttachXmlFile(captionHandle, lastColor, filterSet, userDataCollection, line, childWindow, lineDisposed, syncObjectMap, childFilter, firstFilter, currentCategory, filterLength);
		}

		internal static void ChangeBookmark(GraphicImage captionHandle, PdfRenderingSurface lastColor, BoundingBox filterSet, PdfMatrix userDataCollection, byte[] line, int childWindow, int lineDisposed)
		{
			// When the check passes, scale terms are rounded away from zero and the offset floored
			// so the picture covers whole device pixels; for example M11 = 99.3 becomes 100 and
			// M11 = -99.3 becomes -100.
			if (SolutionContext.BuildDrive(userDataCollection))
			{
				userDataCollection.M11 = userDataCollection.M11 < 0.0 ? Math.Floor(userDataCollection.M11) : Math.Ceiling(userDataCollection.M11);
				userDataCollection.M12 = userDataCollection.M12 < 0.0 ? Math.Floor(userDataCollection.M12) : Math.Ceiling(userDataCollection.M12);
				userDataCollection.M21 = userDataCollection.M21 < 0.0 ? Math.Floor(userDataCollection.M21) : Math.Ceiling(userDataCollection.M21);
				userDataCollection.M22 = userDataCollection.M22 < 0.0 ? Math.Floor(userDataCollection.M22) : Math.Ceiling(userDataCollection.M22);
				userDataCollection.TX = Math.Floor(userDataCollection.TX);
				userDataCollection.TY = Math.Floor(userDataCollection.TY);
			}
			// True only for a pure axis-aligned scale: M11 and M22 nonzero and both shear terms
			// zero.
			bool windowSet = userDataCollection.M11 != 0.0 ? ((userDataCollection.M12 != 0.0 || userDataCollection.M21 != 0.0) ? false : (userDataCollection.M22 == 0.0 ? false : true)) : false;
			bool scalingFactor = false;
			if (!SolutionContext.BuildDrive(userDataCollection))
			{
				scalingFactor = true;
			}
			// Smooth sampling is chosen when the matrix is not of the kind checked above, or when
			// the picture is enlarged: a drawn side longer than the image's pixel count.
			if (Math.Sqrt(userDataCollection.M11 * userDataCollection.M11 + userDataCollection.M12 * userDataCollection.M12) > captionHandle.Image.Width)
			{
				scalingFactor = true;
			}
			if (Math.Sqrt(userDataCollection.M21 * userDataCollection.M21 + userDataCollection.M22 * userDataCollection.M22) > captionHandle.Image.Height)
			{
				scalingFactor = true;
			}

			// Without the interpolate request, a more than twofold enlargement in either direction
			// falls back to direct sampling, keeping hard pixel edges. Example: a 10-pixel-wide
			// image drawn 25 pixels wide is sampled directly.
			if (!captionHandle.Interpolate)
			{
				if (Math.Sqrt(userDataCollection.M11 * userDataCollection.M11 + userDataCollection.M12 * userDataCollection.M12) > captionHandle.Image.Width * 2)
				{
					scalingFactor = false;
				}
				if (Math.Sqrt(userDataCollection.M21 * userDataCollection.M21 + userDataCollection.M22 * userDataCollection.M22) > captionHandle.Image.Height * 2)
				{
					scalingFactor = false;
				}
			}
			double[] c = userDataCollection.TransformRectangle(0, 0, 1, 1);
			BoundingBox filterName = new BoundingBox(c[0], c[1], c[2], c[3]);
			// Only the part of the transformed unit square inside the clip box is visited; an
			// empty intersection gives zero or negative width or height and no rows are drawn.
			filterName = BoundingBox.Intersect(filterName, filterSet);
			int iX = filterName.X1, iY = filterName.Y1, iWidth = filterName.X2 - filterName.X1, iHeight = filterName.Y2 - filterName.Y1;
			PdfMatrix user = new PdfMatrix();
			// The image occupies the unit square with y flipped: scale by 1/width and -1/height,
			// then shift up by one, so source row 0 maps to the top edge before the page matrix is
			// applied.
			user.Scale((1.0 / captionHandle.Image.Width), -(1.0 / captionHandle.Image.Height));
			user.Multiply(new PdfMatrix(1, 0, 0, 1, 0, 1), true);
			user.Multiply(userDataCollection, true);
			// Inverted so the row loops walk destination pixels and look up source pixels, never
			// the other way round, which leaves no gaps in the destination.
			user.Invert();
			// The inverse maps a destination pixel back to source pixels in 16.16 fixed point;
			// each step across a row adds M11/M12, each row adds M21/M22.
			int iDx = (int)(user.M11 * 65536), iDxx = (int)(user.M12 * 65536), iDyx = (int)(user.M21 * 65536), iDyy = (int)(user.M22 * 65536);
			// Adding half of the per-pixel step samples at the pixel centre rather than its
			// corner, so the source coordinate for destination (iX, iY) lands mid-pixel.
			int x = (int)(iDx * iX + iDyx * iY + user.TX * 65536 + ((iDx + iDyx) >> 1));
			int y = (int)(iDxx * iX + iDyy * iY + user.TY * 65536 + ((iDxx + iDyy) >> 1));
			VectorEventArgs context = null;
			// A two-channel source (gray plus alpha) drawn onto a four-channel surface needs gray
			// spread into three colour channels, so it gets its own pair of routines.
			if (lastColor.IncreaseConnection == 4 && captionHandle.Image.IncreaseConnection == 2)
			{
				context = scalingFactor ? new VectorEventArgs(CloneDevice) : new VectorEventArgs(DisableEmulator);
			}
			else if (scalingFactor)
			{
				// A non-null mask colour array selects the routines that use the source's first
				// channel as coverage for that colour instead of drawing source colours.
				context = line == null ? new VectorEventArgs(IncreaseControl) : new VectorEventArgs(AttachContext);
			}
			else
			{
				context = line != null ? new VectorEventArgs(TestContext) : new VectorEventArgs(QuoteOutline);
			}
			PdfRenderingSurface iSource = captionHandle.Image;
			// Each row starts where the previous one did, stepped by the row increments; the start
			// x and y advance while iX stays fixed.
			while (iHeight-- > 0)
			{
				context(lastColor, iX, iY, iSource, x, y, iDx, iDxx, iWidth, lineDisposed, line, childWindow, windowSet);
				iY++;
				x += iDyx;
				y += iDyy;
			}
		}
    }
}
