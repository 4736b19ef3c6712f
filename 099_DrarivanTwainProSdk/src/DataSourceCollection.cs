using System;

using System.ComponentModel;



namespace Drarivan.TwainProSdk {
	/// <summary>
	/// A read-only collection of the names of the available Data Sources.
	/// </summary>
	public class DataSourceCollection : System.Collections.ReadOnlyCollectionBase, IDisposable {

		/// <summary>
		/// Holds the number of sources reported by the worker when the collection was built; the
		/// list is never refreshed afterwards.
		/// </summary>
		private int listCount;
		private IntPtr twainDeviceId = System.IntPtr.Zero;


		/// <summary>
		/// Snapshots the source names once, so sources added or removed later are not seen until a
		/// new collection is built.
		/// </summary>
		public DataSourceCollection(TwainDevice twainDevice)
		{

			twainDeviceId = twainDevice.GetTwainDeviceId();

			// A nonzero code is handed to ErrorHandler, which always throws, so the loop below
			// runs only after a successful count.
			int retCode = Drarivan.TwainProSdk.WorkerImports.WorkerGetDataSourceCount(twainDeviceId, out  listCount);

			if (retCode != 0) 
				ErrorHandler.HandleError(twainDeviceId, retCode);

			string [] sList = new string[listCount];

			for(int x=0; x<listCount; x++) 
			{
				System.IntPtr intptr;

				// Each name is fetched by its zero-based position, so the index here matches the
				// index used by Current.
				int retVal = Drarivan.TwainProSdk.WorkerImports.WorkerGetDataSourceList(twainDeviceId, x, out intptr);

				if (retVal != 0) 
					ErrorHandler.HandleError(twainDeviceId, retVal);

				// The worker returns an ANSI string pointer; the text is copied into a managed
				// string at once.
				sList[x] = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(intptr);

			}

			InnerList.AddRange(sList);

		}
        
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
		[Description("Gets the element at the given index.")] 
		public string this[int index] {
			get {
				// ToString is applied to the stored item, so an out-of-range index throws from the
				// inner list rather than returning null.
				return InnerList[index].ToString();
			}  
		}

		/// <summary>
		/// Returns the index of a value. 
		/// </summary>
		/// <param name="value">The value to be found.</param>
		/// <returns>Integer value of the position of the value or -1 if the value was not found.</returns>
		public int IndexOf(string value)
		{
			return InnerList.IndexOf(value);
		}

		/// <summary>
		/// Returns if the value exists in the list.
		/// </summary>
		/// <param name="value">The value to be found.</param>
		/// <returns>Boolean value if the value exists.</returns>
		public bool Contains(string value)
		{
			return InnerList.Contains(value);
		}
  
		/// <summary>
		/// Copies the elements of the System.Collections.CollectionBase instance to
		/// an System.Array, starting at a particular index.
		/// </summary>
		/// <param name="array">Array where the contents will be stored.</param>
		/// <param name="index">The next zero-based index where the items will be
		/// stored.</param>
		public void CopyTo(string [] array, int index)
		{
			// Copying stops at the end of the target array, so a short array gets a partial copy
			// instead of an exception.
			for (int x=0; x<Count && (index+x)<array.Length; x++) 
			{
				array[x + index] = this[x];
			}
		}



		[Browsable(false)]
		[DefaultValue(true)] 
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
		[Description("Returns the index of the currently selected Data Source.")] 
		public int Current
		{
			get
			{
				int index	= 0;
				// Reads the selection from the worker on every call rather than caching it, so it
				// reflects changes made elsewhere.
				int retCode = Drarivan.TwainProSdk.WorkerImports.WorkerGetCurrentDataSource(twainDeviceId, out index);

				if (retCode != 0) 
					ErrorHandler.HandleError(twainDeviceId, retCode);

				return index;
			}
			set
			{

				// The value is passed straight to the worker; range errors surface as typed
				// exceptions from ErrorHandler.
				int retCode = Drarivan.TwainProSdk.WorkerImports.WorkerSetDataSource(twainDeviceId, value);

				if (retCode != 0) 
					ErrorHandler.HandleError(twainDeviceId, retCode);
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Only suppresses finalization; no native handle is released here.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
