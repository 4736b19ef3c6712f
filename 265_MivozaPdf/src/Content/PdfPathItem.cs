/*
 * Holds one path-construction command and its points, and formats it back as a PDF content-stream
 * operator such as m, l, re, c, v, y or h.
 */
using System.Globalization;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents a command in path.
	/// </summary>
	public class PdfPathItem
	{
		internal PdfPathItem(PdfPathItemType type)
		{
			this._type = type;
		}

		/// <summary>
		/// Builds new PdfPoint objects from each source point's X and Y, so the copy gets its own
		/// array; a null Points stays null.
		/// </summary>
		internal PdfPathItem(PdfPathItem pathItem)
		{
			this._type = pathItem.Type;

			if (pathItem.Points != null)
			{
				this._points = new PdfPoint[pathItem.Points.Length];

				for (int pointIndex = 0; pointIndex < this._points.Length; pointIndex++)
				{
					this._points[pointIndex] = new PdfPoint(pathItem.Points[pointIndex].X, pathItem.Points[pointIndex].Y);
				}
			}
		}

		private PdfPathItemType _type;

		/// <summary>
		/// Gets the type of path item.
		/// </summary>
		/// <value>Path iem type.</value>
		public PdfPathItemType Type
		{
			get
			{
				return this._type;
			}
		}


		private PdfPoint[] _points;

		/// <summary>
		/// Gets the path type points.
		/// </summary>
		/// <value>Points.</value>
		public PdfPoint[] Points
		{
			get
			{
				return this._points;
			}

			internal set
			{
				this._points = value;
			}
		}

		/// <summary>
		/// Converts path item to string representation.
		/// </summary>
        /// <returns>Path item as string.</returns>
		public override string ToString()
		{
			// Stays null for any type not handled below, so such items format as null.
			string pathItemString = null;

			switch (this._type)
			{
				case PdfPathItemType.MoveTo:
					{
						// The 0.###### format writes up to six decimals and drops trailing zeros,
						// and the invariant culture keeps '.' as the decimal separator, so 1.5
						// gives "1.5" and 2 gives "2".
						pathItemString = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} m", this._points[0].X, this._points[0].Y);
					}
					break;

				case PdfPathItemType.LineTo:
					{
						pathItemString = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} l", this._points[0].X, this._points[0].Y);
					}
					break;

				case PdfPathItemType.Rectangle:
					{
						// Points[1] is the opposite corner and the re operator wants width and
						// height, so they are derived as differences: (10,20) and (110,70) give
						// "10 20 100 50 re".
						pathItemString = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} re", this._points[0].X, this._points[0].Y, this._points[1].X - this._points[0].X, this._points[1].Y - this._points[0].Y);
					}
					break;

				case PdfPathItemType.CCurveTo:
					{
						pathItemString = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} {4:0.######} {5:0.######} c", this._points[0].X, this._points[0].Y, this._points[1].X, this._points[1].Y, this._points[2].X, this._points[2].Y);
					}
					break;

				case PdfPathItemType.VCurveTo:
					{
						// v and y take only two points each, since the operator has one control
						// point implied by the curve's ends.
						pathItemString = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} v", this._points[0].X, this._points[0].Y, this._points[1].X, this._points[1].Y);
					}
					break;

				case PdfPathItemType.YCurveTo:
					{
						pathItemString = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} y", this._points[0].X, this._points[0].Y, this._points[1].X, this._points[1].Y);
					}
					break;

				case PdfPathItemType.CloseSubpath:
					{
						pathItemString = @"h";
					}
					break;
			}

			return pathItemString;
		}
	}
}
