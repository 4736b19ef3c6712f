/*
 * Holds a pattern's settings as plain mutable properties, hidden from editor browsing and
 * constructible only inside the assembly. Its one method returns a fresh copy of the bounding box
 * with the upper corner capped at double the page's upper-right coordinates.
 */
using System.ComponentModel;

using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Rendering.Core
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class GraphicPattern
	{
		internal GraphicPattern ()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public double[] Bbox { get; set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public double[] Area { get; set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfRenderingSurface Tile { get; set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public object Canvas { get; set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public GraphicShading Shading { get; set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public double XStep { get; set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public double YStep { get; set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfMatrix Matrix { get; set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public int ArgbFill { get; set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public double[] GetBboxClippedByPage (PdfStandardRectangle pageBox)
		{
			// clip pattern to double of page size

			double[] b = new double[4];

			// Bbox needs at least four values, or indexing throws.
			b [0] = Bbox [0];
			b [1] = Bbox [1];
			b [2] = Bbox [2];

			// Only upper bounds are capped: Bbox [2] = 1500 with URX = 612 becomes 1224, while the
			// lower coordinates pass unchanged.
			if (b [2] > (2 * pageBox.URX))
				b [2] = (2 * pageBox.URX);

			b [3] = Bbox [3];

			if (b [3] > (2 * pageBox.URY))
				b [3] = (2 * pageBox.URY);

			return b;
		}
	}
}
