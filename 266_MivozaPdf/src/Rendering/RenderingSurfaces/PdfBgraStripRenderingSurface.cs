/*
 * Keeps a rendered page strip as jagged rows of pixels, four bytes each when T is byte or one int
 * each otherwise, and leaves them reordered once rendering ends. During rendering, bytes hold R,
 * G, B, A and ints hold 0xAARRGGBB. PostRender swaps red and blue in byte pixels and repacks int
 * pixels as 0xBBGGRRAA, optionally compositing onto white first. WriteUncompressedStrips and
 * ReadProcessedImageLine undo that reordering row by row to emit R, G, B, A bytes, so they rely on
 * PostRender having run.
 */
using System;
using System.ComponentModel;

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
	/// <summary>
	/// Represents BGRA strip rendering surface.
	/// </summary>
	public partial class PdfBgraStripRenderingSurface<T> : PdfStripRenderingSurface<T>
		where T : struct
	{
		/// <summary>
		/// Initializes new instance of PdfBgraStripRenderingSurface class with specified size.
		/// </summary>
		/// <param name="width">Page width</param>
		/// <param name="height">Page height</param>
		public PdfBgraStripRenderingSurface(int width, int height)
			: this(0, 0, width, height)
		{
		}

		/// <summary>
		/// Initializes new instance of PdfBgraStripRenderingSurface class with empty size.
		/// </summary>
		public PdfBgraStripRenderingSurface()
			: this(0, 0, 0, 0)
		{
		}

		internal PdfBgraStripRenderingSurface(int x, int y, int width, int height)
			: this(null, x, y, width, height)
		{
		}

		/// <summary>
		/// Only a null bitmap triggers Allocate. m_colorDepth is the element count per pixel (4
		/// bytes or 1 int), which CanHold uses.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal PdfBgraStripRenderingSurface(T[][] bitmap, int x, int y, int width, int height)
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
				// Packs the color as 0xAARRGGBB, the layout from which PostRender reads alpha and
				// channels.
				int argb = (a << 24) + (r << 16) + (g << 8) + b;
				foreach (int[] row in (this.Bitmap as int[][]))
				{
					for (int i = 0; i < row.Length; i++)
						row[i] = argb;
				}
			}
		}
		#endregion

		internal override void PostRender()
		{
			byte x;
			if (typeof(T) == typeof(byte))
			{
				byte[][] bitmap = this.Bitmap as byte[][];
				// Reads alpha from the fourth byte and writes B, G, R, 255 using c' = (a*c + (256
				// - a)*255) >> 8. For a = 64 and c = 200, the result is (12800 + 48960) >> 8 =
				// 241. Transparent pixels become opaque white, and opaque pixels only have red and
				// blue swapped.
				if (BlendOntoWhite == true)
				{
					byte r, g, b, a;
					int v;
					//pre multiple
					for (int i = 0; i < bitmap.Length; i++)
					{
						byte[] row = bitmap[i];
						for (int j = 0; j < row.Length; j += 4)
						{
							a = row[j + 3];
							if (a < byte.MaxValue)
							{
								if (a == 0)
									row[j] = row[j + 1] = row[j + 2] = row[j + 3] = 0xFF;
								else
								{
									r = row[j];
									g = row[j + 1];
									b = row[j + 2];
									v = (256 - a) * byte.MaxValue;
									r = (byte)((a * r + v) >> 8);
									g = (byte)((a * g + v) >> 8);
									b = (byte)((a * b + v) >> 8);
									row[j] = b;
									row[j + 1] = g;
									row[j + 2] = r;
									row[j + 3] = byte.MaxValue;
								}
							}
							else
							{
								x = row[j + 2];
								row[j + 2] = row[j];
								row[j] = x;
							}
						}
					}
				}
				else
				{
					// Without blending, each pixel only has bytes 0 and 2 swapped, turning RGBA
					// into BGRA.
					for (int i = 0; i < bitmap.Length; i++)
					{
						byte[] row = bitmap[i];
						for (int j = 0; j < row.Length; j += 4)
						{
							x = row[j + 2];
							row[j + 2] = row[j];
							row[j] = x;
						}
					}
				}
			}
			else
			{

				byte r, g, b, a;
				int v;

				int[][] bitmap = Bitmap as int[][];

				if (BlendOntoWhite == true)
				{
					for (int i = 0; i < bitmap.Length; i++)
					{
						int[] row = bitmap[i];

						for (int j = 0; j < row.Length; j++)
						{
							// Channels are read before the alpha test, so opaque pixels carry
							// their values unchanged into the repack.
							r = (byte)((row[j] >> 16) & 0xFF);
							g = (byte)((row[j] >> 8) & 0xFF);
							b = (byte)((row[j]) & 0xFF);

							a = (byte)(row[j] >> 24);
							if (a < byte.MaxValue)
							{
								if (a == 0)
								{
									b = g = r = 0xFF;
								}
								else
								{
									v = (256 - a) * byte.MaxValue;
									r = (byte)((a * r + v) >> 8);
									g = (byte)((a * g + v) >> 8);
									b = (byte)((a * b + v) >> 8);
								}
							}

							// Repacks as 0xBBGGRRAA with alpha set to 255, which little-endian
							// hardware stores as A, R, G, B. Shifting b by 24 may set the sign
							// bit, but the bits are kept.
							row[j] = (b << 24) + (g << 16) + (r << 8) + (byte.MaxValue);
						}
					}
				}
				else
				{
					for (int i = 0; i < bitmap.Length; i++)
					{
						int[] row = bitmap[i];

						for (int j = 0; j < row.Length; j++)
						{
							a = (byte)(row[j] >> 24);
							r = (byte)((row[j] >> 16) & 0xFF);
							g = (byte)((row[j] >> 8) & 0xFF);
							b = (byte)(row[j] & 0xFF);

							// Applies the same repack but keeps each pixel's own alpha.
							row[j] = (b << 24) + (g << 16) + (r << 8) + a;
						}
					}
				}
			}
		}

		internal override bool CanHold(int width, int height)
		{
			T[][] scan0 = Bitmap;
			return !(scan0.Length < height || scan0[0].Length < width * m_colorDepth);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
		{
			PdfBgraStripRenderingSurface<T> compatibleSurface = new PdfBgraStripRenderingSurface<T>(x, y, width, height);

			if (copyData)
			{
				if (typeof(T) == typeof(byte))
				{
					byte[][] scan0 = this.Bitmap as byte[][];
					byte[][] cscan0 = compatibleSurface.Bitmap as byte[][];

					for (int row = 0; row < height; row++)
					{
						// Offsets are relative to this surface's Bounds origin: with Bounds.X1 = 0
						// and x = 5, each copied row starts at byte 20.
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
		/// Writes one strip per row, storing each row's stream position and byte length in
		/// rowOffsets and rowLengths, which need m_height entries.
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
					for (int i = 0; i < rowBuffer.Length; i += 4)
					{
						// Swaps bytes 0 and 2, turning BGRA back into RGBA.
						t = rowBuffer[i + 2];
						rowBuffer[i + 2] = rowBuffer[i];
						rowBuffer[i] = t;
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
						// On little-endian hardware, a 0xBBGGRRAA int is stored as A, R, G, B;
						// rotating left by one gives R, G, B, A.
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
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ReadProcessedImageLine(int y, byte[] buffer, int offset, int count)
		{
			// count is replaced by the full row length, so buffer must hold Bounds.Width * 4 bytes
			// past offset. The conversions mirror WriteUncompressedStrips.
			count = Bounds.Width * 4;
			byte t;
			if (typeof(T) == typeof(byte))
			{
				Buffer.BlockCopy((this.Bitmap as byte[][])[y], 0, buffer, offset, count);
				for (int i = offset; i < count + offset; i += 4)
				{
					t = buffer[i + 2];
					buffer[i + 2] = buffer[i];
					buffer[i] = t;
				}
			}
			else
			{
				Buffer.BlockCopy((this.Bitmap as int[][])[y], 0, buffer, offset, count);
				for (int i = offset; i < count + offset; i += 4)
				{
					t = buffer[i];
					buffer[i] = buffer[i + 1];
					buffer[i + 1] = buffer[i + 2];
					buffer[i + 2] = buffer[i + 3];
					buffer[i + 3] = t;
				}
			}
		}
	}
}
