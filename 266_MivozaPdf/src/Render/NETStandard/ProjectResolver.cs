/*
 * Holds a gray image with alpha as a byte array of two bytes per pixel, gray then alpha, and
 * reports itself as Gray8. Every constructor reaches SetBounds, which reallocates the buffer and
 * resets the format fields. Clear and ClearQueue turn an RGB colour into gray by averaging the
 * three channels.
 */
using System;
using System.ComponentModel;
using System.IO;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal partial class ProjectResolver : PdfByteRenderingSurface
	{
		#region Constructors

		internal ProjectResolver(int width, int height)
			: this(0, 0, width, height)
		{
			// Only this constructor marks the surface as having alpha; it runs after SetBounds,
			// which does not set the flag.
			hasAlphaChannel = true;
		}

		internal ProjectResolver()
		{
			SetBounds(0, 0, 0, 0);
		}

		internal ProjectResolver(int x, int y, int width, int height)
		{
			SetBounds(x, y, width, height);
		}

		#endregion

		#region .  Methods  .

		internal override void SetBounds(int x, int y, int width, int height)
		{
			w = width;
			h = height;
			bitmap = new Byte[width*height*2];
			channelCount = 2;
			colorSpace = new PdfGrayColorSpace();
			type = PdfRenderingSurfaceType.Gray8;
			Bounds = new BoundingBox(x, y, x + w, y + h);
		}

		internal override PaneSite RemoveFunction(byte[] bitmapData)
		{
			return new ConfigSet(this, bitmapData);
		}

		internal override void ClearQueue(Int32 color)
		{
			var red = (Byte) ((color >> 16) & 0xff);
			var g = (Byte) ((color >> 8) & 0xff);
			var b = (Byte) ((color & 0xff));
			// e.g. color 0x00FF8000 gives (255+128+0)/3 = 127; the top byte is ignored.
			var gray = (Byte) ((red + g + b)/3);

			for (var c = 0; c < (w*h*2); c += 2)
			{
				// Only pixels with nonzero alpha take the gray; alpha bytes are left as they are.
				if (bitmap[c + 1] != 0)
				{
					bitmap[c + 0] = gray;
				}
			}
		}

		internal override void AttachXmlFile()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PdfRenderingSurface CreateCompatibleSurface(Int32 x, Int32 y, Int32 width, Int32 height,
			Boolean copyData)
		{
			var surface = new ProjectResolver(x, y, width, height);
			if (copyData)
			{
				for (var i = 0; i < height; i++)
				{
					// Same origin-relative row addressing as the four-byte surfaces, at two bytes
					// per pixel.
					Array.Copy(bitmap, (((y - Bounds.Y1) + i)*w + x - Bounds.X1)*2, surface.bitmap, i*width*2, width*2);
				}
			}
			return surface;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Clear(Byte r, Byte g, Byte b, Byte a)
		{
			var gray = (Byte) ((r + g + b)/3);

			for (var i = 0; i < bitmap.Length; i += 2)
			{
				bitmap[i + 0] = gray;
				bitmap[i + 1] = a;
			}
		}

		internal override PdfRenderingSurface DisableEmulator()
		{
			// The new object starts at 0×0 and shares this bitmap array.
			return new ProjectResolver {bitmap = bitmap};
		}

		internal override void AttachContext(Stream destination)
		{
			destination.Write(bitmap, 0, w*h);
		}

		internal override Boolean ReduceEmulator(int width, int height)
		{
			// True when width*height pixels at two bytes each fit in the current buffer.
			return (width*height*2 <= bitmap.Length);
		}

		#endregion
	}
}
