/*
 * Holds a growable stack of doubles that can also be drained from its bottom, with indexed reads
 * counted from the current bottom. Push grows the array by 128 slots when full. Pop and PopBottom
 * return 0.0 when empty and reset both ends once the last value leaves. Roll rotates the topmost
 * values in place.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
	internal class StoreScope
	{
        private bool flag;

        private double[] items;

        private int top;

        private int bottom;

        internal StoreScope()
			: this(128)
		{
		}

		internal StoreScope(int addressPosition)
			: this(addressPosition, false)
		{
		}

		internal StoreScope(int addressPosition, bool activeWrapper)
		{
			this.items = new double[addressPosition];
			top = -1;
			bottom = 0;
			this.flag = activeWrapper;
		}

		internal int Count
		{
			get
			{
				// Empty means top sits one below bottom, as with top -1 and bottom 0.
				return top - bottom + 1;
			}
		}

		internal void Push(double value)
		{
			if (top + 1 >= items.Length)
			{
				double[] destinationArray = new double[items.Length + 128];
				System.Array.Copy(items, 0, destinationArray, 0, items.Length);
				items = destinationArray;
			}
			top++;
			items[top] = value;
		}

		internal double Peek()
		{
			if (Count == 0)
			{
				return 0.0;
			}
			return items[top];
		}

		internal double Pop()
		{
			if (Count == 0)
			{
				return 0.0;
			}
			double num = items[top];
			top--;
			if (Count == 0)
			{
				Clear();
			}
			return num;
		}

		internal double PopBottom()
		{
			if (Count == 0)
			{
				return 0.0;
			}
			double num = items[bottom];
			bottom++;
			if (Count == 0)
			{
				Clear();
			}
			return num;
		}

		internal void Clear()
		{
			top = -1;
			bottom = 0;
		}

		[System.Runtime.CompilerServices.IndexerName("OpenMemory")]
		internal double this[int addressPosition]
		{
			get
			{
				// Index 0 is the oldest remaining value, not the array start.
				return items[addressPosition + bottom];
			}
		}

		internal void Roll(int count, int shift)
		{
			// A shift that is a multiple of count leaves the order unchanged.
			if (count == 0 || shift == 0 || shift % count == 0)
			{
				return;
			}
			shift %= count;
			double[] array = new double[count];
			if (shift > 0)
			{
				int num = shift;
				for (int i = 0; i < count; i++)
				{
					// With count 3 and shift 1, the top values a, b, c become c, a, b.
					array[num] = this.items[top - count + 1 + i];
					num++;
					if (num >= array.Length)
					{
						num = 0;
					}
				}
			}
			else
			{
				// Here shift stays negative after the modulo. With count 3 and shift -1, the
				// values a, b, c become b, c, a.
				int num2 = array.Length + shift - 1;
				for (int num3 = count - 1; num3 >= 0; num3--)
				{
					array[num2] = this.items[top - (count - 1 - num3)];
					num2--;
					if (num2 < 0)
					{
						num2 = array.Length - 1;
					}
				}
			}
			System.Array.Copy(array, 0, this.items, top - array.Length + 1, array.Length);
		}
	}
}
