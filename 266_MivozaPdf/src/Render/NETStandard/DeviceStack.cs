namespace Mivoza.Pdf.Render.NETStandard
{
	/// <summary>
	/// Pool of cells chained through outputCache behind a first entry. Rewinding with
	/// ExtractProcess hands the same objects out again, so cells returned earlier get overwritten.
	/// </summary>
	internal class DeviceStack
	{
		private BitmapLoader first;
		private BitmapLoader current;
		internal DeviceStack()
		{
			DeleteBuilder();
		}

		internal BitmapLoader BatchBuildIcon(int x, int y, int cover, int area)
		{
			// Reuses the next cell in the chain if there is one, otherwise appends a new cell.
			// outputCache is left alone, so the chain survives reuse.
			BitmapLoader rec = current.outputCache;
			if (rec == null)
			{
				rec = new BitmapLoader(x, y, cover, area);
				current.outputCache = rec;
			}
			else
			{
				rec.addressPosition = x;
				rec.activeWrapper = y;
				rec.activeSyncObject = cover;
				rec.previousValues = area;
				// Clears the row and list links so that a reused cell carries no stale neighbours.
				rec.handlerLength = null;
				rec.nextColor = null;
			}
			current = current.outputCache;
			return rec;
		}

		internal void ExtractProcess()
		{
			current = first;
		}

		internal void DeleteBuilder()
		{
			first = current = new BitmapLoader(32767, 32767, 0, 0);
		}
	}

	/// <summary>
	/// One pixel cell: x, y, cover and area. handlerLength links to the next cell of its row,
	/// outputCache to the next pool entry, and nextColor to the next cell in emission order.
	/// </summary>
	internal class BitmapLoader
	{
		internal int addressPosition;
		internal int activeWrapper;
		internal int activeSyncObject;
		internal int previousValues;
		internal BitmapLoader handlerLength;
		internal BitmapLoader outputCache;
		internal BitmapLoader nextColor;

		internal BitmapLoader(int x, int y, int cover, int area)
		{
			this.addressPosition = x;
			this.activeWrapper = y;
			this.previousValues = area;
			this.activeSyncObject = cover;
		}

		internal void DeployDatabase(int x, int y, int cover, int area)
		{
			this.addressPosition = x;
			this.activeWrapper = y;
			this.previousValues = area;
			this.activeSyncObject = cover;
		}

		internal void EnableBookmark(int x, int y)
		{
			this.addressPosition = x;
			this.activeWrapper = y;
		}

		internal void DisconnectDomain(int cover, int area)
		{
			previousValues = area;
			activeSyncObject = cover;
		}

		/// <summary>
		/// Accumulates, whereas DisconnectDomain overwrites.
		/// </summary>
		internal void OpenMemory(int cover, int area)
		{
			previousValues += area;
			activeSyncObject += cover;
		}
	}
}
