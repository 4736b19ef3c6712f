/*
 * Keeps a rendered page strip as jagged rows of ARGB pixels: four bytes per pixel when T is byte,
 * or one packed int per pixel otherwise. Rendering fills the rows through the color handler that
 * the constructor chooses. PostRender then turns byte pixels from RGBA into ARGB and, when
 * BlendOntoWhite is set, composites every pixel that is not fully opaque over white.
 * WriteUncompressedStrips and ReadProcessedImageLine then emit each row as R, G, B, A bytes, so
 * their byte reorders assume PostRender has already run. CreateCompatibleSurface copies a
 * rectangle into a new surface, and ConvertToSoftMask copies one channel into a new surface.
 */
using System;
using System.ComponentModel;

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
	/// <summary>
	/// Represents ARGB strip rendering surface.
	/// </summary>
	public partial class PdfArgbStripRenderingSurface<T> : PdfStripRenderingSurface<T>
		where T : struct
	{
		/// <summary>
		/// Initializes new instance of PdfArgbStripRenderingSurface class with specified size.
		/// </summary>
		/// <param name="width">Page width</param>
		/// <param name="height">Page height</param>
		public PdfArgbStripRenderingSurface(int width, int height)
			: this(0, 0, width, height)
		{
		}

		/// <summary>
		/// Initializes new instance of PdfArgbStripRenderingSurface class with empty size.
		/// </summary>
		public PdfArgbStripRenderingSurface()
			: this(0, 0, 0, 0)
		{
		}

		/// <summary>
		/// Passes a null bitmap, so the main constructor allocates fresh rows for the given
		/// rectangle.
		/// </summary>
		internal PdfArgbStripRenderingSurface(int x, int y, int width, int height)
			: this(null, x, y, width, height)
		{
		}

		/// <summary>
		/// Any T other than byte takes the int branch. m_colorDepth is the number of array elements
		/// per pixel (4 bytes or 1 int), which CanHold uses to turn a pixel width into a row
		/// length. A bitmap supplied by the caller is kept as it is; only a null one triggers
		/// Allocate.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal PdfArgbStripRenderingSurface(T[][] bitmap, int x, int y, int width, int height)
			: base(bitmap, x, y, width, height)
		{
			if (typeof(T) == typeof(byte))
			{
				m_colorHandler = new PdfArgbStripColorHandler(this as PdfStripRenderingSurface<byte>);
				m_type = PdfRenderingSurfaceType.ArgbByte;
				m_colorDepth = 4;
			}
			else
			{
				m_colorHandler = new PdfBgraStripColorHandler(this as PdfStripRenderingSurface<int>);
				m_type = PdfRenderingSurfaceType.ArgbInt;
				m_colorDepth = 1;
			}

			if (bitmap == null)
				Allocate(x, y, width, height);
			m_hasAlphaChannel = true;
			m_pixelSize = 4;
		}

		internal override void Allocate(int x, int y, int width, int height)
		{
			base.Allocate(x, y, width, height);
		}

		#region Drawing operations
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Clear(byte r, byte g, byte b, byte a)
		{
			// Byte rows are filled in R, G, B, A order, which is the layout PostRender later
			// rotates into ARGB.
			if (typeof(T) == typeof(byte))
			{
				foreach (byte[] row in (this.Bitmap as byte[][]))
				{
					for (int i = 0; i < row.Length; i += 4)
					{
						row[i] = r;
						row[i + 1] = g;
						row[i + 2] = b;
						row[i + 3] = a;
					}
				}
			}
			else
			{
				// Packs the color as 0xAARRGGBB. When a is 128 or more, the shift sets the sign
				// bit, giving a negative int with the same bits; opaque red is 0xFFFF0000.
				int argb = (a << 24) + (r << 16) + (g << 8) + b;
				foreach (int[] row in (this.Bitmap as int[][]))
				{
					for (int i = 0; i < row.Length; i++)
						row[i] = argb;
				}
			}
		}
		#endregion

		/// <summary>
		/// Convert the current surface to SoftMask
		/// </summary>
		/// <param name="luminosity">Specifies whether use luminosity or alpha channel to create new surface.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override IMaskRenderingSurface ConvertToSoftMask(bool luminosity)
		{
			// Only the int layout is handled here, and byte surfaces reach the
			// NotSupportedException. The mask is a Gray8 surface with the same bounds, holding one
			// byte per pixel.
			if (typeof(T) == typeof(int))
			{
				PdfGray8StripRenderingSurface softmask = new PdfGray8StripRenderingSurface(X, Y, Width, Height);
				byte[][] maskBitmap = softmask.Bitmap;
				int[][] bitmap = this.Bitmap as int[][];
				if (luminosity)
				{
					for (int y = 0; y < m_height; y++)
					{
						for (int x = 0; x < m_width; x++)
						{
							// Luminosity is the plain integer average of R, G and B, so pure red
							// 0xFFFF0000 gives 255 / 3 = 85.
							maskBitmap[y][x] = (byte)((((bitmap[y][x] >> 16) & 0xFF) + ((bitmap[y][x] >> 8) & 0xFF) + (bitmap[y][x] & 0xFF)) / 3);
						}
					}
				}
				else
				{
					for (int y = 0; y < m_height; y++)
					{
						for (int x = 0; x < m_width; x++)
						{
							maskBitmap[y][x] = (byte)(bitmap[y][x] >> 24 & 0xFF);

						}
					}
				}

				return softmask;
			}

			throw new NotSupportedException();
		}


		internal override void PostRender()
		{
			// Rotates each pixel from RGBA, as rendering leaves it, so that the alpha byte comes
			// first.
			if (typeof(T) == typeof(byte))
			{
				byte t;
				byte[][] bitmap = this.Bitmap as byte[][];
				for (int i = 0; i < bitmap.Length; i++)
				{
					byte[] row = bitmap[i];
					for (int j = 0; j < row.Length; j += 4)
					{
						//RGBA to ARGB
						t = row[j + 3];
						row[j + 3] = row[j + 2];
						row[j + 2] = row[j + 1];
						row[j + 1] = row[j];
						row[j] = t;
					}
				}

				// Composites over white with c' = (a*c + (256 - a)*255) >> 8 and sets alpha to
				// 255. Fully opaque pixels are skipped, and fully transparent ones become opaque
				// white. For a = 128 and c = 0, the result is 32640 >> 8 = 127. The largest sum,
				// at a = 254 and c = 255, is 65280, so every result fits in a byte.
				if (BlendOntoWhite)
				{
					byte r, g, b, a;
					int v;
					//pre multiple
					for (int i = 0; i < bitmap.Length; i++)
					{
						byte[] row = bitmap[i];
						for (int j = 0; j < row.Length; j += 4)
						{
							a = row[j];
							if (a < byte.MaxValue)
							{
								if (a == 0)
									row[j] = row[j + 1] = row[j + 2] = row[j + 3] = 0xFF;
								else
								{
									r = row[j + 1];
									g = row[j + 2];
									b = row[j + 3];
									v = (256 - a) * byte.MaxValue;
									r = (byte)((a * r + v) >> 8);
									g = (byte)((a * g + v) >> 8);
									b = (byte)((a * b + v) >> 8);
									row[j] = byte.MaxValue;
									row[j + 1] = r;
									row[j + 2] = g;
									row[j + 3] = b;
								}
							}
						}
					}

				}
			}
			else if (BlendOntoWhite)
			{
				// Int pixels need no reordering, only the same compositing. The value -1 is
				// 0xFFFFFFFF, which is opaque white, and -16777216 is 0xFF000000, which sets alpha
				// to 255 above the blended channels.
				byte r, g, b, a;
				int v;
				foreach (int[] row in (this.Bitmap as int[][]))
				{
					for (int j = 0; j < row.Length; j++)
					{
						a = (byte)(row[j] >> 24);
						if (a < byte.MaxValue)
						{
							if (a == 0)
								row[j] = -1;
							else
							{
								r = (byte)(row[j] >> 16);
								g = (byte)(row[j] >> 8);
								b = (byte)(row[j]);

								v = (256 - a) * byte.MaxValue;
								r = (byte)((a * r + v) >> 8);
								g = (byte)((a * g + v) >> 8);
								b = (byte)((a * b + v) >> 8);
								row[j] = -16777216 + (r << 16) + (g << 8) + b;
							}
						}
					}
				}
			}
		}

		internal override bool CanHold(int width, int height)
		{
			T[][] scan0 = Bitmap;
			// Compares the row count and the first row's length, measured in array elements,
			// against the request. A request smaller than the allocated size also passes.
			return !(scan0.Length < height || scan0[0].Length < width * m_colorDepth);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
		{
			PdfArgbStripRenderingSurface<T> compatibleSurface = new PdfArgbStripRenderingSurface<T>(x, y, width, height);

			if (copyData)
			{
				if (typeof(T) == typeof(byte))
				{
					byte[][] scan0 = this.Bitmap as byte[][];
					byte[][] cscan0 = compatibleSurface.Bitmap as byte[][];
					for (int row = 0; row < height; row++)
					{
						// Source rows and columns are page coordinates shifted by this surface's
						// Bounds origin. With Bounds at (100, 50) and a request at x = 120, y =
						// 60, the copy reads from row 10 starting at byte 80. The rectangle must
						// lie inside this surface, or Array.Copy throws.
						Array.Copy(scan0[y - this.Bounds.Y1 + row], (x - this.Bounds.X1) * 4, cscan0[row], 0, width * 4);
					}
				}
				else
				{
					int[][] scan0 = this.Bitmap as int[][];
					int[][] cscan0 = compatibleSurface.Bitmap as int[][];

					for (int row = 0; row < height; row++)
					{
						Array.Copy(scan0[y - this.Bounds.Y1 + row], x - this.Bounds.X1, cscan0[row], 0, width);
					}
				}
			}

			return compatibleSurface;
		}

		/// <summary>
		/// Writes one strip per row: rowOffsets and rowLengths receive each row's stream position
		/// and byte length, so both arrays need at least m_height entries. Reordering happens in a
		/// scratch row, which leaves the bitmap unchanged.
		/// </summary>
		internal override void WriteUncompressedStrips(System.IO.Stream stream, int[] rowOffsets, int[] rowLengths)
		{
			int rowBytes = m_width * 4;
			byte t;
			byte[] rowBuffer = new byte[rowBytes];
			if (typeof(T) == typeof(byte))
			{
				byte[][] bytes = this.Bitmap as byte[][];
				for (int row = 0; row < m_height; row++)
				{
					Buffer.BlockCopy(bytes[row], 0, rowBuffer, 0, rowBytes);
					for (int i = 0; i < rowBytes; i += 4)
					{
						// Rotates A, R, G, B back to R, G, B, A.
						t = rowBuffer[i];
						rowBuffer[i] = rowBuffer[i + 1];
						rowBuffer[i + 1] = rowBuffer[i + 2];
						rowBuffer[i + 2] = rowBuffer[i + 3];
						rowBuffer[i + 3] = t;
					}
					rowOffsets[row] = (int)stream.Position;
					stream.Write(rowBuffer, 0, rowBytes);
					rowLengths[row] = rowBytes;
				}
			}
			else
			{
				int[][] intBitmap = this.Bitmap as int[][];
				for (int row = 0; row < m_height; row++)
				{
					Buffer.BlockCopy(intBitmap[row], 0, rowBuffer, 0, rowBytes);
					for (int i = 0; i < rowBuffer.Length; i += 4)
					{
						// On little-endian hardware, an ARGB int is stored as B, G, R, A, so
						// swapping the first and third bytes gives R, G, B, A.
						t = rowBuffer[i + 2];
						rowBuffer[i + 2] = rowBuffer[i];
						rowBuffer[i] = t;
					}
					rowOffsets[row] = (int)stream.Position;
					stream.Write(rowBuffer, 0, rowBytes);
					rowLengths[row] = rowBytes;
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ReadProcessedImageLine(int y, byte[] buffer, int offset, int count)
		{
			// The count argument is replaced by the full row length, so buffer needs Bounds.Width
			// * 4 bytes after offset. The reorders match WriteUncompressedStrips.
			count = Bounds.Width * 4;
			byte t;
			if (typeof(T) == typeof(byte))
			{
				Buffer.BlockCopy((this.Bitmap as byte[][])[y], 0, buffer, offset, count);
				for (int i = offset; i < count + offset; i += 4)
				{
					t = buffer[i];
					buffer[i] = buffer[i + 1];
					buffer[i + 1] = buffer[i + 2];
					buffer[i + 2] = buffer[i + 3];
					buffer[i + 3] = t;
				}
			}
			else
			{
				Buffer.BlockCopy((this.Bitmap as int[][])[y], 0, buffer, offset, count);
				for (int i = offset; i < count + offset; i += 4)
				{
					t = buffer[i + 2];
					buffer[i + 2] = buffer[i];
					buffer[i] = t;
				}
			}
		}
	}
}
