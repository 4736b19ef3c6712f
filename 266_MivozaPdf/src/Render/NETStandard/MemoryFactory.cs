/*
 * Keeps a growable array of doubles as a stack whose top entry is at index top and whose oldest
 * live entry is at index bottom. Values can be pushed and popped at the top, taken from the
 * bottom, read by position from the bottom, or rotated within a window at the top. Reads on an
 * empty stack return 0.0, and emptying it resets both indices so the array is reused from the
 * start.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    internal class MemoryFactory
    {
        private bool flag;
        private double[] items;
        private int top;
        private int bottom;

        internal MemoryFactory() : this(128)
        {
        }

        internal MemoryFactory(int capacity) : this(capacity, false)
        {
        }

        internal MemoryFactory(int capacity, bool flag)
        {
            this.items = new double[capacity];
            // An empty stack has top one below bottom, which makes Count zero.
            top = -1;
            bottom = 0;
            this.flag = flag;
        }

        internal int Count
        {
            get
            {
                return top - bottom + 1;
            }
        }

        internal void Push(double value)
        {
            // The array grows by 128 slots at a time, and slots already taken from the bottom are
            // copied along until the stack empties.
            if (top + 1 >= items.Length)
            {
                double[] a = new double[items.Length + 128];
                System.Array.Copy(items, 0, a, 0, items.Length);
                items = a;
            }

            top++;
            items[top] = value;
        }

        internal double Peek()
        {
            if (Count == 0)
				return 0.0;
			else
				return items[top];
        }

        internal double Pop()
        {
            if (Count == 0)
				return 0.0;

			double a = items[top];

            top--;

            if (Count == 0)
				Clear();

            return a;
        }

        internal double PopBottom()
        {
            if (Count == 0)
				return 0.0;

			double b = items[bottom];

            // Only the bottom index moves; the value stays in its slot.
            bottom++;

            if (Count == 0)
				Clear();

            return b;
        }

        internal void Clear()
        {
            top = -1;
            bottom = 0;
        }

        /// <summary>
        /// Index 0 is the oldest live entry, so the index is offset by bottom.
        /// </summary>
        internal double this[int index]
        {
            get
            {
                return items[index + bottom];
            }
        }

        /// <summary>
        /// Moves the entry at window position i to position i+shift modulo count; with a, b, c (c
        /// on top) and count 3, shift 1 gives c, a, b and shift -1 gives b, c, a.
        /// </summary>
        internal void Roll(int count, int shift)
        {
            if (count == 0 || shift == 0 || shift % count == 0)
				return;

			// The C# remainder keeps the sign, so a negative shift stays negative here.
			shift %= count;

            double[] tempCapacity = new double[count];

            if (shift > 0)
            {
                int j = shift;

                for (int i = 0; i < count; i++)
                {
                    tempCapacity[j] = this.items[top - count + 1 + i];

                    j++;

                    if (j >= tempCapacity.Length)
						j = 0;
                }
            }
            else
            {
                // For count 3 and shift -1, j starts at 1, so the top entry lands in slot 1 and
                // the walk runs downward.
                int j = tempCapacity.Length + shift - 1;

                for (int i = count - 1; i >= 0; i--)
                {
                    tempCapacity[j] = this.items[top - (count - 1 - i)];

                    j--;

                    if (j < 0)
						j = tempCapacity.Length - 1;
                }
            }

            // The rotated window overwrites the same top count slots.
            System.Array.Copy(tempCapacity, 0, this.items, top - tempCapacity.Length + 1, tempCapacity.Length);
        }
    }
}
