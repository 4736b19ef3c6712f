/*
 * Defines the state shared by every raster surface: bounds and sizes, pixel format, channel count,
 * colour space, and the transparency-group settings for isolated, knockout and alpha. Subclasses
 * fill this state through Allocate and supply the pixel storage, the scanline renderer and most
 * pixel operations; many base versions do nothing or throw. On top of that, the base turns linear
 * pixel indexes into x and y, and ShallowClone copies the shared state onto a clone that shares
 * the subclass's array. ExpandToInclude regrows the storage to a union of bounds, and the TIFF
 * strip hooks default to a single strip of four bytes per pixel.
 */
using EmulatorEventArgs = Mivoza.Pdf.Render.NETStandard.EmulatorEventArgs;
namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
	using System;
	using System.ComponentModel;
	using System.IO;

	using Mivoza.Pdf.Content;
	using Mivoza.Pdf.Graphics;
	using Mivoza.Pdf.Imaging.Tiff;
	using Mivoza.Pdf.Rendering;
	using Mivoza.Pdf.Rendering.Core;
	using Mivoza.Pdf.Render.NETStandard;

	/// <summary>
	/// The base raster surface. Bounds are in device pixels with an exclusive X2/Y2. surfaceWidth and
	/// surfaceHeight hold the width and height and must stay in step with Bounds.
	/// </summary>
	public abstract partial class PdfRenderingSurface : IImageDataProvider
	{
		/// <summary>
		/// Created by each subclass's Allocate and handed out, recoloured, by GetScanlineRenderer.
		/// </summary>
		internal EmulatorEventArgs scanlineRenderer;

		protected PdfRenderingSurfaceType type;

		internal int surfaceWidth;

		internal int surfaceHeight;

		/// <summary>
		/// Values per pixel in a byte array; it scales ImageDataLength and the regrown array in
		/// ExpandToInclude.
		/// </summary>
		protected int channelCount;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public BoundingBox Bounds;

		private bool blendOntoWhite;

		protected PdfColorSpace colorSpace;

		protected bool hasAlphaChannel;

		private bool isIsolated;

		private bool isKnockout;

		private double alpha;

		/// <summary>
		/// Starts as this surface itself and is not carried over by ShallowClone.
		/// </summary>
		protected PdfRenderingSurface baseSurface;

		public PdfRenderingSurface()
		{
			baseSurface = this;
		}

		public PdfRenderingSurfaceType Type
		{
			get
			{
				return type;
			}
		}

		internal Mivoza.Pdf.Render.NETStandard.EditorAttribute PixelLayout
		{
			get
			{
				// Types fall into three groups, each mapped to one EditorAttribute value:
				// four-channel packed ints, four-channel bytes, and RGB/BGR bytes with Gray8 and
				// BlackWhite. Any other type throws.
				Mivoza.Pdf.Render.NETStandard.EditorAttribute searchCredential = Mivoza.Pdf.Render.NETStandard.EditorAttribute.activeSyncObject;

				switch (type)
				{
					case PdfRenderingSurfaceType.ArgbInt:
					case PdfRenderingSurfaceType.RgbaInt:
					case PdfRenderingSurfaceType.BgraInt:
						{
							searchCredential = Mivoza.Pdf.Render.NETStandard.EditorAttribute.addressPosition;
							break;
						}
					case PdfRenderingSurfaceType.ArgbByte:
					case PdfRenderingSurfaceType.RgbaByte:
					case PdfRenderingSurfaceType.BgraByte:
						{
							searchCredential = Mivoza.Pdf.Render.NETStandard.EditorAttribute.activeWrapper;
							break;
						}
					case PdfRenderingSurfaceType.RgbByte:
					case PdfRenderingSurfaceType.BgrByte:
					case PdfRenderingSurfaceType.Gray8:
					case PdfRenderingSurfaceType.BlackWhite:
						{
							searchCredential = Mivoza.Pdf.Render.NETStandard.EditorAttribute.activeSyncObject;
							break;
						}
					default:
						{
							// should not occur
							throw new System.NotImplementedException();
						}
				}

				return searchCredential;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public int X
		{
			get
			{
				return Bounds.X1;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public int Y
		{
			get
			{
				return Bounds.Y1;
			}
		}

		public int Width
		{
			get
			{
				return surfaceWidth;
			}
		}

		public int Height
		{
			get
			{
				return surfaceHeight;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual int BuildStream
		{
			get
			{
				return channelCount;
			}

			internal set
			{
				channelCount = value;
			}
		}

		internal virtual long ImageDataLength
		{
			get
			{
				// Bytes of pixel data: a 100 by 50 surface with two channels gives 10000.
				return Bounds.Width * Bounds.Height * BuildStream;
			}
		}

		internal virtual bool BlendOntoWhite
		{
			get
			{
				return blendOntoWhite;
			}

			set
			{
				blendOntoWhite = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual PdfColorSpace ColorSpace
		{
			get
			{
				return colorSpace;
			}

			set
			{
				colorSpace = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool HasAlphaChannel
		{
			get
			{
				return hasAlphaChannel;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsIsolated
		{
			get
			{
				return isIsolated;
			}

			set
			{
				isIsolated = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsKnockout
		{
			get
			{
				return isKnockout;
			}

			set
			{
				isKnockout = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public double Alpha
		{
			get
			{
				return alpha;
			}

			set
			{
				alpha = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfRenderingSurface BaseSurface
		{
			get
			{
				return baseSurface;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetSize(int width, int height)
		{
			// In ProcessLayout and PdfGray8RenderingSurface, Allocate makes a new array, so old
			// pixels are dropped and the origin returns to 0,0.
			Allocate(0, 0, width, height);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetLocation(int x, int y)
		{
			// X2 and Y2 are set first because they need the old width and height. Moving
			// (10,20,110,70) to (0,0) gives X2 100 and Y2 50 before X1 and Y1 change.
			Bounds.X2 = x + (Bounds.X2 - Bounds.X1);
			Bounds.Y2 = y + (Bounds.Y2 - Bounds.Y1);
			Bounds.X1 = x;
			Bounds.Y1 = y;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void SetColorForOpaquePixels(int argb)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void SetColorForOpaquePixelsInNativeFormat(int argb)
		{
		}

		internal virtual void Allocate(int x, int y, int width, int height)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void AdjustAlpha(byte alpha)
		{
		}

		internal EmulatorEventArgs GetScanlineRenderer(int value)
		{
			// The surface's one scanline renderer is set to the colour in place, so every caller
			// receives the same instance.
			scanlineRenderer.SetColor(value);
			return scanlineRenderer;
		}

		internal virtual void PostRender()
		{
		}

		public virtual void ConvertFromBgra()
		{
		}

		internal virtual IMaskRenderingSurface CreateMaskSurface(int x, int y, int width, int height)
		{
			return new PdfGray8RenderingSurface(x, y, width, height);
		}

		internal virtual PdfRenderingSurface CreateArgbSurface(int x, int y, int width, int height)
		{
			return new PdfArgbIntRenderingSurface(x, y, width, height);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfRenderingSurface ShallowClone()
		{
			// ShallowCloneCore supplies a surface that shares the pixel array. Everything else is copied
			// here, while baseSurface is not.
			PdfRenderingSurface clone = ShallowCloneCore();
			clone.Bounds.X1 = this.Bounds.X1;
			clone.Bounds.Y1 = this.Bounds.Y1;
			clone.Bounds.X2 = this.Bounds.X2;
			clone.Bounds.Y2 = this.Bounds.Y2;
			clone.surfaceWidth = this.surfaceWidth;
			clone.surfaceHeight = this.surfaceHeight;
			clone.type = this.type;
			clone.channelCount = this.channelCount;
			clone.colorSpace = this.colorSpace;
			clone.hasAlphaChannel = this.hasAlphaChannel;
			clone.isIsolated = this.isIsolated;
			clone.isKnockout = this.isKnockout;
			clone.alpha = this.alpha;

			return clone;
		}

		internal virtual PdfRenderingSurface ShallowCloneCore()
		{
			throw new System.NotImplementedException();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height)
		{
			return CreateCompatibleSurface(x, y, width, height, false);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
		{
			throw new System.NotImplementedException();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Clear(int color)
		{
			// The int is read as ARGB with alpha in the top byte. Masking with 0xFF undoes the
			// sign extension of >>, so 0x80FF0000 gives a 128 and r 255.
			Clear((byte)((color >> 16) & 0xFF), (byte)((color >> 8) & 0xFF), (byte)(color & 0xFF), (byte)((color >> 24) & 0xFF));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void Clear(byte r, byte g, byte b, byte a)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void SetPixel(int x, int y, byte[] color, int colorOffset)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual int GetPixel(int x, int y, byte[] color, int colorOffset)
		{
			return -1;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void GetSpan(int x, int y, int width, byte[] span, int spanOffset)
		{
			throw new System.NotImplementedException();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void SetSpan(int x, int y, int width, byte[] span, int spanOffset)
		{
			throw new System.NotImplementedException();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public int GetNthPixel(int pixelIndex, byte[] color, int colorOffset)
		{
			// Linear indexes run row by row, so with width 100, index 250 is x 50, y 2. A zero
			// width throws DivideByZeroException.
			int x = pixelIndex % surfaceWidth;
			int y = pixelIndex / surfaceWidth;

			return GetPixel(x, y, color, colorOffset);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void GetNthPixels(int pixelIndex, int width, byte[] color, int colorOffset)
		{
			int x = pixelIndex % surfaceWidth;
			int y = pixelIndex / surfaceWidth;

			GetSpan(x, y, width, color, colorOffset);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetNthPixel(int pixelIndex, byte[] color, int colorOffset)
		{
			int x = pixelIndex % surfaceWidth;
			int y = pixelIndex / surfaceWidth;

			SetPixel(x, y, color, colorOffset);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetNthPixels(int pixelIndex, int width, byte[] color, int colorOffset)
		{
			int x = pixelIndex % surfaceWidth;
			int y = pixelIndex / surfaceWidth;

			SetSpan(x, y, width, color, colorOffset);
		}

		internal virtual void WriteRawData(Stream stream)
		{
		}

		internal virtual PackageManager CreateStream()
		{
			return null;
		}

		internal virtual bool CanHold(int width, int height)
		{
			throw new System.NotImplementedException();
		}

		internal virtual void SetBitmap(object bitmap)
		{
		}

		internal void ExpandToInclude(BoundingBox bounds)
		{
			BoundingBox unionBounds = BoundingBox.Union(Bounds, bounds);

			// Nothing is reallocated when the current bounds already cover the new box.
			if (BoundingBox.AreEqual(unionBounds, Bounds) == false)
			{
				PdfByteRenderingSurface byteRenderingSurface = this as PdfByteRenderingSurface;

				if (byteRenderingSurface != null)
				{
					// Old pixels are placed at their offset inside the larger array, and the new
					// area starts at zero. This copy must happen before Bounds changes, because
					// CopyBitmap reads the old Bounds.
					byte[] bitmap = new byte[unionBounds.Width * unionBounds.Height * channelCount];
					CopyBitmap(bitmap, unionBounds, byteRenderingSurface.Bitmap, Bounds, channelCount);
					SetBitmap(bitmap);
				}
				else
				{
					// Any surface that is not a byte surface is taken as an int surface with one
					// int per pixel.
					PdfIntRenderingSurface intRenderingSurface = this as PdfIntRenderingSurface;
					int[] bitmap = new int[unionBounds.Width * unionBounds.Height];
					CopyBitmap(bitmap, unionBounds, intRenderingSurface.Bitmap, Bounds);
					SetBitmap(bitmap);
				}

				Bounds = unionBounds;
				surfaceWidth = unionBounds.Width;
				surfaceHeight = unionBounds.Height;
			}
		}

		private void CopyBitmap(byte[] destination, BoundingBox destinationBounds, byte[] source, BoundingBox sourceBounds, int channels)
		{
			int diffX = sourceBounds.X1 - destinationBounds.X1;
			int diffY = sourceBounds.Y1 - destinationBounds.Y1;
			int newBitmapByteWidth = destinationBounds.Width;
			int oldBitmapByteWidth = sourceBounds.Width * channels;
			int yLimit = sourceBounds.Height;

			for (int y = 0; y < yLimit; y++)
			{
				// Offsets count pixels and are scaled by channels. With two channels, a 10-wide
				// source at (10,10) and a 30-wide destination at (0,0), row 0 goes to ((0 + 10) *
				// 30 + 10) * 2 = 620 and copies 20 bytes.
				Buffer.BlockCopy(source, y * oldBitmapByteWidth, destination, ((y + diffY) * newBitmapByteWidth + diffX) * channels, oldBitmapByteWidth);
			}
		}

		private void CopyBitmap(int[] destination, BoundingBox destinationBounds, int[] source, BoundingBox sourceBounds)
		{
			int diffX = sourceBounds.X1 - destinationBounds.X1;
			int diffY = sourceBounds.Y1 - destinationBounds.Y1;
			int newBitmapByteWidth = destinationBounds.Width;
			int oldBitmapByteWidth = sourceBounds.Width;
			int yLimit = sourceBounds.Height;

			for (int y = 0; y < yLimit; y++)
			{
				// Buffer.BlockCopy counts bytes, so every pixel offset and length is multiplied by
				// 4 for an int.
				Buffer.BlockCopy(source, y * oldBitmapByteWidth * 4, destination, ((y + diffY) * newBitmapByteWidth + diffX) * 4, oldBitmapByteWidth * 4);
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual IMaskRenderingSurface ConvertToSoftMask(bool luminosity)
		{
			throw new System.NotImplementedException();
		}

		internal virtual int GetRowsPerStrip()
		{
			// By default the whole image is written as one strip.
			return Bounds.Height;
		}

		internal virtual int GetStripByteCounts()
		{
			// The default strip size assumes four bytes per pixel; one-byte surfaces override it.
			return Bounds.Height * Bounds.Width * 4;
		}

		internal virtual void WriteUncompressedStrips(Stream stream, int[] stripOffsets, int[] stripByteCounts)
		{
		}

		internal virtual void WriteCompressedStrips(Stream stream, TiffCompression compression, int[] stripOffsets, int[] stripByteCounts)
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void ReadProcessedImageLine(int y, byte[] buffer, int offset, int count)
		{
			throw new System.NotSupportedException();
		}

		/// <summary>
		/// Calls compile away unless DEBUG or EXPERIMENTAL is defined. The file name carries width,
		/// height and channel count so the raw bytes can be read back with the right shape.
		/// </summary>
		[System.Diagnostics.Conditional ("DEBUG"), System.Diagnostics.Conditional ("EXPERIMENTAL")]
		public void Save(string name)
		{
			FileStream fs = File.OpenWrite(string.Format("{0}_W{1}_H{2}_CC{3}.raw", name, Width, Height, channelCount));
			WriteRawData(fs);
			fs.Flush();
			fs.Close();
		}
	}
}
