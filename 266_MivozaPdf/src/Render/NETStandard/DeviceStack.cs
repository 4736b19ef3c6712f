namespace Mivoza.Pdf.Render.NETStandard
{
	/// <summary>
	/// Pool of cells chained through nextInPool behind a first entry. Rewinding with
	/// Rewind hands the same objects out again, so cells returned earlier get overwritten.
	/// </summary>
	internal class DeviceStack
	{
		private BitmapLoader first;
		private BitmapLoader current;
		internal DeviceStack()
		{
			Reset();
		}

		internal BitmapLoader NextCell(int x, int y, int cover, int area)
		{
			// Reuses the next cell in the chain if there is one, otherwise appends a new cell.
			// nextInPool is left alone, so the chain survives reuse.
			BitmapLoader rec = current.nextInPool;
			if (rec == null)
			{
				rec = new BitmapLoader(x, y, cover, area);
				current.nextInPool = rec;
			}
			else
			{
				rec.x = x;
				rec.y = y;
				rec.cover = cover;
				rec.area = area;
				// Clears the row and list links so that a reused cell carries no stale neighbours.
				rec.nextInRow = null;
				rec.next = null;
			}
			current = current.nextInPool;
			return rec;
		}

		internal void Rewind()
		{
			current = first;
		}

		internal void Reset()
		{
			first = current = new BitmapLoader(32767, 32767, 0, 0);
		}
	}

	/// <summary>
	/// One pixel cell: x, y, cover and area. nextInRow links to the next cell of its row,
	/// nextInPool to the next pool entry, and next to the next cell in emission order.
	/// </summary>
	internal class BitmapLoader
	{
		internal int x;
		internal int y;
		internal int cover;
		internal int area;
		internal BitmapLoader nextInRow;
		internal BitmapLoader nextInPool;
		internal BitmapLoader next;

		internal BitmapLoader(int x, int y, int cover, int area)
		{
			this.x = x;
			this.y = y;
			this.area = area;
			this.cover = cover;
		}

		internal void Set(int x, int y, int cover, int area)
		{
			this.x = x;
			this.y = y;
			this.area = area;
			this.cover = cover;
		}

		internal void SetPosition(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		internal void SetCoverage(int cover, int area)
		{
			this.area = area;
			this.cover = cover;
		}

		/// <summary>
		/// Accumulates, whereas SetCoverage overwrites.
		/// </summary>
		internal void AddCoverage(int cover, int area)
		{
			this.area += area;
			this.cover += cover;
		}
	}
}
