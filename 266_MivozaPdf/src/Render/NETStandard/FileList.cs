/*
 * Rasterizes polygon outlines into coverage cells. LineTo walks each edge through RenderLine and
 * RenderHorizontalLine, adding the signed vertical extent to cover and the extent times the summed
 * entry and exit x fractions to area of each crossed cell. SetCurrentCell flushes finished
 * non-empty cells onto the emission list and widens the bounds, SortCells then buckets them by row
 * for GetRow, and MoveTo after a sort starts over through Reset.
 */
using System;

namespace Mivoza.Pdf.Render.NETStandard
{
	/// <summary>
	/// Collects coverage cells from a path given in 24.8 fixed point (256 units per pixel).
	/// minX, minY, maxX and maxY bound the cell coordinates.
	/// </summary>
	internal class FileList
	{
		private BitmapLoader currentCell;
		private DeviceStack cellPool;
		private int lastX;
		private int lastY;
		internal int minX;
		internal int minY;
		internal int maxX;
		internal int maxY;
		private bool sorted;
		private BitmapLoader lastCell;
		private BitmapLoader headCell;
		private BitmapLoader[] sortedRows;
		internal FileList(DeviceStack pool)
		{
			// headCell heads the emission-order list linked through next, and lastCell is its
			// tail.
			headCell = new BitmapLoader(32767, 32767, 0, 0);
			lastCell = headCell;
			sortedRows = null;
			cellPool = pool;
			// Starts on an off-range cell with zero coverage, which AddCurrentCell never emits.
			currentCell = pool.NextCell(32767, 32767, 0, 0);
			lastX = 0;
			lastY = 0;
			minX = System.Int32.MaxValue;
			minY = System.Int32.MaxValue;
			maxX = System.Int32.MinValue;
			maxY = System.Int32.MinValue;
			sorted = false;
		}

		internal FileList(FileList other)
		{
		}

		internal bool IsSorted
		{
			get
			{
				return (sorted);
			}
		}

		internal bool HasCells
		{
			get
			{
				// Turns true once SetCurrentCell has moved to any cell, even one that stays empty.
				return (minX != System.Int32.MaxValue);
			}
		}

		internal BitmapLoader FirstCell
		{
			get
			{
				return (headCell.next);
			}
		}

		private void SetCurrentCell(int x, int y)
		{
			if (currentCell.x != x || currentCell.y != y)
			{
				AddCurrentCell();
				currentCell = cellPool.NextCell(x, y, 0, 0);
				if (x < minX)
				{
					minX = x;
				}
				if (x > maxX)
				{
					maxX = x;
				}
				if (y < minY)
				{
					minY = y;
				}
				if (y > maxY)
				{
					maxY = y;
				}
			}
		}

		private void AddCurrentCell()
		{
			if (currentCell.area != 0 || currentCell.cover != 0)
			{
				lastCell.next = currentCell;
				lastCell = currentCell;
			}
		}

		private void RenderHorizontalLine(int ey, int x1, int y1, int x2, int y2)
		{
			int ex1 = (x1 >> 8);
			int ex2 = (x2 >> 8);
			int fx1 = (x1 & 0xff);
			int fx2 = (x2 & 0xff);
			// y1 and y2 are fractions within row ey; with no vertical extent nothing is added and
			// only the end cell is selected.
			if (y1 == y2)
			{
				SetCurrentCell(ex2, ey);
				return;
			}
			int delta;
			// Both ends in one cell: x 10 to 200 rising 0 to 256 adds cover 256 and area 210 *
			// 256.
			if (ex1 == ex2)
			{
				delta = y2 - y1;
				currentCell.AddCoverage(delta, (fx1 + fx2) * delta);
				return;
			}
			// p is the vertical extent times the distance to the edge being left: the right edge
			// (256) going right, the left edge (0) going left. Division below floors with a
			// non-negative remainder.
			int p = (256 - fx1) * (y2 - y1);
			int first = 256;
			int step = 1;
			int dx = x2 - x1;
			if (dx < 0)
			{
				p = fx1 * (y2 - y1);
				first = 0;
				step = -1;
				dx = -dx;
			}
			delta = p / dx;
			int mod = p % dx;
			if (mod < 0)
			{
				--delta;
				mod += dx;
			}
			// Example: x 10 to 522, y 0 to 256 gives p 62976 over dx 512, so the first cell gets
			// cover 123 and area 266 * 123.
			currentCell.AddCoverage(delta, (fx1 + first) * delta);
			ex1 += step;
			SetCurrentCell(ex1, ey);
			y1 += delta;
			if (ex1 != ex2)
			{
				// y1 already includes delta, so y2 - y1 + delta is the full extent; 256 times it
				// over dx is the rise per whole cell, 128 in the example.
				p = 256 * (y2 - y1 + delta);
				int lift = p / dx;
				int rem = p % dx;
				if (rem < 0)
				{
					--lift;
					rem += dx;
				}
				// mod becomes an error term offset by -dx; whenever it reaches zero a cell takes
				// one extra unit.
				mod -= dx;
				while (ex1 != ex2)
				{
					delta = lift;
					mod += rem;
					if (mod >= 0)
					{
						mod -= dx;
						++delta;
					}
					currentCell.AddCoverage(delta, 256 * delta);
					y1 += delta;
					ex1 += step;
					SetCurrentCell(ex1, ey);
				}
			}
			// The last cell takes the rest and is entered at the opposite edge: 256 - 251 = 5 with
			// area 10 * 5 in the example, so the covers sum to 256.
			delta = y2 - y1;
			currentCell.AddCoverage(delta, (fx2 + 256 - first) * delta);
		}

		private void RenderLine(int x1, int y1, int x2, int y2)
		{
			// Splitting at 4194304 units (16384 pixels) keeps products such as 256 * dx below
			// 2^30.
			int maxDelta = 1024 * 4096;
			int dx = x2 - x1;
			if (dx >= maxDelta || dx <= -maxDelta)
			{
				int cx = ((x1 + x2) >> 1);
				int cy = ((y1 + y2) >> 1);
				RenderLine(x1, y1, cx, cy);
				RenderLine(cx, cy, x2, y2);
				return;
			}
			int dy = y2 - y1;
			int ey1 = (y1 >> 8);
			int ey2 = (y2 >> 8);
			int fy1 = (y1 & 0xff);
			int fy2 = (y2 & 0xff);
			if (ey1 == ey2)
			{
				RenderHorizontalLine(ey1, x1, fy1, x2, fy2);
				return;
			}
			int step = 1;
			// Vertical edge: each cell's area is 2 * fx times its extent, and every middle row
			// spans a full 256 or -256.
			if (dx == 0)
			{
				int ex = (x1 >> 8);
				int twoFx = ((x1 - (ex << 8)) << 1);
				int firstY = 256;
				if (dy < 0)
				{
					firstY = 0;
					step = -1;
				}
				int delta = firstY - fy1;
				currentCell.AddCoverage(delta, twoFx * delta);
				ey1 += step;
				SetCurrentCell(ex, ey1);
				delta = firstY + firstY - 256;
				int area = twoFx * delta;
				while (ey1 != ey2)
				{
					// Each middle cell was just taken from the pool with zero coverage, so
					// overwriting equals adding.
					currentCell.SetCoverage(delta, area);
					ey1 += step;
					SetCurrentCell(ex, ey1);
				}
				delta = fy2 - 256 + firstY;
				currentCell.AddCoverage(delta, twoFx * delta);
				return;
			}
			// General case: find the x where the edge leaves the first row, then step whole rows
			// by lift plus an error term, handling each row as a horizontal piece.
			int p = (256 - fy1) * dx;
			int first = 256;
			if (dy < 0)
			{
				p = fy1 * dx;
				first = 0;
				step = -1;
				dy = -dy;
			}
			int deltaX = p / dy;
			int mod = p % dy;
			if (mod < 0)
			{
				--deltaX;
				mod += dy;
			}
			int xFrom = x1 + deltaX;
			RenderHorizontalLine(ey1, x1, fy1, xFrom, first);
			ey1 += step;
			SetCurrentCell(xFrom >> 8, ey1);
			if (ey1 != ey2)
			{
				p = 256 * dx;
				int lift = p / dy;
				int rem = p % dy;
				if (rem < 0)
				{
					--lift;
					rem += dy;
				}
				mod -= dy;
				while (ey1 != ey2)
				{
					deltaX = lift;
					mod += rem;
					if (mod >= 0)
					{
						mod -= dy;
						++deltaX;
					}
					int xTo = xFrom + deltaX;
					// Middle rows run full height, from entry edge 256 - first to exit edge first.
					RenderHorizontalLine(ey1, xFrom, 256 - first, xTo, first);
					xFrom = xTo;
					ey1 += step;
					SetCurrentCell(xFrom >> 8, ey1);
				}
			}
			RenderHorizontalLine(ey1, xFrom, 256 - first, x2, fy2);
		}

		internal void Reset()
		{
			headCell.next = null;
			lastCell = headCell;
			sortedRows = null;
			currentCell = cellPool.NextCell(32767, 32767, 0, 0);
			lastX = 0;
			lastY = 0;
			minX = System.Int32.MaxValue;
			minY = System.Int32.MaxValue;
			maxX = -System.Int32.MaxValue;
			maxY = -System.Int32.MaxValue;
			sorted = false;
		}

		internal void MoveTo(int x, int y)
		{
			if (sorted) Reset();
			SetCurrentCell(x >> 8, y >> 8);
			lastX = x;
			lastY = y;
		}

		internal void LineTo(int x, int y)
		{
			RenderLine(lastX, lastY, x, y);
			lastX = x;
			lastY = y;
			sorted = false;
		}

		internal void SortCells()
		{
			if (sorted) return;
			// Flushes the last cell, which otherwise never reaches the list.
			AddCurrentCell();
			if (headCell.next == null) return;
			if (maxY > 0 && minY < 0)
			{
				return;
			}
			// Rows are bucketed by y minus min y. Each bucket is a list through nextInRow in
			// ascending x, and a new cell goes before existing cells of equal x.
			int size = maxY - minY + 1;
			sortedRows = new BitmapLoader[size];
			{
				BitmapLoader rec, prev;
				BitmapLoader rp = headCell.next;
				while (rp != null)
				{
					if (sortedRows[rp.y - minY] == null)
					{
						sortedRows[rp.y - minY] = rp;
					}
					else
					{
						prev = null;
						rec = sortedRows[rp.y - minY];
						while (rec != null && rec.x < rp.x)
						{
							prev = rec;
							rec = rec.nextInRow;
						}
						if (prev == null)
						{
							rp.nextInRow = rec;
							sortedRows[rp.y - minY] = rp;
						}
						else
						{
							prev.nextInRow = rp;
							rp.nextInRow = rec;
						}
					}
					rp = rp.next;
				}
			}
			sorted = true;
		}

		internal int RowCellCount(uint row)
		{
			return 0;
		}

		/// <summary>
		/// Valid only after SortCells has built sortedRows. The uint subtraction still yields row
		/// minus min y when min y is negative; for example, row 5 with min 3 gives index 2. Rows
		/// without cells give null.
		/// </summary>
		internal BitmapLoader GetRow(uint row)
		{
			return sortedRows[(int)(row - (uint)minY)];
		}
	}
}
