using System.Linq;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents visual object with data from Form XObject.
	/// </summary>
	public partial class PdfFormXObjectVisualObject : PdfVisualObject
	{
		internal PdfFormXObjectVisualObject(PdfContentStreamContainer parent)
			: base(parent)
		{
			// The type is fixed here so callers can tell the subclass apart without a type check.
			this._type = PdfVisualObjectType.FormXObject;
		}

		private string _formXObjectID;

		/// <summary>
		/// Gets the ID of Form XObject in page resources.
		/// </summary>
		/// <value>Form XObject ID in page resources.</value>
		public string FormXObjectID
		{
			get
			{
				return this._formXObjectID;
			}

			internal set
			{
				this._formXObjectID = value;
			}
		}

		private double _width;

		/// <summary>
		/// Gets the width of form.
		/// </summary>
		/// <value>Width in user space.</value>
		public double Width
		{
			get
			{
				return this._width;
			}

			internal set
			{
				this._width = value;
			}
		}

		private double _height;

		/// <summary>
		/// Gets the height of form.
		/// </summary>
		/// <value>Height in user space.</value>
		public double Height
		{
			get
			{
				return this._height;
			}

			internal set
			{
				this._height = value;
			}
		}

		private PdfVisualObjectCollection _visualObjects;

		/// <summary>
		/// Gets visual objects of the form.
		/// </summary>
		/// <value>Visual objects.</value>
		public PdfVisualObjectCollection VisualObjects
		{
			get
			{
				return this._visualObjects;
			}

			internal set
			{
				this._visualObjects = value;
			}
		}

		private PdfPoint[] _formXObjectCorners;

		/// <summary>
		/// Gets form XObject corners in user space.
		/// </summary>
		/// <value>Form XObject corners in user space.</value>
		public PdfPoint[] FormXObjectCorners
		{
			get
			{
				return this._formXObjectCorners;
			}

			internal set
			{
				this._formXObjectCorners = value;
			}
		}

		private PdfGroupXObject _transparencyGroup;

		/// <summary>
		/// Gets the transparency group of form xobject.
		/// </summary>
		public PdfGroupXObject TransparencyGroup
		{
			get
			{
				return this._transparencyGroup;
			}

			internal set
			{
				this._transparencyGroup = value;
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
				// Bounds come from the corners through a shared helper; reading them before the
				// corners are set passes null to that helper.
				return NETStandard.LineContext.BatchBuildIcon(this._formXObjectCorners);
			}
		}
	}
}
