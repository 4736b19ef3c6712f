/*
 * Holds a one-byte-per-pixel gray surface that also acts as a soft mask. In a merge, 0 forces the
 * result to 0 and 255 leaves the other mask's value. Each mask operation works on row-major arrays
 * placed by Bounds: Extract cuts out a sub-rectangle, Expand pads with 255, Merge multiplies two
 * masks over a region, and Union adds them with saturation. Each returns a new surface unless the
 * requested bounds already match. Compatible surfaces are two-channel ProcessLayout surfaces with
 * opaque alpha, and the strip methods write the whole array as one TIFF strip.
 */
namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;

	using Mivoza.Pdf.Core.Cos;
	using Mivoza.Pdf.Core.Filters;
	using Mivoza.Pdf.Graphics;
	using Mivoza.Pdf.Imaging.Tiff;
	using Mivoza.Pdf.PdfFunctions;
	using Mivoza.Pdf.Rendering;
	using Mivoza.Pdf.Rendering.Core;
	using Mivoza.Pdf.Render.NETStandard;

	public partial class PdfGray8RenderingSurface : PdfByteRenderingSurface, IMaskRenderingSurface
	{
		public PdfGray8RenderingSurface()
		{
			Allocate(0, 0, 0, 0);
		}

		public PdfGray8RenderingSurface(int width, int height)
			: this(0, 0, width, height)
		{
			hasAlphaChannel = false;
		}

		internal PdfGray8RenderingSurface(int x, int y, int width, int height)
		{
			Allocate(x, y, width, height);
		}

		internal override void Allocate(int x, int y, int width, int height)
		{
			surfaceWidth = width;
			surfaceHeight = height;
			bitmap = new byte[width * height];
			channelCount = 1;
			colorSpace = new PdfGrayColorSpace();
			type = PdfRenderingSurfaceType.Gray8;
			Bounds = new BoundingBox(x, y, x + surfaceWidth, y + surfaceHeight);
			scanlineRenderer = new DomainSite(this);
		}

		internal override void PostRender()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
		{
			// The copy is a ProcessLayout rather than another one-byte surface, so it gains an
			// alpha byte for every pixel.
			ProcessLayout renderingSurface = new ProcessLayout(x, y, width, height);

			if (copyData == true)
			{
				byte[] targetBitmap = renderingSurface.Bitmap;

				for (int i = 0; i < height; i++)
				{
					for (int j = 0; j < width; j++)
					{
						// The source column starts at x - Bounds.X1 and advances with j.
						// Each pixel in a destination row reads its matching source byte.
						targetBitmap[2 * (i * width + j)] = bitmap[(y - Bounds.Y1 + i) * surfaceWidth + (x - Bounds.X1 + j)];
						// The source has no alpha, so every copied pixel is made fully opaque.
						targetBitmap[2 * (i * width + j) + 1] = 0xFF;
					}
				}
			}

			return renderingSurface;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Clear(byte r, byte g, byte b, byte a)
		{
			// The a argument is not stored because this surface has no alpha byte; the gray is the
			// mean of r, g and b.
			byte gray = (byte)((r + g + b) / 3);

			for (int i = 0; i < bitmap.Length; i++)
			{
				bitmap[i] = gray;
			}
		}

		internal override bool CanHold(int width, int height)
		{
			return bitmap.Length >= (width * height);
		}

		internal override PdfRenderingSurface ShallowCloneCore()
		{
			// Made 0 by 0 and given this surface's own array. ShallowClone then copies the bounds,
			// sizes and format onto it.
			return new PdfGray8RenderingSurface(0, 0) { bitmap = this.bitmap };
		}

		internal override void WriteRawData(Stream stream)
		{
			stream.Write(bitmap, 0, (surfaceWidth * surfaceHeight));
		}

		/// <summary>
		/// Gets raw bitmap data.
		/// </summary>
		public object MaskBitmap
		{
			get
			{
				// The live array is returned, so writes through it change this mask.
				return bitmap;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public BoundingBox MaskBounds
		{
			get
			{
				return Bounds;
			}
		}

		public IMaskRenderingSurface Extract(BoundingBox extractBounds)
		{
			// Matching bounds return this same surface, not a copy, so writing to the result
			// writes to this mask.
			if (extractBounds.X1 == Bounds.X1 && extractBounds.Y1 == Bounds.Y1 && extractBounds.X2 == Bounds.X2 && extractBounds.Y2 == Bounds.Y2)
			{
				return this;
			}

			PdfGray8RenderingSurface extracted = new PdfGray8RenderingSurface(extractBounds.Width, extractBounds.Height);
			// The constructor places the new surface at 0,0, so Bounds is reset to the requested
			// rectangle afterwards.
			extracted.Bounds = extractBounds;
			int height = extractBounds.Height;
			int byteWidth = extractBounds.Width;
			int sourceYdiff = extractBounds.Y1 - Bounds.Y1;

			for (int i = 0; i < height; i++)
			{
				// extractBounds must lie inside Bounds, or Buffer.BlockCopy throws. With Bounds
				// (0,0,100,50) and extractBounds (10,5,30,15), each of the 10 rows copies 20
				// bytes, and row 0 starts at 5 * 100 + 10 = 510.
				Buffer.BlockCopy(bitmap, (i + sourceYdiff) * Bounds.Width + extractBounds.X1 - Bounds.X1, extracted.bitmap, i * byteWidth, byteWidth);
			}

			return extracted;
		}

		public IMaskRenderingSurface Expand(BoundingBox expandBounds)
		{
			if (expandBounds.X1 == Bounds.X1 && expandBounds.Y1 == Bounds.Y1 && expandBounds.X2 == Bounds.X2 && expandBounds.Y2 == Bounds.Y2)
			{
				return this;
			}

			PdfGray8RenderingSurface expanded = new PdfGray8RenderingSurface(expandBounds.Width, expandBounds.Height);
			expanded.Bounds = expandBounds;

			// Padding is 255, which Merge treats as leaving the other mask's value unchanged.
			for (int i = 0; i < expanded.bitmap.Length; i++)
			{
				expanded.bitmap[i] = 255;
			}

			int byteWidth = Bounds.Width;
			int expandYlimit = Bounds.Height;

			for (int y = 0; y < expandYlimit; y++)
			{
				// Each source row lands at this surface's offset inside expandBounds, which must
				// contain Bounds. For Bounds at (10,10) inside expandBounds at (0,0) with width
				// 50, row 0 starts at 10 * 50 + 10 = 510.
				int destOffset = (Bounds.Y1 - expanded.Bounds.Y1) * expanded.surfaceWidth + (Bounds.X1 - expanded.Bounds.X1) + y * expanded.surfaceWidth;
				Buffer.BlockCopy(bitmap, y * byteWidth, expanded.Bitmap, destOffset, byteWidth);
			}

			return expanded;
		}

		public IMaskRenderingSurface Merge(IMaskRenderingSurface topMask, BoundingBox mergeBounds)
		{
			PdfGray8RenderingSurface mergedRenderingSurface = new PdfGray8RenderingSurface(Bounds.Width, Bounds.Height);
			mergedRenderingSurface.Bounds = Bounds;
			// Working on a copy keeps this mask unchanged and leaves pixels outside mergeBounds
			// with this mask's values.
			Buffer.BlockCopy(bitmap, 0, mergedRenderingSurface.bitmap, 0, mergedRenderingSurface.bitmap.Length);
			return Merge(topMask, mergedRenderingSurface, mergeBounds);
		}

		/// <summary>
		/// Both masks are cast to PdfGray8RenderingSurface. mergedMask is indexed with this
		/// surface's width and offsets, so it must share this surface's bounds, and mergeBounds
		/// must lie inside both masks.
		/// </summary>
		public IMaskRenderingSurface Merge(IMaskRenderingSurface _topMask, IMaskRenderingSurface _mergedMask, BoundingBox mergeBounds)
		{
			int mergeYLimit = mergeBounds.Height;
			int mergeXLimit = mergeBounds.Width;
			PdfGray8RenderingSurface topMask = (PdfGray8RenderingSurface)_topMask;
			PdfGray8RenderingSurface mergedMask = (PdfGray8RenderingSurface)_mergedMask;
			int thisYoffset = (mergeBounds.Y1 - Bounds.Y1);
			int thisXoffset = (mergeBounds.X1 - Bounds.X1);
			int thisByteWidth = Bounds.Width;
			int topYoffset = (mergeBounds.Y1 - topMask.Bounds.Y1);
			int topXoffset = (mergeBounds.X1 - topMask.Bounds.X1);
			int topByteWidth = topMask.Width;

			for (int y = 0; y < mergeYLimit; y++)
			{
				for (int x = 0; x < mergeXLimit; x++)
				{
					int sourceY = y + topYoffset;
					int sourceX = x + topXoffset;
					int destinationY = y + thisYoffset;
					int destinationX = x + thisXoffset;

					// Zero in either mask wins, and 255 in one mask yields the other's value.
					// Anything else becomes the product scaled by about 1/255, so 128 and 128 give
					// (255 + 16384) >> 8 = 64.
					if (bitmap[destinationY * thisByteWidth + destinationX] == 0 || topMask.bitmap[sourceY * topByteWidth + sourceX] == 0)
					{
						mergedMask.Bitmap[destinationY * thisByteWidth + destinationX] = 0;
					}
					else if (bitmap[destinationY * thisByteWidth + destinationX] == 255)
					{
						mergedMask.Bitmap[destinationY * thisByteWidth + destinationX] = topMask.bitmap[sourceY * topByteWidth + sourceX];
					}
					else if (topMask.bitmap[sourceY * topByteWidth + sourceX] == 255)
					{
						mergedMask.Bitmap[destinationY * thisByteWidth + destinationX] = bitmap[destinationY * thisByteWidth + destinationX];
					}
					else
					{
						mergedMask.Bitmap[destinationY * thisByteWidth + destinationX] = (byte)((255 + bitmap[destinationY * thisByteWidth + destinationX] * topMask.bitmap[sourceY * topByteWidth + sourceX]) >> 8);
					}
				}
			}

			return mergedMask;
		}

		public IMaskRenderingSurface Union(IMaskRenderingSurface _mask1, IMaskRenderingSurface _mask2)
		{
			PdfGray8RenderingSurface mask1 = (PdfGray8RenderingSurface)_mask1;
			PdfGray8RenderingSurface mask2 = (PdfGray8RenderingSurface)_mask2;
			BoundingBox renderingSurfaceBounds = BoundingBox.Union(mask1.Bounds, mask2.Bounds);

			PdfGray8RenderingSurface unionRenderingSurface = new PdfGray8RenderingSurface(renderingSurfaceBounds.X1, renderingSurfaceBounds.Y1, renderingSurfaceBounds.Width, renderingSurfaceBounds.Height);

			// The new array starts at zero, so area covered by neither mask stays 0. mask2 is
			// copied in first, row by row.
			for (int i = 0; i < mask2.Bounds.Height; i++)
			{
				Buffer.BlockCopy(mask2.Bitmap, i * mask2.Bounds.Width, unionRenderingSurface.Bitmap, (i + mask2.Bounds.Y1 - unionRenderingSurface.Bounds.Y1) * unionRenderingSurface.Bounds.Width + mask2.Bounds.X1 - unionRenderingSurface.Bounds.X1, mask2.Bounds.Width);
			}

			// Boxes separated on either axis need no combining, so mask1 is copied straight in.
			if (mask1.Bounds.X1 > mask2.Bounds.X2 || mask1.Bounds.X2 < mask2.Bounds.X1 || mask1.Bounds.Y1 > mask2.Bounds.Y2 || mask1.Bounds.Y2 < mask2.Bounds.Y1)
			{
				for (int i = 0; i < mask1.Bounds.Height; i++)
				{
					Buffer.BlockCopy(mask1.Bitmap, i * mask1.Bounds.Width, unionRenderingSurface.Bitmap, (i + mask1.Bounds.Y1 - unionRenderingSurface.Bounds.Y1) * unionRenderingSurface.Bounds.Width + mask1.Bounds.X1 - unionRenderingSurface.Bounds.X1, mask1.Bounds.Width);
				}
			}
			else
			{
				int destOffset = (mask1.Bounds.Y1 - unionRenderingSurface.Bounds.Y1) * unionRenderingSurface.Bounds.Width + (mask1.Bounds.X1 - unionRenderingSurface.Bounds.X1);
				int sourceOffset = 0;

				for (int i = 0; i < mask1.Bounds.Height; i++)
				{
					for (int j = 0; j < mask1.Bounds.Width; j++)
					{
						// An overlapping pixel becomes 255 if either value is 255; otherwise it
						// takes the sum clipped at 255. For example, 200 and 100 give 255, while
						// 50 and 60 give 110.
						if (unionRenderingSurface.Bitmap[destOffset + j] == 255 || mask1.Bitmap[sourceOffset + j] == 255)
						{
							unionRenderingSurface.Bitmap[destOffset + j] = 255;
						}
						else
						{
							int value = unionRenderingSurface.Bitmap[destOffset + j] + mask1.Bitmap[sourceOffset + j];

							if (value > 255)
							{
								value = 255;
							}

							unionRenderingSurface.Bitmap[destOffset + j] = (byte)value;
						}
					}

					// Each offset advances by its own surface's width, since the two arrays have
					// different row lengths.
					destOffset += unionRenderingSurface.Bounds.Width;
					sourceOffset += mask1.Bounds.Width;
				}
			}

			return unionRenderingSurface;
		}

		public int GetIndexForPixel(int x, int y, int xOrigin, int yOrigin, int width)
		{
			// This is a row-major offset from the given origin: x 12, y 7, origin (10,5) and width
			// 20 give 2 * 20 + 2 = 42.
			return (y - yOrigin) * width + (x - xOrigin);
		}

		public byte[] GetMaskLine(int y, int yOrigin)
		{
			// The whole array is returned whatever row is asked for, so callers index it with a
			// full-surface offset.
			return bitmap;
		}

		public void Adjust(byte alpha)
		{
			// At 255 the formula maps every value to itself, so the loop is skipped. Otherwise,
			// 200 with alpha 128 becomes (255 + 25600) >> 8 = 100.
			if (alpha != 255)
			{
				for (int i = 0; i < bitmap.Length; i++)
				{
					bitmap[i] = (byte)((255 + bitmap[i] * alpha) >> 8);
				}
			}
		}

		public void ApplyTransferFunction(PdfFunction transferFunction)
		{
			// The table caches the result for each distinct byte, so the function is evaluated at
			// most 256 times however large the surface is.
			Dictionary<byte, byte> table = new Dictionary<byte, byte>();
			byte original;
			double[] input = new double[1] { 0 };
			double[] output;

			for (int i = 0; i < bitmap.Length; i++)
			{
				if (table.ContainsKey(bitmap[i]) == true)
				{
					bitmap[i] = table[bitmap[i]];
				}
				else
				{
					original = bitmap[i];
					// Bytes are mapped to 0..1 and back with rounding: 51 becomes 0.2, and an
					// unchanged 0.2 returns 0.2 * 255 + 0.5 = 51.5, stored as 51.
					input[0] = (bitmap[i] / 255.0);
					output = transferFunction.Calculate(input);
					bitmap[i] = (byte)(output[0] * 255 + 0.5F);
					table[original] = bitmap[i];
				}
			}
		}

		public object GetMaskRenderer()
		{
			return new ControlCollection(this);
		}

		internal override int GetStripByteCounts()
		{
			// One byte per pixel, with all rows in one strip because GetRowsPerStrip returns the
			// full height.
			return Bounds.Height * Bounds.Width;
		}

		internal override void WriteUncompressedStrips(Stream stream, int[] stripOffsets, int[] stripByteCounts)
		{
			int width = Bounds.Width;
			int height = Bounds.Height;
			byte[] bitmap = Bitmap;
			// The whole array is written out as that single strip.
			stream.Write(bitmap, 0, (width * height));
		}

		internal override void WriteCompressedStrips(Stream stream, TiffCompression compression, int[] stripOffsets, int[] stripByteCounts)
		{
			int width = Bounds.Width;
			int height = Bounds.Height;
			byte[] bitmap = Bitmap;

			if (compression == TiffCompression.Deflate)
			{
				long pos = stream.Position;
				// The size returned by FlateEncode moves the stream past the compressed bytes,
				// measured from where writing began.
				long size = Mivoza.Pdf.Core.Filters.Filter.FlateEncode(new MemoryStream(bitmap), stream);
				stream.Position = pos + size;
			}
			else
			{
				MemoryStream bitmapStream = new MemoryStream(bitmap);
				// Any compression other than Deflate is written with LZW, using an empty filter
				// dictionary.
				new LzwFilter(new PdfCosDictionary()).Encode(bitmapStream, stream);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ReadProcessedImageLine(int y, byte[] buffer, int offset, int count)
		{
			int width = Bounds.Width;
			// Copies one row of width bytes starting at y * width, with y counted from this
			// surface's top edge.
			Buffer.BlockCopy(Bitmap, y * width, buffer, offset, width);
		}
	}
}
