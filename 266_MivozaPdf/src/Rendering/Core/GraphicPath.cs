/*
 * Stores a path as a singly linked list of items running from start to end, each with a command
 * byte and a flat array of x, y coordinates, and keeps two running totals in step as items are
 * linked or unlinked. The drawing methods append items and track a current point, and the relative
 * variants add their deltas to that point. An offset set by SetOffset is consumed only by the next
 * RelativeMoveTo. GraphicPathItemCommand holds the command values, and GraphicPathItem holds the
 * item data, its link and an in-place affine transform.
 */
using System.ComponentModel;
using System.Text;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Rendering.Core
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public partial class GraphicPath
	{
		/// <summary>
		/// Added once by RelativeMoveTo and then cleared.
		/// </summary>
		private double offsetX;
		private double offsetY;
		/// <summary>
		/// The current point is updated by MoveTo, LineTo and CurveTo; InsertMoveTo, ClosePath and
		/// Transform leave it unchanged.
		/// </summary>
		private double currentX;
		private double currentY;
		private GraphicPathItem start;

		/// <summary>
		/// Number of items in the list, adjusted by every method that links or unlinks items.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int OperatorCount;

		/// <summary>
		/// Counts coordinates, not points: a MoveTo adds 2 and a cubic curve adds 6, so the count
		/// is 2 after Reset.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public int PointCount;

		private GraphicPathItem end;

		internal GraphicPath()
		{
			Reset();
		}

		/// <summary>
		/// Wraps one existing item without copying it; the counts cover only that item.
		/// </summary>
		internal GraphicPath(GraphicPathItem item)
		{
			start = item;
			end = item;
			offsetX = offsetY = 0;
			currentX = currentY = 0;
			PointCount = item.Points.Length;
			OperatorCount = 1;
		}

		/// <summary>
		/// Deep copy: each item is cloned with its own coordinate array and relinked through
		/// AppendItem, so edits to the copy's coordinates do not reach source. The offset and
		/// current point start at zero.
		/// </summary>
		internal GraphicPath(GraphicPath source)
		{
			start = new GraphicPathItem(source.start);
			end = start;
			PointCount = start.Points.Length;
			OperatorCount = 1;
			for (GraphicPathItem item = source.start.Next; item != null; item = item.Next)
			{
				AppendItem(new GraphicPathItem(item));
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public GraphicPathItem Start
		{
			get
			{
				return start;
			}
		}

		internal GraphicPathItem End
		{
			get
			{
				return end;
			}
		}

		/// <summary>
		/// Works on the stored, untransformed coordinates. The ±999999 seeds survive when no item
		/// has coordinates, and a path fresh from Reset still reports its starting MoveTo at (0,
		/// 0).
		/// </summary>
		internal void GetBounds(ref double minX, ref double minY, ref double maxX, ref double maxY)
		{
			minX = 999999;
			minY = 999999;
			maxX = -999999;
			maxY = -999999;

			for (GraphicPathItem item = start; item != null; item = item.Next)
			{
				double[] points = item.Points;
				for (int i = 0; i < points.Length; i += 2)
				{
					if (points[i] < minX)
					{
						minX = points[i];
					}
					if (points[i] > maxX)
					{
						maxX = points[i];
					}
					if (points[i + 1] < minY)
					{
						minY = points[i + 1];
					}
					if (points[i + 1] > maxY)
					{
						maxY = points[i + 1];
					}
				}
			}
		}

		/// <summary>
		/// Leaves the list holding a single MoveTo at (0, 0) rather than empty, so end is never
		/// null and later appends follow that item.
		/// </summary>
		internal void Reset()
		{
			start = new GraphicPathItem();
			end = start;
			offsetX = offsetY = 0;
			currentX = currentY = 0;
			start.ItemCommand = GraphicPathItemCommand.MoveTo;
			start.Points = new double[2];
			PointCount = 2;
			OperatorCount = 1;
		}

		/// <summary>
		/// Links the other path's items in directly rather than copying them. Both paths then share
		/// those items, so a later Transform on either one moves them in both.
		/// </summary>
		internal void Append(GraphicPath path)
		{
			end.Next = path.Start;
			end = path.End;
			PointCount += path.PointCount;
			OperatorCount += path.OperatorCount;
		}

		internal void AppendItem(GraphicPathItem item)
		{
			end.Next = item;
			end = item;
			PointCount += item.Points.Length;
			OperatorCount++;
		}

		/// <summary>
		/// Never removes the last remaining item, so start stays non-null; the removed item is only
		/// unlinked from this path.
		/// </summary>
		internal void RemoveFirst()
		{
			if (start.Next != null)
			{
				PointCount -= start.Points.Length;
				OperatorCount--;
				start = start.Next;
			}
		}

		/// <summary>
		/// Prepends without touching the current point, so relative operations still continue from
		/// the last appended point.
		/// </summary>
		internal void InsertMoveTo(double x, double y)
		{
			GraphicPathItem item = new GraphicPathItem();
			item.ItemCommand = GraphicPathItemCommand.MoveTo;
			item.Points = new double[] { x, y };
			item.Next = start;
			start = item;
			PointCount += 2;
			OperatorCount++;
		}

		/// <summary>
		/// A Close item has no coordinates: OperatorCount grows by one, PointCount is unchanged and
		/// the current point stays where it was.
		/// </summary>
		internal void ClosePath()
		{
			GraphicPathItem item = new GraphicPathItem();
			item.ItemCommand = GraphicPathItemCommand.Close;
			item.Points = new double[0];
			AppendItem(item);
		}

		private void GetCurrentPoint(out double x, out double y)
		{
			x = currentX;
			y = currentY;
		}

		internal void SetOffset(double x, double y)
		{
			offsetX = x;
			offsetY = y;
		}

		internal void MoveTo(double x, double y)
		{
			GraphicPathItem item = new GraphicPathItem();
			item.ItemCommand = GraphicPathItemCommand.MoveTo;
			item.Points = new double[] { x, y };
			AppendItem(item);
			currentX = x;
			currentY = y;
		}

		/// <summary>
		/// Example: current point (10, 5) and offset (2, 3) with deltas (1, 1) move to (13, 9). The
		/// offset is then cleared, so RelativeLineTo and RelativeCurveTo never see it.
		/// </summary>
		internal void RelativeMoveTo(double dx, double dy)
		{
			double x, y;
			GetCurrentPoint(out x, out y);
			MoveTo(offsetX + x + dx, offsetY + y + dy);
			offsetX = offsetY = 0;
		}

		internal void LineTo(double x, double y)
		{
			GraphicPathItem item = new GraphicPathItem();
			item.ItemCommand = GraphicPathItemCommand.LineTo;
			item.Points = new double[] { x, y };
			AppendItem(item);
			currentX = x;
			currentY = y;
		}

		internal void RelativeLineTo(double dx, double dy)
		{
			double x, y;
			GetCurrentPoint(out x, out y);
			LineTo(x + dx, y + dy);
		}

		internal void CurveTo(double x1, double y1, double x2, double y2, double x3, double y3)
		{
			GraphicPathItem item = new GraphicPathItem();
			item.ItemCommand = GraphicPathItemCommand.CCurve;
			item.Points = new double[] { x1, y1, x2, y2, x3, y3 };
			AppendItem(item);
			currentX = x3;
			currentY = y3;
		}

		/// <summary>
		/// Each delta is relative to the previous point of the curve, so the deltas accumulate:
		/// from (0, 0), deltas (1, 0), (1, 1), (0, 1) give (1, 0), (2, 1), (2, 2).
		/// </summary>
		internal void RelativeCurveTo(double dx1, double dy1, double dx2, double dy2, double dx3, double dy3)
		{
			double x, y;
			GetCurrentPoint(out x, out y);
			CurveTo(x + dx1, y + dy1, x + dx1 + dx2, y + dy1 + dy2, x + dx1 + dx2 + dx3, y + dy1 + dy2 + dy3);
		}

		/// <summary>
		/// The start point comes from the last item, not from the current point: a MoveTo or LineTo
		/// gives its point, a cubic gives its final pair, and anything else gives (0, 0).
		/// </summary>
		internal void QuadraticCurveTo(double controlX, double controlY, double x, double y)
		{
			double startX = 0;
			double startY = 0;
			if (end.ItemCommand == GraphicPathItemCommand.MoveTo || end.ItemCommand == GraphicPathItemCommand.LineTo)
			{
				startX = end.Points[0];
				startY = end.Points[1];
			}
			else if (end.ItemCommand == GraphicPathItemCommand.CCurve)
			{
				startX = end.Points[4];
				startY = end.Points[5];
			}

			// Raises the quadratic to a cubic whose control points lie two thirds of the way from
			// each end toward the control point; for example, start (0, 0), control (3, 3) and end
			// (6, 0) give (2, 2) and (4, 2).
			double x1 = (startX + controlX * 2) / 3;
			double y1 = (startY + controlY * 2) / 3;
			double x2 = (x + controlX * 2) / 3;
			double y2 = (y + controlY * 2) / 3;
			CurveTo(x1, y1, x2, y2, x, y);
		}

		/// <summary>
		/// Changes every item's coordinates in place; currentX, currentY and the offset are not
		/// transformed.
		/// </summary>
		internal void Transform(PdfMatrix matrix)
		{
			for (GraphicPathItem item = start; item != null; item = item.Next)
			{
				item.Transform(matrix);
			}
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			for (GraphicPathItem item = start; item != null; item = item.Next)
			{
				sb.Append(item.ToString() + " ");
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// The command values fit in the low four bits (EndPoly and Mask are both 15), while the item
	/// flags below use the high four bits (FlagsMask 240), so the two ranges do not overlap.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class GraphicPathItemCommand
	{
		public const byte Stop = 0;
		public const byte MoveTo = 1;
		public const byte LineTo = 2;
		public const byte CCurve = 3;
		public const byte VCurve = 4;
		public const byte YCurve = 5;
		public const byte Close = 6;
		public const byte EndPoly = 15;
		public const byte Mask = 15;

		public GraphicPathItemCommand()
		{
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class GraphicPathItem
	{
		internal const int NoFlags = 0;
		internal const int Flag1 = 16;
		internal const int Flag2 = 32;
		internal const int Flag3 = 64;
		internal const int Flag4 = 128;
		internal const int FlagsMask = 240;

		private byte command;
		private double[] points;
		private GraphicPathItem next;

		internal GraphicPathItem()
		{
		}

		internal GraphicPathItem(GraphicPathItem source)
		{
			command = source.command;
			// Clones the coordinate array but leaves Next null, so the copy is detached from the
			// source list.
			points = (double[])source.Points.Clone();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public byte ItemCommand
		{
			get
			{
				return command;
			}
			set
			{
				command = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public double[] Points
		{
			get
			{
				return points;
			}
			set
			{
				points = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public GraphicPathItem Next
		{
			get
			{
				return next;
			}
			set
			{
				next = value;
			}
		}

		/// <summary>
		/// Applies x' = M11*x + M21*y + TX and y' = M12*x + M22*y + TY to each pair. A null array
		/// is skipped, and a trailing unpaired value is left as is.
		/// </summary>
		internal void Transform(PdfMatrix matrix)
		{
			if (points != null)
			{
				for (int i = 0; i < points.Length - 1; i += 2)
				{
					double x = matrix.M11 * points[i] + matrix.M21 * points[i + 1] + matrix.TX;
					double y = matrix.M12 * points[i] + matrix.M22 * points[i + 1] + matrix.TY;
					points[i] = x;
					points[i + 1] = y;
				}
			}
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < points.Length; i++)
			{
				// Writes up to six decimals, with trailing zeros dropped.
				sb.AppendFormat("{0:0.######} ", points[i]);
			}
			if (command != 255)
			{
				sb.Append(command);
			}
			return sb.ToString();
		}
	}
}
