/*
 * Stores a one-bit-per-pixel image with each row padded to whole bytes, so a row takes (width + 7)
 * / 8 bytes. The per-pixel and per-span accessors do nothing. The surface holds a binarization
 * filter, which Allocate sets to a new PdfFloydSteinbergDitheringFilter. Output is either the
 * packed bytes copied as they are or the result of CCITT encoding.
 */
using System;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Render.NETStandard;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Imaging;
using Mivoza.Pdf.Core.Filters;

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
	public partial class PdfBlackWhiteRenderingSurface : PdfByteRenderingSurface
	{
		private PdfBinarizationFilter binarizationFilter;

		public PdfBlackWhiteRenderingSurface(int width, int height) : this(0, 0, width, height)
		{ }

		public PdfBlackWhiteRenderingSurface() => Allocate(0, 0, 0, 0);

		internal PdfBlackWhiteRenderingSurface(int x, int y, int width, int height)
		{
			Allocate(x, y, width, height);
		}

		/// <summary>
		/// For width 10 and height 3 this is 2 * 3 = 6 bytes, the same size Allocate gives the
		/// buffer.
		/// </summary>
		internal override long ImageDataLength => ((Bounds.Width + 7) / 8) * Bounds.Height;

		/// <summary>
		/// Null is rejected. A later Allocate replaces any filter set here with a new
		/// PdfFloydSteinbergDitheringFilter.
		/// </summary>
		public PdfBinarizationFilter BinarizationFilter
		{
			get => binarizationFilter;
			set
			{
				if (value == null) throw new ArgumentNullException(nameof(BinarizationFilter));
				binarizationFilter = value;
			}
		}

		internal override void Allocate(int x, int y, int width, int height)
		{
			hasAlphaChannel = false;
			binarizationFilter = new PdfFloydSteinbergDitheringFilter();
			surfaceWidth = width;
			surfaceHeight = height;
			// Width 10 needs 10 bits, rounded up to 2 bytes per row.
			bitmap = new byte[((width + 7) / 8) * height];
			channelCount = 1;
			colorSpace = new PdfGrayColorSpace();
			type = PdfRenderingSurfaceType.BlackWhite;
			Bounds = new BoundingBox(x, y, x + surfaceWidth, y + surfaceHeight);
		}

		/// <summary>
		/// Returns a new NChannelRenderingSurface and copies no pixels, whatever copyData says.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
		{
			return new NChannelRenderingSurface(x, y, width, height, 2);
		}

		/// <summary>
		/// Each byte holds eight pixels, so 0 clears all of them and 255 sets all of them. Only
		/// input with r, g and b all 0 gives 0, and alpha is ignored; Clear(0, 0, 1, 255) fills
		/// with 255.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Clear(byte r, byte g, byte b, byte a)
		{
			var color = (byte)(((int)r == 0) && ((int)b == 0) && g == 0 ? 0 : 255);

			for (int index = 0; index < bitmap.Length; ++index)
			{
				bitmap[index] = color;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int GetPixel(int x, int y, byte[] color, int colorOffset) => 0;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetPixel(int x, int y, byte[] color, int colorOffset)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void GetSpan(int x, int y, int width, byte[] span, int spanOffset)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetSpan(int x, int y, int width, byte[] span, int spanOffset)
		{
		}

		internal override void WriteRawData(Stream output)
		{
			output.Write(bitmap, 0, bitmap.Length);
		}

		internal override PackageManager CreateStream() => new ViewToken(this);

		internal override bool CanHold(int width, int height)
		{
			return ((width + 7) / 8) * height <= bitmap.Length;
		}

		internal override void SetBitmap(object data)
		{
			bitmap = (byte[])data;
		}

		/// <summary>
		/// Reports 0; the strip data written below is CCITT output, not the raw packed rows.
		/// </summary>
		internal override int GetStripByteCounts() => 0;

		/// <summary>
		/// The packed bitmap is passed through CcittEncoder with the surface's width and height,
		/// and the encoded result is written to output.
		/// </summary>
		internal override void WriteUncompressedStrips(Stream output, int[] stripOffsets, int[] stripByteCounts)
		{
			var bitmapStream = new MemoryStream(Bitmap);
			var stream = new CcittEncoder(Bounds.Width, Bounds.Height, bitmapStream, true).Encode();
			stream.WriteTo(output);
		}

		/// <summary>
		/// Copies packed row y, (Bounds.Width + 7) / 8 bytes, without unpacking it; row 2 of a
		/// 10-pixel-wide image starts at byte 4.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ReadProcessedImageLine(int y, byte[] buffer, int offset, int count)
		{
			int total = (Bounds.Width + 7) / 8;
			Buffer.BlockCopy(Bitmap, y * total, buffer, offset, total);
		}
	}
}
