/*
 * Builds PDF graphics objects directly on COS dictionaries and streams: a page wrapped as a form
 * XObject, a path builder, a transparency group, tiling and shading patterns, and a plain color
 * brush. PdfPageContent reads a page's Contents, CropBox or MediaBox, Resources, Group and
 * rotation into one form stream whose Matrix undoes the rotation. PdfPath writes path operators
 * through DialogStream into its own stream and keeps the current point, subpath start and a
 * mirrored control point for relative and smooth calls, plus a running bounding box.
 * PdfPattern.FromDictionary picks a concrete pattern class from the PatternType and PaintType
 * numbers. Most setters write straight into the wrapped dictionary, so reading a value back goes
 * through the same entry.
 */
using System;
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.NETStandard;
namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Presents an existing page as a form XObject, so the page's drawing can be placed like any
	/// other form.
	/// </summary>
	public class PdfPageContent : PdfFormXObject
	{
		/// <summary>
		/// Only assembly code can set this, and nothing else in this class reads or changes it.
		/// </summary>
		private PdfSeparationInfo separationInfo;

		/// <summary>
		/// Starts from a new empty stream and names it with a fresh GUID in 32-digit "N" format,
		/// upper-cased, so each instance gets a distinct Name before the page data is copied in.
		/// </summary>
		internal PdfPageContent(PdfCosDictionary page)
			: base(new PdfCosStream())
		{
			Guid id = Guid.NewGuid();
			string idText = id.ToString("N").ToUpper();
			ContentStreamContainer[PdfNames.Subtype] = PdfNames.Form;
			ContentStreamContainer[PdfNames.Name] = new PdfCosName("/PageContent_" + idText);
			InitializeFromPage(page);
		}

		/// <summary>
		/// Contents may be a single stream, an array of streams or missing, and all three are
		/// turned into an array first; a missing entry becomes one empty stream, so the form draws
		/// nothing.
		/// </summary>
		private void InitializeFromPage(PdfCosDictionary page)
		{
			PdfCosArray contentStreams = null;
			PdfCosStream contentStream = page[PdfNames.Contents] as PdfCosStream;
			if (contentStream == null)
			{
				contentStreams = (page[PdfNames.Contents] as PdfCosArray);
				if (contentStreams == null)
				{
					contentStreams = new PdfCosArray();
					contentStreams.Add(new PdfCosStream());
				}
			}
			else
			{
				contentStreams = new PdfCosArray();
				contentStreams.Add(contentStream);
			}
			// CropBox falls back to MediaBox, and the chosen box decides both the BBox and the
			// rotation matrix below.
			PdfCosArray mediaBox = page[PdfNames.MediaBox] as PdfCosArray;
			PdfCosArray cropBox = page[PdfNames.CropBox] as PdfCosArray;
			if (cropBox == null)
			{
				cropBox = mediaBox;
			}
			PdfCosStream formStream = ContentStreamContainer as PdfCosStream;
			formStream[PdfNames.Type] = PdfNames.XObject;
			formStream[PdfNames.Subtype] = PdfNames.Form;
			formStream[PdfNames.BBox] = cropBox;
			formStream[PdfNames.Group] = page[PdfNames.Group];
			int index;
			// Several streams are decoded and joined into one new stream, because the form can
			// hold only one body.
			if (contentStreams.Length > 1)
			{
				formStream.InternalStream = new PdfBlockStream();
				index = 0;
				while (index < contentStreams.Length)
				{
					contentStream = (contentStreams[index] as PdfCosStream);
					contentStream.DecodedStream.WriteTo(formStream.InternalStream);
					// Byte 32 is an ASCII space, which keeps the last token of one stream from
					// running into the first token of the next.
					formStream.InternalStream.WriteByte(32);
					index++;
				}
				// After the joined bytes pass through Filter.DisconnectDomain, the Filter entry is
				// set to FlateDecode to match them.
				formStream.InternalStream = Filter.DisconnectDomain(formStream.InternalStream);
				formStream[PdfNames.Filter] = PdfNames.FlateDecode;
			}
			else
			{
				// A single content stream is shared with its stored data, Filter and DecodeParms.
				// This avoids decoding and re-encoding it.
				formStream.InternalStream = (contentStreams[0] as PdfCosStream).InternalStream;
				formStream[PdfNames.Filter] = (contentStreams[0] as PdfCosStream)[PdfNames.Filter];
				formStream[PdfNames.DecodeParms] = (contentStreams[0] as PdfCosStream)[PdfNames.DecodeParms];
			}
			// Only the page's own Resources entry is read; without one, the form gets no Resources
			// entry.
			PdfCosDictionary resources = page[PdfNames.Resources] as PdfCosDictionary;
			if (resources != null)
			{
				formStream[PdfNames.Resources] = resources;
			}
			// BBox keeps the four crop-box numbers as they are; all rotation work goes into Matrix
			// and the stored source size.
			double left = cropBox.GetElementAsNumber(0);
			double bottom = cropBox.GetElementAsNumber(1);
			double right = cropBox.GetElementAsNumber(2);
			double top = cropBox.GetElementAsNumber(3);
			double[] bbox = new double[4];
			double[] matrix = null;
			bbox[0] = left;
			bbox[1] = bottom;
			bbox[2] = right;
			bbox[3] = top;
			// The angle is brought into 0 to 359, because C# % keeps the sign: -90 % 360 is -90,
			// and adding 360 gives 270.
			int rotate = page.PublishAction("/Rotate", 0);
			rotate %= 360;
			if (rotate < 0)
			{
				rotate += 360;
			}
			// Each case stores the size as seen after rotation and a matrix that maps the crop box
			// onto a box starting at the origin.
			switch (rotate)
			{
			case 0:
				// With no rotation the matrix only shifts: a crop box [10 20 110 220] moves to [0
				// 0 100 200], width 100 and height 200.
				formStream["/XFSPDF:SourceWidth"] = new PdfCosNumber(Math.Abs(right - left));
				formStream["/XFSPDF:SourceHeight"] = new PdfCosNumber(Math.Abs(top - bottom));
				matrix = new double[6]
				{
				1.0,
				0.0,
				0.0,
				1.0,
				-left,
				-bottom
				};
				break;
			// Maps (x, y) to (y - bottom, right - x), so for [0 0 612 792] the corners land at (0,
			// 612) and (792, 0): width 792 and height 612.
			case 90:
				formStream["/XFSPDF:SourceWidth"] = new PdfCosNumber(Math.Abs(top - bottom));
				formStream["/XFSPDF:SourceHeight"] = new PdfCosNumber(Math.Abs(right - left));
				matrix = new double[6]
				{
				0.0,
				-1.0,
				1.0,
				0.0,
				-bottom,
				right
				};
				break;
			// Maps (x, y) to (right - x, top - y), so the (right, top) corner goes to the origin
			// and (left, bottom) to (width, height).
			case 180:
				formStream["/XFSPDF:SourceWidth"] = new PdfCosNumber(Math.Abs(right - left));
				formStream["/XFSPDF:SourceHeight"] = new PdfCosNumber(Math.Abs(top - bottom));
				matrix = new double[6]
				{
				-1.0,
				0.0,
				0.0,
				-1.0,
				right,
				top
				};
				break;
			// Maps (x, y) to (top - y, x - left), so (left, top) goes to the origin and (right,
			// bottom) to (height, width).
			case 270:
				formStream["/XFSPDF:SourceWidth"] = new PdfCosNumber(Math.Abs(top - bottom));
				formStream["/XFSPDF:SourceHeight"] = new PdfCosNumber(Math.Abs(right - left));
				matrix = new double[6]
				{
				0.0,
				1.0,
				-1.0,
				0.0,
				top,
				-left
				};
				break;
			}
			formStream[PdfNames.BBox] = new PdfCosArray(bbox);
			formStream[PdfNames.Matrix] = new PdfCosArray(matrix);
		}

		/// <summary>
		/// Width and Height return the sizes stored during construction, read with 0.0 as the
		/// fallback argument to ToggleOptions.
		/// </summary>
		public override double Width
		{
			get
			{
				return contentStreamContainer.ToggleOptions("/XFSPDF:SourceWidth", 0.0);
			}
		}

		public override double Height
		{
			get
			{
				return contentStreamContainer.ToggleOptions("/XFSPDF:SourceHeight", 0.0);
			}
		}

		public PdfSeparationInfo SeparationInfo
		{
			get
			{
				return separationInfo;
			}
			internal set
			{
				separationInfo = value;
			}
		}
	}
	/// <summary>
	/// Each call writes PDF path operators into pathStream at once; the methods marked internal
	/// work relative to the current point or mirror the last control point.
	/// </summary>
	public class PdfPath
	{
		private double minX;

		private double minY;

		private double maxX;

		private double maxY;

		private PdfBlockStream pathStream;

		private PdfPoint subpathStart;

		private PdfPoint currentPoint;

		/// <summary>
		/// Null after moves, lines and polygons; set after cubic and quadratic curves so that
		/// smooth curves can mirror it.
		/// </summary>
		private PdfPoint reflectedControlPoint;

		public PdfPath()
		{
			pathStream = new PdfBlockStream();
			currentPoint = new PdfPoint();
			subpathStart = new PdfPoint();
			reflectedControlPoint = null;
			// The bounds start inverted, so the first point sets both the minimum and the maximum.
			// Until a point is added, the rectangle from Bounds has no meaningful size.
			minX = (minY = double.MaxValue);
			maxX = (maxY = double.MinValue);
		}

		internal PdfBlockStream PathStream
		{
			get
			{
				return pathStream;
			}
		}

		internal PdfPoint CurrentPoint
		{
			get
			{
				return currentPoint;
			}
		}

		/// <summary>
		/// For points (1, 5) and (4, 2) the rectangle starts at (1, 2) with width 3 and height 3.
		/// </summary>
		internal PdfVisualRectangle Bounds
		{
			get
			{
				return new PdfVisualRectangle(minX, minY, maxX - minX, maxY - minY);
			}
		}

		private void UpdateBounds(double x, double y)
		{
			if (x < minX)
			{
				minX = x;
			}
			if (y < minY)
			{
				minY = y;
			}
			if (x > maxX)
			{
				maxX = x;
			}
			if (y > maxY)
			{
				maxY = y;
			}
		}

		/// <summary>
		/// Only the other path's operators are appended; this path's bounds, current point and
		/// subpath start do not change.
		/// </summary>
		public void AddPath(PdfPath path)
		{
			path.PathStream.WriteTo(pathStream);
		}

		public void StartSubpath(double x, double y)
		{
			currentPoint.X = x;
			currentPoint.Y = y;
			subpathStart.X = x;
			subpathStart.Y = y;
			DialogStream.MoveTo(pathStream, x, y);
			reflectedControlPoint = null;
			UpdateBounds(x, y);
		}

		/// <summary>
		/// The offset is added to the current point, not to the previous subpath start.
		/// </summary>
		internal void StartSubpathRelative(double dx, double dy)
		{
			currentPoint.X += dx;
			currentPoint.Y += dy;
			subpathStart.X = currentPoint.X;
			subpathStart.Y = currentPoint.Y;
			DialogStream.MoveTo(pathStream, currentPoint.X, currentPoint.Y);
			reflectedControlPoint = null;
			UpdateBounds(currentPoint.X, currentPoint.Y);
		}

		public void AddLineTo(double x, double y)
		{
			currentPoint.X = x;
			currentPoint.Y = y;
			DialogStream.LineTo(pathStream, x, y);
			reflectedControlPoint = null;
			UpdateBounds(currentPoint.X, currentPoint.Y);
		}

		internal void AddLineToRelative(double dx, double dy)
		{
			currentPoint.X += dx;
			currentPoint.Y += dy;
			DialogStream.LineTo(pathStream, currentPoint.X, currentPoint.Y);
			reflectedControlPoint = null;
			UpdateBounds(currentPoint.X, currentPoint.Y);
		}

		/// <summary>
		/// Continues from the current point with no move, and leaves the current point at the last
		/// element.
		/// </summary>
		public void AddPolyLineTo(PdfPoint[] points)
		{
			if (points == null)
			{
				throw new ArgumentNullException("points", "points cannot be null.");
			}
			for (int index = 0; index < points.Length; index++)
			{
				DialogStream.LineTo(pathStream, points[index].X, points[index].Y);
				UpdateBounds(points[index].X, points[index].Y);
			}
			currentPoint.X = points[points.Length - 1].X;
			currentPoint.Y = points[points.Length - 1].Y;
			reflectedControlPoint = null;
		}

		/// <summary>
		/// Draws a closed subpath of its own that starts at the first point; the current point ends
		/// at the last vertex.
		/// </summary>
		public void AddPolygon(PdfPoint[] points)
		{
			if (points == null || points.Length == 0)
			{
				throw new ArgumentNullException("points", "points cannot be null or empty.");
			}
			DialogStream.MoveTo(pathStream, points[0].X, points[0].Y);
			UpdateBounds(points[0].X, points[0].Y);
			for (int index = 1; index < points.Length; index++)
			{
				DialogStream.LineTo(pathStream, points[index].X, points[index].Y);
				UpdateBounds(points[index].X, points[index].Y);
			}
			DialogStream.ClosePath(pathStream);
			currentPoint.X = points[points.Length - 1].X;
			currentPoint.Y = points[points.Length - 1].Y;
			reflectedControlPoint = null;
		}

		/// <summary>
		/// The bounds take the whole box of the ellipse the arc comes from, not just the drawn
		/// part, and the current and mirrored points stay as they were.
		/// </summary>
		public void AddArc(double left, double top, double width, double height, double startAngle, double sweepAngle)
		{
			DialogStream.Arc(pathStream, left, top, width, height, startAngle, sweepAngle, 0.0, 0, false);
			UpdateBounds(left, top);
			UpdateBounds(left + width, top + height);
		}

		/// <summary>
		/// Like AddArc, the rectangle shapes widen the bounds by their full box and leave the
		/// current and mirrored points unchanged.
		/// </summary>
		public void AddRectangle(double left, double top, double width, double height)
		{
			DialogStream.Rectangle(pathStream, left, top, width, height, 0.0);
			UpdateBounds(left, top);
			UpdateBounds(left + width, top + height);
		}

		public void AddRoundRectangle(double left, double top, double width, double height, double ellipseWidth, double ellipseHeight)
		{
			DialogStream.EditXmlFile(pathStream, left, top, width, height, ellipseWidth, ellipseHeight, 0.0);
			UpdateBounds(left, top);
			UpdateBounds(left + width, top + height);
		}

		/// <summary>
		/// Control points widen the bounds too; a Bezier curve lies inside the hull of its points,
		/// so the box always encloses it. The mirror of x2 = 4 about x3 = 6 is 8.
		/// </summary>
		public void AddBezierTo(double x1, double y1, double x2, double y2, double x3, double y3)
		{
			DialogStream.CurveTo(pathStream, x1, y1, x2, y2, x3, y3);
			currentPoint.X = x3;
			currentPoint.Y = y3;
			reflectedControlPoint = new PdfPoint(x3 + (x3 - x2), y3 + (y3 - y2));
			UpdateBounds(x1, y1);
			UpdateBounds(x2, y2);
			UpdateBounds(x3, y3);
		}

		internal void AddBezierToRelative(double dx1, double dy1, double dx2, double dy2, double dx3, double dy3)
		{
			AddBezierTo(currentPoint.X + dx1, currentPoint.Y + dy1, currentPoint.X + dx2, currentPoint.Y + dy2, currentPoint.X + dx3, currentPoint.Y + dy3);
		}

		/// <summary>
		/// The first control point is the mirror of the previous curve's second control point, or
		/// the current point if there is no earlier curve.
		/// </summary>
		internal void AddSmoothBezierTo(double x2, double y2, double x3, double y3)
		{
			if (reflectedControlPoint != null)
			{
				DialogStream.CurveTo(pathStream, reflectedControlPoint.X, reflectedControlPoint.Y, x2, y2, x3, y3);
				UpdateBounds(reflectedControlPoint.X, reflectedControlPoint.Y);
			}
			else
			{
				DialogStream.CurveTo(pathStream, currentPoint.X, currentPoint.Y, x2, y2, x3, y3);
				UpdateBounds(currentPoint.X, currentPoint.Y);
			}
			UpdateBounds(x2, y2);
			UpdateBounds(x3, y3);
			currentPoint.X = x3;
			currentPoint.Y = y3;
			reflectedControlPoint = new PdfPoint(x3 + (x3 - x2), y3 + (y3 - y2));
		}

		internal void AddSmoothBezierToRelative(double dx2, double dy2, double dx3, double dy3)
		{
			AddSmoothBezierTo(currentPoint.X + dx2, currentPoint.Y + dy2, currentPoint.X + dx3, currentPoint.Y + dy3);
		}

		/// <summary>
		/// Raises the quadratic to a cubic, with each control point two-thirds of the way to the
		/// quadratic control: from (0, 0) with control (3, 3) to (6, 0) gives controls (2, 2) and
		/// (4, 2).
		/// </summary>
		internal void AddQuadraticBezierTo(double controlX, double controlY, double x, double y)
		{
			double control1X = (controlX * 2.0 + currentPoint.X) / 3.0;
			double control1Y = (controlY * 2.0 + currentPoint.Y) / 3.0;
			double control2X = (controlX * 2.0 + x) / 3.0;
			double control2Y = (controlY * 2.0 + y) / 3.0;
			DialogStream.CurveTo(pathStream, control1X, control1Y, control2X, control2Y, x, y);
			currentPoint.X = x;
			currentPoint.Y = y;
			UpdateBounds(control1X, control1Y);
			UpdateBounds(control2X, control2Y);
			UpdateBounds(x, y);
			// For quadratic curves the mirrored point is the quadratic control itself, not a cubic
			// control. This is what AddSmoothQuadraticBezierTo expects.
			reflectedControlPoint = new PdfPoint(x + (x - controlX), y + (y - controlY));
		}

		internal void AddQuadraticBezierToRelative(double dControlX, double dControlY, double dx, double dy)
		{
			AddQuadraticBezierTo(currentPoint.X + dControlX, currentPoint.Y + dControlY, currentPoint.X + dx, currentPoint.Y + dy);
		}

		/// <summary>
		/// With no earlier curve, the control equals the current point, which gives a straight
		/// segment.
		/// </summary>
		internal void AddSmoothQuadraticBezierTo(double x, double y)
		{
			if (reflectedControlPoint != null)
			{
				AddQuadraticBezierTo(reflectedControlPoint.X, reflectedControlPoint.Y, x, y);
			}
			else
			{
				AddQuadraticBezierTo(currentPoint.X, currentPoint.Y, x, y);
			}
		}

		internal void AddSmoothQuadraticBezierToRelative(double dx, double dy)
		{
			AddSmoothQuadraticBezierTo(currentPoint.X + dx, currentPoint.Y + dy);
		}

		/// <summary>
		/// Points are taken in groups of three, each holding two controls and an end point, and
		/// each curve starts where the last one ended.
		/// </summary>
		public void AddPolyBezierTo(PdfPoint[] points)
		{
			if (points == null)
			{
				throw new ArgumentNullException("points", "points cannot be null.");
			}
			if (points.Length < 3)
			{
				throw new ArgumentException("points array must have at least 3 elements.", "points");
			}
			for (int index = 0; index < points.Length; index += 3)
			{
				AddBezierTo(points[index].X, points[index].Y, points[index + 1].X, points[index + 1].Y, points[index + 2].X, points[index + 2].Y);
			}
		}

		public void AddEllipse(double left, double top, double width, double height)
		{
			DialogStream.Ellipse(pathStream, left, top, width, height, 0.0);
			UpdateBounds(left, top);
			UpdateBounds(left + width, top + height);
		}

		/// <summary>
		/// The current point returns to the subpath start; the mirrored control point is left
		/// unchanged.
		/// </summary>
		public void CloseSubpath()
		{
			currentPoint.X = subpathStart.X;
			currentPoint.Y = subpathStart.Y;
			DialogStream.ClosePath(pathStream);
		}
	}
	/// <summary>
	/// Wraps the group dictionary from the base class; the default constructor marks it with S
	/// Transparency.
	/// </summary>
	public class PdfTransparencyGroup : PdfGroupXObject
	{
		private PdfColorSpace colorSpace;

		public PdfTransparencyGroup()
		{
			cosGroup[PdfNames.S] = PdfNames.Transparency;
		}

		/// <summary>
		/// The CS entry becomes a PdfColorSpace only when present; the S entry is not rewritten
		/// here.
		/// </summary>
		internal PdfTransparencyGroup(PdfCosDictionary groupDictionary)
			: base(groupDictionary)
		{
			PdfCosObject cosColorSpace = groupDictionary[PdfNames.CS];
			if (cosColorSpace != null)
			{
				colorSpace = PdfColorSpace.CreateFromCosColorSpace(cosColorSpace);
			}
		}

		public PdfColorSpace ColorSpace
		{
			get
			{
				return colorSpace;
			}
			// The cached object and the CS entry are kept in step, and null is written to CS when
			// the value is null.
			set
			{
				colorSpace = value;
				if (colorSpace != null)
				{
					cosGroup[PdfNames.CS] = colorSpace.CosColorSpace;
				}
				else
				{
					cosGroup[PdfNames.CS] = null;
				}
			}
		}

		public bool Isolated
		{
			get
			{
				return cosGroup.GetKeyValueAsBool(PdfNames.I, false);
			}
			set
			{
				cosGroup[PdfNames.I] = new PdfCosBoolean(value);
			}
		}

		public bool Knockout
		{
			get
			{
				return cosGroup.GetKeyValueAsBool(PdfNames.K, false);
			}
			set
			{
				cosGroup[PdfNames.K] = new PdfCosBoolean(value);
			}
		}
	}
	/// <summary>
	/// PaintType 1 makes the tiles carry their own colors.
	/// </summary>
	public class PdfColoredTilingPattern : PdfTilingPattern
	{
		public PdfColoredTilingPattern(double width, double height)
			: base(width, height)
		{
			PatternContainer.ContentStreamContainer[PdfNames.PaintType] = new PdfCosNumber(1.0);
		}
	}
	/// <summary>
	/// Subclasses give BatchBuildIcon the dictionary that holds their entries; the base returns
	/// null.
	/// </summary>
	public abstract class PdfPattern
	{
		internal virtual PdfCosDictionaryContainer BatchBuildIcon
		{
			get
			{
				return null;
			}
		}

		protected PdfPattern()
		{
		}

		/// <summary>
		/// Returns null for any PatternType other than 1 or 2, for a tiling PaintType other than 1
		/// or 2, and for a shading pattern without a Shading dictionary.
		/// </summary>
		internal static PdfPattern FromDictionary(PdfCosDictionary patternDictionary)
		{
			PdfPattern pattern = null;
			int patternType = patternDictionary.PublishAction(PdfNames.PatternType, 0);
			if (patternType == 1)
			{
				PdfFormXObject form = new PdfFormXObject(patternDictionary as PdfCosStream);
				int paintType = patternDictionary.PublishAction(PdfNames.PaintType, 0);
				switch (paintType)
				{
				case 1:
					// The 1 by 1 constructor builds a temporary form, and the form wrapping the
					// given dictionary then replaces it, so the dictionary's own entries stay in
					// charge.
					pattern = new PdfColoredTilingPattern(1.0, 1.0);
					(pattern as PdfColoredTilingPattern).PatternContainer = form;
					break;
				case 2:
					pattern = new PdfUncoloredTilingPattern(1.0, 1.0);
					(pattern as PdfUncoloredTilingPattern).PatternContainer = form;
					break;
				}
			}
			else if (patternType == 2)
			{
				PdfCosDictionary shading = patternDictionary[PdfNames.Shading] as PdfCosDictionary;
				if (shading != null)
				{
					pattern = new PdfShadingPattern(PdfShading.FromDictionary(shading));
				}
			}
			return pattern;
		}
	}
	/// <summary>
	/// Holds a new dictionary with Type Pattern and PatternType 2, and BatchBuildIcon returns that
	/// dictionary.
	/// </summary>
	public class PdfShadingPattern : PdfPattern
	{
		private PdfCosDictionaryContainer patternDictionary;

		private PdfShading shading;

		internal override PdfCosDictionaryContainer BatchBuildIcon
		{
			get
			{
				return patternDictionary;
			}
		}

		public PdfShading Shading
		{
			get
			{
				return shading;
			}
			set
			{
				shading = value;
				if (shading != null)
				{
					patternDictionary[PdfNames.Shading] = shading.CosDictionary;
				}
				else
				{
					patternDictionary[PdfNames.Shading] = null;
				}
			}
		}

		/// <summary>
		/// The six numbers are stored in the order M11, M12, M21, M22, TX, TY, and a null value
		/// writes null to Matrix.
		/// </summary>
		public PdfMatrix Matrix
		{
			get
			{
				PdfMatrix matrix = null;
				PdfCosArray cosMatrix = patternDictionary[PdfNames.Matrix] as PdfCosArray;
				if (cosMatrix != null)
				{
					matrix = new PdfMatrix(cosMatrix.UnregisterDirectory());
				}
				return matrix;
			}
			set
			{
				PdfCosArray cosMatrix = null;
				if (value != null)
				{
					cosMatrix = new PdfCosArray(new double[6]
					{
					value.M11,
					value.M12,
					value.M21,
					value.M22,
					value.TX,
					value.TY
					});
				}
				patternDictionary[PdfNames.Matrix] = cosMatrix;
			}
		}

		public PdfShadingPattern()
		{
			patternDictionary = new PdfCosDictionaryContainer();
			patternDictionary[PdfNames.Type] = PdfNames.Pattern;
			patternDictionary[PdfNames.PatternType] = new PdfCosNumber(2.0);
		}

		public PdfShadingPattern(PdfShading shading)
			: this()
		{
			Shading = shading;
		}
	}
	/// <summary>
	/// A form XObject's stream dictionary doubles as the pattern dictionary, so drawing through
	/// Graphics fills the tile and every property writes into the same entries.
	/// </summary>
	public abstract class PdfTilingPattern : PdfPattern
	{
		protected PdfFormXObject patternContainer;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfFormXObject PatternContainer
		{
			get
			{
				return patternContainer;
			}
			set
			{
				patternContainer = value;
			}
		}

		internal override PdfCosDictionaryContainer BatchBuildIcon
		{
			get
			{
				return patternContainer.ContentStreamContainer;
			}
		}

		public PdfGraphics Graphics
		{
			get
			{
				return patternContainer.Graphics;
			}
		}

		public double Width
		{
			get
			{
				return patternContainer.Width;
			}
		}

		public double Height
		{
			get
			{
				return patternContainer.Height;
			}
		}

		public double XStep
		{
			get
			{
				return patternContainer.ContentStreamContainer.ToggleOptions("/XStep", 0.0);
			}
			set
			{
				patternContainer.ContentStreamContainer[PdfNames.XStep] = new PdfCosNumber(value);
			}
		}

		public double YStep
		{
			get
			{
				return patternContainer.ContentStreamContainer.ToggleOptions("/YStep", 0.0);
			}
			set
			{
				patternContainer.ContentStreamContainer[PdfNames.YStep] = new PdfCosNumber(value);
			}
		}

		public PdfMatrix Matrix
		{
			get
			{
				PdfMatrix matrix = null;
				PdfCosArray cosMatrix = patternContainer.ContentStreamContainer[PdfNames.Matrix] as PdfCosArray;
				if (cosMatrix != null)
				{
					matrix = new PdfMatrix(cosMatrix.UnregisterDirectory());
				}
				return matrix;
			}
			set
			{
				PdfCosArray cosMatrix = null;
				if (value != null)
				{
					cosMatrix = new PdfCosArray(new double[6]
					{
					value.M11,
					value.M12,
					value.M21,
					value.M22,
					value.TX,
					value.TY
					});
				}
				patternContainer.ContentStreamContainer[PdfNames.Matrix] = cosMatrix;
			}
		}

		/// <summary>
		/// Subtype is written as null because the form constructor sets it, while this dictionary
		/// is meant to be a Pattern. XStep and YStep start at the tile size, so tiles sit edge to
		/// edge.
		/// </summary>
		public PdfTilingPattern(double width, double height)
		{
			patternContainer = new PdfFormXObject(width, height);
			patternContainer.ContentStreamContainer[PdfNames.Type] = PdfNames.Pattern;
			patternContainer.ContentStreamContainer[PdfNames.Subtype] = null;
			patternContainer.ContentStreamContainer[PdfNames.PatternType] = new PdfCosNumber(1.0);
			patternContainer.ContentStreamContainer[PdfNames.TilingType] = new PdfCosNumber(1.0);
			patternContainer.ContentStreamContainer[PdfNames.XStep] = new PdfCosNumber(width);
			patternContainer.ContentStreamContainer[PdfNames.YStep] = new PdfCosNumber(height);
		}
	}
	/// <summary>
	/// PaintType 2 leaves the tile uncolored, so the color is chosen where the pattern is used.
	/// </summary>
	public class PdfUncoloredTilingPattern : PdfTilingPattern
	{
		public PdfUncoloredTilingPattern(double width, double height)
			: base(width, height)
		{
			PatternContainer.ContentStreamContainer[PdfNames.PaintType] = new PdfCosNumber(2.0);
		}
	}
	/// <summary>
	/// Holds a single fill color; a brush made with no color is black in RGB.
	/// </summary>
	public class PdfBrush
	{
		protected PdfColor color;

		public virtual PdfColor Color
		{
			get
			{
				return color;
			}
			set
			{
				// The constructor also goes through this setter, so a pattern color is refused
				// there as well.
				if (value is PdfPatternColor)
				{
					throw new ArgumentException("A pattern color can be used only with a pattern brush.");
				}
				color = value;
			}
		}

		public PdfBrush()
			: this(new PdfRgbColor(0, 0, 0))
		{
		}

		public PdfBrush(PdfColor color)
		{
			Color = color;
		}
	}
}
