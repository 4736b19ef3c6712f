using PdfFontSubstitution = Mivoza.Pdf.Render.NetStandard.PdfFontSubstitution;
using System.Collections.Generic;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Rendering
{
	/// <summary>
	/// Each new instance gets its own cache, so cached render data is only shared by calls that
	/// reuse the same settings object.
	/// </summary>
	public partial class PdfRendererSettings
	{
		private Dictionary<long, object> m_cache;
		private bool m_isBackgroundColorSet;
		private int m_backgroundColor;
		private double m_dpiX;
		private double m_dpiY;
		private double m_infoDpiX;
		private double m_infoDpiY;
		private PdfRenderingSurface m_renderingSurface;
		private bool m_snapRectanglesToGrid;
		private bool m_enableRenderingCache;
		private PdfFontSubstitution m_fontSubstitution;
		private bool m_renderText;
		private bool m_renderImages;
		private bool m_renderGraphics;
		private bool m_renderAnnotations;
		private bool m_renderFormFields;
		private PdfRenderingErrorHandling m_renderingErrorHandling;

		/// <summary>
		/// Initializes a new instance of the RendererSettings class.
		/// </summary>
		public PdfRendererSettings() : this(96, 96)
		{
		}

		/// <summary>
		/// Initializes a new instance of the RendererSettings class.
		/// </summary>
		/// <param name="dpiX">double. The dpi resolution to use when rendering the image.</param>
		/// <param name="dpiY">double. The dpi resolution to use when rendering the image.</param>
		public PdfRendererSettings(double dpiX, double dpiY) : this(dpiX, dpiY, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the RendererSettings class.
		/// </summary>
		/// <param name="dpiX">double. The dpi resolution to use when rendering the image.</param>
		/// <param name="dpiY">double. The dpi resolution to use when rendering the image.</param>
		/// <param name="renderingSurface">RenderingSurface. The RenderingSurface object to use for drawing graphics after rendering the page content.</param>
		public PdfRendererSettings(double dpiX, double dpiY, PdfRenderingSurface renderingSurface)
		{
			m_dpiX = dpiX;
			m_dpiY = dpiY;
			// The Info dpi starts equal to the render dpi and stays that way until InfoDpiX or
			// InfoDpiY is set separately.
			m_infoDpiX = dpiX;
			m_infoDpiY = dpiY;
			m_renderingSurface = renderingSurface;

			// White is stored as the default value, but HasBackgroundColor stays false until the
			// setter runs, so this value may never be used.
			m_backgroundColor = 0xFFFFFF;
			m_isBackgroundColorSet = false;
			m_snapRectanglesToGrid = false;
			m_enableRenderingCache = false;
			m_renderText = true;
			m_renderImages = true;
			m_renderGraphics = true;
			m_renderAnnotations = true;
			m_renderFormFields = true;			
			// By default errors in page content are ignored instead of stopping the render.
			m_renderingErrorHandling = PdfRenderingErrorHandling.IgnorePageContentErrors;

			m_cache = new Dictionary<long, object>();
		}

		internal Dictionary<long, object> Cache
		{
            get
            {
                return this.m_cache;
            }
		}

		internal bool HasBackgroundColor
		{
			get
			{
				return this.m_isBackgroundColorSet;
			}
		}
		
		/// <summary>
		/// Gets or sets the background color of the image.
		/// </summary>
		public int BackgroundColor
		{
			get
			{
				return this.m_backgroundColor;
			}

			// Any assignment, even of the default value, marks the color as explicitly set.
			set
			{
				this.m_backgroundColor = value;
				this.m_isBackgroundColorSet = true;
			}
		}

		/// <summary>
		/// Gets or sets the dpi resolution to use when rendering the image.
		/// </summary>
		public double DpiX
		{
			get
			{
				return this.m_dpiX;
			}

			// Setting DpiX also resets InfoDpiX. To keep a separate Info value, set it after DpiX.
			set
			{
				this.m_dpiX = value;
				this.m_infoDpiX = value;
			}
		}

		/// <summary>
		/// Gets or sets the dpi resolution to use when rendering the image.
		/// </summary>
		public double DpiY
		{
			get
			{
				return this.m_dpiY;
			}

			// Setting DpiY also resets InfoDpiY. To keep a separate Info value, set it after DpiY.
			set
			{
				this.m_dpiY = value;
				this.m_infoDpiY = value;
			}
		}

		/// <summary>
		/// Gets or sets the X dpi value for the image that will be generated.
		/// </summary>
		public double InfoDpiX
		{
			get
			{
				return this.m_infoDpiX;
			}

			set
			{
				this.m_infoDpiX = value;
			}
		}

		/// <summary>
		/// Gets or sets the Y dpi value for the image that will be generated.
		/// </summary>
		public double InfoDpiY
		{
			get
			{
				return this.m_infoDpiY;
			}

			set
			{
				this.m_infoDpiY = value;
			}
		}

        /// <summary>
        /// Gets the rendering surface where graphics will be drawn after the page content has been rendered.
        /// </summary>
		public PdfRenderingSurface RenderingSurface
		{
			get
			{
				return this.m_renderingSurface;
			}

			set
			{
				this.m_renderingSurface = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to snap rectangles to pixel boundaries.
		/// </summary>
		public bool SnapRectanglesToGrid
		{
			get
			{
				return this.m_snapRectanglesToGrid;
			}

			set
			{
				this.m_snapRectanglesToGrid = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to enable the rendering cache.
		/// </summary>
		public bool EnableRenderingCache
		{
			get
			{
				return this.m_enableRenderingCache;
			}

			set
			{
				this.m_enableRenderingCache = value;
			}
		}

		/// <summary>
		/// Gets or sets the font substitution.
		/// </summary>
		public PdfFontSubstitution FontSubstitution
		{
			get
			{
				return this.m_fontSubstitution;
			}

			set
			{
				this.m_fontSubstitution = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to render text.
		/// </summary>
		public bool RenderText
		{
			get
			{
				return this.m_renderText;
			}

			set
			{
				this.m_renderText = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to render images.
		/// </summary>
		public bool RenderImages
		{
			get
			{
				return this.m_renderImages;
			}

			set
			{
				this.m_renderImages = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to render graphics.
		/// </summary>
		public bool RenderGraphics
		{
			get
			{
				return this.m_renderGraphics;
			}

			set
			{
				this.m_renderGraphics = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to render annotations.
		/// </summary>
		public bool RenderAnnotations
		{
			get
			{
				return this.m_renderAnnotations;
			}

			set
			{
				this.m_renderAnnotations = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to render form fields.
		/// </summary>
		public bool RenderFormFields
		{
			get
			{
				return this.m_renderFormFields;
			}

			set
			{
				this.m_renderFormFields = value;
			}
		}

		/// <summary>
		/// Gets or sets the method of rendering error handling.
		/// </summary>
		public PdfRenderingErrorHandling ErrorHandling
		{
			get
			{
				return this.m_renderingErrorHandling;
			}

			set
			{
				this.m_renderingErrorHandling = value;
			}
		}
	}
}
