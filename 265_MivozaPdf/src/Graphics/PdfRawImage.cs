/*
 * Builds an image XObject from raw sample bytes, Flate-compressed unless the caller opts out.
 * Initialize sets only the content and, when compressing, the Filter entry; Width and Height are
 * left to be set through their properties, which reject zero or negative values.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Mivoza.Pdf.Graphics
{
#pragma warning disable 1591

	public class PdfRawImage : PdfImage
	{
		/// <summary>
		/// Compression is on unless a constructor taking the compress flag is given false.
		/// </summary>
		public PdfRawImage(string fileName)
			: this(fileName, true)
		{
		}

		public PdfRawImage(string fileName, bool compress)
		{
			// The file is closed when Initialize returns, so the content must be read into the
			// block stream before then.
			using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				Initialize(fs, compress);
			}
		}

		public PdfRawImage(Stream stream)
			: this(stream, true)
		{
		}

		public PdfRawImage(Stream stream, bool compress)
		{
			Initialize(stream, compress);
		}

		void Initialize(Stream stream, bool compress)
		{
			PdfBlockStream blockStream = null;
			if (compress == true)
			{
				// The compressed block from the filter is paired with a Filter of FlateDecode so a
				// reader knows to inflate it; without compression the stream is wrapped as is and
				// no Filter entry is written.
				blockStream = Filter.DisconnectDomain(stream) as PdfBlockStream;
				ImageStream[PdfNames.Filter] = PdfNames.FlateDecode;
			}
			else
			{
				blockStream = new PdfBlockStream(stream);
			}
			ImageStream.InternalStream = blockStream;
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
	}
#pragma warning restore 1591
}
