/*
 * Holds one row of coverage: a byte per column counted from minX, plus spans that point into it.
 * PathRasterizer.SweepScanline calls ResetSpans, then AddCell and AddSpan in increasing x, and
 * FinishRow stamps the row and applies the clip mask. Blenders then read spans 1 through
 * GetSpanCount. Reset sizes the buffers for a column range before a sweep.
 */
using System;
using System.Collections.Generic;
namespace Mivoza.Pdf.Render.NetStandard
{
	/// <summary>
	/// x is the absolute column, offset the matching coverage index, and length the column count.
	/// </summary>
	internal class CoverageSpan
	{
		internal int x;
		internal int length;
		internal int offset;
	}
	internal partial class Scanline
	{
		private int minX;
		private int capacity;
		/// <summary>
		/// Last coverage index written; the sentinel 2147483632 keeps lastX + 1 from matching a
		/// real index or overflowing.
		/// </summary>
		private int lastX;
		private int y;
		private int spanCount;
		internal bool forceOpaque;
		internal BitmapInfo clipMask;
		internal byte[] coverage;
		internal CoverageSpan[] spans;
		/// <summary>
		/// Maps the coverage index of each AddSpan run longer than one column to its length.
		/// </summary>
		internal Dictionary<int, int> solidRuns;
		internal Scanline()
		{
			this.minX = 0;
			this.capacity = 0;
			this.lastX = 2147483632;
			this.coverage = null;
			this.spans = null;
			this.spanCount = 0;
			this.solidRuns = new Dictionary<int, int>();
		}
		internal void Reset(int minX, int maxX)
		{
			// Room for every column of the range plus one slot, since span index 0 stays unused.
			// On growth coverage is reallocated, while existing spans are copied and only new
			// slots get objects.
			int length = maxX - minX + 2;
			if (length > this.capacity)
			{
				this.coverage = new byte[length];
				CoverageSpan[] newSpans = new CoverageSpan[length];
				if (this.spans == null)
				{
					this.spans = newSpans;
				}
				else
				{
					Array.Copy(this.spans, newSpans, this.spans.Length);
					this.spans = newSpans;
				}
				for (int i = this.capacity; i < length; i++)
				{
					this.spans[i] = new CoverageSpan();
				}
				this.capacity = length;
			}
			this.lastX = 2147483632;
			this.minX = minX;
			this.spanCount = 0;
			this.solidRuns.Clear();
		}
		internal void AddCell(int x, int alpha)
		{
			if (this.forceOpaque)
			{
				alpha = 255;
			}
			x -= this.minX;
			this.coverage[x] = (byte)alpha;
			// A write next to the previous one extends the current span instead of opening a new
			// one.
			if (x == this.lastX + 1)
			{
				this.spans[this.spanCount].length++;
			}
			else
			{
				// spanCount is raised before use, so the first span lands at index 1.
				this.spanCount++;
				this.spans[this.spanCount].x = x + this.minX;
				this.spans[this.spanCount].length = 1;
				this.spans[this.spanCount].offset = x;
			}
			this.lastX = x;
		}
		internal void AddSpan(int x, int length, int alpha)
		{
			if (this.forceOpaque)
			{
				alpha = 255;
			}
			x -= this.minX;
			if (length > 1)
			{
				this.solidRuns[x] = length;
			}
			for (int i = 0; i < length; i++)
			{
				this.coverage[i + x] = (byte)alpha;
			}
			if (x == this.lastX + 1)
			{
				this.spans[this.spanCount].length += length;
			}
			else
			{
				this.spanCount++;
				this.spans[this.spanCount].x = x + this.minX;
				this.spans[this.spanCount].length = length;
				this.spans[this.spanCount].offset = x;
			}
			this.lastX = x + length - 1;
		}
		internal void FinishRow(int y)
		{
			this.y = y;
			if (this.clipMask == null)
			{
				return;
			}
			int maskOffset = 0;
			byte[] maskRow = null;
			for (int i = 1; i <= this.GetSpanCount(); i++)
			{
				maskOffset = this.clipMask.GenerateAction(this.spans[i].x, y);
				maskRow = this.clipMask.DisconnectDeployment(y);
				for (int j = 0; j < this.spans[i].length; j++)
				{
					// Scales coverage by the mask as (255 + c*m) >> 8: 255 with 255 gives 255, 128
					// with 255 gives 128, and 0 gives 0.
					this.coverage[this.spans[i].offset + j] = (byte)(255 + this.coverage[this.spans[i].offset + j] * maskRow[maskOffset + j] >> 8);
				}
			}
		}
		internal void ResetSpans()
		{
			this.lastX = 2147483632;
			this.spanCount = 0;
			this.solidRuns.Clear();
		}
		internal int GetY()
		{
			return this.y;
		}
		internal int GetSpanCount()
		{
			return this.spanCount;
		}
		/// <summary>
		/// Writes value into count bytes from start: up to 32 directly, then the filled block is
		/// copied after itself, doubling each time. Example: count 100 writes 32, copies 32 to
		/// reach 64, then copies 36 to reach 100.
		/// </summary>
		internal static void Fill(byte[] buffer, int start, byte value, int count)
		{
			int blockSize = 32;
			int firstBlock = Math.Min(blockSize, count);
			int i = 0;
			while (i < firstBlock)
			{
				buffer[i + start] = value;
				i++;
			}
			int source = start;
			count += start;
			start += i;
			while (start < count)
			{
				Buffer.BlockCopy(buffer, source, buffer, start, Math.Min(blockSize, count - start));
				start += blockSize;
				blockSize *= 2;
			}
		}
	}
}
