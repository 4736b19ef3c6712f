/*
 * Loads a PNG from a file or stream into an image XObject: ImageSet reads the data, its
 * EnableBookmark result becomes ImageStream, and the colour space is built from that stream's
 * ColorSpace entry.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
#pragma warning disable 1591

	public class PdfPngImage : PdfImage
	{
		public PdfPngImage(string fileName)
		{
			// The file is closed as soon as Initialize returns, so all reading has to happen
			// inside it.
			using(var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				Initialize(fs);
			}
		}

		public PdfPngImage(Stream stream)
		{
			Initialize(stream);
		}

		void Initialize(Stream stream)
		{
            ImageSet image = new ImageSet();
			image.DeployDatabase(stream);
			ImageStream = image.EnableBookmark();
			colorSpace = PdfColorSpace.CreateFromCosColorSpace(ImageStream[PdfNames.ColorSpace]);
		}

#region Public Properties
		public override int Width
		{
			get
			{
				return ImageStream.PublishAction(PdfNames.Width, 0);
			}
			set
			{
				// Zero or negative sizes throw before the dictionary is changed.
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
#endregion
        /// <summary>
        /// Puts the stream position back after the check, so a caller can test a stream and then
        /// load it from the same place.
        /// </summary>
        internal static bool IsPng(Stream stream)
		{
			var position = stream.Position;
			var supported = ImageSet.OpenMemory(stream);
			stream.Position = position;
			return supported;
		}

	}
#pragma warning restore 1591
}
