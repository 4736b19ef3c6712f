/*
 * Wraps an inner rendering surface picked by the element type T: a byte surface uses PcitureList,
 * an int surface uses PdfArgbIntRenderingSurface, and any other T is rejected at construction.
 * Drawing state, stream creation, capacity checks and soft-mask conversion are forwarded to that
 * inner surface. bitmapData caches the inner surface's pixel array so Bitmap can return it as T[].
 * The export methods copy one row at a time into a scratch buffer and reorder the four bytes of
 * each pixel there, so the stored pixels are left untouched.
 */
using System;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Render.NETStandard;
using Mivoza.Pdf.Rendering.Core;

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
	public class PdfArgbRenderingSurface<T> : PdfRenderingSurface where T : struct
	{
		/// <summary>
		/// Held as object because it contains either a byte[] or an int[]; Bitmap casts it back to
		/// T[].
		/// </summary>
		private object bitmapData;

		public PdfArgbRenderingSurface(int width, int height) : this(0, 0, width, height)
		{ }

		public PdfArgbRenderingSurface() : this(0, 0, 0, 0)
		{ }

		internal PdfArgbRenderingSurface(int x, int y, int width, int height) :
			this(null, x, y, width, height)
		{ }

		/// <summary>
		/// pixels is passed on only in the int branch; in the byte branch the inner surface
		/// supplies its own array. Type and channel count are copied from the inner surface, so
		/// they can only be read after the branch has built it.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal PdfArgbRenderingSurface(T[] pixels, int x, int y, int width, int height)
		{
			hasAlphaChannel = true;
			if (typeof(T) == typeof(byte))
			{
				baseSurface = new PcitureList(x, y, width, height);
				bitmapData = (baseSurface as PcitureList).Bitmap;
			}
			else if (typeof(T) == typeof(int))
			{
				var specificBitmap = (object)pixels as int[];
				baseSurface = new PdfArgbIntRenderingSurface(specificBitmap, x, y, width, height);
				bitmapData = (baseSurface as PdfArgbIntRenderingSurface).Bitmap;
			}
			else
			{
				throw new ArgumentOutOfRangeException("Surface type can be only byte or int");
			}

			type = baseSurface.Type;
			channelCount = baseSurface.BuildStream;
			surfaceWidth = width;
			surfaceHeight = height;
		}

		public T[] Bitmap => bitmapData as T[];

		internal override bool BlendOntoWhite
		{
			get => baseSurface.BlendOntoWhite;
			set => baseSurface.BlendOntoWhite = value;
		}

		/// <summary>
		/// The inner surface may hold a different array after reallocating, so bitmapData is read
		/// again here; without this, Bitmap would keep returning the previous array. Other types of
		/// T need no branch because the constructor already throws for them.
		/// </summary>
		internal override void Allocate(int x, int y, int width, int height)
		{
			surfaceWidth = width;
			surfaceHeight = height;
			baseSurface.Allocate(x, y, width, height);
			if (typeof(T) == typeof(byte))
			{
				bitmapData = (baseSurface as PcitureList).Bitmap;
			}
			else if (typeof(T) == typeof(int))
			{
				bitmapData = (baseSurface as PdfArgbIntRenderingSurface).Bitmap;
			}
		}

		internal override PackageManager CreateStream()
		{
			return baseSurface.CreateStream();
		}

		internal override bool CanHold(int width, int height)
		{
			return baseSurface.CanHold(width, height);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override IMaskRenderingSurface ConvertToSoftMask(bool luminosity)
		{
			return baseSurface.ConvertToSoftMask(luminosity);
		}

		/// <summary>
		/// Rows are taken at y * width * 4 bytes, so the stored data must have no row padding. In
		/// the byte branch each group of four bytes is rotated left by one, e.g. 10,20,30,40
		/// becomes 20,30,40,10.
		/// </summary>
		internal override void WriteUncompressedStrips(Stream output, int[] stripOffsets, int[] stripByteCounts)
		{
			int width = Bounds.Width;
			int height = Bounds.Height;
			int count = width * 4;
			byte temp;
			var buffer = new byte[count];
			if (typeof(T) == typeof(byte))
			{
				var bitmap = (object)Bitmap as byte[];
				for (int y = 0; y < height; ++y)
				{
					Buffer.BlockCopy(bitmap, y * count, buffer, 0, count);

					for (int index = 0; index < count; index += 4)
					{
						temp = buffer[index];
						buffer[index] = buffer[index + 1];
						buffer[index + 1] = buffer[index + 2];
						buffer[index + 2] = buffer[index + 3];
						buffer[index + 3] = temp;
					}
					output.Write(buffer, 0, count);
				}
			}
			else
			{
				// Buffer.BlockCopy counts in bytes, so y * count addresses row y of the int array
				// at four bytes per pixel. Each int's bytes arrive in the machine's memory order,
				// and bytes 0 and 2 of each pixel are exchanged, e.g. 10,20,30,40 becomes
				// 30,20,10,40.
				var bitmap = (object)Bitmap as int[];
				for (int y = 0; y < height; ++y)
				{
					Buffer.BlockCopy(bitmap, y * count, buffer, 0, count);

					for (int index = 0; index < buffer.Length; index += 4)
					{
						temp = buffer[index + 2];
						buffer[index + 2] = buffer[index];
						buffer[index] = temp;
					}
					output.Write(buffer, 0, count);
				}
			}
		}

		/// <summary>
		/// Fills buffer from offset with one row of Bounds.Width * 4 bytes, reordered the same way
		/// as WriteUncompressedStrips for the same T, so both paths give the same byte order.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ReadProcessedImageLine(int y, byte[] buffer, int offset, int count)
		{
			int total = Bounds.Width * 4;
			byte temp;
			if (typeof(T) == typeof(byte))
			{
				Buffer.BlockCopy(((object)Bitmap as byte[]), y * total, buffer, offset, total);
				for (int index = offset; index < total + offset; index += 4)
				{
					temp = buffer[index];
					buffer[index] = buffer[index + 1];
					buffer[index + 1] = buffer[index + 2];
					buffer[index + 2] = buffer[index + 3];
					buffer[index + 3] = temp;
				}
			}
			else
			{
				Buffer.BlockCopy(((object)Bitmap as int[]), y * total, buffer, offset, total);
				for (int index = offset; index < total + offset; index += 4)
				{
					temp = buffer[index + 2];
					buffer[index + 2] = buffer[index];
					buffer[index] = temp;
				}
			}
		}
	}
}
