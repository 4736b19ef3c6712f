/*
 * Turns a PDF image XObject stream into a PdfVisualImage holding a decoded raster, its colour
 * space, its size and any mask. Decode reads the image dictionary, computes Decode ranges and a
 * colour-key range, and unpacks the sample data through DecodeStreamData or DecodeJpegToRgb. For
 * JPX data it infers or converts colour spaces, applies image-mask inversion and Decode remapping,
 * and recursively decodes a Mask or SMask stream into visualImage.Mask. When the context asks for
 * rendering output, PrepareForRendering then expands the raster to 8-bit RGB, RGBA or BGRA, builds
 * 4-byte-per-entry palettes, pads rows to 4 bytes, and folds masks into the alpha channel. The
 * helpers rewrite Strips[0] of the image's PdfImageStream in place and return the same
 * PdfVisualImage.
 */
using System;
using System.ComponentModel;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Imaging
{
	/// <summary>
	/// Decodes Pdf image objects.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public partial class PdfImageDecoder
	{
		/// <summary>
		/// Creates instance of the <see cref="PdfImageDecoder"/> class.
		/// </summary>
		public PdfImageDecoder()
		{
		}

		internal static PdfVisualImage Decode(PdfCosStream imageObject)
		{
			// Uses the full decoder with JPEG decoding on, no mask decoding and no context, so
			// none of the rendering-only flags are set and PrepareForRendering is never reached.
			return Decode(imageObject, true, false, false, null);
		}

		/// <summary>
		/// Decodes Pdf image object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static PdfVisualImage Decode(PdfCosStream imageObject, bool decodeJpeg, bool decodeMask, bool isMask, PdfImageDecoderContext context)
		{
			// BGRA output and 4-byte row alignment only take effect when DecodeForNextGenEngine is
			// set; Force32BitImages is honoured whenever a context exists.
			bool bDecodeForRendering = context != null && context.DecodeForNextGenEngine;
			bool bDecodeToBGRA = (context != null && context.DecodeToBgra) && bDecodeForRendering;
			bool bAlignStrideTo4Bytes = (context != null && context.AlignStrideTo4Bytes) && bDecodeForRendering;
			bool bForce32bitImages = context != null && context.Force32BitImages;

			// Decoding an Image Stream
			// http://partners.adobe.com/public/developer/en/pdf/PDFReference.pdf (pg 267)
			int iWidth = imageObject.PublishAction(PdfNames.Width, 0);
			int iHeight = imageObject.PublishAction(PdfNames.Height, 0);
			int iBitsPerComponent = imageObject.PublishAction(PdfNames.BitsPerComponent, 8);
			int iNumberOfComponents = 0;
			// An image mask always ends up as one 1-bit component, whatever BitsPerComponent says,
			// so the row length and Decode defaults below are computed for a bit-per-pixel raster.
			bool bIsImageMask = imageObject.GetKeyValueAsBool(PdfNames.ImageMask, false);

			if (bIsImageMask)
			{
				iBitsPerComponent = 1;
				iNumberOfComponents = 1;
			}

			// A flag indicating whether the image is to be treated
			// as an image mask. If ImageMask is true, BitsPerComponent
			// and ColorSpace must not be specified and must assume
			// their default values. The Decode array may be specified.
			// The Decode array for an image mask must be either [0 1]
			// (the default) or [1, 0]. 
			PdfColorSpace pdfColorSpace = null;

			// The component count stays 0 when there is no ColorSpace or the image is a mask; for
			// a mask it was already set to 1 above.
			if (imageObject[PdfNames.ColorSpace] != null && !bIsImageMask)
			{
				// Get number of components
				pdfColorSpace = PdfColorSpace.CreateFromCosColorSpace(imageObject[PdfNames.ColorSpace]);
				iNumberOfComponents = pdfColorSpace.ColorComponentCount;
			}

			// Both arrays are built before any data is decoded, from the dictionary as it stands;
			// the JPX branch may rebuild the Decode values after it changes the colour space.
			double[] arrayOfDecodedValues = GetDecodeValues(imageObject, pdfColorSpace, iNumberOfComponents, iBitsPerComponent);
			int[] arrayOfChromaKeyMask = GetChromaKeyMask(imageObject, iNumberOfComponents);

			PdfVisualImageFormat pdfImageFormat = PdfVisualImageFormat.Raw;
			PdfImageStream streamData = null;
			PdfBlockStream streamAlpha = null;

			// The filter entry is read as a string and searched for substrings, so a single name
			// and an array of filters are matched the same way.
			string sFilters = imageObject.GetKeyValueAsString(PdfNames.Filter, "");

			bool bDctDecode = sFilters.IndexOf("/DCT") != -1;
			bool bJpxDecode = sFilters.IndexOf("/JPX") != -1;
			int iSMaskInData = 0;

			if (bJpxDecode)
			{
				// 0
				//1: If this value is 1, the image data also includes a c hannel that specifies a soft-mask image to be used to composite the image with t he background
				//2: If this value is 2, the image data also includes channels for a soft-mask image and a pre-computed matte image.
				//3-127: Reserved; shall not be used. 
				iSMaskInData = imageObject.PublishAction("/SMaskInData", 0);
			}
			
			// When JPEG decoding is off, DCT and JPX images keep their compressed format, and the
			// raw post-processing further down is skipped because it only runs for the Raw format.
			if (!decodeJpeg)
			{
				if (bDctDecode)
				{
					pdfImageFormat = PdfVisualImageFormat.Jpeg;
				}
				else if (bJpxDecode)
				{
					pdfImageFormat = PdfVisualImageFormat.Jpeg2000;
				}
			}

			// The row length is rounded up to whole bytes and is computed in 64 bits to avoid
			// overflow; for example 10 pixels of 3 components at 8 bits gives (240 + 7) / 8 = 30
			// bytes, and 10 one-bit pixels give (10 + 7) / 8 = 2 bytes.
			long lRowLength = (((long)iWidth * (iNumberOfComponents + iSMaskInData) * iBitsPerComponent) + 7) / 8;
			// A row length that does not fit in an int becomes -1, which fails the size guard
			// below, so no data is decoded and the image is returned with a null ImageStream.
			int iRowLength = (lRowLength >= 0 && lRowLength <= int.MaxValue) ? (int)lRowLength : -1;

			// Anything greater is too big for a bitmap
			if (iWidth >= 0 && iHeight >= 0 && iRowLength >= 0 && (long)iRowLength * (long)iHeight < 0x7fffffff)
			{
				// This shortcut applies only to 8-bit DeviceRGB or DeviceCMYK images with a single
				// DCTDecode filter and no Decode array; its output is always marked as RGB.
				if (context != null && context.DecodeForRendering && IsDeviceColorJpeg(imageObject))
				{
					// Optimized if JPEG to RGB To BGR
					streamData = DecodeJpegToRgb(imageObject, iWidth, iHeight);
					pdfColorSpace = new PdfRgbColorSpace();
				}
				else
				{
					// 99%+ of images will be decoded from here, the rest fall on decode limits
					// or use of deprecated Dct path.
					streamData = DecodeStreamData(imageObject, iRowLength, decodeJpeg, iSMaskInData == 0, ref iWidth, ref iHeight);

					if (streamData != null)
					{
						// An empty result is treated the same as no data, which keeps every later
						// branch that tests streamData for null consistent.
						if (streamData.Length == 0)
						{
							streamData = null;
						}
					}

					if (streamData != null && bJpxDecode)
					{
						// Force build of color space from encoded data
						if (pdfColorSpace == null)
						{
							// Without a ColorSpace entry, the colour space is inferred from the
							// decoded byte count; for example a 10 x 10 image of 300 bytes becomes
							// RGB with 3 components. The Decode entry is cleared in the dictionary
							// so the recomputed Decode values fall back to defaults.
							if (streamData.Length == iWidth * iHeight)
							{
								pdfColorSpace = new PdfGrayColorSpace();
								imageObject[PdfNames.Decode] = null;
								iNumberOfComponents = 1;
							}

							if (streamData.Length == iWidth * iHeight * 3)
							{
								pdfColorSpace = new PdfRgbColorSpace();
								imageObject[PdfNames.Decode] = null;
								iNumberOfComponents = 3;
							}

							if (streamData.Length == iWidth * iHeight * 4)
							{
								pdfColorSpace = new PdfCmykColorSpace();
								imageObject[PdfNames.Decode] = null;
								iNumberOfComponents = 4;
							}
						}

						// DeviceN data is converted here into a plain gray or RGB raster, so later
						// stages see a device colour space instead of DeviceN.
						if (pdfColorSpace != null && pdfColorSpace.Type == PdfColorSpaceType.DeviceN)
						{
							PdfDeviceNColorSpace deviceNColorSpace = pdfColorSpace as PdfDeviceNColorSpace;
							int colorChanelsCount = deviceNColorSpace.ColorComponentCount;
							byte[] tempRgbStride = new byte[3];
							double[] sourceComponents = null;

							if (colorChanelsCount == 1)
							{
								// extend to gray
								byte[] grayTable = new byte[256];
								sourceComponents = new double[1];

								for (int ii = 0; ii < grayTable.Length; ii++)
								{
									sourceComponents[0] = ii / 255.0;

									deviceNColorSpace.ConvertToRgb(sourceComponents, 0, tempRgbStride, 0);
									// Each table entry averages the three RGB bytes of the
									// converted tint and rounds to the nearest value through the +
									// 0.5.
									grayTable[ii] = (byte)((tempRgbStride[0] + tempRgbStride[1] + tempRgbStride[2]) / 3.0 + 0.5);
								}

								streamData.Position = 0;

								// Each sample byte is mapped through the 256-entry table and
								// written back over the stream, so the raster stays one byte per
								// pixel.
								for (int jj = 0; jj < streamData.Length; jj++)
								{
									streamData.WriteByte(grayTable[streamData.Peek()]);
								}

								pdfColorSpace = new PdfGrayColorSpace();
							}
							else
							{
								// The output has rows of iWidth * 3 bytes; the loop stops at the
								// first short read, so trailing bytes that do not form a full
								// pixel are dropped.
								PdfImageStream decodedData = new PdfImageStream(iWidth * 3, iHeight);
								streamData.Position = 0;
								byte[] sourceRgbStride = new byte[colorChanelsCount];
								sourceComponents = new double[colorChanelsCount];

								int cbRead = streamData.Read(sourceRgbStride, 0, colorChanelsCount);

								while (cbRead == colorChanelsCount)
								{
									for (int i = 0; i < colorChanelsCount; i++)
									{
										sourceComponents[i] = sourceRgbStride[i] / 255.0;
									}

									deviceNColorSpace.ConvertToRgb(sourceComponents, 0, tempRgbStride, 0);
									decodedData.Write(tempRgbStride, 0, 3);

									cbRead = streamData.Read(sourceRgbStride, 0, colorChanelsCount);
								}

								streamData = decodedData;
								pdfColorSpace = new PdfRgbColorSpace();
							}
						}
						else if (pdfColorSpace != null && (pdfColorSpace.Type == PdfColorSpaceType.IccBased || pdfColorSpace.Type == PdfColorSpaceType.Rgb))
						{
							// A plain RGB space counts as RGB; an ICC space counts only when its
							// alternate space is RGB.
							bool bIsRgb = true;
							PdfIccColorSpace pdfIccColorSpace = pdfColorSpace as PdfIccColorSpace;

							if (pdfIccColorSpace != null)
							{
								bIsRgb = pdfIccColorSpace.AlternateColorSpace.Type == PdfColorSpaceType.Rgb;
							}

							if (bIsRgb)
							{
								int expectedSize = iWidth * iHeight * 4;

								// This only fires when the decoded JPX data holds four bytes per
								// pixel, meaning RGB plus an extra channel.
								if (streamData.Length == expectedSize)
								{
									if (bDecodeForRendering)
									{
										// For rendering, the fourth byte is kept in place but
										// forced to opaque unless SMaskInData is 1, so the RGBA
										// layout can be used directly.
										if (iSMaskInData != 1)
										{
											// 0 is applied to jpeg2000 images without masks
											// 1 mask is separate and sits in //SMask
											
											var strips = streamData.Strips;

											for (int i = 0; i < strips.Length; i++)
											{
												for (int j = 0; j < strips[i].Length; j += 4)
												{
													strips[i][j + 3] = 255;
												}
											}
										}
									}
									else
									{
										// Extract RGB values from any rendering path
										iRowLength = ((iWidth * iNumberOfComponents * iBitsPerComponent) + 7) / 8;

										PdfImageStream decodedImageStream = new PdfImageStream(iRowLength, iHeight);
										streamAlpha = new PdfBlockStream();
										byte[] rgbaTemp = new byte[4];

										// Every 4-byte pixel is split into 3 RGB bytes for the
										// image and 1 byte for a separate alpha stream.
										for (int i = 0; i < expectedSize; i += 4)
										{
											streamData.Read(rgbaTemp, 0, 4);
											decodedImageStream.Write(rgbaTemp, 0, 3);
											streamAlpha.WriteByte(rgbaTemp[3]);
										}

										streamAlpha.Position = 0;
										decodedImageStream.Position = 0;

										streamData = decodedImageStream;

										// The split-off alpha is kept only when SMaskInData is 1;
										// it later becomes the 8-bit gray mask built after the
										// mask decoding step.
										if (iSMaskInData != 1)
										{
											// 0 is applied to jpeg2000 images without masks
											// 1 mask is separate and sits in //SMask
											// take all of the alpha and assume it to be in the mask stream
											streamAlpha = null;
										}
									}
								}
							}
						}

						// The Decode values are recomputed because the colour space or the
						// component count may have changed above.
						arrayOfDecodedValues = GetDecodeValues(imageObject, pdfColorSpace, iNumberOfComponents, iBitsPerComponent);
					}

					if (pdfImageFormat == PdfVisualImageFormat.Raw && streamData != null)
					{
						// Force real conversion
						if (streamData.Strips == null)
						{
							// Data not already held in strips is copied into a strip-based stream
							// of iHeight rows of iRowLength bytes, because the inversion and
							// Decode steps below work on Strips directly.
							PdfImageStream expandedData = new PdfImageStream(iRowLength, iHeight);
							byte[] strip = new byte[iHeight * iRowLength];
							int cb = streamData.Read(strip, 0, strip.Length);
							expandedData.Write(strip, 0, strip.Length);
							streamData = expandedData;
							streamData.Position = 0;
						}

						// A gray image whose data came back three times the expected size is
						// reduced to one byte per pixel by averaging each RGB triplet.
						if (streamData.Length == iHeight * iRowLength * 3 && pdfColorSpace != null)
						{
							if (pdfColorSpace.Type == PdfColorSpaceType.Gray)
							{
								streamData.Position = 0;
								PdfImageStream expandedData = new PdfImageStream(iRowLength, iHeight);
								byte[] bg = new byte[3];
				
								while (streamData.Read(bg, 0, bg.Length) == bg.Length)
								{
									expandedData.WriteByte((byte)((bg[0] + bg[1] + bg[2]) / 3));
								}

								streamData = expandedData;
								streamData.Position = 0;
							}
						}

						if (bIsImageMask)
						{
							// For image masks every byte is inverted bitwise, which flips every
							// 1-bit sample.
							for (int ii = 0; ii < streamData.Strips.Length; ii++)
							{
								for (int jj = 0; jj < streamData.Strips[ii].Length; jj++)
								{
									streamData.Strips[ii][jj] = (byte)~streamData.Strips[ii][jj];
								}
							}
						}

						// Indexed images map their samples with integer arithmetic over index
						// ranges; every other space is remapped per component against the 0 to 1
						// Decode ranges.
						if (pdfColorSpace != null && pdfColorSpace.Type == PdfColorSpaceType.Indexed)
						{
							CalibrateIndexedValues(streamData, arrayOfDecodedValues, (1 << iBitsPerComponent) - 1);
						}
						else
						{
							ApplyDecodeValues(streamData, arrayOfDecodedValues, iNumberOfComponents);
						}
					}
				}
			}

			// The result always carries the original COS stream and the possibly updated width and
			// height, even when no data could be decoded.
			PdfVisualImage visualImage = new PdfVisualImage();
			visualImage.CosStream = imageObject;
			visualImage.ImageFormat = pdfImageFormat;
			visualImage.ImageStream = streamData;
			visualImage.BitsPerComponent = iBitsPerComponent;
			visualImage.ColorSpace = pdfColorSpace;
			visualImage.Width = iWidth;
			visualImage.Height = iHeight;
			visualImage.IsImageMask = bIsImageMask;
			visualImage.ChromaKeyMask = arrayOfChromaKeyMask;

			if (decodeMask)
			{
				// A Mask entry that is a stream wins over SMask; a Mask array was already taken as
				// the colour-key range.
				PdfCosStream pdfMask = imageObject[PdfNames.Mask] as PdfCosStream;

				// If there is no mask stream, create it from softmask
				if (pdfMask == null)
				{
					pdfMask = imageObject[PdfNames.SMask] as PdfCosStream;
				}

				if (pdfMask != null)
				{
					// ensure mask is decoded to bitmapinfo.
					if (bAlignStrideTo4Bytes && context != null)
					{
						// The shared context's AlignStrideTo4Bytes is switched off for the nested
						// call and restored afterwards. The mask helpers read mask rows at the
						// unpadded strides of (width + 7) / 8 or width bytes.
						context.AlignStrideTo4Bytes = false;
					}

					// The nested call passes isMask as true, so the mask itself is never run
					// through PrepareForRendering.
					visualImage.Mask = Decode(pdfMask, true, false, true, context);

					if (context != null)
					{
						context.AlignStrideTo4Bytes = bAlignStrideTo4Bytes;
					}
				}
			}

			// An alpha stream split from JPX data replaces any mask set above and shares the
			// image's width and height as an 8-bit gray mask.
			if (streamAlpha != null)
			{
				PdfVisualImage mask = new PdfVisualImage();
				mask.CosStream = imageObject;
				mask.ImageStream = streamAlpha;
				mask.BitsPerComponent = 8;
				mask.ColorSpace = new PdfGrayColorSpace();
				mask.Width = iWidth;
				mask.Height = iHeight;
				visualImage.Mask = mask;
			}

			// bDecodeForRendering is true only when context is non-null, so context can be
			// dereferenced here; PrepareForRendering returns null for combinations it cannot
			// convert.
			if (bDecodeForRendering && !isMask)
			{
				// painter support for rare formats
				visualImage = PrepareForRendering(visualImage, bDecodeToBGRA, context.DecodeForNextGenNativeEngine, bAlignStrideTo4Bytes, bForce32bitImages);
			}

			return visualImage;
		}

		private static PdfImageStream DecodeStreamData(PdfCosStream imageObject, int iRowLength, bool decodeJpeg, bool ignoremark, ref int iWidth, ref int iHeight)
		{
			// The decoder works on a clone of the internal stream. When ExtractQueue is set, the
			// clone starts at the internal stream's current position and the internal stream is
			// advanced to wherever decoding stopped; otherwise decoding starts at 0.
			PdfStream stream = imageObject.InternalStream.Clone();

			if (!imageObject.ExtractQueue)
			{
				stream.Position = 0;
			}

			PdfCosArray filters = new PdfCosArray();
			PdfCosArray filterParameters = new PdfCosArray();
			// The filter names and their parameters are collected into two parallel arrays before
			// decoding.
			Filter.CollectFilters(imageObject, filters, filterParameters);

			if (imageObject.ExtractQueue)
			{
				stream.Position = imageObject.InternalStream.Position;
			}

			PdfImageStream outputStream = Filter.DecodeImage(stream, filters, filterParameters, decodeJpeg, imageObject.ExtractQueue, ignoremark, iRowLength, ref iWidth, ref iHeight);

			if (imageObject.ExtractQueue)
			{
				imageObject.InternalStream.Position = stream.Position;
			}

			return outputStream;
		}

		private static double[] GetDecodeValues(PdfCosStream imageObject, PdfColorSpace pdfColorSpace, int iNumberOfComponents, int iBitsPerComponent)
		{
			// The array has a fixed length of 64 and holds min/max pairs per component; any
			// entries not filled stay 0.
			double[] arrayOfDecodedValues = new double[64];
			PdfCosArray pdfDecode = imageObject[PdfNames.Decode] as PdfCosArray;

			if (pdfDecode != null)
			{
				// A Decode array from the dictionary is copied only up to two values per
				// component, so extra values are ignored and missing ones stay 0.
				double[] decodedArray = pdfDecode.UnregisterDirectory();
				int requiredCount = Math.Min(iNumberOfComponents * 2, decodedArray.Length);

				for (int i = 0; i < requiredCount; i++)
				{
					arrayOfDecodedValues[i] = decodedArray[i];
				}
			}
			else
			{
				double maximumPositionValue;

				if (pdfColorSpace != null && pdfColorSpace.Type == PdfColorSpaceType.Indexed)
				{
					// The default range is [0, 2^bpc - 1] for Indexed images, for example [0, 15]
					// at 4 bits, and [0, 1] for every other component.
					maximumPositionValue = (1 << iBitsPerComponent) - 1;
				}
				else
				{
					maximumPositionValue = 1;
				}

				for (int i = 0; i < iNumberOfComponents * 2; i++)
				{
					arrayOfDecodedValues[i] = ((i & 1) == 1) ? maximumPositionValue : 0;
				}
			}

			return arrayOfDecodedValues;
		}

		private static int[] GetChromaKeyMask(PdfCosStream imageObject, int iNumberOfComponents)
		{
			int[] chromaKeyMask = null;
			// The colour-key range exists only when Mask is an array; a Mask stream leaves this
			// null.
			PdfCosArray pdfChromaKeyMask = imageObject[PdfNames.Mask] as PdfCosArray;

			if (pdfChromaKeyMask != null)
			{
				int[] arrayOfDecodedValues = pdfChromaKeyMask.DisableDeployment();
				int requiredCount = Math.Min(arrayOfDecodedValues.Length, iNumberOfComponents * 2);
				// The result always has two entries per component, padded with 0 when the array is
				// shorter; with zero components it is an empty array.
				chromaKeyMask = new int[iNumberOfComponents * 2];

				for (int i = 0; i < requiredCount; i++)
				{
					chromaKeyMask[i] = arrayOfDecodedValues[i];
				}
			}
	
			return chromaKeyMask;
		}

		private static void CalibrateIndexedValues(PdfImageStream streamData, double[] arrayOfDecodedValues, int iThresholdCount)
		{
			// Decode bounds are truncated to integers and scaled by 256 to give 8.8 fixed-point
			// values.
			int calibratedZero = (int)arrayOfDecodedValues[0] * 0x100;
			int calibratedOnes = (int)arrayOfDecodedValues[1] * 0x100;
			int calibratedNormalStart = calibratedZero;
			int normalizationFactor = (calibratedOnes - calibratedZero) / iThresholdCount;

			// The default range [0, iThresholdCount] needs no change, so the method returns
			// without touching the data.
			if (calibratedZero == 0 && calibratedOnes == iThresholdCount * 0x100)
			{
				// No calibration necessary
				return;
			}

			// Calibrate to 256 values per color component
			if (iThresholdCount == 1)
			{
				// With one bit per index, any range other than the default is treated as the
				// reversed range, and every byte is inverted.
				for (int iStrip = 0; iStrip < streamData.Strips.Length; iStrip++)
				{
					// 1 byte per pixel
					for (int iPixel = 0; iPixel < streamData.Strips[iStrip].Length; iPixel++)
					{
						// Reverse direction of colors
						streamData.Strips[iStrip][iPixel] = (byte)~streamData.Strips[iStrip][iPixel];
					}
				}

				return;
			}

			for (int iStrip = 0; iStrip < streamData.Strips.Length; iStrip++)
			{
				for (int iPixel = 0; iPixel < streamData.Strips[iStrip].Length; iPixel++)
				{
					// Each sample is scaled by the fixed-point factor and offset by the start
					// value. For example, with Decode [15 0] at 4 bits the start is 3840 and the
					// factor is -256, so sample 5 becomes (3840 - 1280) >> 8 = 10.
					streamData.Strips[iStrip][iPixel] = (byte)((calibratedNormalStart + (((streamData.Strips[iStrip][iPixel] << 8) * normalizationFactor) >> 8)) >> 8);
				}
			}
		}

		private static void ApplyDecodeValues(PdfImageStream streamData, double[] arrayOfDecodedValues, int iNumberOfComponents)
		{
			int[] indexList = new int[32];
			int[] deltaList = new int[32];
			bool bNeedMunge = false;

			for (int i = 0; i < iNumberOfComponents; i++)
			{
				// Each component's Decode range is mapped to an offset and a delta on the 0 to 255
				// scale; for example [1 0] gives an offset of 255 and a delta of -255.
				int iDecodeMin = (int)(arrayOfDecodedValues[i * 2] * 0xFF);
				int iDecodeMax = (int)(arrayOfDecodedValues[i * 2 + 1] * 0xFF);
				indexList[i] = iDecodeMin;
				deltaList[i] = iDecodeMax - iDecodeMin;
				// Remapping only happens when some component's range differs from [0 1], that is,
				// from 0x00 and 0xFF after scaling.
				bNeedMunge = bNeedMunge || (iDecodeMin != 0x00 || iDecodeMax != 0xff);
			}

			// Munge the values
			if (bNeedMunge)
			{
				int cbNewData = 0;
				long newstreamPos = streamData.Position;

				// Bytes are handled one component at a time in interleaved order until Peek
				// reports the end of the stream; results above 0xFF are clamped.
				while (streamData.Peek() != -1)
				{
					for (int i = 0; i < iNumberOfComponents; i++)
					{
						cbNewData = streamData.Peek();
						cbNewData = indexList[i] + LineContext.AllocatePath(cbNewData, deltaList[i]);

						if (cbNewData > 0xFF)
						{
							cbNewData = 0xFF;
						}

						streamData.WriteByte((byte)cbNewData);
					}
				}

				// The stream position is put back to where remapping started, so the caller reads
				// the data from the same point.
				streamData.Position = newstreamPos;
			}
		}

		private static PdfImageStream DecodeJpegToRgb(PdfCosStream pdfStream, int iWidth, int iHeight)
		{
			// The output has three bytes per pixel. The source stream is rewound first, so
			// decoding always starts at the beginning of the encoded data.
			PdfImageStream imageStream = new PdfImageStream(iWidth * 3, iHeight);
			pdfStream.InternalStream.Position = 0;
			ToolboxService jPEGConverter = new ToolboxService(pdfStream) { DeleteBuilder = false };
			jPEGConverter.Decode(pdfStream.InternalStream, imageStream, true, false);
			return imageStream;
		}

		// Test for 8bpc Jpegs in device RGB or CMYK color space
		private static bool IsDeviceColorJpeg(PdfCosStream pdfStream)
		{
			// BitsPerComponent falls back to 0 here, so an image without it never qualifies.
			int iBitsPerComponent = pdfStream.PublishAction(PdfNames.BitsPerComponent, 0);
			string colorSpaceName = pdfStream.GetKeyValueAsString(PdfNames.ColorSpace, "");
			PdfCosArray filterName = pdfStream[PdfNames.Filter] as PdfCosArray;
			PdfCosArray decode = pdfStream[PdfNames.Decode] as PdfCosArray;
			bool bSingleFilter = false;

			if (filterName == null)
			{
				// A single filter name is wrapped in a one-element array so both forms are checked
				// the same way; only a lone DCTDecode filter qualifies.
				PdfCosName singleFilter = pdfStream[PdfNames.Filter] as PdfCosName;

				if (singleFilter != null)
				{
					// convert single filter name to array with length = 1
					filterName = new PdfCosArray();
					filterName.Add(singleFilter);
				}
			}

			if (filterName != null)
			{
				if (filterName.Length == 1)
				{
					bSingleFilter = ((PdfCosName)filterName[0]).Value == "/DCTDecode";
				}
			}

			bool bHasNoDecode = decode == null;

			return (iBitsPerComponent == 8 &&
				(colorSpaceName == "/DeviceRGB" || colorSpaceName == "/DeviceCMYK")) &&
				(bSingleFilter && bHasNoDecode);
		}

		private static PdfVisualImage PrepareForRendering(PdfVisualImage visualImage, bool bDecodeToBGRA, bool decodeNextGen, bool bAlignStrideTo4Bytes, bool bForce32bitImages)
		{
			// We may need to do heavier decoding of non-rgb color spaces and 
			// fix some short-comings of the OpenJpeg library wrapper. 

			int[] chromaKeyMask = visualImage.ChromaKeyMask;
			// A mask counts as present when there is either a mask image or a colour-key range;
			// this decides whether output gains an alpha channel.
			bool hasMask = (visualImage.Mask != null) || chromaKeyMask != null;
			byte[] alphaPalette = null;

			PdfColorSpace colorSpace = visualImage.ColorSpace;

			// An image without a colour space is handled as gray.
			if (colorSpace == null)
			{
				colorSpace = new PdfGrayColorSpace();
			}

			PdfColorSpaceType colorSpaceType = colorSpace.Type;

			// ICC-based spaces are unwrapped through their alternate spaces, repeatedly, until a
			// non-ICC space is reached.
			while (colorSpaceType == PdfColorSpaceType.IccBased)
			{
				colorSpace = ((PdfIccColorSpace)colorSpace).AlternateColorSpace;
				colorSpaceType = colorSpace.Type;
			}

			switch (colorSpaceType)
			{
				case PdfColorSpaceType.Rgb:
				case PdfColorSpaceType.CalRgb:
				{
					bool bIsBGRAWrite = false;

					switch (visualImage.BitsPerComponent)
					{
						case 8:
						{
							// 8-bit RGB becomes 4 bytes per pixel when 32-bit output is forced or
							// a mask has to be merged; otherwise it stays 3 bytes per pixel and is
							// only padded when alignment is requested.
							if (bForce32bitImages || hasMask && !bIsBGRAWrite)
							{
								visualImage = ExpandRgbToRgba(visualImage, bDecodeToBGRA);
							}
							else if (bAlignStrideTo4Bytes)
							{
								visualImage = AlignRgbStride(visualImage, bDecodeToBGRA);
							}
						}
						break;

						case 4:
						{
							visualImage = ExpandRgb4To8(visualImage, bDecodeToBGRA, bAlignStrideTo4Bytes);
							break;
						}

						case 16:
						{
							// 16-bit RGB is reduced to 8 bits first. The red/blue swap is left to
							// ExpandRgbToRgba when a mask is present, so it is not done twice.
							visualImage = ReduceRgb16To8(visualImage, bDecodeToBGRA && !hasMask, bAlignStrideTo4Bytes);

							if (hasMask)
							{
								visualImage = ExpandRgbToRgba(visualImage, bDecodeToBGRA);
							}

							break;
						}

						// Bit depths other than 4, 8 and 16 are not converted, and the method
						// returns null for them.
						default:
						{
							visualImage = null;
							break;
						}
					}

					break;
				}

				case PdfColorSpaceType.Cmyk:
				{
					if (visualImage.BitsPerComponent == 8)
					{
						// Only 8-bit CMYK is converted; the alpha byte is added when a mask exists
						// or 32-bit output is forced.
						visualImage = ConvertCmykToRgbImage(visualImage, hasMask || bForce32bitImages, bDecodeToBGRA, bAlignStrideTo4Bytes);
					}
					else
					{
						visualImage = null;
					}

					break;
				}

				case PdfColorSpaceType.Gray:
				case PdfColorSpaceType.CalGray:
				{
					switch (visualImage.BitsPerComponent)
					{
						case 1:
						{
							// Each palette entry is 4 bytes with alpha at offset 3, so index times
							// 4 addresses an entry.
							alphaPalette = new byte[] { 
								0x00, 0x00, 0x00, 0xFF, 
								0xFF, 0xFF, 0xFF, 0xFF };

							if (chromaKeyMask != null)
							{
								// Colour-key bounds of 0 or 1 make the matching palette entry
								// fully transparent. The key is then cleared, so the masking stage
								// at the end does not apply it again.
								if (chromaKeyMask[0] >= 0 && chromaKeyMask[0] <= 1)
								{
									alphaPalette[(4 * chromaKeyMask[0]) + 3] = 0;
								}

								if (chromaKeyMask[1] >= 0 && chromaKeyMask[1] <= 1)
								{
									alphaPalette[(4 * chromaKeyMask[1]) + 3] = 0;
								}

								chromaKeyMask = null;
							}

							// With a mask, the 1-bit raster is expanded to 4 bytes per pixel so
							// alpha can be written; without one, the packed raster is kept and the
							// palette is attached.
							if (hasMask)
							{
								visualImage = ApplyPalette1Bit(visualImage, alphaPalette);
							}
							else
							{
								visualImage.Palette = alphaPalette;

								if (bAlignStrideTo4Bytes)
								{
									visualImage = AlignPaletteStride(visualImage);
								}
							}

							break;
						}

						case 2:
						{
							alphaPalette = new byte[]
							{
								0x00, 0x00, 0x00, 0xFF,
								0x55, 0x55, 0x55, 0xFF,
								0xAA, 0xAA, 0xAA, 0xFF,
								0xFF, 0xFF, 0xFF, 0xFF
							};

							visualImage.Palette = alphaPalette;

							if (bAlignStrideTo4Bytes)
							{
								visualImage = AlignPaletteStride(visualImage);
							}

							break;
						}

						case 4:
						{
							alphaPalette = new byte[] { 
								0x00, 0x00, 0x00, 0xFF,
								0x11, 0x11, 0x11, 0xFF,
								0x22, 0x22, 0x22, 0xFF,
								0x33, 0x33, 0x33, 0xFF,
								0x44, 0x44, 0x44, 0xFF,
								0x55, 0x55, 0x55, 0xFF,
								0x66, 0x66, 0x66, 0xFF,
								0x77, 0x77, 0x77, 0xFF,
								0x88, 0x88, 0x88, 0xFF,
								0x99, 0x99, 0x99, 0xFF,
								0xAA, 0xAA, 0xAA, 0xFF,
								0xBB, 0xBB, 0xBB, 0xFF,
								0xCC, 0xCC, 0xCC, 0xFF,
								0xDD, 0xDD, 0xDD, 0xFF,
								0xEE, 0xEE, 0xEE, 0xFF,
								0xFF, 0xFF, 0xFF, 0xFF
							};

							visualImage.Palette = alphaPalette;

							if (bAlignStrideTo4Bytes)
							{
								visualImage = AlignPaletteStride(visualImage);
							}

							break;
						}

						case 8:
						case 16:
						{
							if (visualImage.BitsPerComponent == 16)
							{
								// 16-bit gray is reduced to 8 bits before the 256-entry palette is
								// used, so a single table serves both depths.
								visualImage = ReduceGray16To8(visualImage, bAlignStrideTo4Bytes);
							}

							alphaPalette = new byte[256 * 4];
							int iNextColorIndex = 0;

							for (int i = 0; i < 256; i++)
							{
								iNextColorIndex = 4 * i;
								alphaPalette[iNextColorIndex] = alphaPalette[iNextColorIndex + 1] = alphaPalette[iNextColorIndex + 2] = (byte)i;
								alphaPalette[iNextColorIndex + 3] = 0xFF;
							}

							if (hasMask)
							{
								visualImage = ApplyPalette8Bit(visualImage, alphaPalette);

								if (chromaKeyMask != null)
								{
									// After expansion to 4 bytes per pixel, the two-value gray key
									// is widened to six entries, because ApplyChromaKeyMask reads
									// indices 0 to 5.
									chromaKeyMask = new int[] { chromaKeyMask[0], chromaKeyMask[0], chromaKeyMask[0], chromaKeyMask[1], chromaKeyMask[1], chromaKeyMask[1] };
								}
							}
							else
							{
								visualImage.Palette = alphaPalette;

								if (bAlignStrideTo4Bytes)
								{
									visualImage = AlignPaletteStride(visualImage);
								}
							}

							break;
						}

						default:
						{
							visualImage = null;
							break;
						}
					}

					break;
				}

				case PdfColorSpaceType.Indexed:
				{
					// unique to indexed, deviceN and separations
					// only used for bitmap output at the end.
					bool bChromakeyMask = chromaKeyMask != null;

					if (chromaKeyMask == null)
					{
						// Without a colour key, the range [256, 256] is used; no index from 0 to
						// 255 falls inside it, so every palette entry stays opaque.
						chromaKeyMask = new int[] { 0x100, 0x100 };
					}

					// Always calculate the alpha palette for display
					int index = 0;
					PdfIndexedColorSpace colorSpaceIndexed = colorSpace as PdfIndexedColorSpace;
					colorSpaceIndexed.Init();

					byte[] sourceColorMap = colorSpaceIndexed.RgbColorTable;
					int nextCmPos = 0;

					// The palette always has 256 entries of 4 bytes; only ColorCount entries are
					// filled from the RGB table, and the rest stay zero.
					int cbEntry = colorSpaceIndexed.ColorCount;
					alphaPalette = new byte[0x400];
					cbEntry *= 4;

					for (int i = 0; i < cbEntry; i += 4)
					{
						System.Buffer.BlockCopy(sourceColorMap, nextCmPos, alphaPalette, i, 3);
						// Palette indices inside the inclusive colour-key range get alpha 0, all
						// others 0xFF.
						alphaPalette[i + 3] = (byte)((index >= chromaKeyMask[0] && index <= chromaKeyMask[1]) ? 0x00 : 0xFF);
						nextCmPos += 3;
						index++;
					}

					// Expansion to 4 bytes per pixel happens only for a real mask image; a colour
					// key is already folded into the palette alpha, so in that case the raster
					// stays indexed.
					if (hasMask && !bChromakeyMask)
					{
						if (bDecodeToBGRA)
						{
							// The swap runs on the palette before expansion, so the expanded
							// pixels come out already in BGRA order.
							for (int i = 0; i < alphaPalette.Length; i += 4)
							{
								// Flip Red and Blue
								byte temp = alphaPalette[i];
								alphaPalette[i] = alphaPalette[i + 2];
								alphaPalette[i + 2] = temp;
							}
						}

						switch (visualImage.BitsPerComponent)
						{
							// 3-bit indexed data is left packed and unexpanded.
							case 3:
								{
									break;
								}

							case 1:
								{
									visualImage = ApplyPalette1Bit(visualImage, alphaPalette);
									break;
								}

							case 2:
								{
									visualImage = ApplyPalette2Bit(visualImage, alphaPalette);
									break;
								}

							case 4:
								{
									visualImage = ApplyPalette4Bit(visualImage, alphaPalette);
									break;
								}

							case 8:
								{
									visualImage = ApplyPalette8Bit(visualImage, alphaPalette);
									break;
								}
						}
					}
					else
					{
						// The key and the mask flag are cleared here, so the final masking stage
						// is skipped for this image.
						visualImage.ChromaKeyMask = null;
						hasMask = false;
						visualImage.Palette = alphaPalette;

						if (bAlignStrideTo4Bytes)
						{
							visualImage = AlignPaletteStride(visualImage);
						}
					}
					
					break;
				}

				case PdfColorSpaceType.Separation:
				{
					PdfSeparationColorSpace colorSpaceSeperation = colorSpace as PdfSeparationColorSpace;

					double[] seperationColor = new double[1]; 

					switch (visualImage.BitsPerComponent)
					{
						case 1:
						{
							// A 1-bit separation gets two palette entries, for tint 0 and tint 1,
							// converted to RGB and made opaque.
							alphaPalette = new byte[8];

							seperationColor[0] = 0;
							colorSpaceSeperation.ConvertToRgb(seperationColor, 0, alphaPalette, 0);
							alphaPalette[3] = 255;

							seperationColor[0] = 1;
							colorSpaceSeperation.ConvertToRgb(seperationColor, 0, alphaPalette, 4);
							alphaPalette[7] = 255;

							break;
						}

						case 8:
						{
							alphaPalette = new byte[0x400];

							// An 8-bit separation gets one entry for each tint i / 255.
							for (int i = 0; i < 256; i++)
							{
								seperationColor[0] = i / 255.0;
								colorSpaceSeperation.ConvertToRgb(seperationColor, 0, alphaPalette, i * 4);
								alphaPalette[i * 4 + 3] = 0xFF;
							}

							break;
						}
					}

					if (hasMask)
					{
						visualImage = ApplyPalette8Bit(visualImage, alphaPalette);
					}
					else
					{
						visualImage.Palette = alphaPalette;

						if (bAlignStrideTo4Bytes)
						{
							visualImage = AlignPaletteStride(visualImage);
						}
					}

					break;
				}

				case PdfColorSpaceType.DeviceN:
				{
					PdfDeviceNColorSpace deviceNColorSpace = colorSpace as PdfDeviceNColorSpace;
					double[] sourceComponents = new double[deviceNColorSpace.ColorComponentCount];

					alphaPalette = new byte[0x400];

					// A single-channel DeviceN is handled like a separation, through a 256-entry
					// palette.
					if (deviceNColorSpace.ColorComponentCount == 1)
					{
						// convert to gray palette
						// extend to gray
						for (int ii = 0; ii < 256; ii++)
						{
							sourceComponents[0] = ii / 255.0;
							deviceNColorSpace.ConvertToRgb(sourceComponents, 0, alphaPalette, ii * 4);
							alphaPalette[ii * 4 + 3] = 0xFF;
						}

						if (hasMask)
						{
							visualImage = ApplyPalette8Bit(visualImage, alphaPalette);
						}
						else
						{
							visualImage.Palette = alphaPalette;

							if (bAlignStrideTo4Bytes)
							{
								visualImage = AlignPaletteStride(visualImage);
							}
						}
					}
					else
					{
						int width = visualImage.Width;
						int height = visualImage.Height;
						// With several channels, the whole raster is read from the first strip at
						// one byte per component and converted pixel by pixel to 3 bytes, or 4
						// when a mask is present.
						byte[] srcRaster = (visualImage.ImageStream as PdfImageStream).Strips[0];
						int cbAlpha = hasMask ? 4 : 3;
						byte[] decodedRaster = new byte[width * height * cbAlpha];
						int numberOfComponents = deviceNColorSpace.ColorComponentCount;

						for (int y = 0; y < height; y++)
						{
							for (int x = 0; x < width; x++)
							{
								int filterBase = ((y * width) + x) * numberOfComponents;

								for (int i = 0; i < numberOfComponents; i++)
								{
									sourceComponents[i] = srcRaster[filterBase + i] / 255.0;
								}

								// Alpha is set before the conversion call, which writes only the
								// three colour bytes at the pixel's offset.
								decodedRaster[((y * width) + x) * cbAlpha + cbAlpha - 1] = 0xFF;
								deviceNColorSpace.ConvertToRgb(sourceComponents, 0, decodedRaster, ((y * width) + x) * cbAlpha);
							}
						}

						(visualImage.ImageStream as PdfImageStream).Strips[0] = decodedRaster;
					}
					break;
				}
				default:
				{
					visualImage = null;
					break;
				}
			}
			
			// The mask image is merged according to its bit depth; a colour key is applied only
			// when there is no mask image.
			if (hasMask && visualImage != null)
			{
				// Apply chromaKeyMask and image mask

				if (visualImage.Mask != null)
				{
					switch (visualImage.Mask.BitsPerComponent)
					{
						case 1:
						{
							visualImage = ApplyBitMask(visualImage, decodeNextGen);
							break;
						}

						case 8:
						{
							visualImage = ApplyAlphaMask(visualImage);
							break;
						}

						case 16:
						{
							visualImage = ApplyAlphaMask16(visualImage);
							break;
						}
					}
				}
				else if (chromaKeyMask != null)
				{
					visualImage = ApplyChromaKeyMask(visualImage, chromaKeyMask);
				}
			}

			return visualImage;
		}

		/* Decode values into BGRA32 without images worked for colorspace rgb */
		private static PdfVisualImage ExpandRgbToRgba(PdfVisualImage visualImage, bool bDecodeToBGRA)
		{
			PdfImageStream srcStream = visualImage.ImageStream as PdfImageStream;
			byte[] srcRaster = srcStream.Strips[0];
			// The output has 4 bytes per pixel with opaque alpha, built from tightly packed RGB
			// triplets in the first strip.
			byte[] decodedRaster = new byte[visualImage.Width * visualImage.Height * 4];

			int iNextPos = 0;

			for (int i = 0; i < srcRaster.Length; i += 3)
			{
				System.Buffer.BlockCopy(srcRaster, i, decodedRaster, iNextPos, 3);
				decodedRaster[iNextPos + 3] = 0xFF;
				iNextPos += 4;
			}

			srcStream.Strips[0] = decodedRaster;

			if (bDecodeToBGRA)
			{
				// Only the first and third bytes of each pixel are swapped, turning RGBA into BGRA
				// while leaving alpha in place.
				for (int i = 0; i < decodedRaster.Length; i += 4)
				{
					// Flip Red and Blue
					byte temp = decodedRaster[i];
					decodedRaster[i] = decodedRaster[i + 2];
					decodedRaster[i + 2] = temp;
				}
			}

			return visualImage;
		}

		private static PdfVisualImage ReduceRgb16To8(PdfVisualImage visualImage, bool bDecodeToBGRA, bool bAlignStrideTo4Bytes)
		{
			PdfImageStream srcStream = visualImage.ImageStream as PdfImageStream;
			byte[] srcRaster = srcStream.Strips[0];

			// iRowLength For RGB 16 bits
			int iSourceStride = visualImage.Width * 6;
			int iPackedRowlength = visualImage.Width * 3;

			if (bAlignStrideTo4Bytes)
			{
				// stride is aligned to 4 bytes
				iPackedRowlength = (iPackedRowlength + 3) / 4 * 4;
			}

			// With alignment, rows are padded to a multiple of 4 bytes; for example a 5-pixel row
			// needs 15 bytes and is padded to 16.
			byte[] decodedData = new byte[iPackedRowlength * visualImage.Height];
			int srcPos = 0;

			for (int iRow = 0; iRow < visualImage.Height; iRow++)
			{
				for (int iCol = 0; iCol < visualImage.Width; iCol++)
				{
					srcPos = iRow * iSourceStride + 6 * iCol;
					int destPos = iRow * iPackedRowlength + 3 * iCol;

					decodedData[destPos] = srcRaster[srcPos];
					decodedData[destPos + 1] = srcRaster[srcPos + 2];
					decodedData[destPos + 2] = srcRaster[srcPos + 4];
				}
			}

			srcStream.Strips[0] = decodedData;
			visualImage.BitsPerComponent = 8;

			if (bDecodeToBGRA)
			{
				for (int iRow = 0; iRow < visualImage.Height; iRow++)
				{
					for (int iCol = 0; iCol < visualImage.Width; iCol++)
					{
						srcPos = iRow * iPackedRowlength + 3 * iCol;
						byte temp = decodedData[srcPos];
						decodedData[srcPos] = decodedData[srcPos + 2];
						decodedData[srcPos + 2] = temp;
					}
				}
			}

			return visualImage;
		}

		private static PdfVisualImage ExpandRgb4To8(PdfVisualImage visualImage, bool bDecodeToBGRA, bool bAlignStrideTo4Bytes)
		{
			PdfImageStream srcStream = visualImage.ImageStream as PdfImageStream;
			byte[] srcRaster = srcStream.Strips[0];

			// Each row packs 4-bit RGB samples, rounded up to whole bytes; for example 3 pixels
			// give (9 + 1) / 2 = 5 bytes.
			int iSourceStride = (visualImage.Width * 3 + 1) / 2; // RGB 4 bits/sample
			int iPackedRowlength = visualImage.Width * 3;

			if (bAlignStrideTo4Bytes)
			{
				// stride is aligned to 4 bytes
				iPackedRowlength = (iPackedRowlength + 3) / 4 * 4;
			}

			byte[] decodedData = new byte[iPackedRowlength * visualImage.Height];
			int srcPos = 0;
			byte colorSeg0, colorSeg1, colorSeg2;
			int destPos;

			for (int iRow = 0; iRow < visualImage.Height; iRow++)
			{
				srcPos = 0;
				bool bEven = false;

				for (int iCol = 0; iCol < visualImage.Width; iCol++)
				{
					// Two pixels span three bytes, so the nibble position alternates. The first
					// pixel reads the high and low nibbles of byte 0 and the high nibble of byte
					// 1; the second reads the low nibble of byte 1 and both nibbles of byte 2.
					if (bEven)
					{
						// Multiplying a nibble by 0x11 stretches it to a full byte; for example
						// 0xA becomes 0xAA.
						colorSeg0 = (byte)((srcRaster[iRow * iSourceStride + srcPos] & 0x0F) * 0x11);
						colorSeg1 = (byte)(((srcRaster[iRow * iSourceStride + srcPos + 1] >> 4) & 0x0F) * 0x11);
						colorSeg2 = (byte)((srcRaster[iRow * iSourceStride + srcPos + 1] & 0x0F) * 0x11);
						srcPos++;
					}
					else
					{
						colorSeg0 = (byte)(((srcRaster[iRow * iSourceStride + srcPos] >> 4) & 0x0F) * 0x11);
						colorSeg1 = (byte)((srcRaster[iRow * iSourceStride + srcPos] & 0x0F) * 0x11);
						colorSeg2 = (byte)(((srcRaster[iRow * iSourceStride + srcPos + 1] >> 4) & 0x0F) * 0x11);
					}

					// srcPos advances once per pixel and once more after each second pixel, giving
					// three bytes per pair of pixels.
					srcPos++;
					bEven = !bEven;
					destPos = iRow * iPackedRowlength + 3 * iCol;

					decodedData[destPos] = colorSeg0;
					decodedData[destPos + 1] = colorSeg1;
					decodedData[destPos + 2] = colorSeg2;
				}
			}

			srcStream.Strips[0] = decodedData;
			visualImage.BitsPerComponent = 8;

			if (bDecodeToBGRA)
			{
				for (int iRow = 0; iRow < visualImage.Height; iRow++)
				{
					for (int iCol = 0; iCol < visualImage.Width; iCol++)
					{
						destPos = iRow * iPackedRowlength + 3 * iCol;
						byte temp = decodedData[destPos];
						decodedData[destPos] = decodedData[destPos + 2];
						decodedData[destPos + 2] = temp;
					}
				}
			}

			return visualImage;
		}

		// FastDepack8bpc
		private static PdfVisualImage AlignRgbStride(PdfVisualImage visualImage, bool bDecodeToBGRA)
		{
			PdfImageStream srcStream = visualImage.ImageStream as PdfImageStream;
			
			// Rows are padded only when the RGB row length is not a multiple of 4.
			int iPackedRowlength = (visualImage.Width * 3 + 3) / 4 * 4;
			int iSourceRasterStride = visualImage.Width * 3;

			if (iPackedRowlength != iSourceRasterStride)
			{
				// Fix column alignment to 4 bytes
				byte[] srcRaster = srcStream.Strips[0];
				byte[] decodedRaster = new byte[iPackedRowlength * visualImage.Height];

				for (int i = 0; i < visualImage.Height; i++)
				{
					Buffer.BlockCopy(srcRaster, i * iSourceRasterStride, decodedRaster, i * iPackedRowlength, iSourceRasterStride);
				}

				srcStream.Strips[0] = decodedRaster;
			}

			if (bDecodeToBGRA)
			{
				byte[] decodedRaster = srcStream.Strips[0];

				for (int i = 0; i < visualImage.Height; i++)
				{
					// The swap covers only the real pixel bytes of each row and skips the padding.
					for (int j = 0; j < iSourceRasterStride; j += 3)
					{
						// Flip Red and Blue
						int value = i * iPackedRowlength + j;
						byte temp = decodedRaster[value];
						decodedRaster[value] = decodedRaster[value + 2];
						decodedRaster[value + 2] = temp;
					}
				}
			}

			return visualImage;
		}

		private static PdfVisualImage ReduceGray16To8(PdfVisualImage visualImage, bool bAlignStrideTo4Bytes)
		{
			PdfImageStream srcStream = visualImage.ImageStream as PdfImageStream;
			byte[] srcRaster = srcStream.Strips[0];

			// Each 16-bit gray sample keeps its first byte, and the result is padded to 4-byte
			// rows when requested.
			int iSourceStride = visualImage.Width * 2;
			int iPackedRowlength = visualImage.Width;
			
			if (bAlignStrideTo4Bytes)
			{
				iPackedRowlength = (iPackedRowlength + 3) / 4 * 4;
			}

			byte[] decodedData = new byte[iPackedRowlength * visualImage.Height];
			int srcPos = 0;

			for (int iRow = 0; iRow < visualImage.Height; iRow++)
			{
				for (int iCol = 0; iCol < visualImage.Width; iCol++)
				{
					srcPos = iRow * iSourceStride + 2 * iCol;
					int destPos = iRow * iPackedRowlength + iCol;
					decodedData[destPos] = srcRaster[srcPos];
				}
			}

			srcStream.Strips[0] = decodedData;
			visualImage.BitsPerComponent = 8;

			return visualImage;
		}

		private static PdfVisualImage ApplyPalette1Bit(PdfVisualImage visualImage, byte[] alphaPalette)
		{
			PdfImageStream srcStream = visualImage.ImageStream as PdfImageStream;
			byte[] srcRaster = srcStream.Strips[0];
			byte[] decodedRaster = new byte[visualImage.Width * visualImage.Height * 4];
			// Source rows hold 8 pixels per byte, most significant bit first; each bit selects one
			// of two 4-byte palette entries.
			int srcRasterStride = (visualImage.Width + 7) / 8;
			int colorIndex = 0;

			for (int iRow = 0; iRow < visualImage.Height; iRow++)
			{
				for (int iCol = 0; iCol < visualImage.Width; iCol++)
				{
					colorIndex = (srcRaster[iRow * srcRasterStride + iCol / 8] >> (7 - iCol % 8)) & 0x01;
					System.Buffer.BlockCopy(alphaPalette, 4 * colorIndex, decodedRaster, 4 * (iRow * visualImage.Width + iCol), 4);
				}
			}

			srcStream.Strips[0] = decodedRaster;

			return visualImage;
		}

		private static PdfVisualImage ApplyPalette2Bit(PdfVisualImage visualImage, byte[] alphaPalette)
		{
			PdfImageStream srcStream = visualImage.ImageStream as PdfImageStream;
			byte[] srcRaster = srcStream.Strips[0];
			byte[] decodedRaster = new byte[visualImage.Width * visualImage.Height * 4];
			int srcRasterStride = (visualImage.Width + 3) / 4;
			int colorIndex = 0;

			for (int iRow = 0; iRow < visualImage.Height; iRow++)
			{
				for (int iCol = 0; iCol < visualImage.Width; iCol++)
				{
					// Four 2-bit indices share a byte, high bits first; for example column 5 reads
					// byte 1 shifted right by 4.
					colorIndex = ((srcRaster[iRow * srcRasterStride + iCol / 4]) >> (6 - 2 * (iCol % 4))) & 0x03;
					System.Buffer.BlockCopy(alphaPalette, 4 * colorIndex, decodedRaster, 4 * (iRow * visualImage.Width + iCol), 4);
				}
			}

			srcStream.Strips[0] = decodedRaster;

			return visualImage;
		}

		private static PdfVisualImage ApplyPalette4Bit(PdfVisualImage visualImage, byte[] alphaPalette)
		{
			PdfImageStream srcStream = visualImage.ImageStream as PdfImageStream;
			byte[] srcRaster = srcStream.Strips[0];
			byte[] decodedRaster = new byte[visualImage.Width * visualImage.Height * 4];
			int srcRasterStride = (visualImage.Width + 1) / 2;
			int colorIndex = 0;

			for (int iRow = 0; iRow < visualImage.Height; iRow++)
			{
				for (int iCol = 0; iCol < visualImage.Width; iCol++)
				{
					// Two 4-bit indices share a byte; even columns use the high nibble and odd
					// columns the low one.
					colorIndex = ((srcRaster[iRow * srcRasterStride + iCol / 2]) >> (4 - 4 * (iCol % 2))) & 0x0F;
					System.Buffer.BlockCopy(alphaPalette, 4 * colorIndex, decodedRaster, 4 * (iRow * visualImage.Width + iCol), 4);
				}
			}

			srcStream.Strips[0] = decodedRaster;

			return visualImage;
		}

		private static PdfVisualImage ApplyPalette8Bit(PdfVisualImage visualImage, byte[] alphaPalette)
		{
			PdfImageStream srcStream = visualImage.ImageStream as PdfImageStream;
			byte[] srcRaster = srcStream.Strips[0];
			byte[] decodedRaster = new byte[visualImage.Width * visualImage.Height * 4];

			for (int i = 0; i < srcRaster.Length; i++)
			{
				// Each source byte is a palette index copied as one 4-byte entry, so the source is
				// read as one byte per pixel with no row padding.
				System.Buffer.BlockCopy(alphaPalette, 4 * srcRaster[i], decodedRaster, 4 * i, 4);
			}

			srcStream.Strips[0] = decodedRaster;

			return visualImage;
		}

		private static PdfVisualImage AlignPaletteStride(PdfVisualImage visualImage)
		{
			// Force 32 bit align which gives max performance for UInt32 reading API
			int iSourceRasterStride = 0;

			// Bit depths other than 1, 2, 4 and 8 leave the stride at 0, so the padded length is
			// also 0 and nothing is changed.
			switch (visualImage.BitsPerComponent)
			{
				case 8:
				{
					iSourceRasterStride = visualImage.Width;
					break;
				}

				case 4:
				{
					iSourceRasterStride = (visualImage.Width + 1) / 2;
					break;
				}

				case 2:
				{
					iSourceRasterStride = (visualImage.Width + 3) / 4;
					break;
				}

				case 1:
				{
					iSourceRasterStride = (visualImage.Width + 7) / 8;
					break;
				}
			}

			// For example a 1-bit image 20 pixels wide has 3-byte rows, which are padded to 4.
			int iPackedRowlength = (iSourceRasterStride + 3) / 4 * 4;

			if (iSourceRasterStride != iPackedRowlength)
			{
				// Fix column alignment to 4 bytes
				PdfImageStream pdfImageStream = visualImage.ImageStream as PdfImageStream;
				byte[] srcRaster = pdfImageStream.Strips[0];
				byte[] decodedRaster = new byte[iPackedRowlength * visualImage.Height];

				for (int i = 0; i < visualImage.Height; i++)
				{
					Buffer.BlockCopy(srcRaster, i * iSourceRasterStride, decodedRaster, i * iPackedRowlength, iSourceRasterStride);
				}

				pdfImageStream.Strips[0] = decodedRaster;
			}

			return visualImage;
		}

		private static PdfVisualImage ConvertCmykToRgbImage(PdfVisualImage visualImage, bool bNeedAlpha, bool bDecodeToBGRA, bool bAlignStrideTo4Bytes)
		{
			PdfImageStream pdfImageStream = visualImage.ImageStream as PdfImageStream;

			int iWidth = visualImage.Width;
			int iHeight = visualImage.Height;
			// The source has 4 bytes per pixel. The output has 3 bytes, or 4 with an opaque alpha
			// when a mask or 32-bit output is needed.
			int numberOfComponents = bNeedAlpha ? 4 : 3;

			byte[] colorSegments = new byte[numberOfComponents];

			if (bNeedAlpha)
			{
				// this prevent solid black output if upper jpeg3000 is enabled
				colorSegments[3] = 0xFF;
			}

			int iDestRowlength = iWidth * numberOfComponents;

			// Row padding applies only to 3-byte output; 4-byte pixels are already 4-byte aligned.
			if (bAlignStrideTo4Bytes && !bNeedAlpha)
			{
				iDestRowlength = ((iWidth * 3) + 3) / 4 * 4;
			}

			byte[] convertedImage = new byte[iDestRowlength * iHeight];

			int iSourceRowlength = iWidth * 4;
			byte[] jpegStrip = pdfImageStream.Strips[0];
			double[] sourceComponents = new double[4];

			for (int y = 0; y < iHeight; y++)
			{
				int sourceStripRow = y * iSourceRowlength;
				int destStripRow = y * iDestRowlength;

				int xSource = 0;
				int xDest = 0;
				double red = 0.0, green = 0.0, blue = 0.0;

				while (xSource < iSourceRowlength)
				{
					sourceComponents[0] = jpegStrip[sourceStripRow + xSource] / 255.0;
					sourceComponents[1] = jpegStrip[sourceStripRow + xSource + 1] / 255.0;
					sourceComponents[2] = jpegStrip[sourceStripRow + xSource + 2] / 255.0;
					sourceComponents[3] = jpegStrip[sourceStripRow + xSource + 3] / 255.0;

					PdfColorUtility.ConvertCmykToRgb(sourceComponents, 0, ref red, ref green, ref blue);
					// The 0 to 1 RGB result is scaled to bytes and rounded through the + 0.5.
					colorSegments[0] = (byte)(red * 255.0 + 0.5);
					colorSegments[1] = (byte)(green * 255.0 + 0.5);
					colorSegments[2] = (byte)(blue * 255.0 + 0.5);

					Buffer.BlockCopy(colorSegments, 0, convertedImage, destStripRow + xDest, numberOfComponents);
					xSource += 4;
					xDest += numberOfComponents;
				}
			}

			if (bDecodeToBGRA)
			{
				// The swap covers each row's pixel bytes but not its padding.
				int cbRow = iWidth * numberOfComponents;

				for (int y = 0; y < iHeight; y++)
				{
					int destStripRow = y * iDestRowlength;

					for (int x = 0; x < cbRow; x += numberOfComponents)
					{
						int index = destStripRow + x;
						byte temp = convertedImage[index];
						convertedImage[index] = convertedImage[index + 2];
						convertedImage[index + 2] = temp;
					}
				}
			}

			pdfImageStream.Strips[0] = convertedImage;

			return visualImage;
		}

		private static PdfVisualImage ApplyChromaKeyMask(PdfVisualImage visualImage, int[] chromaKeyMask)
		{
			PdfImageStream imageStream = visualImage.ImageStream as PdfImageStream;
			byte[] strip = imageStream.Strips[0];

			// Pixel data in RGBA format
			for (int i = 0; i < strip.Length; i += 4)
			{
				// The raster is read as RGBA; a pixel becomes transparent only when all three
				// channels fall inside their inclusive key ranges.
				if (strip[i] >= chromaKeyMask[0] && strip[i] <= chromaKeyMask[1] &&
					strip[i + 1] >= chromaKeyMask[2] && strip[i + 1] <= chromaKeyMask[3] &&
					strip[i + 2] >= chromaKeyMask[4] && strip[i + 2] <= chromaKeyMask[5])
				{
					strip[i + 3] = 0x00;
				}
			}

			return visualImage;
		}

		private static PdfVisualImage ApplyBitMask(PdfVisualImage visualImage, bool bDecodeToBGRA)
		{
			PdfImageStream pdfStream = visualImage.ImageStream as PdfImageStream;
			byte[] pixelsData = pdfStream.Strips[0];
			byte[] alphaValue = (visualImage.Mask.ImageStream as PdfImageStream).Strips[0];

			int iHeight = visualImage.Height;
			int iWidth = visualImage.Width;
			bool bRescaled = false;
			
			// Rasters are top to bottom. Image Masks with BPC 1 are DeviceGray and require MSB bit ordering!, 
			// alpha value is 1 byte per pixel
			// expand alpha mask to 32 bit alpha raster (use d3d compatible data alignment)
			if (bDecodeToBGRA)
			{
				// This branch runs only when the flag passed in is set. If the mask is smaller
				// than the image in either dimension, the mask is resampled up to the image size
				// as byte alpha.
				if (iWidth != visualImage.Mask.Width || iHeight != visualImage.Mask.Height)
				{
					if (iWidth > visualImage.Mask.Width || iHeight > visualImage.Mask.Height)
					{
						alphaValue = ResampleBitMask(alphaValue, visualImage.Mask.Width, visualImage.Mask.Height, iWidth, iHeight);
						bRescaled = true;
					}
					else if (iWidth < visualImage.Mask.Width || iHeight < visualImage.Mask.Height)
					{
						// If the image is smaller than the mask in some dimension and no larger in
						// either, the image pixels are resampled to the mask's size instead:
						// bilinear when either image dimension is below 16, nearest-neighbour
						// otherwise. The image's width and height are updated to match.
						if (iWidth < 0x10 || iHeight < 0x10)
						{
							// rescale by weighting linear interpolation
							pixelsData = ResampleBilinear(pixelsData, iWidth, iHeight, visualImage.Mask.Width, visualImage.Mask.Height);
						}
						else
						{
							// make jpeg 3000 scale back more pixel-perfect than a linear interpolation
							pixelsData = ResampleNearest(pixelsData, iWidth, iHeight, visualImage.Mask.Width, visualImage.Mask.Height);
						}

						pdfStream.Strips[0] = pixelsData;
						iWidth = visualImage.Width = visualImage.Mask.Width;
						iHeight = visualImage.Height = visualImage.Mask.Height;
					}
					else
					{
						// both aspect ratio and images size are not matched.
						alphaValue = ResampleBitMask(alphaValue, visualImage.Mask.Width, visualImage.Mask.Height, iWidth, iHeight);
						bRescaled = true;
					}
				}

				// A resampled mask holds one alpha byte per pixel; an unscaled mask is still
				// packed 1-bit, MSB first, with rows of (width + 7) / 8 bytes.
				if (bRescaled)
				{
					for (int iRows = 0; iRows < iHeight; iRows++)
					{
						int iRow = iRows * iWidth;

						for (int iCol = 0; iCol < iWidth; iCol++)
						{
							pixelsData[4 * (iRow + iCol) + 3] = alphaValue[iRow + iCol];
						}
					}
				}
				else
				{
					int iMaskedSourceWidth = (iWidth + 7) / 8;

					for (int iRows = 0; iRows < iHeight; iRows++)
					{
						int iRow = iRows * iWidth;
						int iMaskedRow = iRows * iMaskedSourceWidth;

						for (int iCol = 0; iCol < iWidth; iCol++)
						{
							int maskData = alphaValue[iMaskedRow + (iCol / 8)];
							pixelsData[4 * (iRow + iCol) + 3] = (byte)(0xFF * ((maskData >> (7 - (iCol % 8))) & 0x01));
						}
					}
				}
			}

			// When the sizes match, the bits are written into alpha here and the mask is detached;
			// a mask that was resampled stays attached to the image.
			if (iWidth == visualImage.Mask.Width)
			{
				if (iHeight == visualImage.Mask.Height)
				{
					int iMaskedSourceWidth = (iWidth + 7) / 8;

					for (int iRows = 0; iRows < iHeight; iRows++)
					{
						int iRow = iRows * iWidth;
						int iMaskedRow = iRows * iMaskedSourceWidth;

						for (int iCol = 0; iCol < iWidth; iCol++)
						{
							int maskData = alphaValue[iMaskedRow + (iCol / 8)];
							pixelsData[4 * (iRow + iCol) + 3] = (byte)(0xFF * ((maskData >> (7 - (iCol % 8))) & 0x01));
						}
					}

					visualImage.Mask = null;
				}
			}

			return visualImage;
		}

		private static PdfVisualImage ApplyAlphaMask(PdfVisualImage visualImage)
		{
			PdfImageStream pdfStream = visualImage.ImageStream as PdfImageStream;
			byte[] pixelsData = pdfStream.Strips[0];

			byte[] alphaValue = (visualImage.Mask.ImageStream as PdfImageStream).Strips[0];

			int iHeight = visualImage.Height;
			int iWidth = visualImage.Width;

			// if source and Sampling Mask are different resolutions, resample is required
			if (iWidth != visualImage.Mask.Width || iHeight != visualImage.Mask.Height)
			{
				// If the image is larger in either dimension, the 8-bit mask is resampled up to
				// the image size.
				if (iWidth > visualImage.Mask.Width || iHeight > visualImage.Mask.Height)
				{
					alphaValue = ResampleAlpha(alphaValue, visualImage.Mask.Width, visualImage.Mask.Height, iWidth, iHeight);
				}
				else if (iWidth < visualImage.Mask.Width || iHeight < visualImage.Mask.Height)
				{
					// If the image is smaller and either of its dimensions is below 16, the image
					// is upscaled bilinearly to the mask size; otherwise the mask is resampled
					// down to the image size.
					if (iWidth < 0x10 || iHeight < 0x10)
					{
						// rescale by weighting linear interpolation
						pixelsData = ResampleBilinear(pixelsData, iWidth, iHeight, visualImage.Mask.Width, visualImage.Mask.Height);
						pdfStream.Strips[0] = pixelsData;
						iWidth = visualImage.Width = visualImage.Mask.Width;
						iHeight = visualImage.Height = visualImage.Mask.Height;
					}
					else
					{
						alphaValue = ResampleAlpha(alphaValue, visualImage.Mask.Width, visualImage.Mask.Height, iWidth, iHeight);
					}
				}
				else
				{
					// both aspect ratio and images size are not matched.
					alphaValue = ResampleAlpha(alphaValue, visualImage.Mask.Width, visualImage.Mask.Height, iWidth, iHeight);
				}
			}

			// Once the sizes agree, each alpha byte goes into the fourth byte of the matching RGBA
			// pixel, and the mask is detached.
			for (int iRows = 0; iRows < iHeight; iRows++)
			{
				int iRow = iRows * iWidth;

				for (int iCol = 0; iCol < iWidth; iCol++)
				{
					pixelsData[4 * (iRow + iCol) + 3] = alphaValue[iRow + iCol];
				}
			}

			visualImage.Mask = null;
			return visualImage;
		}

		private static PdfVisualImage ApplyAlphaMask16(PdfVisualImage visualImage)
		{
			PdfImageStream pdfStream = visualImage.Mask.ImageStream as PdfImageStream;
			byte[] alphaData = pdfStream.Strips[0];
			// A 16-bit mask is reduced to one byte per pixel by keeping the first byte of each
			// sample, then merged as an 8-bit mask.
			byte[] destAlpha = new byte[visualImage.Mask.Width * visualImage.Mask.Height];

			// mask are actually 16 bits.
			for (int i = 0; i < (alphaData.Length / 2); i++)
			{
				destAlpha[i] = alphaData[2 * i];
			}

			pdfStream.Strips[0] = destAlpha;

			return ApplyAlphaMask(visualImage);
		}

		private static byte[] ResampleNearest(byte[] srcBits, int iSourceWidth, int iSourceHeight, int iDestWidth, int iDestHeight)
		{
			byte[] destBits = new byte[iDestWidth * iDestHeight * 4];
			// The scale factors are destination size over source size; for example 2 source
			// columns stretched to 4 give dx = 2, so destination column 3 reads source column 1.
			double dx = (double)iDestWidth / (double)iSourceWidth;
			double dy = (double)iDestHeight / (double)iSourceHeight;

			for (int iRows = 0; iRows < iDestHeight; iRows++)
			{
				for (int iCol = 0; iCol < iDestWidth; iCol++)
				{
					int iCellX = (int)(iCol / dx);
					int iCellY = (int)(iRows / dy);
					destBits[(iRows * iDestWidth + iCol) * 4] = srcBits[(iCellY * iSourceWidth + iCellX) * 4];
					destBits[(iRows * iDestWidth + iCol) * 4 + 1] = srcBits[(iCellY * iSourceWidth + iCellX) * 4 + 1];
					destBits[(iRows * iDestWidth + iCol) * 4 + 2] = srcBits[(iCellY * iSourceWidth + iCellX) * 4 + 2];
					// Only the colour bytes are sampled; alpha is always written as opaque,
					// because the mask is merged afterwards.
					destBits[(iRows * iDestWidth + iCol) * 4 + 3] = 0xFF;
				}
			}

			return destBits;
		}

		private static byte[] ResampleBilinear(byte[] srcBits, int iSourceWidth, int iSourceHeight, int iDestWidth, int iDestHeight)
		{
			byte[] destBits = new byte[iDestWidth * iDestHeight * 4];
			double dx = (double)iDestWidth / (double)iSourceWidth;
			double dy = (double)iDestHeight / (double)iSourceHeight;

			for (int iRows = 0; iRows < iDestHeight; iRows++)
			{
				for (int iCol = 0; iCol < iDestWidth; iCol++)
				{
					double xSource = iCol / dx;
					double ySource = iRows / dy;

					int ix0 = (int)Math.Floor(iCol / dx);
					int iy0 = (int)Math.Floor(iRows / dy);
					// The second neighbour is clamped at the last column or row, so edge pixels
					// blend with themselves.
					int ix1 = (ix0 < iSourceWidth - 1) ? (ix0 + 1) : (ix0);
					int iy1 = (iy0 < iSourceHeight - 1) ? (iy0 + 1) : (iy0);

					// The fractions weight the four neighbours; for example with dx = 2, column 1
					// maps to x = 0.5 and blends columns 0 and 1 equally.
					double fracX = xSource - ix0;
					double fracY = ySource - iy0;

					// decoded.r =
					byte r00 = srcBits[(iy0 * iSourceWidth + ix0) * 4];
					// The three colour channels are interpolated separately at the same weights,
					// and each result is rounded to a byte.
					byte r10 = srcBits[(iy0 * iSourceWidth + ix1) * 4];
					byte r01 = srcBits[(iy1 * iSourceWidth + ix0) * 4];
					byte r11 = srcBits[(iy1 * iSourceWidth + ix1) * 4];
					byte red = (byte)Math.Round(((r00 * (1 - fracX)) * (1 - fracY)) +
								 ((r10 * (fracX)) * (1 - fracY)) +
								 ((r01 * (1 - fracX)) * fracY) +
								 ((r11 * (fracX)) * fracY));

					// decoded.g =
					byte g00 = srcBits[(iy0 * iSourceWidth + ix0) * 4 + 1];
					byte g10 = srcBits[(iy0 * iSourceWidth + ix1) * 4 + 1];
					byte g01 = srcBits[(iy1 * iSourceWidth + ix0) * 4 + 1];
					byte g11 = srcBits[(iy1 * iSourceWidth + ix1) * 4 + 1];
					byte green = (byte)Math.Round(((g00 * (1 - fracX)) * (1 - fracY)) +
								 ((g10 * (fracX)) * (1 - fracY)) +
								 ((g01 * (1 - fracX)) * fracY) +
								 ((g11 * (fracX)) * fracY));

					// decoded.b =
					byte b00 = srcBits[(iy0 * iSourceWidth + ix0) * 4 + 2];
					byte b10 = srcBits[(iy0 * iSourceWidth + ix1) * 4 + 2];
					byte b01 = srcBits[(iy1 * iSourceWidth + ix0) * 4 + 2];
					byte b11 = srcBits[(iy1 * iSourceWidth + ix1) * 4 + 2];
					byte blue = (byte)Math.Round(((b00 * (1 - fracX)) * (1 - fracY)) +
								((b10 * (fracX)) * (1 - fracY)) +
								((b01 * (1 - fracX)) * fracY) +
								((b11 * (fracX)) * fracY));

					destBits[(iRows * iDestWidth + iCol) * 4] = red;
					destBits[(iRows * iDestWidth + iCol) * 4 + 1] = green;
					destBits[(iRows * iDestWidth + iCol) * 4 + 2] = blue;
					// Output alpha is always opaque; the mask supplies the real alpha afterwards.
					destBits[(iRows * iDestWidth + iCol) * 4 + 3] = 0xFF;
				}
			}

			return destBits;
		}

		private static byte[] ResampleAlpha(byte[] srcBits, int iSourceWidth, int iSourceHeight, int iDestWidth, int iDestHeight)
		{
			// The mask has one alpha byte per pixel and is blended with the same four-neighbour
			// weights as ResampleBilinear.
			byte[] destBits = new byte[iDestWidth * iDestHeight];
			double dx = (double)iDestWidth / (double)iSourceWidth;
			double dy = (double)iDestHeight / (double)iSourceHeight;

			for (int iRows = 0; iRows < iDestHeight; iRows++)
			{
				for (int iCol = 0; iCol < iDestWidth; iCol++)
				{
					double xSource = iCol / dx;
					double ySource = iRows / dy;

					int ix0 = (int)Math.Floor(iCol / dx);
					int iy0 = (int)Math.Floor(iRows / dy);
					int ix1 = (ix0 < iSourceWidth - 1) ? (ix0 + 1) : (ix0);
					int iy1 = (iy0 < iSourceHeight - 1) ? (iy0 + 1) : (iy0);

					double fracX = xSource - ix0;
					double fracY = ySource - iy0;

					byte a00 = srcBits[iy0 * iSourceWidth + ix0];
					byte a10 = srcBits[iy0 * iSourceWidth + ix1];
					byte a01 = srcBits[iy1 * iSourceWidth + ix0];
					byte a11 = srcBits[iy1 * iSourceWidth + ix1];
					byte alpha = (byte)Math.Round(((a00 * (1 - fracX)) * (1 - fracY)) +
								 ((a10 * (fracX)) * (1 - fracY)) +
								 ((a01 * (1 - fracX)) * fracY) +
								 ((a11 * (fracX)) * fracY));

					destBits[(iRows * iDestWidth + iCol)] = alpha;
				}
			}

			return destBits;
		}

		private static byte[] ResampleBitMask(byte[] srcBits, int iSourceWidth, int iSourceHeight, int iDestWidth, int iDestHeight)
		{
			byte[] destBits = new byte[iDestWidth * iDestHeight];
			double dx = (double)iDestWidth / (double)iSourceWidth;
			double dy = (double)iDestHeight / (double)iSourceHeight;
			// Source mask rows are packed 1-bit with rows of (width + 7) / 8 bytes, most
			// significant bit first.
			int iMaskedSourceWidth = (iSourceWidth + 7) / 8;

			for (int iRows = 0; iRows < iDestHeight; iRows++)
			{
				for (int iCol = 0; iCol < iDestWidth; iCol++)
				{
					double xSource = iCol / dx;
					double ySource = iRows / dy;

					int ix0 = (int)Math.Floor(iCol / dx);
					int iy0 = (int)Math.Floor(iRows / dy);
					int ix1 = (ix0 < iSourceWidth - 1) ? (ix0 + 1) : (ix0);
					int iy1 = (iy0 < iSourceHeight - 1) ? (iy0 + 1) : (iy0);

					double fracX = xSource - ix0;
					double fracY = ySource - iy0;

					// interpolate each pixel with 4 adjacent pixels
					int maskData = srcBits[iy0 * iMaskedSourceWidth + (ix0 / 8)];
					// Each neighbouring bit becomes 0 or 255 before blending, so edges can get
					// intermediate alpha; a 50/50 blend of 0 and 255 rounds to 128.
					byte a00 = (byte)(0xFF * ((maskData >> (7 - (ix0 % 8))) & 0x01));

					maskData = srcBits[iy0 * iMaskedSourceWidth + (ix1 / 8)];
					byte a10 = (byte)(0xFF * ((maskData >> (7 - (ix1 % 8))) & 0x01));

					maskData = srcBits[iy1 * iMaskedSourceWidth + (ix1 / 8)];
					byte a11 = (byte)(0xFF * ((maskData >> (7 - (ix1 % 8))) & 0x01));

					maskData = srcBits[iy1 * iMaskedSourceWidth + (ix0 / 8)];
					byte a01 = (byte)(0xFF * ((maskData >> (7 - (ix0 % 8))) & 0x01));
					byte alpha = (byte)Math.Round((a00 * (1 - fracX) * (1 - fracY)) +
									 (a10 * fracX * (1 - fracY)) +
									 (a01 * (1 - fracX) * fracY) +
									 (a11 * fracX * fracY));

					destBits[(iRows * iDestWidth + iCol)] = alpha;
				}
			}

			return destBits;
		}
	}
}
