/*
 * Turns polygon edges given in 24.8 fixed point (256 subpixel units per cell) into per-cell
 * accumulators of signed cover and doubled area. MoveTo and LineTo feed edges. RenderLine cuts
 * each edge into per-row pieces, and RenderScanline cuts those into per-cell pieces, each adding
 * to currentCell. SetCell switches cells when the position changes: RecordCell appends the old
 * cell to a linked list behind a sentinel, and the min/max bounds are widened. SortCells then
 * buckets the list into x-ordered rows for GetRow, which the sweep reads; a MoveTo after sorting
 * starts over through Reset.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
	internal class CellRasterizer
	{
		/// <summary>
		/// Receives coverage from the edge piece being drawn; it joins the list only when SetCell
		/// leaves it or SortCells runs, and only if it holds nonzero area or cover.
		/// </summary>
		private ProjectAttribute currentCell;
		private DeploymentProvider cellPool;
		/// <summary>
		/// End point of the previous MoveTo or LineTo in 24.8 fixed point; the next LineTo draws
		/// from here.
		/// </summary>
		private int lastX;
		private int lastY;
		/// <summary>
		/// Cell bounds widened by SetCell; minX stays at int.MaxValue until the first cell change,
		/// which HasCells tests.
		/// </summary>
		internal int minX;
		internal int minY;
		internal int maxX;
		internal int maxY;
		private bool isSorted;
		private ProjectAttribute tailCell;
		/// <summary>
		/// Sentinel whose next is the first recorded cell, while tailCell points at the last so
		/// RecordCell appends without walking the list.
		/// </summary>
		private ProjectAttribute headCell;
		/// <summary>
		/// Per-row list heads built by SortCells, indexed by cell y minus minY and chained through
		/// nextInRow.
		/// </summary>
		private ProjectAttribute[] rows;
		internal bool IsSorted
		{
			get
			{
				return this.isSorted;
			}
		}
		internal bool HasCells
		{
			get
			{
				return this.minX != 2147483647;
			}
		}
		internal ProjectAttribute FirstCell
		{
			get
			{
				return this.headCell.next;
			}
		}
		internal CellRasterizer(DeploymentProvider cellPool)
		{
			this.headCell = new ProjectAttribute(32767, 32767, 0, 0);
			this.tailCell = this.headCell;
			this.rows = null;
			this.cellPool = cellPool;
			// The starting cell sits at 32767,32767, so the first SetCell to any other cell
			// replaces it.
			this.currentCell = cellPool.NextCell(32767, 32767, 0, 0);
			this.lastX = 0;
			this.lastY = 0;
			this.minX = 2147483647;
			this.minY = 2147483647;
			this.maxX = -2147483648;
			this.maxY = -2147483648;
			this.isSorted = false;
		}
		internal CellRasterizer(CellRasterizer source)
		{
		}
		private void SetCell(int cellX, int cellY)
		{
			// A new cell is fetched only when the position changes; repeated calls for the same
			// cell keep accumulating into it.
			if (this.currentCell.x != cellX || this.currentCell.y != cellY)
			{
				this.RecordCell();
				this.currentCell = this.cellPool.NextCell(cellX, cellY, 0, 0);
				if (cellX < this.minX)
				{
					this.minX = cellX;
				}
				if (cellX > this.maxX)
				{
					this.maxX = cellX;
				}
				if (cellY < this.minY)
				{
					this.minY = cellY;
				}
				if (cellY > this.maxY)
				{
					this.maxY = cellY;
				}
			}
		}
		private void RecordCell()
		{
			// Cells that an edge only passed through without adding area or cover stay out of the
			// list.
			if (this.currentCell.area != 0 || this.currentCell.cover != 0)
			{
				this.tailCell.next = this.currentCell;
				this.tailCell = this.currentCell;
			}
		}
		/// <summary>
		/// Adds one edge piece inside cell row ey: x1 and x2 are 24.8 x values, y1 and y2 are
		/// offsets 0..256 within the row. Each cell gets cover equal to its y change and area equal
		/// to (entry fraction + exit fraction) * cover. Example: x1=100, x2=612, y from 0 to 256
		/// gives cell 0 cover 78 area 356*78, cell 1 cover 128 area 256*128, cell 2 cover 50 area
		/// 100*50, so the total cover is 256.
		/// </summary>
		private void RenderScanline(int ey, int x1, int y1, int x2, int y2)
		{
			int ex1 = x1 >> 8;
			int ex2 = x2 >> 8;
			int fx1 = x1 & 255;
			int fx2 = x2 & 255;
			// A horizontal piece adds no cover, so only the current cell moves to the end cell.
			if (y1 == y2)
			{
				this.SetCell(ex2, ey);
				return;
			}
			int delta;
			// Both ends lie in one cell, so that cell takes the whole y change.
			if (ex1 == ex2)
			{
				delta = y2 - y1;
				this.currentCell.AddCoverage(delta, (fx1 + fx2) * delta);
				return;
			}
			// product/dx is the y change until x reaches the first cell boundary: fraction 256
			// moving right, fraction 0 moving left. For leftward pieces dx is negated so every
			// division uses a positive divisor.
			int product = (256 - fx1) * (y2 - y1);
			int first = 256;
			int increment = 1;
			int dx = x2 - x1;
			if (dx < 0)
			{
				product = fx1 * (y2 - y1);
				first = 0;
				increment = -1;
				dx = -dx;
			}
			delta = product / dx;
			int remainder = product % dx;
			// C# division truncates toward zero; this turns it into floor division so remainder
			// stays in 0..dx-1 for the error accumulation below.
			if (remainder < 0)
			{
				delta--;
				remainder += dx;
			}
			this.currentCell.AddCoverage(delta, (fx1 + first) * delta);
			ex1 += increment;
			this.SetCell(ex1, ey);
			y1 += delta;
			if (ex1 != ex2)
			{
				// y1 already includes delta, so this is 256 times the full y change; lift is the y
				// change per whole cell and rest is its remainder.
				product = 256 * (y2 - y1 + delta);
				int lift = product / dx;
				int rest = product % dx;
				if (rest < 0)
				{
					lift--;
					rest += dx;
				}
				// Starting one dx below zero makes the loop add 1 to delta exactly when the
				// accumulated remainders reach a whole unit, so the per-cell deltas add up to the
				// exact total.
				remainder -= dx;
				while (ex1 != ex2)
				{
					delta = lift;
					remainder += rest;
					if (remainder >= 0)
					{
						remainder -= dx;
						delta++;
					}
					// A cell crossed fully in x has entry and exit fractions that sum to 256.
					this.currentCell.AddCoverage(delta, 256 * delta);
					y1 += delta;
					ex1 += increment;
					this.SetCell(ex1, ey);
				}
			}
			// The last cell takes whatever y change is left, so rounding never loses cover; it is
			// entered at fraction 256 - first.
			delta = y2 - y1;
			this.currentCell.AddCoverage(delta, (fx2 + 256 - first) * delta);
		}
		/// <summary>
		/// Cuts an edge into per-row pieces for RenderScanline and moves currentCell to the row
		/// where each next piece starts.
		/// </summary>
		private void RenderLine(int x1, int y1, int x2, int y2)
		{
			int limit = 4194304;
			int dx = x2 - x1;
			// Edges 16384 cells or wider are halved recursively so that products such as 256 * dx
			// below stay within int range (256 * 4194304 = 2^30).
			if (dx >= limit || dx <= -limit)
			{
				int midX = x1 + x2 >> 1;
				int midY = y1 + y2 >> 1;
				this.RenderLine(x1, y1, midX, midY);
				this.RenderLine(midX, midY, x2, y2);
				return;
			}
			int dy = y2 - y1;
			int ey1 = y1 >> 8;
			int ey2 = y2 >> 8;
			int fy1 = y1 & 255;
			int fy2 = y2 & 255;
			if (ey1 == ey2)
			{
				this.RenderScanline(ey1, x1, fy1, x2, fy2);
				return;
			}
			int increment = 1;
			// For a vertical edge the x fraction is constant, so each row gets cover equal to its
			// y change and area 2*fx times that, with no per-cell stepping.
			if (dx == 0)
			{
				int cellX = x1 >> 8;
				int doubleFraction = x1 - (cellX << 8) << 1;
				int edge = 256;
				if (dy < 0)
				{
					edge = 0;
					increment = -1;
				}
				int step = edge - fy1;
				this.currentCell.AddCoverage(step, doubleFraction * step);
				ey1 += increment;
				this.SetCell(cellX, ey1);
				// Full rows add cover +256 going down (edge 256) or -256 going up (edge 0).
				step = edge + edge - 256;
				int stepArea = doubleFraction * step;
				while (ey1 != ey2)
				{
					this.currentCell.SetCoverage(step, stepArea);
					ey1 += increment;
					this.SetCell(cellX, ey1);
				}
				step = fy2 - 256 + edge;
				this.currentCell.AddCoverage(step, doubleFraction * step);
				return;
			}
			// Same stepping as RenderScanline with x and y swapped: delta is the floored x change
			// up to the first row boundary, and later rows step by lift with remainder
			// accumulation.
			int product = (256 - fy1) * dx;
			int first = 256;
			if (dy < 0)
			{
				product = fy1 * dx;
				first = 0;
				increment = -1;
				dy = -dy;
			}
			int delta = product / dy;
			int remainder = product % dy;
			if (remainder < 0)
			{
				delta--;
				remainder += dy;
			}
			int x = x1 + delta;
			// The first piece runs from fy1 to the row edge at first; the middle pieces span a
			// whole row, from 256 - first to first.
			this.RenderScanline(ey1, x1, fy1, x, first);
			ey1 += increment;
			this.SetCell(x >> 8, ey1);
			if (ey1 != ey2)
			{
				product = 256 * dx;
				int lift = product / dy;
				int rest = product % dy;
				if (rest < 0)
				{
					lift--;
					rest += dy;
				}
				remainder -= dy;
				while (ey1 != ey2)
				{
					delta = lift;
					remainder += rest;
					if (remainder >= 0)
					{
						remainder -= dy;
						delta++;
					}
					int nextX = x + delta;
					this.RenderScanline(ey1, x, 256 - first, nextX, first);
					x = nextX;
					ey1 += increment;
					this.SetCell(x >> 8, ey1);
				}
			}
			// The last piece ends at the real end point, so accumulated x rounding cannot drift
			// past x2.
			this.RenderScanline(ey1, x, 256 - first, x2, fy2);
		}
		/// <summary>
		/// Drops recorded cells, rows and bounds so that the next path starts empty.
		/// </summary>
		internal void Reset()
		{
			this.headCell.next = null;
			this.tailCell = this.headCell;
			this.rows = null;
			this.currentCell = this.cellPool.NextCell(32767, 32767, 0, 0);
			this.lastX = 0;
			this.lastY = 0;
			this.minX = 2147483647;
			this.minY = 2147483647;
			this.maxX = -2147483647;
			this.maxY = -2147483647;
			this.isSorted = false;
		}
		internal void MoveTo(int x, int y)
		{
			// Cells left from a finished sweep are discarded before a new path begins.
			if (this.isSorted)
			{
				this.Reset();
			}
			this.SetCell(x >> 8, y >> 8);
			this.lastX = x;
			this.lastY = y;
		}
		internal void LineTo(int x, int y)
		{
			this.RenderLine(this.lastX, this.lastY, x, y);
			this.lastX = x;
			this.lastY = y;
			// New edges make the row buckets stale, so the next SortCells rebuilds them.
			this.isSorted = false;
		}
		/// <summary>
		/// Records the pending current cell, then inserts the listed cells into their rows'
		/// nextInRow chains in ascending x. A cell whose x equals existing ones goes before them,
		/// so cells sharing a column stay adjacent for SweepScanline to merge.
		/// </summary>
		internal void SortCells()
		{
			if (this.isSorted)
			{
				return;
			}
			this.RecordCell();
			if (this.headCell.next == null)
			{
				return;
			}
			if (this.maxY > 0 && this.minY < 0)
			{
				return;
			}
			int rowCount = this.maxY - this.minY + 1;
			this.rows = new ProjectAttribute[rowCount];
			ProjectAttribute cell = this.headCell.next;
			while (cell != null)
			{
				if (this.rows[cell.y - this.minY] == null)
				{
					this.rows[cell.y - this.minY] = cell;
				}
				else
				{
					ProjectAttribute previous = null;
					ProjectAttribute current = this.rows[cell.y - this.minY];
					while (current != null && current.x < cell.x)
					{
						previous = current;
						current = current.nextInRow;
					}
					if (previous == null)
					{
						cell.nextInRow = current;
						this.rows[cell.y - this.minY] = cell;
					}
					else
					{
						previous.nextInRow = cell;
						cell.nextInRow = current;
					}
				}
				cell = cell.next;
			}
			this.isSorted = true;
		}
		internal int RowCellCount(uint y)
		{
			return 0;
		}
		internal ProjectAttribute GetRow(uint y)
		{
			// Rows are stored relative to minY.
			return this.rows[(int)((long)y - this.minY)];
		}
	}
}
