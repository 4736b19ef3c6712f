namespace Mivoza.Pdf.Render.NETStandard
{
	internal class StoreScope
	{
        private bool addressPosition;

        private double[] activeWrapper;

        private int activeSyncObject;

        private int previousValues;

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
			this.activeWrapper = new double[addressPosition];
			activeSyncObject = -1;
			previousValues = 0;
			this.addressPosition = activeWrapper;
		}

		internal int DeleteBuilder
		{
			get
			{
				// The count is top minus bottom plus one, so top -1 with bottom 0 means empty.
				return activeSyncObject - previousValues + 1;
			}
		}

		internal void DisconnectOutline(double addressPosition)
		{
			// When the array is full, it grows by 128 slots and keeps its contents.
			if (activeSyncObject + 1 >= activeWrapper.Length)
			{
				double[] destinationArray = new double[activeWrapper.Length + 128];
				System.Array.Copy(activeWrapper, 0, destinationArray, 0, activeWrapper.Length);
				activeWrapper = destinationArray;
			}
			activeSyncObject++;
			activeWrapper[activeSyncObject] = addressPosition;
		}

		internal double SortGroup()
		{
			if (DeleteBuilder == 0)
			{
				// An empty stack yields 0.0 rather than throwing.
				return 0.0;
			}
			return activeWrapper[activeSyncObject];
		}

		internal double DeployDatabase()
		{
			if (DeleteBuilder == 0)
			{
				return 0.0;
			}
			double num = activeWrapper[activeSyncObject];
			activeSyncObject--;
			// When the stack is emptied, both indexes reset so the slots consumed from the bottom
			// get reused.
			if (DeleteBuilder == 0)
			{
				DisconnectDomain();
			}
			return num;
		}

		internal double EnableBookmark()
		{
			if (DeleteBuilder == 0)
			{
				return 0.0;
			}
			double num = activeWrapper[previousValues];
			previousValues++;
			if (DeleteBuilder == 0)
			{
				DisconnectDomain();
			}
			return num;
		}

		internal void DisconnectDomain()
		{
			activeSyncObject = -1;
			previousValues = 0;
		}

		[System.Runtime.CompilerServices.IndexerName("OpenMemory")]
		internal double this[int addressPosition]
		{
			get
			{
				// The index counts from the bottom element, not from the start of the array.
				return activeWrapper[addressPosition + previousValues];
			}
		}

		internal void RemovePlugin(int addressPosition, int activeWrapper)
		{
			// A count of zero, a shift of zero, or a shift that is a multiple of the count leaves
			// the stack unchanged.
			if (addressPosition == 0 || activeWrapper == 0 || activeWrapper % addressPosition == 0)
			{
				return;
			}
			// Reduces the shift modulo the count. Rotating the top 3 items [a,b,c] by 1 gives
			// [c,a,b], and by -1 gives [b,c,a].
			activeWrapper %= addressPosition;
			double[] array = new double[addressPosition];
			if (activeWrapper > 0)
			{
				int num = activeWrapper;
				for (int i = 0; i < addressPosition; i++)
				{
					array[num] = this.activeWrapper[activeSyncObject - addressPosition + 1 + i];
					num++;
					if (num >= array.Length)
					{
						num = 0;
					}
				}
			}
			else
			{
				int num2 = array.Length + activeWrapper - 1;
				for (int num3 = addressPosition - 1; num3 >= 0; num3--)
				{
					array[num2] = this.activeWrapper[activeSyncObject - (addressPosition - 1 - num3)];
					num2--;
					if (num2 < 0)
					{
						num2 = array.Length - 1;
					}
				}
			}
			System.Array.Copy(array, 0, this.activeWrapper, activeSyncObject - array.Length + 1, array.Length);
		}
	}
}
