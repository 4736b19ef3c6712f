using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.NETStandard;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Defines the text visual object.
    /// </summary>
    public partial class PdfTextVisualObject : PdfVisualObject
    {

		#region Fields

		private PdfTextFragment textFragment;
		private PdfTextRenderingMode renderingMode;
		private double characterSpacing;
		private double wordSpacing;
		private double horizontalScaling;
		private double textLeading;
		private double textRise;
		private PdfMatrix textMatrix;

		#endregion


		#region Constructor

		internal PdfTextVisualObject(PdfTextFragment fragment, PdfContentStreamContainer owner)
			: base(owner)
		{
			this.textFragment = fragment;
			this.type = PdfVisualObjectType.Text;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Gets text fragment of the visual object.
		/// </summary>
		public PdfTextFragment TextFragment
		{
			get
			{
				return textFragment;
			}
		}

		/// <summary>
		/// Gets text rendering mode of the visual object.
		/// </summary>
		public PdfTextRenderingMode RenderingMode
		{
			get
			{
				return renderingMode;
			}
			internal set
			{
				renderingMode = value;
			}
		}

		/// <summary>
		/// Gets text character spacing of the visual object.
		/// </summary>
		public double CharacterSpacing
		{
			get
			{
				return characterSpacing;
			}
			internal set
			{
				characterSpacing = value;
			}
		}

		/// <summary>
		/// Gets text word spacing of the visual object.
		/// </summary>
		public double WordSpacing
		{
			get
			{
				return wordSpacing;
			}
			internal set
			{
				wordSpacing = value;
			}
		}

		/// <summary>
		/// Gets text horizontal scaling of the visual object.
		/// </summary>
		public double HorizontalScaling
		{
			get
			{
				return horizontalScaling;
			}
			internal set
			{
				horizontalScaling = value;
			}
		}

		/// <summary>
		/// Gets text leading of the visual object.
		/// </summary>
		public double TextLeading
		{
			get
			{
				return textLeading;
			}
			internal set
			{
				textLeading = value;
			}
		}

		/// <summary>
		/// Gets text rise of the visual object.
		/// </summary>
		public double TextRise
		{
			get
			{
				return textRise;
			}
			internal set
			{
				textRise = value;
			}
		}

		/// <summary>
		/// Gets text transformation matrix of the visual object.
		/// </summary>
		public PdfMatrix TextMatrix
		{
			get
			{
				return textMatrix;
			}
			internal set
			{
				textMatrix = value;
			}
		}

		/// <summary>
		/// Gets bounds of the visual object.
		/// </summary>
		public override PdfVisualRectangle VisualBounds
		{
			get
			{
				// The bounds are the box around the fragment's corner points, so they follow the
				// fragment's own placement and not this object's TextMatrix.
				return PdfGeometryHelper.GetBoundingRectangle(textFragment.FragmentCorners);
			}
		}

		/// <summary>
		/// Gets or sets an expandJSCommand.
		/// </summary>
		internal string ExpandJSCommand
		{
			get;
			set;
		}

		internal PdfCosDictionary Window
		{
			get;
			set;
		}

		#endregion


		#region Methods

		/// <summary>
		/// Returns a string that represents the text visual object.
		/// </summary>
		/// <returns>A string that represents the text visual object.</returns>
		public override string ToString()
		{
			// With no fragment this returns an empty string instead of throwing.
			if (textFragment == null)
			{
				return "";
			}

			return textFragment.ToString();
		}

		#endregion

    }
}
