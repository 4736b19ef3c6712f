using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering.RenderingSurfaces;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Core.Fonts;
using Mivoza.Pdf.Imaging.Png;
using Mivoza.Pdf.Imaging.Tiff;
using Mivoza.Pdf.Render.NETStandard;

namespace Mivoza.Pdf.Rendering
{
	/// <summary>
	/// Renders one page. Keeps the last transform, converter and error list between calls, so one
	/// instance should not run two conversions at the same time.
	/// </summary>
	public class PdfPageRenderer
	{
		private PdfPage m_page;
		private PdfMatrix m_mat;		
		private NetworkLayout m_pageToImageConverter;
		/// <summary>
		/// Volatile because StopPageToRenderListConversion may set it from another thread while a
		/// conversion reads it. Nothing resets it, so after one stop every later
		/// ConvertPageToRenderList call on this instance returns null.
		/// </summary>
		private volatile bool m_isRenderingJobCancelled = false;

		private IGraphicRenderer m_graphicRenderer;
		/// <summary>
		/// Replaced by ConvertPageToImage and ConvertPageToRenderList. ConvertRenderListToImage
		/// leaves it as it was.
		/// </summary>
		private PdfRenderingError[] m_renderingErrors;
		
		public PdfPageRenderer(PdfPage page)
		{
			m_page = page;
		}

		public IGraphicRenderer GraphicRenderer
		{
			get
			{
				return this.m_graphicRenderer;
			}

			set
			{
				this.m_graphicRenderer = value;
			}
		}

		/// <summary>
		/// Gets the rendering errors that occurred. Returns null if there were no rendering errors.
		/// </summary>
		public PdfRenderingError[] RenderingErrors
		{
			get
			{
				return m_renderingErrors;
			}
		}

		/// <summary>
		/// Creates the rendering surface.
		/// </summary>
		/// <typeparam name="T">PdfRenderingSurface. The type of rendering surface to generate.</typeparam>
		/// <returns>PdfRenderingSurface. The created rendering surface object.</returns>
		public T CreateRenderingSurface<T>(double dpiX, double dpiY) where T : PdfRenderingSurface, new()
		{
			// Width and height are truncated to int, so a size of 816.0 gives an 816 pixel
			// surface.
			PdfSize pageSize = this.GetPageImageSize(dpiX, dpiY); //Get the actual image size the page size gets converted to.

			//Create the rendering surface with the proper width and height.
			T renderingSurface = new T();
			renderingSurface.SetSize((int)pageSize.Width, (int)pageSize.Height);
            
			return renderingSurface; //Return the rendering surface.
		}

		/// <summary>
		/// Gets the size of the image the page size will be converted to after calling ConvertPageToImage
		/// with the specified dpi.
		/// </summary>
		/// <param name="dpi">double. The dpi resolution to render the page with.</param>
		/// <returns>PdfSize. The converted size of the image.</returns>
		public PdfSize GetPageImageSize(double dpi)
		{
			return this.GetPageImageSize(dpi, dpi);
		}

		/// <summary>
		/// Gets the size of the image the page size will be converted to after calling ConvertPageToImage
		/// with the specified dpi.
		/// </summary>
		/// <param name="dpiX">double. The dpi resolution in the horizontal direction to render the page with.</param>
		/// <param name="dpiY">double. The dpi resolution in the vertical direction to render the page with.</param>
		/// <returns>PdfSize. The converted size of the image.</returns>
		public PdfSize GetPageImageSize(double dpiX, double dpiY)
		{
			int[] box = this.GetPageImageBox(dpiX, dpiY);
			// The box is {X1, Y1, X2, Y2}, so the size is the two differences.
			return new PdfSize(box[2] - box[0], box[3] - box[1]);
		}

		/// <summary>
		/// Returns the box of the image the page gets converted to.
		/// </summary>
		/// <returns>int[]. The box of the image the page gets converted to.</returns>
		public int[] GetPageImageBox(double dpiX, double dpiY)
		{
			BoundingBox bounds = this.GetPageBounds(dpiX, dpiY);
			return new int[] { bounds.X1, bounds.Y1, bounds.X2, bounds.Y2 };
		}

		/// <summary>
		/// Builds the page-to-pixel matrix and returns the pixel box that the crop box (or media
		/// box if there is no crop box) maps to. Overwrites m_mat on every call.
		/// </summary>
		internal BoundingBox GetPageBounds(double dpiX, double dpiY)
		{
			double userUnit = this.m_page.UserUnit;

			PdfStandardRectangle rotationBasedRectangle = m_page.CropBox;
			if (rotationBasedRectangle == null)
			{
				rotationBasedRectangle = m_page.MediaBox;
			}

			this.m_mat = new PdfMatrix();

			// PDF space is 72 units per inch, scaled by UserUnit. At 144 dpi with UserUnit 1 the
			// scale is 2, so a 612 point wide page becomes 1224 pixels.
			double dpUserUnitScaleX = userUnit * dpiX / 72;
			double dpUserUnitScaleY = userUnit * dpiY / 72;

			// Moving the upper-left corner to the origin first, then scaling Y by a negative
			// factor, flips PDF's bottom-up Y axis into top-down image rows. Changing the order of
			// these three steps moves or mirrors the result.
			this.m_mat.Translate(-rotationBasedRectangle.LLX, -rotationBasedRectangle.URY);
			this.m_mat.Multiply(PdfMatrix.ScaledMatrix(dpUserUnitScaleX, -dpUserUnitScaleY), true);
			// Rotation comes last, so a 90 or 270 degree page gives a box with width and height
			// swapped.
			this.m_mat.Multiply(PdfMatrix.RotatedMatrix(m_page.Rotation), true);

			double[] rect = this.m_mat.TransformRectangle(rotationBasedRectangle.LLX, rotationBasedRectangle.LLY, rotationBasedRectangle.URX, rotationBasedRectangle.URY);
			return new BoundingBox(rect[0], rect[1], rect[2], rect[3]);
		}

		/// <summary>
		/// Converts the page to an image that can easily be displayed.
		/// </summary>
		/// <param name="settings">PdfRendererSettings. The settings to use during rendering. Use the format PdfPageImageFormat.Raw to obtain the image without stream output.</param>
		/// <returns>PdfSize. Returns the size of the output image.</returns>
		public PdfSize ConvertPageToImage(PdfRendererSettings settings)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}

			if (settings.RenderingSurface == null)
			{
				// This overload only renders into the caller's surface, so it has to have one. It
				// then passes a null stream and Raw, which means nothing is written out.
				throw new ArgumentNullException("settings.RenderingSurface");
			}

			return this.ConvertPageToImage(null, PdfPageImageFormat.Raw, settings);
		}

		/// <summary>
		/// Converts the page to an image that can easily be displayed.
		/// </summary>
		/// <param name="resolution">double. The dpi resolution for the image.</param>
		/// <param name="stream">Stream. The stream to output the bitmap of the page to.</param>
		/// <param name="pageImageFormat">PdfPageImageFormat. The format of the image to output to the stream.</param>
		/// <returns>PdfSize. Returns the size of the output image.</returns>
		public PdfSize ConvertPageToImage(double resolution, Stream stream, PdfPageImageFormat pageImageFormat)
		{
			PdfRendererSettings settings = new PdfRendererSettings();
			settings.DpiX = settings.DpiY = resolution;

			return this.ConvertPageToImage(stream, pageImageFormat, settings);
		}

		/// <summary>
		/// Converts the page to an image that can easily be displayed.
		/// </summary>
		/// <param name="stream">Stream. The stream to output the bitmap of the page to.</param>
		/// <param name="pageImageFormat">PdfPageImageFormat. The format of the image to output to the stream.</param>
		/// <param name="settings">PdfRendererSettings. The settings to use during rendering.</param>
		/// <returns>PdfSize. Returns the size of the output image.</returns>
		public PdfSize ConvertPageToImage(Stream stream, PdfPageImageFormat pageImageFormat, PdfRendererSettings settings)
		{
			// The settings null check comes after these lines. m_page is read first, so a null
			// page fails here whatever the settings are.
			double userUnit = this.m_page.UserUnit;

			PdfStandardRectangle rotationBasedRectangle = m_page.CropBox;
			if (rotationBasedRectangle == null)
			{
				rotationBasedRectangle = m_page.MediaBox;
			}

			if (settings == null)
			{
				settings = new PdfRendererSettings();
			}

			BoundingBox bounds = this.GetPageBounds(settings.DpiX, settings.DpiY);
			PdfRenderingSurface renderingSurface = settings.RenderingSurface;
			if (renderingSurface != null)
			{
				// For black-and-white output the page is drawn into an 8-bit gray surface of the
				// same kind (strip or full). SaveAsPng and SaveAsTiff later binarize it into the
				// caller's surface.
				renderingSurface = renderingSurface.BaseSurface;
				if (renderingSurface.Type == PdfRenderingSurfaceType.BlackWhite)
				{
					if (renderingSurface is PdfBlackWhiteStripRenderingSurface)
					{
						renderingSurface = new PdfGray8StripRenderingSurface(bounds.X1, bounds.Y1, bounds.X2 - bounds.X1, bounds.Y2 - bounds.Y1);
					}
					else
					{					
						renderingSurface = new PdfGray8RenderingSurface(bounds.X1, bounds.Y1, bounds.X2 - bounds.X1, bounds.Y2 - bounds.Y1);
					}
				}
			}
			else
			{
				// When no surface is given, a new ARGB surface sized to the page is used.
				renderingSurface = new PdfArgbIntRenderingSurface(bounds.X1, bounds.Y1, bounds.X2 - bounds.X1, bounds.Y2 - bounds.Y1);
			}

			// A surface that is too small for the page bounds makes the call fail before any
			// drawing happens.
			if (!renderingSurface.CanHold(bounds.X2 - bounds.X1, bounds.Y2 - bounds.Y1))
			{
				throw new ArgumentException("Rendering surface is too small for the page.");
			}

			renderingSurface.Bounds = new BoundingBox(bounds);

            renderingSurface.surfaceWidth = bounds.X2 - bounds.X1;
			renderingSurface.surfaceHeight = bounds.Y2 - bounds.Y1;
			
			// When a gray surface stood in for the caller's surface, the caller's surface still
			// gets the page bounds and size, so the later binarization and encoding see matching
			// dimensions.
			if (settings.RenderingSurface != null)
			{
				if (settings.RenderingSurface != renderingSurface)
				{
					settings.RenderingSurface.Bounds = new BoundingBox(bounds);
					settings.RenderingSurface.surfaceWidth = bounds.X2 - bounds.X1;
					settings.RenderingSurface.surfaceHeight = bounds.Y2 - bounds.Y1;
				}
			}

			PdfTileRenderer pdfTileRenderer = new PdfTileRenderer(settings.EnableRenderingCache);
			pdfTileRenderer.GraphicRenderer = this.m_graphicRenderer;
			pdfTileRenderer.BeginRendering(renderingSurface, bounds, rotationBasedRectangle, rotationBasedRectangle, settings, m_page.Rotation, userUnit);

			List<PdfRenderingError> renderingErrors = new List<PdfRenderingError>();
			// Stays -1 when the page has no document. Errors reported from the converter carry
			// this value.
			int pageNumber = -1;
			if (m_page.Document != null)
			{
				pageNumber = m_page.Document.Pages.IndexOf(m_page);
			}

			m_pageToImageConverter = new NetworkLayout(m_page, pageNumber, renderingErrors);
			Dictionary<string, string> capabilities = this.m_graphicRenderer != null ? this.m_graphicRenderer.Capabilities : new Dictionary<string, string>();
			// With no graphic renderer, one default capability is set. The value on the previous
			// line is replaced.
			if (this.m_graphicRenderer == null)
			{
				capabilities = new Dictionary<string, string>();
				capabilities["Quadrifoglio"] = "true";
			}

            PdfRenderNode renderNode = m_pageToImageConverter.RenderPage(pdfTileRenderer, userUnit * settings.DpiX / 72, userUnit * settings.DpiY / 72, settings, capabilities);

			// Runs after the converter has filled the tile renderer and before any output is
			// encoded, so the surface holds the finished page when it is written.
			pdfTileRenderer.EndRendering();

			if (stream != null)
			{
				switch (pageImageFormat)
				{
					case PdfPageImageFormat.Png:
						SaveAsPng(renderingSurface, settings, stream);
						break;
					case PdfPageImageFormat.Tiff:
					case PdfPageImageFormat.TiffZipCompressed:
					case PdfPageImageFormat.TiffLzwCompressed:
						this.SaveAsTiff(renderingSurface, settings, stream, pageImageFormat);
						break;
					case PdfPageImageFormat.Raw:
					// Any format not listed, Raw included, writes the surface's own raw pixel
					// output.
					default:
						renderingSurface.WriteRawData(stream);
						break;
				}
			}

			// Cleared on every call, so it only ever holds this call's errors. It stays null when
			// there were none.
			m_renderingErrors = null;
			if (renderingErrors.Count > 0)
			{
				m_renderingErrors = renderingErrors.ToArray();
			}

			return new PdfSize(bounds.X2 - bounds.X1, bounds.Y2 - bounds.Y1);
		}

		/// <summary>
		/// Converts the page to a list of Render commands that can easily be displayed.
		/// </summary>
		/// <returns>PdfRenderList. Returns the list of render commands.</returns>
		public PdfRenderList ConvertPageToRenderList()
		{
			return this.ConvertPageToRenderList(null);
		}

		/// <summary>
		/// Converts the page to a list of Pdf render commands that can easily be displayed.
		/// </summary>
		/// <param name="settings">PdfRendererSettings. The settings to use during rendering.</param>
		/// <returns>PdfRenderList. Returns the list of render commands.</returns>
		public PdfRenderList ConvertPageToRenderList(PdfRendererSettings settings)
		{
			if (settings == null)
			{
				settings = new PdfRendererSettings();
			}

			List<PdfRenderingError> renderingErrors = new List<PdfRenderingError>();
			int pageNumber = -1;
			if (m_page.Document != null)
			{
				pageNumber = m_page.Document.Pages.IndexOf(m_page);
			}

			m_pageToImageConverter = new NetworkLayout(m_page, pageNumber, renderingErrors);
			// Checked only once, after the converter is built and before any content is processed.
			// A stop that comes later goes through StopRendering instead.
			if (this.m_isRenderingJobCancelled)
			{
				return null;
			}

			Dictionary<string, string> capabilities;
			if (this.m_graphicRenderer != null)
			{				
				capabilities = this.m_graphicRenderer.Capabilities;
			}
			else
			{
				capabilities = new Dictionary<string, string>();
				capabilities["Quadrifoglio"] = "true";
			}

			// Zero scales and no tile renderer: the list does not depend on resolution.
			// ConvertRenderListToImage applies the dpi when it draws.
			PdfRenderList renderList = new PdfRenderList(m_pageToImageConverter.RenderPage(null, 0, 0, settings, capabilities));
			// The rotation is stored with the list, but ConvertRenderListToImage takes its
			// rotation from the page instead.
			renderList.Rotation = m_page.Rotation;
			
			m_renderingErrors = null;
			if (renderingErrors.Count > 0)
			{
				m_renderingErrors = renderingErrors.ToArray();
			}

			return renderList;
		}

		/// <summary>
		/// May be called from another thread. If no converter exists yet, only the flag is set.
		/// </summary>
		public void StopPageToRenderListConversion()
		{
			this.m_isRenderingJobCancelled = true;
			if (this.m_pageToImageConverter != null)
			{
				this.m_pageToImageConverter.StopRendering();
			}
		}

		/// <summary>
		/// Converts the render list to an image that can easily be displayed.
		/// </summary>
		/// <param name="renderList">PdfRenderList. The renderList to use to render the image.</param>
		/// <param name="stream">Stream. The stream to output the bitmap of the page to.</param>
		/// <param name="pageImageFormat">PdfPageImageFormat. The format of the image to output to the stream.</param>
		/// <param name="settings">PdfRendererSettings. The settings to use during rendering. Use the format PdfPageImageFormat.Raw to obtain the image without stream output.</param>
		/// <returns>PdfSize. Returns the size of the output image.</returns>
		public PdfSize ConvertRenderListToImage(PdfRenderList renderList, Stream stream, PdfPageImageFormat pageImageFormat, PdfRendererSettings settings)
		{
			PdfStandardRectangle rotationBasedRectangle = this.m_page.CropBox;
			if (rotationBasedRectangle == null)
			{
				rotationBasedRectangle = this.m_page.MediaBox;
			}

			if (settings == null)
			{
				settings = new PdfRendererSettings();
			}

			BoundingBox bounds = this.GetPageBounds(settings.DpiX, settings.DpiY);
			PdfRenderingSurface renderingSurface = settings.RenderingSurface;
			if (renderingSurface != null)
			{
				renderingSurface = renderingSurface.BaseSurface;
				if (renderingSurface.Type == PdfRenderingSurfaceType.BlackWhite)
				{
					// As in ConvertPageToImage, a strip black-and-white surface gets a strip gray
					// surface and a full one gets a full gray surface.
					if (renderingSurface is PdfBlackWhiteStripRenderingSurface)
					{
						renderingSurface = new PdfGray8StripRenderingSurface(bounds.X1, bounds.Y1, bounds.X2 - bounds.X1, bounds.Y2 - bounds.Y1);
					}
					else
					{
						renderingSurface = new PdfGray8RenderingSurface(bounds.X1, bounds.Y1, bounds.X2 - bounds.X1, bounds.Y2 - bounds.Y1);
					}
				}
			}
			else
			{
				// The default surface here is RGBA bytes, not the ARGB ints that
				// ConvertPageToImage uses.
				renderingSurface = new PdfRgbaByteRenderingSurface(bounds.X1, bounds.Y1, bounds.X2 - bounds.X1, bounds.Y2 - bounds.Y1);
			}

			if (!renderingSurface.CanHold(bounds.X2 - bounds.X1, bounds.Y2 - bounds.Y1))
			{
				throw new ArgumentException("Rendering surface is too small for the page.");
			}

			renderingSurface.Bounds = new BoundingBox(bounds);

			renderingSurface.surfaceWidth = bounds.X2 - bounds.X1;
			renderingSurface.surfaceHeight = bounds.Y2 - bounds.Y1;

			PdfTileRenderer pdfTileRenderer = new PdfTileRenderer();
			pdfTileRenderer.GraphicRenderer = this.m_graphicRenderer;
			pdfTileRenderer.RenderSurface(renderingSurface, bounds, rotationBasedRectangle, rotationBasedRectangle, settings, renderList, this.m_page.Rotation, this.m_page.UserUnit);

			if (stream != null)
			{
				switch (pageImageFormat)
				{
					case PdfPageImageFormat.Png:
						SaveAsPng(renderingSurface, settings, stream);
						break;
					case PdfPageImageFormat.Tiff:
					case PdfPageImageFormat.TiffZipCompressed:
					case PdfPageImageFormat.TiffLzwCompressed:
						this.SaveAsTiff(renderingSurface, settings, stream, pageImageFormat);
						break;
					case PdfPageImageFormat.Raw:
					default:
						renderingSurface.WriteRawData(stream);
						break;
				}
			}

			return new PdfSize(bounds.X2 - bounds.X1, bounds.Y2 - bounds.Y1);
		}

		private void SaveAsPng(PdfRenderingSurface surface, PdfRendererSettings settings, Stream stream)
		{
			// Only a black-and-white caller surface switches to 1 bit. Otherwise the PNG gets 8
			// bits per component from whatever surface was rendered.
			int bitsPerComponent = 8;
			if (settings.RenderingSurface != null)
			{
				if (settings.RenderingSurface.Type == PdfRenderingSurfaceType.BlackWhite)
				{
					bitsPerComponent = 1;
					var b = settings.RenderingSurface as PdfBlackWhiteRenderingSurface;
					if (b != null)
					{
						b.BinarizationFilter.Binarize(surface as PdfByteRenderingSurface, b);
						surface = b;
					}
					else
					{
						var b2 = settings.RenderingSurface as PdfBlackWhiteStripRenderingSurface;
						if (b2 != null)
						{
							b2.BinarizationFilter.Binarize(surface as PdfGray8StripRenderingSurface, b2);
							surface = b2;
						}
					}
				}
			}
			PngEncoder encoder = new PngEncoder(surface.surfaceWidth, surface.surfaceHeight, surface, surface.ImageDataLength);
			encoder.BitsPerComponent = bitsPerComponent;
			encoder.Encode(stream);
		}

		private void SaveAsTiff(PdfRenderingSurface surface, PdfRendererSettings settings, Stream stream, PdfPageImageFormat pageImageFormat)
		{
			// TIFF photometric interpretation: 2 is RGB and 1 is gray with black as 0.
			short photoInterpretation = (short)2;

			int bitsPerComponent = 8;
			PdfStream encodedData = null;
			if (surface.Type == PdfRenderingSurfaceType.Gray8)
			{
				photoInterpretation = (short)1;
			}

			if (settings.RenderingSurface != null)
			{
				if (settings.RenderingSurface.Type == PdfRenderingSurfaceType.BlackWhite)
				{
					// Black-and-white output is binarized and then CCITT encoded, so the requested
					// ZIP or LZW compression is not used.
					bitsPerComponent = 1;
					Stream binarySurface = null;
					if (settings.RenderingSurface is PdfBlackWhiteStripRenderingSurface)
					{
						var b = settings.RenderingSurface as PdfBlackWhiteStripRenderingSurface;
						// If the caller's surface cannot hold the page size, a new surface
						// replaces it, both here and in the settings, so the caller ends up with
						// the surface that was actually written.
						if (!b.CanHold(surface.surfaceWidth, surface.surfaceHeight))
						{
							b = new PdfBlackWhiteStripRenderingSurface(surface.surfaceWidth, surface.surfaceHeight);
							settings.RenderingSurface = b;
						}

						b.BinarizationFilter.Binarize(surface as PdfGray8StripRenderingSurface, b);
						binarySurface = b.CreateStream();
						(binarySurface as PaneScope).LineLength = (surface.surfaceWidth + 7) >> 3;
						surface = b;
					}
					else
					{
						var b = settings.RenderingSurface as PdfBlackWhiteRenderingSurface;
						if (!b.CanHold(surface.surfaceWidth, surface.surfaceHeight))
						{
							b = new PdfBlackWhiteRenderingSurface(surface.surfaceWidth, surface.surfaceHeight);
							settings.RenderingSurface = b;
						}

						b.surfaceWidth = surface.surfaceWidth;
						b.surfaceHeight = surface.surfaceHeight;
						b.Bounds = new BoundingBox(0, 0, surface.surfaceWidth, surface.surfaceHeight);
						b.BinarizationFilter.Binarize(surface as PdfByteRenderingSurface, b);
						binarySurface = b.CreateStream();
						surface = b;
					}

					encodedData = new CcittEncoder(surface.surfaceWidth, surface.surfaceHeight, binarySurface, true).Encode();
					// Sets the format to zero once the data is already CCITT encoded.
					pageImageFormat = 0;
				}
			}

			TiffEncoder encoder = null;
			if (encodedData != null)
			{
				encoder = new TiffEncoder(surface.Width, surface.Height, encodedData);
			}
			else
			{
				encoder = new TiffEncoder(surface.Width, surface.Height, surface, surface.ImageDataLength);
			}

			// Uses the Info dpi values, which only label the file, so the stored resolution can
			// differ from the render dpi. The fractional part is dropped.
			encoder.DpiX = (int)settings.InfoDpiX;
			encoder.DpiY = (int)settings.InfoDpiY;
			encoder.PhotometricInterpretation = photoInterpretation;
			encoder.IncludeAlphaChannel = surface.HasAlphaChannel;
			encoder.BitsPerComponent = bitsPerComponent;
			encoder.EncodeFrame(stream, 3, (int)pageImageFormat);
		}
	}
}
