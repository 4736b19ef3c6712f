/*
 * Models a popup annotation tied to one parent annotation. The public Parent setter keeps both
 * sides linked through the parent's Popup property, while the internal helpers set or clear the
 * dictionary's Parent entry and the cached field without touching the parent's Popup.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents a popup annotation.
	/// </summary>
	public class PdfPopupAnnotation : PdfAnnotation
	{
		private PdfAnnotation parent;

		/// <summary>
		/// Initializes a new instance of the PdfPopupAnnotation class.
		/// </summary>
		public PdfPopupAnnotation()
		{
			this.AnnotationDictionary[PdfNames.Subtype] = PdfNames.Popup;
			this.AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 20, 20 });

			this.annotationType = PdfAnnotationType.Popup;
		}

		internal PdfPopupAnnotation(PdfCosDictionary dictionary)
			: base(dictionary)
		{
			this.annotationType = PdfAnnotationType.Popup;
		}

		/// <summary>
		/// Gets or sets the annotation parent.
		/// </summary>
		public PdfAnnotation Parent
		{
			get
			{
				return this.parent;
			}
			set
			{
				// The old parent is detached before the new one is linked, so a parent never keeps
				// pointing at a popup that has moved.
				if (this.parent != null)
				{
					this.parent.Popup = null;
				}

				this.parent = value;

				if (this.parent != null)
				{
					this.parent.Popup = this;
				}
			}
		}

		internal void EditToolbox()
		{
			// Clears both the stored Parent entry and the cached field together, so the two stay
			// in step.
			this.AnnotationDictionary[PdfNames.Parent] = null;
			this.parent = null;
		}

		internal void SearchTextFile(PdfAnnotation parentAnnotation)
		{
			this.AnnotationDictionary[PdfNames.Parent] = parentAnnotation.AnnotationDictionary;
			this.parent = parentAnnotation;
		}
	}
}
