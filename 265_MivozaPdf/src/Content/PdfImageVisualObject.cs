using System.Linq;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents visual object with data from inline image or image XObject.
	/// </summary>
	public partial class PdfImageVisualObject : PdfVisualObject
	{
		internal PdfImageVisualObject(PdfVisualImage image, PdfContentStreamContainer parent)
			: base(parent)
		{
			this._image = image;

			this._type = PdfVisualObjectType.Image;
		}

		private PdfVisualImage _image;

		/// <summary>
		/// Gets the image that drawn with this visual object.
		/// </summary>
		/// <value>Image</value>
		public PdfVisualImage Image
		{
			get
			{
				return this._image;
			}
		}

		/// <summary>
		/// Gets the visual bounds of visual object.
		/// </summary>
		/// <value>The visual bounds.</value>
		public override PdfVisualRectangle VisualBounds
		{
			get
			{
				// Uses the image's own corners through the same helper as form XObjects.
				return NETStandard.LineContext.BatchBuildIcon(this._image.ImageCorners);
			}
		}
	}
}
