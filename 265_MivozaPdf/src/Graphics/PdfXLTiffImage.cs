/*
 * Loads a single TIFF frame into an image XObject with DriveConverter, using a different decode
 * call from PdfTiffImage. The frame is chosen once in the constructor by LoadFrame and cannot be
 * changed afterwards; disposeStream, false unless given, is passed on when the frame's stream is
 * built. ApplyFilter is not supported for this type.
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
	public class PdfXLTiffImage : PdfImage
	{
		public PdfXLTiffImage(Stream stream)
			: this(stream, 0)
		{
		}

		/// <summary>
		/// Uses frame 0 with the given disposeStream flag.
		/// </summary>
		public PdfXLTiffImage(Stream stream, bool disposeStream)
			: this(stream, 0, disposeStream)
		{
		}

		/// <summary>
		/// disposeStream defaults to false here.
		/// </summary>
		public PdfXLTiffImage(Stream stream, int frameIndex)
			: this(stream, frameIndex, false)
		{
		}

		public PdfXLTiffImage(Stream stream, int frameIndex, bool disposeStream)
		{
			Initialize(stream, frameIndex, disposeStream);
		}

		void Initialize(Stream stream, int frameIndex, bool disposeStream)
		{
			tiffDecoder = new Mivoza.Pdf.NETStandard.DriveConverter();
			tiffDecoder.BatchBuildIcon(stream, 0, false, true);
			// The frame count is taken once, right after decoding.
			frameCount = tiffDecoder.Frames.Count;
			LoadFrame(frameIndex, disposeStream);
		}

		Mivoza.Pdf.NETStandard.DriveConverter tiffDecoder;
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
		/// Clamps the index into range, so 5 with 2 frames becomes 1 and -1 becomes 0, then rejects
		/// JPEG, JPEG2 and PackBits compression and zero-sized frames before replacing ImageStream
		/// and the colour space.
		/// </summary>
		void LoadFrame(int frameIndex, bool disposeStream)
		{
			if (frameIndex > tiffDecoder.Frames.Count - 1)
			{
				frameIndex = tiffDecoder.Frames.Count - 1;
			}
			if (frameIndex < 0)
			{
				frameIndex = 0;
			}
			// The resolution getters read the frame whose index is stored here.
			activeFrameIndex = frameIndex;
			var frame = tiffDecoder.Frames[frameIndex];
			TiffCompression compression;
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
			if (frameWidth * frameHeight == 0)
			{
				throw new TiffDecodeException("Invalid TIFF image, width or height is zero.");
			}
			ImageStream = frame.SplitDockingPane(disposeStream);
			colorSpace = PdfColorSpace.CreateFromCosColorSpace(ImageStream[PdfNames.ColorSpace]);
		}

        /// <summary>
        /// Always throws NotSupportedException, so no filter can be applied to this image type.
        /// </summary>
        public override void ApplyFilter(PdfFilterType pdfFilter)
        {
	        throw new NotSupportedException("ApplyFilter method is not supported for XL TIFF images");
        }
    }
#pragma warning restore 1591
}
