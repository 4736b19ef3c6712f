using PixelProvider = Mivoza.Pdf.Rendering.Core.PixelProviders.PixelProvider;
namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
	using System.ComponentModel;
	using System.IO;
	using Mivoza.Pdf.Content;
	using Mivoza.Pdf.Graphics;
	using Mivoza.Pdf.Rendering.Core;
	using Mivoza.Pdf.Rendering.Core.PixelProviders;

	// The rendering surface that wraps image data.
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ImageRenderingSurface : PdfRenderingSurface
	{
		private bool isMaskImage;
		private PixelProvider pixelProvider;
		private bool interpolate;

		// Initializes a new instance of the ImageRenderingSurface class.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ImageRenderingSurface(PdfVisualImage image, bool isMask)
		{
			// set new members
			isMaskImage = isMask;
			// set base class members
			colorSpace = image.ColorSpace;
			// ICC-based images are read through their alternate colour space, whose component
			// count sets the channel count.
			if (image.ColorSpace != null)
			{
				if (image.ColorSpace.Type == PdfColorSpaceType.Icc)
				{
					colorSpace = (image.ColorSpace as PdfIccColorSpace).AlternateColorSpace;
				}
			}
			surfaceWidth = image.Width;
			surfaceHeight = image.Height;
			channelCount = (colorSpace != null) ? colorSpace.ColorComponentCount : 1;
			// Colour images get one extra channel for alpha; masks keep the plain component count.
			if (!isMask) channelCount++;
			Bounds = new BoundingBox(0, 0, surfaceWidth, surfaceHeight);

			// interpolate image data
			interpolate = image.Interpolate;

			// create pixel provider
			pixelProvider = PixelProvider.Create(image, isMask);
		}
		// Gets the pixel provider.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PixelProvider PixelProvider
		{
			get
			{
				return pixelProvider;
			}
		}
		// Gets a value indicating whether to use interpolation when rendering.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool Interpolate
		{
			get
			{
				return interpolate;
			}
		}


		// Creates a copy of the rendering surface.
		internal override PdfRenderingSurface ShallowCloneCore()
		{
			// The copy is built from the same image, so its pixel provider is recreated rather
			// than shared.
			return new ImageRenderingSurface(pixelProvider.Image, isMaskImage);
		}
		// Creates a compatible rendering surface.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override PdfRenderingSurface CreateCompatibleSurface(int x, int y, int width, int height, bool copyData)
		{
			// determine if soft mask or color alpha need to be used
			if ((colorSpace == null || channelCount == 1))
			{
				return new SingleChannelRenderingSurface(x, y, width, height);
			}
			else
			{
				if (colorSpace.Type == PdfColorSpaceType.DeviceN)
				{
					return new NChannelRenderingSurface(x, y, width, height, channelCount);
				}
				else
				{
					return new PdfArgbIntRenderingSurface(x, y, width, height);
				}
			}
		}
		// Gets the value of the pixel at the specified position.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int GetPixel(int x, int y, byte[] color, int colorOffset)
		{
			pixelProvider.GetPixel(x, y, color, colorOffset);
			return channelCount;
		}
		// Gets a span of the specified size starting at the specified position.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void GetSpan(int x, int y, int width, byte[] span, int spanOffset)
		{
			pixelProvider.GetSpan(x, y, width, span, spanOffset);
		}
		// Writes the image data to the stream.
		internal override void WriteRawData(Stream stream)
		{
			// Writes the image's own stream as is, not decoded pixels.
			pixelProvider.Image.ImageStream.WriteTo(stream);
		}
		// Creates a new rendering surface over a copy of the image.
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ImageRenderingSurface Copy()
		{
			return new ImageRenderingSurface(new PdfVisualImage(pixelProvider.Image), pixelProvider.IsMask);
		}
    }
}
