/*
 * Feeds path outlines into a CellRasterizer and sweeps the resulting cells into Scanline coverage.
 * Vertices come as doubles from path sources, optionally transformed by a matrix or first stroked
 * and dashed. They are scaled by 256 into 24.8 fixed point and pass through MoveTo, LineTo and
 * ClosePolygon, which track subpath state and, when a clip box is set, clip each segment against
 * it. BeginSweep closes the open subpath and sorts the cells; each SweepScanline call then turns
 * one non-empty row into alphas using the fill mode.
 */
using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering.Core;
namespace Mivoza.Pdf.Render.NetStandard
{
	internal class PathRasterizer
	{
		private enum SubpathState
		{
			None,
			Open,
			Closed
		}
		private enum FixedPoint
		{
			One = 256,
			FractionMask = 255,
			Two = 512,
			TwoMask = 511
		}
		private const int StateNone = 0;
		private const int StateOpen = 1;
		private const int StateClosed = 2;
		private PdfFillMode fillMode;
		/// <summary>
		/// Subpath start as handed to the cells (with clipping, the first point inside the box);
		/// CloseSubpath draws back to it.
		/// </summary>
		private int startX;
		private int startY;
		/// <summary>
		/// Unclipped MoveTo point; with clipping, ClosePolygon clips the closing segment toward it.
		/// </summary>
		private int moveX;
		private int moveY;
		private int lastX;
		private int lastY;
		/// <summary>
		/// Outcode of lastX,lastY against clipBox; equal outcodes at both ends of a segment let
		/// ClipLineTo skip ClipLine.
		/// </summary>
		private int lastOutcode;
		private PathRasterizer.SubpathState state;
		private BoundingBox clipBox;
		private bool hasClip;
		/// <summary>
		/// Next row that SweepScanline examines.
		/// </summary>
		private int currentRow;
		internal CellRasterizer cells;
		internal PathRasterizer(DeploymentProvider cellPool)
		{
			this.fillMode = PdfFillMode.Winding;
			this.startX = 0;
			this.startY = 0;
			this.state = PathRasterizer.SubpathState.None;
			this.hasClip = false;
			this.cells = new CellRasterizer(cellPool);
		}
		internal void SetFillMode(PdfFillMode fillMode)
		{
			this.fillMode = fillMode;
		}
		private void ResetCells()
		{
			this.cells.Reset();
			this.state = PathRasterizer.SubpathState.None;
		}
		internal void SetClipBox(double x1, double y1, double x2, double y2)
		{
			// The clip box is scaled by 256 into the same fixed-point units as the vertices.
			this.clipBox = new BoundingBox((int)(x1 * 256.0), (int)(y1 * 256.0), (int)(x2 * 256.0), (int)(y2 * 256.0));
			this.hasClip = true;
		}
		internal void ProcessCommand(double x, double y, int command)
		{
			if (DriveResolver.IsClose(command))
			{
				this.ClosePolygon();
				return;
			}
			if (DriveResolver.IsMoveTo(command))
			{
				// The cast truncates: x = 10.3 gives 2636.8, which becomes 2636.
				this.MoveTo((int)(x * 256.0), (int)(y * 256.0));
				return;
			}
			if (DriveResolver.IsVertex(command))
			{
				this.LineTo((int)(x * 256.0), (int)(y * 256.0));
			}
		}
		internal void MoveTo(int x, int y)
		{
			if (this.hasClip)
			{
				if (this.cells.IsSorted)
				{
					this.ResetCells();
				}
				// The open subpath is closed before moveX and moveY are overwritten, because
				// ClosePolygon clips its closing segment to the old move point.
				if (this.state == PathRasterizer.SubpathState.Open)
				{
					this.ClosePolygon();
				}
				this.lastX = (this.moveX = x);
				this.lastY = (this.moveY = y);
				this.state = PathRasterizer.SubpathState.None;
				this.lastOutcode = this.ComputeOutcode(x, y, this.clipBox);
				// A move point outside the box starts no subpath; ClipLineTo starts one where a
				// later segment enters.
				if (this.lastOutcode == 0)
				{
					this.StartSubpath(x, y);
					return;
				}
			}
			else
			{
				this.StartSubpath(x, y);
			}
		}
		internal void LineTo(int x, int y)
		{
			if (this.hasClip)
			{
				this.ClipLineTo(x, y);
				return;
			}
			this.AddLine(x, y);
		}
		internal void ClosePolygon()
		{
			if (this.state != PathRasterizer.SubpathState.Open)
			{
				return;
			}
			if (this.hasClip)
			{
				this.ClipLineTo(this.moveX, this.moveY);
			}
			this.CloseSubpath();
		}
		/// <summary>
		/// area is cover * 512 minus doubled area, so a fully covered cell gives 131072 and
		/// &gt;&gt; 9 gives 256. Winding mode takes the magnitude. Alternate folds it modulo 512,
		/// so winding 2 (512) gives 0 and 300 gives 212. Aliased output thresholds at 127, and the
		/// result is capped at 255.
		/// </summary>
		internal int CalculateAlpha(int area, bool aliased)
		{
			int alpha = area >> 9;
			if (alpha < 0)
			{
				alpha = -alpha;
			}
			if (this.fillMode == PdfFillMode.Alternate)
			{
				alpha &= 511;
				if (alpha > 256)
				{
					alpha = 512 - alpha;
				}
			}
			if (aliased)
			{
				alpha = ((alpha > 127) ? 255 : 0);
			}
			if (alpha > 255)
			{
				alpha = 255;
			}
			return alpha;
		}
		internal void SortCells()
		{
			this.cells.SortCells();
		}
		/// <summary>
		/// Closes any open subpath so its closing edge is counted, then sorts the cells; returns
		/// false when no cell was recorded, and SweepScanline expects a true result first.
		/// </summary>
		internal bool BeginSweep()
		{
			this.ClosePolygon();
			this.cells.SortCells();
			if (this.cells.FirstCell == null)
			{
				return false;
			}
			this.currentRow = this.cells.minY;
			return true;
		}
		internal bool BeginSweepAt(int y)
		{
			this.ClosePolygon();
			this.cells.SortCells();
			// Rows outside the cell bounds are refused.
			if (this.cells.FirstCell == null || y < this.cells.minY || y > this.cells.maxY)
			{
				return false;
			}
			this.currentRow = y;
			return true;
		}
		internal bool SweepScanline(Scanline scanline, bool aliased)
		{
			// Skips rows that yield no spans and returns false once past maxY; on success the
			// scanline holds one row and currentRow points past it.
			bool hasRow = true;
			while (hasRow)
			{
				if (this.currentRow > this.cells.maxY)
				{
					hasRow = false;
				}
				else
				{
					scanline.ResetSpans();
					ProjectAttribute cell = this.cells.GetRow((uint)this.currentRow);
					int cover = 0;
					while (cell != null)
					{
						int x = cell.x;
						int area = cell.area;
						// cover is a running sum from the left of the row, so each cell's cover
						// carries into every column to its right.
						cover += cell.cover;
						// Cells with the same x sit next to each other after sorting and are
						// merged here.
						while ((cell = cell.nextInRow) != null && cell.x == x)
						{
							area += cell.area;
							cover += cell.cover;
						}
						// A cell with area holds a partial edge crossing: its own alpha uses cover
						// minus area, and the span after it starts one column later.
						if (area != 0)
						{
							int alpha = this.CalculateAlpha((cover << 9) - area, aliased);
							if (alpha != 0)
							{
								scanline.AddCell(x, alpha);
							}
							x++;
						}
						// Columns between this cell and the next share the alpha given by cover
						// alone.
						if (cell != null && cell.x > x)
						{
							int alpha = this.CalculateAlpha(cover << 9, aliased);
							if (alpha != 0)
							{
								scanline.AddSpan(x, cell.x - x, alpha);
							}
						}
					}
					if (scanline.GetSpanCount() != 0)
					{
						break;
					}
					this.currentRow++;
				}
			}
			if (hasRow)
			{
				scanline.FinishRow(this.currentRow);
				this.currentRow++;
			}
			return hasRow;
		}
		internal void AddPath(QueueList path, int pathIndex = 0)
		{
			double x = 0.0;
			double y = 0.0;
			path.RemoveFunction(pathIndex);
			int command;
			while (!DriveResolver.IsStop(command = path.ClearQueue(ref x, ref y)))
			{
				this.ProcessCommand(x, y, command);
			}
		}
		internal void AddPath(BuilderStream path, int pathIndex = 0)
		{
			double x = 0.0;
			double y = 0.0;
			path.Rewind(pathIndex);
			int command;
			while (!DriveResolver.IsStop(command = path.Vertex(ref x, ref y)))
			{
				this.ProcessCommand(x, y, command);
			}
		}
		internal void AddTransformedPath(QueueList path, PdfMatrix matrix, int pathIndex = 0)
		{
			double x = 0.0;
			double y = 0.0;
			path.RemoveFunction(pathIndex);
			int command;
			while (!DriveResolver.IsStop(command = path.ClearQueue(ref x, ref y)))
			{
				// Points are transformed before the 256 scaling, so the matrix maps them into the
				// units of the clip box and cells.
				matrix.TransformPoint(ref x, ref y);
				this.ProcessCommand(x, y, command);
			}
		}
		/// <summary>
		/// Any open subpath is closed first, so each subpath adds a closed outline.
		/// </summary>
		private void StartSubpath(int x, int y)
		{
			if (this.state == PathRasterizer.SubpathState.Open)
			{
				this.CloseSubpath();
			}
			this.cells.MoveTo(x, y);
			this.startX = x;
			this.startY = y;
			this.state = PathRasterizer.SubpathState.Open;
		}
		private void AddLine(int x, int y)
		{
			// Lines before any start point are ignored; a line after a close draws from the
			// subpath start, where the closing edge ended.
			if (this.state != PathRasterizer.SubpathState.None)
			{
				this.cells.LineTo(x, y);
				this.state = PathRasterizer.SubpathState.Open;
			}
		}
		internal void CloseSubpath()
		{
			if (this.state == PathRasterizer.SubpathState.Open)
			{
				this.cells.LineTo(this.startX, this.startY);
				this.state = PathRasterizer.SubpathState.Closed;
			}
		}
		internal void ClipLineTo(int x, int y)
		{
			int outcode = this.ComputeOutcode(x, y, this.clipBox);
			// Both ends inside gives a plain line, or a subpath start if none is open; both ends
			// in the same outside region drop the segment.
			if (this.lastOutcode == outcode)
			{
				if (outcode == 0)
				{
					if (this.state == PathRasterizer.SubpathState.None)
					{
						this.StartSubpath(x, y);
					}
					else
					{
						this.AddLine(x, y);
					}
				}
			}
			else
			{
				// ClipLine writes up to three points: box corners where the line passes corner
				// regions, the entry point and the exit or end point.
				int[] clippedX = new int[4];
				int[] clippedY = new int[4];
				int pointCount = this.ClipLine(this.lastX, this.lastY, x, y, this.clipBox, clippedX, clippedY);
				int index = 0;
				while (pointCount-- > 0)
				{
					if (this.state == PathRasterizer.SubpathState.None)
					{
						this.StartSubpath(clippedX[index], clippedY[index]);
					}
					else
					{
						this.AddLine(clippedX[index], clippedY[index]);
					}
					index++;
				}
			}
			this.lastOutcode = outcode;
			this.lastX = x;
			this.lastY = y;
		}
		internal int ComputeOutcode(int x, int y, BoundingBox box)
		{
			int left = (x < box.X1) ? 1 : 0;
			int top = (y < box.Y1) ? 1 : 0;
			int right = (x > box.X2) ? 1 : 0;
			int bottom = (y > box.Y2) ? 1 : 0;
			return right | bottom << 1 | left << 2 | top << 3;
		}
		/// <summary>
		/// Parametric clipping: the t values where the line meets the entering and leaving x and y
		/// edges of box are compared. Where the line passes a corner region, box corners are
		/// emitted in place of intersections, so the outline still winds around the box. Returns
		/// how many points were written.
		/// </summary>
		internal int ClipLine(int x1, int y1, int x2, int y2, BoundingBox box, int[] clippedX, int[] clippedY)
		{
			int index = 0;
			float dx = (float)(x2 - x1);
			float dy = (float)(y2 - y1);
			int count = 0;
			// A zero dx or dy is replaced by a tiny value signed toward the box, so no division
			// below is zero by zero.
			if (dx == 0f)
			{
				dx = ((x1 > box.X1) ? -1E-30f : 1E-30f);
			}
			float xIn;
			float xOut;
			if (dx > 0f)
			{
				xIn = (float)box.X1;
				xOut = (float)box.X2;
			}
			else
			{
				xIn = (float)box.X2;
				xOut = (float)box.X1;
			}
			float tInX = (xIn - (float)x1) / dx;
			if (dy == 0f)
			{
				dy = ((y1 > box.Y1) ? -1E-30f : 1E-30f);
			}
			float yIn;
			float yOut;
			if (dy > 0f)
			{
				yIn = (float)box.Y1;
				yOut = (float)box.Y2;
			}
			else
			{
				yIn = (float)box.Y2;
				yOut = (float)box.Y1;
			}
			float tInY = (yIn - (float)y1) / dy;
			float tIn1;
			float tIn2;
			if (tInX < tInY)
			{
				tIn1 = tInX;
				tIn2 = tInY;
			}
			else
			{
				tIn1 = tInY;
				tIn2 = tInX;
			}
			// The segment ends before reaching either entry edge, so nothing is inside.
			if (tIn1 > 1f)
			{
				return count;
			}
			if (0f < tIn1)
			{
				clippedX[index] = (int)xIn;
				clippedY[index] = (int)yIn;
				index++;
				count++;
			}
			if (tIn2 > 1f)
			{
				return count;
			}
			float tOutX = (xOut - (float)x1) / dx;
			float tOutY = (yOut - (float)y1) / dy;
			float tOut1 = (tOutX < tOutY) ? tOutX : tOutY;
			// Both remaining parameters lie at or before the start, so there is nothing more to
			// add.
			if (tIn2 <= 0f && tOut1 <= 0f)
			{
				return count;
			}
			// The line leaves one slab before entering the other and misses the box; a corner
			// stands in for the crossing.
			if (tIn2 > tOut1)
			{
				if (tInX > tInY)
				{
					clippedX[index] = (int)xIn;
					clippedY[index] = (int)yOut;
				}
				else
				{
					clippedX[index] = (int)xOut;
					clippedY[index] = (int)yIn;
				}
				index++;
				count++;
				return count;
			}
			if (0f < tIn2)
			{
				if (tInX > tInY)
				{
					clippedX[index] = (int)xIn;
					clippedY[index] = (int)((float)y1 + dy * tInX);
				}
				else
				{
					clippedX[index] = (int)((float)x1 + dx * tInY);
					clippedY[index] = (int)yIn;
				}
				index++;
				count++;
			}
			if (tOut1 < 1f)
			{
				if (tOutX < tOutY)
				{
					clippedX[index] = (int)xOut;
					clippedY[index] = (int)((float)y1 + dy * tOutX);
				}
				else
				{
					clippedX[index] = (int)((float)x1 + dx * tOutY);
					clippedY[index] = (int)yOut;
				}
			}
			else
			{
				// The end point lies inside and is kept exactly.
				clippedX[index] = x2;
				clippedY[index] = y2;
			}
			index++;
			count++;
			return count;
		}
		internal void AddStroke(BuilderStream path, StrokeContext stroke, PdfMatrix matrix, double dashScale = 1.0, bool firstOption = false, bool secondOption = false)
		{
			double scale = SolutionContext.ScaleFactor(matrix);
			double lineWidth = stroke.LineWidth;
			// A stroke thinner than 0.3 device units is widened to 1; with scale 2, width 0.1
			// becomes 0.5.
			if (lineWidth * scale < 0.3)
			{
				lineWidth = 1.0 / scale;
			}
			if (stroke.DashPattern == null || stroke.DashPattern.Length == 0)
			{
				MethodHelper strokeSettings = new MethodHelper
				{
					CloneDeployment = stroke.LineJoin,
					CheckNetwork = stroke.LineCap,
					AddSymbol = (float)stroke.MiterLimit,
					BuildView = (float)lineWidth
				};
				QueueList output = new QueueList(path, strokeSettings, new SolutionSite());
				this.AddTransformedPath(output, matrix, 0);
				return;
			}
			PageDesigner dasher = new PageDesigner();
			double[] dashPattern = stroke.DashPattern;
			// An odd dash array is repeated once so dashes and gaps pair up; [3] becomes on 3, off
			// 3.
			if (dashPattern.Length % 2 == 1)
			{
				double[] destinationArray = new double[dashPattern.Length * 2];
				Array.Copy(dashPattern, 0, destinationArray, 0, dashPattern.Length);
				Array.Copy(dashPattern, 0, destinationArray, dashPattern.Length, dashPattern.Length);
				dashPattern = destinationArray;
			}
			for (int i = 0; i < dashPattern.Length; i += 2)
			{
				double dashLength = dashPattern[i];
				if (dashLength <= 9.999999974752427E-07)
				{
					dashLength = 0.10000000149011612;
				}
				double gapLength = dashPattern[i + 1];
				if (gapLength < 0.0)
				{
					gapLength = 0.0;
				}
				dasher.SearchFile(dashLength * dashScale, gapLength * dashScale);
			}
			dasher.UncheckStore(stroke.DashPhase * dashScale);
			MethodHelper dashedStrokeSettings = new MethodHelper
			{
				CloneDeployment = stroke.LineJoin,
				CheckNetwork = stroke.LineCap,
				AddSymbol = (float)stroke.MiterLimit,
				BuildView = (float)lineWidth
			};
			// The dasher's output feeds the stroker, so each dash is stroked as its own piece
			// before the matrix is applied.
			QueueList dashedOutput = new QueueList(new QueueList(path, dasher, new SolutionSite()), dashedStrokeSettings, new SolutionSite());
			this.AddTransformedPath(dashedOutput, matrix, 0);
		}
	}
}
