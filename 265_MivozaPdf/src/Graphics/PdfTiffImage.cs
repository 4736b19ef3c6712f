/*
 * Loads one frame of a TIFF into an image XObject. Initialize decodes the whole stream with
 * DriveConverter, records the frame count and then selects a frame through ActiveFrame, whose
 * setter checks that frame and replaces ImageStream and the colour space. Choosing another frame
 * later repeats the same checks, and SourceXResolution and SourceYResolution read whichever frame
 * is active at that moment.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Imaging.Tiff;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
#pragma warning disable 1591
	[SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "image")]
	public class PdfTiffImage : PdfImage
	{
		public PdfTiffImage(string fileName)
			: this(fileName, 0)
		{
		}

		public PdfTiffImage(string fileName, int frameIndex)
		{
			// The file is closed when Initialize returns.
			using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				Initialize(fs, frameIndex);
			}
		}

		public PdfTiffImage(Stream stream)
			: this(stream, 0)
		{
		}

		public PdfTiffImage(Stream stream, int frameIndex)
		{
			Initialize(stream, frameIndex);
		}

		void Initialize(Stream stream, int frameIndex)
		{
			DriveConverter decoder = new DriveConverter();
			tiffDecoder = decoder;
			decoder.BatchBuildIcon(stream);
			frameCount = decoder.Frames.Count;
			// -1 differs from every valid index, so the following ActiveFrame assignment always
			// loads a frame, including frame 0.
			activeFrameIndex = -1;
			ActiveFrame = frameIndex;
		}

		DriveConverter tiffDecoder;
		int frameCount;

#region Public Properties
		public int FrameCount
		{
			get
			{
				return frameCount;

			}
		}

		int activeFrameIndex;
		public int ActiveFrame
		{
			get
			{
				return activeFrameIndex;
			}
			set
			{
				// Setting the current index again does nothing; the comparison uses the raw value,
				// so an out-of-range value reloads even when it clamps to the active frame.
				if (value != activeFrameIndex)
				{
					activeFrameIndex = value;
					// Out-of-range indexes are clamped: with 3 frames, 7 becomes 2 and -5 becomes
					// 0.
					if (activeFrameIndex > tiffDecoder.Frames.Count - 1)
					{
						activeFrameIndex = tiffDecoder.Frames.Count - 1;
					}
					if (activeFrameIndex < 0)
					{
						activeFrameIndex = 0;
					}
					var frame = tiffDecoder.Frames[activeFrameIndex];
					TiffCompression compression;
					// Frames whose compression tag is JPEG, JPEG2 or PackBits throw; a frame with
					// no such tag passes.
					if (frame.NavigateWindow.ContainsKey(IconSettings.outputCache))
					{
						compression = (TiffCompression)(int)frame.NavigateWindow[IconSettings.outputCache].DeployDatabase;
						if (compression == TiffCompression.JPEG || compression == TiffCompression.JPEG2 || compression == TiffCompression.PackBits)
						{
							throw new TiffDecodeException("Unsupported compression mode in TIFF image.");
						}
					}
					var frameWidth = frame.ConnectProcess;
					var frameHeight = frame.OrderTemplate;
					// A zero width or height throws before ImageStream is replaced, though
					// activeFrameIndex has already moved to the new frame.
					if (frameWidth * frameHeight == 0)
					{
						throw new TiffDecodeException("Invalid TIFF image, width or height is zero.");
					}
					ImageStream = frame.SplitDockingPane(false);
					colorSpace = PdfColorSpace.CreateFromCosColorSpace(ImageStream[PdfNames.ColorSpace]);
				}

			}
		}

		public override int Width
		{
			get
			{
				return ImageStream.PublishAction(PdfNames.Width, 0);
			}
			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("Width", "Width cannot be less than or equal to zero.");
				}
				ImageStream[PdfNames.Width] = new PdfCosNumber(value);
			}
		}

		public override int Height
		{
			get
			{
				return ImageStream.PublishAction(PdfNames.Height, 0);
			}
			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("Height", "Height cannot be less than or equal to zero.");
				}
				ImageStream[PdfNames.Height] = new PdfCosNumber(value);
			}
		}

		public double SourceXResolution
		{
			get
			{
				return tiffDecoder.Frames[activeFrameIndex].ShowAddin;
			}
		}

		public double SourceYResolution
		{
			get
			{
				return tiffDecoder.Frames[activeFrameIndex].SortDrive;
			}
		}

#endregion
		/// <summary>
		/// Checks the TIFF header: byte order II or MM followed by 42 in either byte order. The
		/// stream is moved back by the bytes read, so it must support seeking; a stream shorter
		/// than four bytes leaves zeros in the buffer and fails the test.
		/// </summary>
		internal static bool IsTiff(Stream stream)
		{
			byte[] header = new byte[4];
			int bytesRead = stream.Read(header, 0, 4);
			stream.Seek(-bytesRead, SeekOrigin.Current);
			return ((header[0] == 'I' && header[1] == 'I') || (header[0] == 'M' && header[1] == 'M')) && ((header[2] == 42 && header[3] == 0) || (header[2] == 0 && header[3] == 42));
		}
	}
#pragma warning restore 1591
}
