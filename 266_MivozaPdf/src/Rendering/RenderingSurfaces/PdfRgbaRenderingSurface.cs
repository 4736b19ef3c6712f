/*
 * Wraps an inner RGBA surface, a byte surface when T is byte or an int surface when T is int.
 * Allocation, capacity checks, stream creation and the blend flag are all forwarded to that inner
 * surface. m_bitmap mirrors the inner pixel array so Bitmap can expose it as T[], and Allocate
 * refreshes that reference after the inner surface reallocates. Strip output and line reads copy
 * the array, reversing the bytes of each int pixel.
 */
using System;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Imaging.Tiff;
using Mivoza.Pdf.Render.NETStandard;
using Mivoza.Pdf.Rendering.Core;

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
	/// <summary>
	/// Represents rendering surface with pixel type - red, green, blue and alpha (RGBA)
	/// </summary>
	public partial class PdfRgbaRenderingSurface<T> : PdfRenderingSurface where T : struct
	{
		/// <summary>
		/// Holds the inner array as an object because T may be byte or int; it is refreshed in the
		/// constructor and in Allocate.
		/// </summary>
		private object m_bitmap;

		/// <summary>
		/// Initializes new instance of PdfRgbaRenderingSurface class with specified size.
		/// </summary>
		/// <param name="width">Page width</param>
		/// <param name="height">Page height</param>
		public PdfRgbaRenderingSurface(int width, int height)
			: this(0, 0, width, height)
		{
		}

		/// <summary>
		/// Initializes new instance of PdfRgbaRenderingSurface class with empty size.
		/// </summary>
		public PdfRgbaRenderingSurface()
			: this(0, 0, 0, 0)
		{
		}

		internal PdfRgbaRenderingSurface(int x, int y, int width, int height)
			: this(null, x, y, width, height)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal PdfRgbaRenderingSurface(T[] bitmap, int x, int y, int width, int height)
		{
			m_hasAlphaChannel = true;
			// For byte surfaces the bitmap argument is not used and the inner surface allocates
			// its own; for int it is passed on. Any other T throws ArgumentOutOfRangeException.
			if (typeof(T) == typeof(byte))
			{
				m_baseSurface = new PdfRgbaByteRenderingSurface(x, y, width, height);
				m_bitmap = (m_baseSurface as PdfRgbaByteRenderingSurface).Bitmap;
			}
			else if (typeof(T) == typeof(int))
			{
				int[] integerBitmap = bitmap as int[];
				m_baseSurface = new PdfRgbaIntRenderingSurface(integerBitmap, x, y, width, height);
				m_bitmap = (m_baseSurface as PdfRgbaIntRenderingSurface).Bitmap;
			}
			else
				throw new ArgumentOutOfRangeException("Surface type can be only byte or int");
			m_type = m_baseSurface.Type;
			// m_pixelSize takes the inner surface's BuildStream value.
			m_pixelSize = m_baseSurface.BuildStream;
			m_width = width;
			m_height = height;
		}

		/// <summary>
		/// Gets pixel buffer
		/// </summary>
		public T[] Bitmap
		{
			// Returns null if T does not match the stored array's element type.
			get { return m_bitmap as T[]; }
		}

		internal override bool BlendOntoWhite
		{
			get { return m_baseSurface.BlendOntoWhite; }
			set { m_baseSurface.BlendOntoWhite = value; }
		}

		internal override void Allocate(int x, int y, int width, int height)
		{
			m_width = width;
			m_height = height;
			m_baseSurface.Allocate(x, y, width, height);
			if (typeof(T) == typeof(byte))
			{
				m_bitmap = (m_baseSurface as PdfRgbaByteRenderingSurface).Bitmap;
			}
			else if (typeof(T) == typeof(int))
			{
				m_bitmap = (m_baseSurface as PdfRgbaIntRenderingSurface).Bitmap;
			}
		}

		internal override PackageManager CreateStream()
		{
			return m_baseSurface.CreateStream();
		}

		internal override bool CanHold(int width, int height)
		{
			return m_baseSurface.CanHold(width, height);
		}

		internal override void WriteUncompressedStrips(Stream stream, int[] rowOffsets, int[] rowLengths)
		{
			int width = Bounds.Width;
			int height = Bounds.Height;
			int rowBytes = width * 4;
			if (typeof(T) == typeof(byte))
			{
				byte[] byteBitmap = this.Bitmap as byte[];
				stream.Write(byteBitmap, 0, rowBytes * height);
			}
			else
			{
				byte[] bytes = new byte[rowBytes];
				byte t;
				int[] intBitmap = this.Bitmap as int[];
				for (int row = 0; row < height; row++)
				{
					// Buffer.BlockCopy offsets count bytes, so row * rowBytes lands on the start
					// of that int row. Reversing each int's four bytes puts the most significant
					// byte first on little-endian hardware.
					Buffer.BlockCopy(intBitmap, row * rowBytes, bytes, 0, rowBytes);
					for (int i = 0; i < bytes.Length; i += 4)
					{
						t = bytes[i + 3];
						bytes[i + 3] = bytes[i];
						bytes[i] = t;
						t = bytes[i + 1];
						bytes[i + 1] = bytes[i + 2];
						bytes[i + 2] = t;
					}
					stream.Write(bytes, 0, rowBytes);
				}
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ReadProcessedImageLine(int y, byte[] buffer, int offset, int count)
		{
			// count is replaced by the full row length, and int rows get the same byte reversal as
			// WriteUncompressedStrips.
			count = Bounds.Width * 4;
			if (typeof(T) == typeof(byte))
				Buffer.BlockCopy(this.Bitmap as byte[], y * count, buffer, offset, count);
			else
			{
				Buffer.BlockCopy(this.Bitmap as int[], y * count, buffer, offset, count);

				for (int i = offset; i < count + offset; i += 4)
				{
					byte t = buffer[i + 3];
					buffer[i + 3] = buffer[i];
					buffer[i] = t;
					t = buffer[i + 1];
					buffer[i + 1] = buffer[i + 2];
					buffer[i + 2] = t;
				}
			}
		}
	}
}
