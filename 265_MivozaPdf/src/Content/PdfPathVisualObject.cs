using System;
using Mivoza.Pdf.Graphics;
using System.Text;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Defines the path visual object.
    /// </summary>
    public partial class PdfPathVisualObject : PdfVisualObject
    {

		#region Fields

		private PdfPathItemCollection items;
		private PdfFillMode fillMode;
		private PdfPen pen;
		private PdfBrush brush;
		private bool isClippingPath;

		#endregion


		#region Constructor

		/// <summary>
		/// The type field is not set here, so it keeps its default value of zero, which is
		/// PdfVisualObjectType.Path.
		/// </summary>
		internal PdfPathVisualObject(PdfContentStreamContainer owner)
			: base(owner)
		{
		}

		#endregion


		#region Properties

		/// <summary>
		/// Gets path items.
		/// </summary>
		public PdfPathItemCollection PathItems { 
			get
			{
				return items;
			}
			internal set
			{
				items = value;
			}
		}

		/// <summary>
		/// Gets path fill mode.
		/// </summary>
		public PdfFillMode FillMode
		{
			get
			{
				return fillMode;
			}
			internal set
			{
				fillMode = value;
			}
		}

		/// <summary>
		/// Gets path pen.
		/// </summary>
		public PdfPen Pen
		{
			get
			{
				return pen;
			}
			internal set
			{
				pen = value;
			}
		}

		/// <summary>
		/// Gets path brush.
		/// </summary>
		public PdfBrush Brush
		{
			get
			{
				return brush;
			}
			internal set
			{
				brush = value;
			}
		}

		/// <summary>
		/// Gets a value that indicates whether the path visual object defines a clipping path.
		/// </summary>
		public bool IsClippingPath
		{
			get
			{
				return isClippingPath;
			}
			internal set
			{
				isClippingPath = value;
			}
		}

		/// <summary>
		/// Gets bounds of the visual object.
		/// </summary>
		public override PdfVisualRectangle VisualBounds
		{
			get
			{
				double minX = Double.MaxValue;
				double minY = Double.MaxValue;
				double maxX = Double.MinValue;
				double maxY = Double.MinValue;

				// With no items, or a single item that has no points, the bounds are a zero
				// rectangle at the origin instead of the MaxValue/MinValue seeds.
				if (items.Count == 0 || (items.Count== 1 && items[0].Points == null))
				{
					minX = maxX = minY = maxY = 0.0;
				}
				else
				{
					// Takes the smallest and largest X and Y over the points of every item. Items
					// whose Points is null are skipped.
					for (int i = 0; i < items.Count; i++)
					{
						PdfPoint[] points = items[i].Points;
						if (points != null)
						{
							for (int j = 0; j < points.Length; j++)
							{
								if (minX > points[j].X)
								{
									minX = points[j].X;
								}

								if (minY > points[j].Y)
								{
									minY = points[j].Y;
								}

								if (maxX < points[j].X)
								{
									maxX = points[j].X;
								}

								if (maxY < points[j].Y)
								{
									maxY = points[j].Y;
								}
							}
						}
					}
				}

				// The stroke extends half its width past the path on each side. A width of 2 turns
				// a 10 x 10 box at (0, 0) into a 12 x 12 box at (-1, -1).
				if (pen != null)
				{
					minX -= pen.Width / 2;
					minY -= pen.Width / 2;
					maxX += pen.Width / 2;
					maxY += pen.Width / 2;
				}

				// Width and height come from the padded extremes, so they are never negative once
				// at least one point was seen.
				return new PdfVisualRectangle(minX, minY, maxX - minX, maxY - minY);
			}
		}

		#endregion


		#region Methods

		/// <summary>
		/// Returns a string that represents the object graphics state.
		/// </summary>
		/// <returns>A string that represents the object graphics state.</returns>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();

			// Each item goes on its own CRLF-terminated line, so a path with no items gives an
			// empty string.
			for (int i = 0; i < items.Count; i++)
			{
				builder.Append(items[i].ToString() + "\r\n");
			}

			return builder.ToString();
		}

		#endregion

    }
}
