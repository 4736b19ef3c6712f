/*
 * Wraps an inner surface chosen by T: PdfBgraByteRenderingSurface for byte and BitmapType for int,
 * with any other T rejected at construction. Allocation, stream creation and capacity checks go to
 * the inner surface. bitmapData caches the inner surface's pixel array so Bitmap returns it as
 * T[]. Row exports copy each row into a scratch buffer and reorder the four bytes per pixel there,
 * using a different reordering for each element type.
 */
using System;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Render.NETStandard;

namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
	public class PdfBgraRenderingSurface<T> : PdfRenderingSurface where T : struct
	{
		/// <summary>
		/// Stored as object because it holds either a byte[] or an int[]; Bitmap casts it back to
		/// T[].
		/// </summary>
		private object bitmapData;

		public PdfBgraRenderingSurface(int width, int height) : this(0, 0, width, height)
		{ }

		public PdfBgraRenderingSurface() : this(0, 0, 0, 0)
		{ }

		internal PdfBgraRenderingSurface(int x, int y, int width, int height) :
			this(null, x, y, width, height)
		{ }

		/// <summary>
		/// pixels reaches the inner surface only in the int branch. Type and channel count come
		/// from the inner surface, so they are read after it is built.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal PdfBgraRenderingSurface(T[] pixels, int x, int y, int width, int height)
		{
			hasAlphaChannel = true;
			if (typeof(T) == typeof(byte))
			{
				baseSurface = new PdfBgraByteRenderingSurface(x, y, width, height);
				bitmapData = (baseSurface as PdfBgraByteRenderingSurface).Bitmap;
			}
			else if (typeof(T) == typeof(int))
			{
				var specificBitmap = (object)pixels as int[];
				baseSurface = new BitmapType(specificBitmap, x, y, width, height);
				bitmapData = (baseSurface as BitmapType).Bitmap;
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
		/// The inner surface is reallocated first and its array is read again afterwards, so Bitmap
		/// follows whatever array the inner surface holds after reallocating. Other types of T
		/// cannot reach this point because the constructor throws for them.
		/// </summary>
		internal override void Allocate(int x, int y, int width, int height)
		{
			surfaceWidth = width;
			surfaceHeight = height;
			baseSurface.Allocate(x, y, width, height);
			if (typeof(T) == typeof(byte))
			{
				bitmapData = (baseSurface as PdfBgraByteRenderingSurface).Bitmap;
			}
			else if (typeof(T) == typeof(int))
			{
				bitmapData = (baseSurface as BitmapType).Bitmap;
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

		/// <summary>
		/// Rows sit at y * width * 4 bytes with no padding. For byte pixels the first and third
		/// byte of each pixel are exchanged, e.g. 10,20,30,40 becomes 30,20,10,40.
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

					for (int index = 0; index < buffer.Length; index += 4)
					{
						temp = buffer[index + 2];
						buffer[index + 2] = buffer[index];
						buffer[index] = temp;
					}
					output.Write(buffer, 0, count);
				}
			}
			else
			{
				// BlockCopy works in bytes, so each int contributes its four bytes in memory
				// order; these are then rotated left by one, e.g. 10,20,30,40 becomes 20,30,40,10.
				var bitmap = (object)Bitmap as int[];
				for (int y = 0; y < height; ++y)
				{
					Buffer.BlockCopy(bitmap, y * count, buffer, 0, count);

					for (int index = 0; index < buffer.Length; index += 4)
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
		}

		/// <summary>
		/// Copies one row of Bounds.Width * 4 bytes into buffer at offset and applies the same
		/// per-type reordering as WriteUncompressedStrips.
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
					temp = buffer[index + 2];
					buffer[index + 2] = buffer[index];
					buffer[index] = temp;
				}
			}
			else
			{
				Buffer.BlockCopy(((object)Bitmap as int[]), y * total, buffer, offset, total);
				for (int index = offset; index < total + offset; index += 4)
				{
					temp = buffer[index];
					buffer[index] = buffer[index + 1];
					buffer[index + 1] = buffer[index + 2];
					buffer[index + 2] = buffer[index + 3];
					buffer[index + 3] = temp;
				}
			}
		}
	}
}
