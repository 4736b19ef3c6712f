/*
 * Creates polygon annotations as a polyline variant with the /Polygon subtype: a new one gets a
 * unit rectangle and a red /C color and builds its appearance at once, while a loaded one keeps
 * its dictionary and only sets the type.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
	public class PdfPolygonAnnotation : PdfPolylineAnnotation
	{
		#region Constructors

		public PdfPolygonAnnotation()
		{
			AnnotationDictionary[PdfNames.Subtype] = PdfNames.Polygon;
			AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
			AnnotationDictionary[PdfNames.C] = new PdfCosArray(new double[] { 1, 0, 0 });

			annotationType = PdfAnnotationType.Polygon;

			UpdateAppearance();
		}

		internal PdfPolygonAnnotation(PdfCosDictionary addressPosition) : base(addressPosition)
		{
			annotationType = PdfAnnotationType.Polygon;
		}

		#endregion
	}
}
