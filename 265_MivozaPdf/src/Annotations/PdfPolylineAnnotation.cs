/*
 * Builds and maintains a polyline annotation. The vertex, color and line-width setters write
 * entries into the annotation dictionary and then call UpdateAppearance, which rebuilds a form
 * XObject from those entries and stores it under AP. Points are converted between visual and
 * standard coordinates through ViewTable using the owning Page, so the annotation must be on a
 * page before Points can be assigned. The Rect entry is derived from the vertices with a 25-unit
 * margin, so VisualRectangle refuses direct assignment.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents a polyline/polygon annotation.
	/// </summary>
	public class PdfPolylineAnnotation : PdfMarkupAnnotation
	{
		/// <summary>
		/// Initializes a new instance of the PdfPolylineAnnotation class.
		/// </summary>
		public PdfPolylineAnnotation()
		{
			// Three components in C make LineColor read back as RGB, so a new annotation strokes
			// in that color at the default width of 1. UpdateAppearance runs with no Vertices, so
			// no path is emitted yet.
			this.AnnotationDictionary[PdfNames.Subtype] = PdfNames.PolyLine;
			this.AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
			this.AnnotationDictionary[PdfNames.C] = new PdfCosArray(new double[] { 1, 0, 0 });
			this.annotationType = PdfAnnotationType.Polyline;
			this.UpdateAppearance();
		}

		/// <summary>
		/// Unlike the public constructor, this one does not call UpdateAppearance, so the
		/// appearance is not regenerated on load.
		/// </summary>
		internal PdfPolylineAnnotation(PdfCosDictionary dictionary)
			: base(dictionary)
		{
			this.annotationType = PdfAnnotationType.Polyline;
		}

		/// <summary>
		/// Gets or sets the annotation vertices (points) array.
		/// Only valid for polygon / polyline annotation.
		/// </summary>
		public PdfPoint[] Points
		{
			get
			{
				PdfPoint[] points = null;
				PdfCosArray array = this.AnnotationDictionary[PdfNames.Vertices] as PdfCosArray;
				if (array != null)
				{
					// A pair count is taken with integer division, so an odd trailing number is
					// ignored; an empty or absent array yields null rather than an empty array.
					if (array.Length > 0)
					{
						points = new PdfPoint[array.Length / 2];
						for (int i = 0; i < points.Length; i++)
						{
							double x = array.GetElementAsNumber(2 * i);
							double y = array.GetElementAsNumber((2 * i) + 1);
							if (this.Page != null)
							{
								points[i] = ViewTable.ToVisualPoint(new PdfPoint(x, y), this.Page);
							}
							else
							{
								points[i] = new PdfPoint(x, y);
							}
						}
					}
				}

				return points;
			}
			set
			{
				// The Page is needed by ViewTable.ToStandardPoint to map each point.
				if (this.Page == null)
				{
					throw new ArgumentException("You must add the annotation to a page before setting the Points property.");
				}
				if (value == null)
				{
					this.AnnotationDictionary[PdfNames.Vertices] = null;
					return;
				}

				// Running bounds for the new Rect, each tightened by the first real point.
				double minX = 999999;
				double minY = 999999;
				double maxX = -999999;
				double maxY = -999999;
				bool isAtLeastOnePoint = false;

				PdfCosArray array = new PdfCosArray();
				this.AnnotationDictionary[PdfNames.Vertices] = array;
				for (int i = 0; i < value.Length; i++)
				{
					// Null entries are skipped; if every entry is null, Vertices becomes an empty
					// array and Rect keeps its previous value.
					if (value[i] != null)
					{
						var s = ViewTable.ToStandardPoint(value[i], this.Page);
						array.Add(new PdfCosNumber(s.X));
						array.Add(new PdfCosNumber(s.Y));
						if (s.X < minX)
						{
							minX = s.X;
						}
						if (s.X > maxX)
						{
							maxX = s.X;
						}
						if (s.Y < minY)
						{
							minY = s.Y;
						}
						if (s.Y > maxY)
						{
							maxY = s.Y;
						}

						isAtLeastOnePoint = true;
					}
				}

				if (isAtLeastOnePoint)
				{
					// Example: standard points (100,200) and (300,50) give minX 100, minY 50, maxX
					// 300, maxY 200, so Rect becomes [75 25 325 225].
					this.AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { minX - 25, minY - 25, maxX + 25, maxY + 25 });
				}
				this.UpdateAppearance();
			}
		}

		/// <summary>
		/// Gets or sets the rectangle in default coordinate system to which to map the drawing (from the appearance stream).
		/// </summary>
		public override PdfVisualRectangle VisualRectangle
		{
			get
			{
				return base.VisualRectangle;
			}
			set
			{
				// Rect is derived from the vertices in the Points setter, so direct assignment is
				// rejected.
				throw new InvalidOperationException("VisualRectangle property cannot be set for polyline / polygon annotations, use the Points property instead.");
			}
		}

		/// <summary>
		/// Gets or sets the interior color of for the annotation.
		/// </summary>
		public PdfColor InteriorColor
		{
			get
			{
				PdfColor color = null;
				PdfCosArray array = this.AnnotationDictionary[PdfNames.IC] as PdfCosArray;
				if (array != null)
				{
					// Only arrays of 1, 3 or 4 numbers map to a color; any other length leaves the
					// result null.
					double[] values = array.UnregisterDirectory();
					switch (values.Length)
					{
						case 1:
							color = new PdfGrayColor(values[0]);
							break;
						case 3:
							// Components are scaled from 0..1 to bytes with rounding, e.g. 0.5
							// gives 255 × 0.5 + 0.5 = 128.
							color = new PdfRgbColor((byte)((255.0 * values[0]) + 0.5), (byte)((255.0 * values[1]) + 0.5), (byte)((255.0 * values[2]) + 0.5));
							break;
						case 4:
							color = new PdfCmykColor(values[0], values[1], values[2], values[3]);
							break;
					}
				}

				return color;
			}
			set
			{
				// The comparison is against a freshly built color, so the dictionary and
				// appearance are only touched when the != operator reports a difference.
				if (this.InteriorColor != value)
				{
					if (value != null)
					{
						if ((value.ColorSpace.Type != PdfColorSpaceType.Gray) &&
							(value.ColorSpace.Type != PdfColorSpaceType.Rgb) &&
							(value.ColorSpace.Type != PdfColorSpaceType.Cmyk))
						{
							throw new ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
						}

						double[] values = value.ComponentValues;
						this.AnnotationDictionary[PdfNames.IC] = new PdfCosArray(values);
					}
					else
					{
						this.AnnotationDictionary[PdfNames.IC] = null;
					}

					this.UpdateAppearance();
				}
			}
		}

		/// <summary>
		/// Gets or sets the annotation line color.
		/// </summary>
		public PdfColor LineColor
		{
			get
			{
				PdfColor color = null;
				PdfCosArray array = this.AnnotationDictionary[PdfNames.C] as PdfCosArray;
				if (array != null)
				{
					double[] values = array.UnregisterDirectory();
					switch (values.Length)
					{
						case 1:
							color = new PdfGrayColor(values[0]);
							break;
						case 3:
							color = new PdfRgbColor((byte)((255.0 * values[0]) + 0.5), (byte)((255.0 * values[1]) + 0.5), (byte)((255.0 * values[2]) + 0.5));
							break;
						case 4:
							color = new PdfCmykColor(values[0], values[1], values[2], values[3]);
							break;
					}
				}

				return color;
			}
			set
			{
				if (value != null)
				{
					if ((value.ColorSpace.Type != PdfColorSpaceType.Gray) &&
						(value.ColorSpace.Type != PdfColorSpaceType.Rgb) &&
						(value.ColorSpace.Type != PdfColorSpaceType.Cmyk))
					{
						throw new ArgumentOutOfRangeException("LineColor", "LineColor must be Gray, RGB or CMYK.");
					}

					double[] values = value.ComponentValues;
					this.AnnotationDictionary[PdfNames.C] = new PdfCosArray(values);
				}
				else
				{
					this.AnnotationDictionary[PdfNames.C] = null;
				}

				this.UpdateAppearance();
			}
		}

		/// <summary>
		/// Gets or sets the line width.
		/// </summary>
		public double LineWidth
		{
			get
			{
				double lineWidth = 1;
				PdfCosDictionary border = this.AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;
				if (border != null)
				{
					// With no BS dictionary the width defaults to 1.
					lineWidth = border.ToggleOptions("/W", 1);
				}

				return lineWidth;
			}
			set
			{
				// Zero is accepted and means no stroke: UpdateAppearance then writes neither a
				// stroke color nor a width.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("LineWidth");
				}
				if (value != this.LineWidth)
				{
					PdfCosDictionary border = this.AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;
					if (border == null)
					{
						border = new PdfCosDictionary();
						this.AnnotationDictionary[PdfNames.BS] = border;
						// A BS dictionary created here also gets its S entry before W is written.
						border[PdfNames.S] = PdfNames.S;
					}

					border[PdfNames.W] = new PdfCosNumber(value);

					this.UpdateAppearance();
				}
			}
		}

		internal override void UpdateAppearance()
		{
			PdfCosStream stream = new PdfCosStream();
			stream[PdfNames.Type] = PdfNames.XObject;
			stream[PdfNames.Subtype] = PdfNames.Form;
			stream[PdfNames.FormType] = new PdfCosNumber(1);
			PdfCosArray array = new PdfCosArray();
			array.Add(PdfNames.PDF);
			PdfCosDictionary dict = new PdfCosDictionary();
			dict[PdfNames.ProcSet] = array;
			string flag = "";
			// Only an opacity in [0, 1) adds the transparency resource; at 1 or outside that range
			// the stream starts with no gs operator.
			if ((this.Opacity < 1) && (this.Opacity >= 0))
			{
				PdfCosDictionaryContainer extDict = new PdfCosDictionaryContainer();
				extDict[PdfNames.Type] = PdfNames.ExtGState;
				extDict[PdfNames.CA] = new PdfCosNumber(this.Opacity);
				extDict[PdfNames.ca] = new PdfCosNumber(this.Opacity);

				PdfCosDictionary resDict = new PdfCosDictionary();
				resDict["/Opacity"] = extDict;
				dict[PdfNames.ExtGState] = resDict;

				flag = "/Opacity gs\r\n";
			}

			stream[PdfNames.Resources] = dict;
			stream.InternalStream = new PdfBlockStream();
			BookmarkHelper.WriteText(stream.InternalStream, flag);

			// Vertex coordinates are later written relative to this rectangle's lower-left corner
			// so the path fits the BBox origin.
			PdfStandardRectangle srect = this.DisableComponent;
			double bboxWidth = srect.Width;
			double bboxHeight = srect.Height;
			int rotation = this.Rotation;
			// For quarter-turn rotations the box dimensions swap. Example: width 200, height 100
			// and rotation 90 give a 100 × 200 BBox, ratioW 2 and ratioH 0.5, written as "0.5 0 0
			// 2 0 0 cm".
			if (rotation == 90 || rotation == -90 || rotation == 270 || rotation == -270)
			{
				bboxWidth = srect.Height;
				bboxHeight = srect.Width;
				double ratioW = srect.Width / bboxWidth;
				double ratioH = srect.Height / bboxHeight;
				BookmarkHelper.WriteNumbers(stream.InternalStream, new double[] { ratioH, 0, 0, ratioW });
				BookmarkHelper.WriteText(stream.InternalStream, "0 0 cm\n");
			}

			double[] bbox = new double[] { 0, 0, bboxWidth, bboxHeight };
			stream[PdfNames.BBox] = new PdfCosArray(bbox);

			double[] matrix = DialogStream.GetPageRotationMatrix(bbox, rotation);
			stream[PdfNames.Matrix] = new PdfCosArray(matrix);

			double lineWidth = this.LineWidth;

			// The paint operator index adds 2 for a stroke and 1 for a fill: stroke only gives S,
			// fill only gives f, both give B, and neither leaves an empty operator.
			string[] strOp = new string[] { "", "f", "S", "B" };
			int opType = 0;
			if (this.LineColor != null)
			{
				// A line color with zero width is ignored, so opType cannot reach the stroke
				// values.
				if (lineWidth > 0)
				{
					int count = this.LineColor.WriteComponents(this.doubleBuffer, 0);
					BookmarkHelper.WriteDeviceColor(stream.InternalStream, this.doubleBuffer, 0, count, true);

					opType = 2;
				}
			}

			if (this.InteriorColor != null)
			{
				int count = this.InteriorColor.WriteComponents(this.doubleBuffer, 0);
				BookmarkHelper.WriteDeviceColor(stream.InternalStream, this.doubleBuffer, 0, count, false);
				opType++;
			}

			if (lineWidth > 0)
			{
				BookmarkHelper.WriteNumbers(stream.InternalStream, new double[] { lineWidth });
				BookmarkHelper.WriteText(stream.InternalStream, "w\n");
			}

			PdfCosArray points = this.AnnotationDictionary[PdfNames.Vertices] as PdfCosArray;
			if (points != null)
			{
				if (points.Length > 0)
				{
					double[] arr = points.UnregisterDirectory();
					// The first pair starts the path; each later pair adds a segment.
					if (arr.Length > 1)
					{
						double dx = arr[0] - srect.LLX;
						double dy = arr[1] - srect.LLY;
						BookmarkHelper.WriteNumbers(stream.InternalStream, new double[] { dx, dy });
						BookmarkHelper.WriteText(stream.InternalStream, "m\n");
					}

					for (int i = 2; i < arr.Length; i += 2)
					{
						double dx = arr[i] - srect.LLX;
						double dy = arr[i + 1] - srect.LLY;
						BookmarkHelper.WriteNumbers(stream.InternalStream, new double[] { dx, dy });
						BookmarkHelper.WriteText(stream.InternalStream, "l\n");
					}

					// A paint operator is written only when there are at least two points;
					// polygon-typed annotations close the path first.
					if (arr.Length > 3)
					{
						if (this.annotationType == PdfAnnotationType.Polygon)
						{
							BookmarkHelper.WriteText(stream.InternalStream, "h ");
						}

						BookmarkHelper.WriteText(stream.InternalStream, strOp[opType] + "\n");
					}
				}
			}

			// The content is passed through Filter.DisconnectDomain and the stream is labeled
			// FlateDecode to match.
			stream.InternalStream = Filter.DisconnectDomain(stream.InternalStream);
			stream[PdfNames.Filter] = PdfNames.FlateDecode;

			// Each call replaces the whole AP dictionary and the cached appearance object.
			PdfCosDictionary apDict = new PdfCosDictionary();
			apDict[PdfNames.N] = stream;
			this.AnnotationDictionary[PdfNames.AP] = apDict;
			this.appearance = new PdfAnnotationAppearance(stream);
		}
	}
}
